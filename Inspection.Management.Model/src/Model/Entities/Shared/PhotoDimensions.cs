/*
 * Plain integer height and width pair with no change notification.
 */
namespace Inspection.Management.Model.Entities.Shared
{
    public class PhotoDimensions
    {
        public int Height { get; set; }
        public int Width { get; set; }
    }
}
