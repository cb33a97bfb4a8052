/*
 * Two media sources: Camera has value 0 and Gallery has value 1.
 */
namespace Inspection.Management.Model.Entities.Shared
{
    public enum MediaSourceType
    {
        Camera,
        Gallery
    }
}
