/*
 * Page orientation; Unknown covers neither landscape nor portrait, and Landscape is the default.
 */
namespace Inspection.Management.Views.CustomPages
{
    public enum PageOrientation
    {
        Landscape, Portrait,Unknown
    }
}
