/*
 * Side of the toolbar an item sits on; Right is the default value.
 */
namespace Inspection.Management.Controls
{
    public enum ToolbarItemPosition
    {
        Right,
        Left
    }
}
