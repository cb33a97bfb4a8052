/*
 * Pairs an image's content stream with its file extension.
 */
using System.IO;

namespace Inspection.Management.Model.Entities.Shared
{
    public class ImageDetails
    {
        public Stream ImageStream { get; set; }
        public string ImageExtension { get; set; }
    }
}
