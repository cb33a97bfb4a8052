// Stand-in for Telerik UI for Xamarin (not served): markers for namespaces the app imports but takes nothing from.
namespace Telerik.XamarinForms.DataVisualization
{
    internal static class NamespaceMarker { }
}

namespace Telerik.XamarinForms.DataVisualization.Chart
{
    internal static class NamespaceMarker { }
}
