// Stand-in for Telerik UI for Xamarin (not served): markers for namespaces the app imports but takes nothing from.
namespace Telerik.XamarinForms.Input.AutoComplete
{
    internal static class NamespaceMarker { }
}

namespace Telerik.XamarinForms.RichTextEditor
{
    internal static class NamespaceMarker { }
}

namespace Telerik.XamarinForms.SignatureControls
{
    internal static class NamespaceMarker { }
}
