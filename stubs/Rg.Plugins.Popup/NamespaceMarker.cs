// Stand-in for Rg.Plugins.Popup (not served): Rg.Plugins.Popup.Extensions, which the app imports but takes nothing from, kept so its using directives resolve.
namespace Rg.Plugins.Popup.Extensions { internal static class NamespaceMarker { } }
