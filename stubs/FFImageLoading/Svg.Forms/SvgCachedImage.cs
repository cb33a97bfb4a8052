// Stand-in for FFImageLoading.Svg.Forms (not served): SvgCachedImage, a CachedImage whose source is an SVG document.
namespace FFImageLoading.Svg.Forms
{
    using FFImageLoading.Forms;

    /// <summary>
    /// A <see cref="CachedImage"/> for SVG sources (for example "resource://Assembly.Folder.File.svg"); a platform
    /// renderer rasterises the SVG to the view's size. It adds nothing to the members of CachedImage the app sets.
    /// </summary>
    public class SvgCachedImage : CachedImage
    {
    }
}
