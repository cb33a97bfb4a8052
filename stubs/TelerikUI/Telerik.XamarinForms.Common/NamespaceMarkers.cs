// Stand-in for Telerik UI for Xamarin (not served): markers for namespaces the app imports but takes nothing from.
namespace Telerik.XamarinForms.Common.Behaviors
{
    internal static class NamespaceMarker { }
}

namespace Telerik.XamarinForms.Common.DataConversion
{
    internal static class NamespaceMarker { }
}
