/*
 * Builds file paths for reports, images and exports under the app's local data folder or the temp
 * folder, each name kept distinct by a timestamp suffix. The path builders only compose a name and
 * hand it back in an already completed task; nothing is created on disk. The two attachment
 * methods also create a fixed subfolder and copy the given stream into a new file there, picking
 * the filename prefix from isFinding. Other members return null or do nothing.
 */
#region Using Directives

#region References
using Inspection.Management.Helpers;
using System;
using System.IO;
using Windows.Storage;
using Windows.Storage.Pickers;
#endregion

using Inspection.Management.Model.Config;
using System.Threading.Tasks;
using Windows.System;

#endregion

namespace Inspection.Management.UWP.Services
{
    class SaveUWP : ISave
    {
        /// <summary>
        /// Returns null itself, not a task wrapping null; the async variants complete with a null
        /// result instead.
        /// </summary>
        public Task<string> GetDownloadedImageFilePath()
        {
            return null;
        }
        public async Task<string> GetTransferDataFilePath()
        {
            await Task.CompletedTask;
            return null;
        }
        public Task<string> GetErrorLogPdfFilePath()
        {
            // The stamp is year, month, day, 12-hour hour, minutes, seconds and hundredths with no
            // AM/PM marker, so 02:05 and 14:05 on the same day give the same hour digits.
            var filename = "Inspection_Error_Log_Reoprt_" + DateTime.Now.ToString("yyyyMMddhhmmssff") + ".pdf";

            // Task.FromResult wraps the path in a finished task, so awaiting it never yields to
            // other work.
            return Task.FromResult(Path.Combine(ApplicationData.Current.LocalFolder.Path, filename));
        }
        public Task<string> GetPdfFilePath()
        {
            var filename = "Inspection_Finding_Report_" + DateTime.Now.ToString("yyyyMMddhhmmssff") + ".pdf";

            return Task.FromResult(Path.Combine(ApplicationData.Current.LocalFolder.Path, filename));
        }
        /// <summary>
        /// The caller supplies the prefix and extension; with the default, prefix "Rpt_" gives Rpt_
        /// followed by the 16-digit stamp and .pdf.
        /// </summary>
        public Task<string> GetPdfDocFilePath(string prefixText, string extension = ".pdf")
        {
            var filename = prefixText + DateTime.Now.ToString("yyyyMMddhhmmssff") + extension;

            return Task.FromResult(Path.Combine(ApplicationData.Current.LocalFolder.Path, filename));
        }
        /// <summary>
        /// The extension is appended straight after the stamp, so it needs its leading dot, e.g.
        /// ".jpg".
        /// </summary>
        public Task<string> GetImageFilePath(string fileExtension)
        {
            var filename = "IMG_" + DateTime.Now.ToString("yyyyMMddhhmmssff") + fileExtension;

            string path = Path.Combine(ApplicationData.Current.LocalFolder.Path, filename);

            return Task.FromResult(path);
        }
        public Task<string> GetImageDocFilePath(string fileExtension)
        {
            // Same as GetImageFilePath but without a prefix, so the name is only the stamp plus
            // extension.
            var filename = "" + DateTime.Now.ToString("yyyyMMddhhmmssff") + fileExtension;

            string path = Path.Combine(ApplicationData.Current.LocalFolder.Path, filename);

            return Task.FromResult(path);
        }


        public Task<string> GetTxtFilePath(string strvesselnm)
        {
            // Uses a different stamp: day, full month name, year, then 12-hour time and the AM/PM
            // designator, giving a name like
            // Inspection_Export_<vessel>_<day><MonthName><year>_02_05_PM.txt; month name and
            // designator follow the current culture.
            var filename = "Inspection_Export_" + strvesselnm + "_" + DateTime.Now.ToString("ddMMMMyyyy_hh_mm_tt") + ".txt";
            return Task.FromResult(Path.Combine(ApplicationData.Current.LocalFolder.Path, filename));
        }
        public Task<string> GetFileexportPath()
        {
            // Returns the local folder itself, not a file inside it.
            var filename = ApplicationData.Current.LocalFolder.Path;

            return Task.FromResult(filename);
        }
        public void SavePicture(string name, System.IO.Stream data, string location = "temp")
        {
            throw new NotImplementedException();
        }

        public void ShowMediaFile(string filepath)
        {
            throw new NotImplementedException();
        }
        public void ShowMediaFile_Images(string filepath)
        {
            throw new NotImplementedException();
        }
        public Task<string> GetFilePath(string prefixText, string extension = ".pdf")
        {
            var filename = prefixText + DateTime.Now.ToString("yyyyMMddhhmmssff") + extension;

            // Unlike the other name builders, this one places the file in the system temp
            // directory.
            return Task.FromResult(Path.Combine(System.IO.Path.GetTempPath(), filename));
        }


        public Task<string> GetQuestionPdfFilePath()
        {
            var filename = "Inspection_Question_Reoprt_" + DateTime.Now.ToString("yyyyMMddhhmmssff") + ".pdf";

            return Task.FromResult(Path.Combine(ApplicationData.Current.LocalFolder.Path, filename));
        }

        /// <summary>
        /// Gets the downloaded image doc file path.
        /// </summary>
        /// <param name="fileExtension">The file extension.</param>
        /// <param name="stream">The stream.</param>
        /// <param name="imagesFolder">The images folder.</param>
        /// <param name="location">The location.</param>
        /// <param name="isFinding">if set to <c>true</c> [is finding].</param>
        /// <returns>Task&lt;System.String&gt;.</returns>
        public Task<string> GetDownloadedImageDocFilePath(string fileExtension, Stream stream, string imagesFolder, string location, bool isFinding)
        {
            // The location argument is overwritten, so every call writes into
            // IM_Findings_Attachment/findings_download_img under the local folder.
            location = "findings_download_img";
            string filename = "";
            if (isFinding)
            {
                filename = "Inspection_Findings_Attachment_" + DateTime.Now.ToString("yyyyMMddhhmmssff") + fileExtension;
            }
            else
            {
                filename = "Inspection_Attachment_" + DateTime.Now.ToString("yyyyMMddhhmmssff") + fileExtension;
            }


            // Combining with an empty string leaves the local folder path unchanged; this root,
            // not the written file's path, is what the method returns.
            string UWP_imgs = Path.Combine(ApplicationData.Current.LocalFolder.Path, "");
            string imgpath = Path.Combine(UWP_imgs, "IM_Findings_Attachment", location);
            // CreateDirectory also creates missing parent folders and does nothing when the folder
            // already exists.
            Directory.CreateDirectory(imgpath);
            // File.Create replaces any file of the same name; the stream's Length sets both the
            // buffer size and the byte count, so the stream must report a length and is read from
            // its current position.
            using (System.IO.FileStream fs = File.Create(Path.Combine(imgpath, filename), (int)stream.Length))
            {
                byte[] bytesInStream = new byte[stream.Length];
                stream.Read(bytesInStream, 0, bytesInStream.Length);
                fs.Write(bytesInStream, 0, bytesInStream.Length);
            }

            return Task.FromResult(UWP_imgs);
        }
        /// <summary>
        /// Mirrors the method above with the IM_Attachment/download_img subfolder and a different
        /// findings prefix, and likewise returns the local folder root.
        /// </summary>
        public Task<string> GetDownloadedImageDocFilePathn(string fileExtension, Stream stream, string imagesFolder, string location, bool isFinding)
        {
            location = "download_img";
            string filename = "";
            if (isFinding)
            {
                filename = "Inspection_FindingsAttachment_" + DateTime.Now.ToString("yyyyMMddhhmmssff") + fileExtension;
            }
            else
            {
                filename = "Inspection_Attachment_" + DateTime.Now.ToString("yyyyMMddhhmmssff") + fileExtension;
            }

            string UWP_imgs = Path.Combine(ApplicationData.Current.LocalFolder.Path, "");
            string imgpath = Path.Combine(UWP_imgs, "IM_Attachment", location);
            Directory.CreateDirectory(imgpath);
            using (System.IO.FileStream fs = File.Create(Path.Combine(imgpath, filename), (int)stream.Length))
            {
                byte[] bytesInStream = new byte[stream.Length];
                stream.Read(bytesInStream, 0, bytesInStream.Length);
                fs.Write(bytesInStream, 0, bytesInStream.Length);
            }

            return Task.FromResult(UWP_imgs);
        }
        /// <summary>
        /// These async variants finish at once with a null result.
        /// </summary>
        public async Task<string> GetDownloadedImagesPath(string fileExtension, Stream stream, string imagesFolder, string location)
        {
            await Task.CompletedTask;
            return null;
        }

        public async Task<string> GetDownloadedImagesFilePath(string fileExtension, Stream stream, string imagesFolder, string location)
        {
            await Task.CompletedTask;
            return null;
        }

        public async Task<string> GetDownloadedImagesFolder(string fileExtension, Stream stream, string imagesFolder, string location)
        {
            await Task.CompletedTask;
            return null;
        }

        public void DeleteDirectory()
        {
        }

        /// <summary>
        /// These isFinding overloads return null directly rather than a task.
        /// </summary>
        public Task<string> GetDownloadedImagesPath(string fileExtension, Stream stream, string imagesFolder, string location, bool isFinding)
        {
            return null;
        }

        public Task<string> GetDownloadedImagesFolder(string fileExtension, Stream stream, string imagesFolder, string location, bool isFinding)
        {
            return null;
        }

        public Task<string> GetDownloadedImagesFilePath(string fileExtension, Stream stream, string imagesFolder, string location, bool isFinding)
        {
            return null;
        }
    }
}
