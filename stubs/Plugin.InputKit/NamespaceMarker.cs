// Stand-in for Plugin.InputKit (not served): Plugin.InputKit.Shared.Exceptions, which the app imports but takes nothing from, kept so its using directive resolves.
namespace Plugin.InputKit.Shared.Exceptions { internal static class NamespaceMarker { } }
