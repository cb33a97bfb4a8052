using FFImageLoading.Svg.Forms;

namespace Inspection.Management.Controls
{
    /// <summary>
    /// An icon drawn from an SVG source, such as "resource://Inspection.Management.Resources.AppIcons.Delete.svg".
    /// </summary>
    public class SvgIcon : SvgCachedImage
    {
    }
}
