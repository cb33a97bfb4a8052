/*
 * Declares media operations: opening the gallery or camera, reading bytes from a file path,
 * resizing image bytes, reading photo dimensions, and fetching image details or text
 * asynchronously.
 */
using Inspection.Management.Model.Entities.Shared;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Inspection.Management.Services.DependencyService
{
    public interface IMediaService
    {

        Task OpenGallery();

        Task OpenCamera();

        byte[] GetImageBytes(string filePath);


        /// <summary>
        /// Both resize forms take the same bytes, target size and flag; only the Windows form
        /// returns a Task.
        /// </summary>
        byte[] ResizeImage(byte[] imageData, float width, float height, bool isHeightChanged);
        Task<byte[]> ResizeImageWindows(byte[] imageData, float width, float height, bool isHeightChanged);
        PhotoDimensions GetPhotoDimensions(byte[] imageData);

        Task<List<ImageDetails>> GetImageStreamAsync();
        Task<string> GetTxtStreamAsync();
    }
}
