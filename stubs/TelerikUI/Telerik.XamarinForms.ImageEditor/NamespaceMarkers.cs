// Stand-in for Telerik UI for Xamarin (not served): a marker for a namespace the app imports but takes nothing from.
namespace Telerik.Windows.ImageEditor
{
    internal static class NamespaceMarker { }
}
