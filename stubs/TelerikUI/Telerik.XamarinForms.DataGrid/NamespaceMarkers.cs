// Stand-in for Telerik UI for Xamarin (not served): markers for namespaces the app imports but takes nothing from.
namespace Telerik.XamarinForms.DataGrid.Commands
{
    internal static class NamespaceMarker { }
}

namespace Telerik.XamarinForms.DataGrid.Fluent
{
    internal static class NamespaceMarker { }
}

namespace Telerik.XamarinForms.DataGridInternal
{
    internal static class NamespaceMarker { }
}

namespace Telerik.XamarinForms.DataGridInternals
{
    internal static class NamespaceMarker { }
}
