using System.Collections.Generic;
namespace Inspection.Management.Model.Entities.Shared
{
    /// <summary>
    /// Class to hold the return value of any call to Media Services (i.e. Cross Media plugin)
    /// </summary>
    public class MediaResult
    {
        /// <summary>
        /// If true, the caller cancelled the operation.  This might
        /// happen if the user clicked the Cancel button on the screen
        /// that appears after selecting a picture, or hit the back
        /// button before going further
        /// </summary>
        public bool IsCancelled { get; set; } = false;
        /// <summary>
        /// If not empty, then the operation did not complete as expected
        /// </summary>
        public string ErrorMessage { get; set; } = "";
        /// <summary>
        /// List of images (if it was a taken, selected, or chosen from gallery)
        /// </summary>
        public List<ImageData> Images { get; set; }
        /// <summary>
        /// Source of the image if it was taken, selected, or chosen from gallery.
        /// </summary>
        public MediaSourceType ImageSourceType { get; set; }
    }
}
