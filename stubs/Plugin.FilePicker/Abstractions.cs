// Stand-in for Plugin.FilePicker (not served): IFilePicker and FileData, the picker's contract and the file it returns.
namespace Plugin.FilePicker.Abstractions
{
    using System;
    using System.IO;
    using System.Threading.Tasks;

    /// <summary>Lets the user choose a file.</summary>
    public interface IFilePicker
    {
        /// <summary>
        /// Asks for a file; null when the user cancels. <paramref name="allowedTypes"/> limits the choice (file
        /// extensions such as ".txt", or platform type names); null allows every file.
        /// </summary>
        Task<FileData> PickFile(string[] allowedTypes = null);
    }

    /// <summary>A file the user chose.</summary>
    public class FileData
    {
        public FileData(string filePath)
        {
            FilePath = filePath ?? throw new ArgumentNullException(nameof(filePath));
            FileName = Path.GetFileName(filePath);
        }

        /// <summary>The file's name with its extension, without the folder.</summary>
        public string FileName { get; }

        /// <summary>The full path of the file.</summary>
        public string FilePath { get; }

        /// <summary>Opens the file for reading.</summary>
        public Stream GetStream() => File.OpenRead(FilePath);
    }
}
