/*
 * Platform-supplied file handling: it resolves paths for the PDF, image, text and transfer files
 * the app writes, opens media files, saves picture streams and deletes a directory. Most members
 * are asynchronous and return a path string.
 */
using System.IO;
using System.Threading.Tasks;


public interface ISave
{
    /// <summary>
    /// Builds a path from a prefix and an extension; without an extension argument the file is
    /// treated as ".pdf".
    /// </summary>
    Task<string> GetFilePath(string prefixText, string extension = ".pdf");
    Task<string> GetPdfFilePath();
    Task<string> GetQuestionPdfFilePath();
    Task<string> GetImageFilePath(string fileExtension);
    Task<string> GetImageDocFilePath(string fileExtension);
    Task<string> GetTxtFilePath(string vesselnm);
    Task<string> GetTransferDataFilePath();
    Task<string> GetFileexportPath();
    Task<string> GetDownloadedImageFilePath();
    Task<string> GetErrorLogPdfFilePath();
    void ShowMediaFile(string filepath);
    void ShowMediaFile_Images(string filepath);
    /// <summary>
    /// Without a location argument the picture goes to "temp".
    /// </summary>
    void SavePicture(string name, Stream data, string location = "temp");
    /// <summary>
    /// These five download methods share one parameter list: an extension, the data stream, a
    /// target folder, a location and a flag marking finding images.
    /// </summary>
    Task<string> GetDownloadedImageDocFilePath(string fileExtension, Stream stream, string imagesFolder, string location, bool isFinding);
    Task<string> GetDownloadedImagesPath(string fileExtension, Stream stream, string imagesFolder, string location, bool isFinding);
    Task<string> GetDownloadedImagesFolder(string fileExtension, Stream stream, string imagesFolder, string location, bool isFinding);
    Task<string> GetDownloadedImageDocFilePathn(string fileExtension, Stream stream, string imagesFolder, string location, bool isFinding);
    Task<string> GetDownloadedImagesFilePath(string fileExtension, Stream stream, string imagesFolder, string location, bool isFinding);
    void DeleteDirectory();
   
}
