// Host stand-in (a platform head, headless): ISave for this machine, files under --data DIR (the UWP head's SaveUWP writes to its LocalFolder likewise).
using System.IO;
using System.Threading.Tasks;

namespace Inspection.Management.Host.Services
{
    /// <summary>
    /// Where the app writes reports, exports and attachments. The local folder is the data folder; names as the
    /// UWP head makes them. Showing a file (ShowMediaFile) prints it, there is no viewer here.
    /// </summary>
    public sealed class SaveHost : ISave
    {
        private readonly HostFolders _folders;

        public SaveHost(HostFolders folders)
        {
            _folders = folders;
        }

        private string Local => _folders.Root;

        public Task<string> GetFilePath(string prefixText, string extension = ".pdf")
            => Task.FromResult(HostFolders.NewFile(_folders.Temp, HostFolders.SafeName(prefixText + HostFolders.Stamp() + extension)));

        public Task<string> GetPdfFilePath()
            => Task.FromResult(HostFolders.NewFile(Local, "Inspection_Finding_Report_" + HostFolders.Stamp() + ".pdf"));

        public Task<string> GetQuestionPdfFilePath()
            => Task.FromResult(HostFolders.NewFile(Local, "Inspection_Question_Reoprt_" + HostFolders.Stamp() + ".pdf"));

        public Task<string> GetErrorLogPdfFilePath()
            => Task.FromResult(HostFolders.NewFile(Local, "Inspection_Error_Log_Reoprt_" + HostFolders.Stamp() + ".pdf"));

        /// <summary>A name for a new image (the callers keep its name and extension).</summary>
        public Task<string> GetImageFilePath(string fileExtension)
            => Task.FromResult(HostFolders.NewFile(Local, "IMG_" + HostFolders.Stamp() + fileExtension));

        public Task<string> GetImageDocFilePath(string fileExtension)
            => Task.FromResult(HostFolders.NewFile(Local, HostFolders.Stamp() + fileExtension));

        public Task<string> GetTxtFilePath(string vesselnm)
            => Task.FromResult(HostFolders.NewFile(Local, HostFolders.SafeName("Inspection_Export_" + vesselnm + "_" + HostFolders.Stamp("ddMMMMyyyy_hh_mm_tt") + ".txt")));

        /// <summary>The folder shared with a desktop over USB (the phone side of a transfer).</summary>
        public Task<string> GetTransferDataFilePath() => Task.FromResult(_folders.Transfer);

        public Task<string> GetFileexportPath() => Task.FromResult(Local);

        public Task<string> GetDownloadedImageFilePath() => Task.FromResult(_folders.Downloads);

        public void ShowMediaFile(string filepath) => Show(filepath);

        public void ShowMediaFile_Images(string filepath) => Show(filepath);

        public void SavePicture(string name, Stream data, string location = "temp")
        {
            var folder = HostFolders.Ensure(Path.Combine(Local, HostFolders.SafeName(string.IsNullOrWhiteSpace(location) ? "temp" : location)));
            HostFolders.Write(Path.Combine(folder, HostFolders.SafeName(name)), data);
        }

        /// <summary>As the UWP head: the file goes to IM_Findings_Attachment/findings_download_img (printed, as a head shows a download); the local folder is returned.</summary>
        public Task<string> GetDownloadedImageDocFilePath(string fileExtension, Stream stream, string imagesFolder, string location, bool isFinding)
        {
            var name = (isFinding ? "Inspection_Findings_Attachment_" : "Inspection_Attachment_") + HostFolders.Stamp() + fileExtension;
            var folder = HostFolders.Ensure(Path.Combine(Local, "IM_Findings_Attachment", "findings_download_img"));
            Saved(HostFolders.NewFile(folder, name), stream);
            return Task.FromResult(Local);
        }

        /// <summary>As the UWP head: the file goes to IM_Attachment/download_img (printed); the local folder is returned.</summary>
        public Task<string> GetDownloadedImageDocFilePathn(string fileExtension, Stream stream, string imagesFolder, string location, bool isFinding)
        {
            var name = (isFinding ? "Inspection_FindingsAttachment_" : "Inspection_Attachment_") + HostFolders.Stamp() + fileExtension;
            var folder = HostFolders.Ensure(Path.Combine(Local, "IM_Attachment", "download_img"));
            Saved(HostFolders.NewFile(folder, name), stream);
            return Task.FromResult(Local);
        }

        /// <summary>Saves an attachment in a temporary folder (emptied by DeleteDirectory); returns the file's path.</summary>
        public Task<string> GetDownloadedImagesPath(string fileExtension, Stream stream, string imagesFolder, string location, bool isFinding)
            => Task.FromResult(SaveDownload(Path.Combine(_folders.Temp, FolderName(imagesFolder)), fileExtension, stream, isFinding));

        /// <summary>Saves an attachment in the user's downloads; returns the folder.</summary>
        public Task<string> GetDownloadedImagesFolder(string fileExtension, Stream stream, string imagesFolder, string location, bool isFinding)
        {
            var folder = Path.Combine(_folders.Downloads, FolderName(imagesFolder));
            SaveDownload(folder, fileExtension, stream, isFinding);
            return Task.FromResult(folder);
        }

        /// <summary>Saves an attachment in the user's downloads; returns the file's path.</summary>
        public Task<string> GetDownloadedImagesFilePath(string fileExtension, Stream stream, string imagesFolder, string location, bool isFinding)
            => Task.FromResult(SaveDownload(Path.Combine(_folders.Downloads, FolderName(imagesFolder)), fileExtension, stream, isFinding));

        /// <summary>Empties the temporary folder.</summary>
        public void DeleteDirectory()
        {
            var temp = Path.Combine(Local, "temp");
            if (Directory.Exists(temp))
                Directory.Delete(temp, true);
        }

        private static string FolderName(string imagesFolder)
            => string.IsNullOrWhiteSpace(imagesFolder) ? "images" : HostFolders.SafeName(imagesFolder);

        private static string SaveDownload(string folder, string fileExtension, Stream stream, bool isFinding)
        {
            HostFolders.Ensure(folder);
            var name = (isFinding ? "Inspection_Findings_Attachment_" : "Inspection_Attachment_") + HostFolders.Stamp() + fileExtension;
            var path = HostFolders.NewFile(folder, name);
            HostFolders.Write(path, stream);
            return path;
        }

        private static void Saved(string path, Stream stream)
        {
            HostFolders.Write(path, stream);
            HostConsole.Say($"saved: {path} ({new FileInfo(path).Length} bytes)");
        }

        private static void Show(string filepath)
        {
            var info = new FileInfo(filepath ?? string.Empty);
            HostConsole.Say(info.Exists ? $"open-file: {info.FullName} ({info.Length} bytes)" : $"open-file: {filepath} (no such file)");
        }
    }
}
