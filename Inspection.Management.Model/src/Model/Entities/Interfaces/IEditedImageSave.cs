/*
 * Receives an edited image as a byte array, or an error message, and exposes a settable file
 * extension.
 */
namespace Inspection.Management.Model.Entities.Interfaces
{
    public interface IEditedImageSave
    {
        string FileExtension { get; set; }
        void SaveEditedImageinBytes(byte[] imageinBytes);
        void Error(string message);
    }
}
