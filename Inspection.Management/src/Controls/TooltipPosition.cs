/*
 * Tooltip placement around its target; Bottom is the default value.
 */
namespace Inspection.Management.Controls
{
    public enum TooltipPosition
    {
        Bottom,
        Right,
        Left,
        Top
    }
}
