// Stand-in for FFImageLoading (not served): the root namespace, which the app imports but takes nothing from, kept so its using directive resolves.
namespace FFImageLoading { internal static class NamespaceMarker { } }
