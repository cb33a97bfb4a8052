/*
 * Tooltip placement used by effects; here Top is the default value.
 */
namespace Inspection.Management.Effects
{
    public enum TooltipPosition
    {
        Top,
        Bottom,
        Left,
        Right
    }
}
