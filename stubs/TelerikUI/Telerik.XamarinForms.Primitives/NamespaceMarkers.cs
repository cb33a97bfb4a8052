// Stand-in for Telerik UI for Xamarin (not served): markers for namespaces the app imports but takes nothing from.
namespace Telerik.XamarinForms.Primitives.BusyIndicator
{
    internal static class NamespaceMarker { }
}

namespace Telerik.XamarinForms.NavigationDrawer
{
    internal static class NamespaceMarker { }
}
