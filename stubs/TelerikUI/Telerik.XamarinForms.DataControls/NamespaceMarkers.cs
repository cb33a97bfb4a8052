// Stand-in for Telerik UI for Xamarin (not served): markers for namespaces the app imports but takes nothing from.
namespace Telerik.XamarinForms.DataControls.DataForm.Primitives
{
    internal static class NamespaceMarker { }
}

namespace Telerik.XamarinForms.DataControls.ListView.Events
{
    internal static class NamespaceMarker { }
}

namespace Telerik.XamarinForms.DataControls.Primitives
{
    internal static class NamespaceMarker { }
}

namespace Telerik.XamarinForms.DataControls.Primitives.FlyoutPanel
{
    internal static class NamespaceMarker { }
}

namespace Telerik.XamarinForms.DataControlsRenderers
{
    internal static class NamespaceMarker { }
}

namespace Telerik.XamarinForms.ListViewInternal
{
    internal static class NamespaceMarker { }
}
