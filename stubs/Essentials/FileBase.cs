// Stand-in for Xamarin.Essentials (platform part, this machine): FileBase, FileResult, ReadOnlyFile and OpenFileRequest over files of this machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>A file on this machine, by full path.</summary>
    public abstract class FileBase
    {
        private string _contentType;

        internal FileBase(string fullPath)
        {
            if (fullPath == null)
                throw new ArgumentNullException(nameof(fullPath));
            if (string.IsNullOrWhiteSpace(fullPath))
                throw new ArgumentException("The file needs a path.", nameof(fullPath));
            FullPath = Path.GetFullPath(fullPath);
            FileName = Path.GetFileName(FullPath);
        }

        internal FileBase(string fullPath, string contentType)
            : this(fullPath)
        {
            _contentType = contentType;
        }

        public FileBase(FileBase file)
        {
            if (file == null)
                throw new ArgumentNullException(nameof(file));
            FullPath = file.FullPath;
            FileName = file.FileName;
            _contentType = file._contentType;
        }

        public string FullPath { get; internal set; }

        public string ContentType
        {
            // The real class asks the platform's own MIME registry. This stub looks the extension
            // up in the fixed ContentTypes table, ignoring case, so ".JPG" gives image/jpeg, and
            // an extension that is not listed, or no extension, gives application/octet-stream.
            // Once worked out, the type is kept in _contentType.
            get => _contentType ?? (_contentType = ContentTypes.ForExtension(Path.GetExtension(FullPath)));
            set => _contentType = value;
        }

        public string FileName { get; set; }

        public Task<Stream> OpenReadAsync()
            => Task.FromResult<Stream>(new FileStream(FullPath, FileMode.Open, FileAccess.Read, FileShare.Read));
    }

    /// <summary>A file the user picked or captured.</summary>
    public class FileResult : FileBase
    {
        public FileResult(string fullPath)
            : base(fullPath)
        {
        }

        public FileResult(string fullPath, string contentType)
            : base(fullPath, contentType)
        {
        }

        public FileResult(FileBase file)
            : base(file)
        {
        }
    }

    /// <summary>A file handed to another program to show.</summary>
    public class ReadOnlyFile : FileBase
    {
        public ReadOnlyFile(string fullPath)
            : base(fullPath)
        {
        }

        public ReadOnlyFile(string fullPath, string contentType)
            : base(fullPath, contentType)
        {
        }

        public ReadOnlyFile(FileBase file)
            : base(file)
        {
        }
    }

    /// <summary>What Launcher.OpenAsync opens.</summary>
    public class OpenFileRequest
    {
        public OpenFileRequest()
        {
        }

        public OpenFileRequest(string title, ReadOnlyFile file)
        {
            Title = title;
            File = file;
        }

        public string Title { get; set; }

        public ReadOnlyFile File { get; set; }
    }

    /// <summary>MIME types by file extension, for the kinds of files the app handles.</summary>
    internal static class ContentTypes
    {
        private static readonly Dictionary<string, string> ByExtension = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            [".jpg"] = "image/jpeg",
            [".jpeg"] = "image/jpeg",
            [".png"] = "image/png",
            [".gif"] = "image/gif",
            [".bmp"] = "image/bmp",
            [".heic"] = "image/heic",
            [".mp4"] = "video/mp4",
            [".mov"] = "video/quicktime",
            [".pdf"] = "application/pdf",
            [".txt"] = "text/plain",
            [".csv"] = "text/csv",
            [".json"] = "application/json",
            [".doc"] = "application/msword",
            [".docx"] = "application/vnd.openxmlformats-officedocument.wordprocessingml.document",
            [".xls"] = "application/vnd.ms-excel",
            [".xlsx"] = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
            [".ppt"] = "application/vnd.ms-powerpoint",
            [".pptx"] = "application/vnd.openxmlformats-officedocument.presentationml.presentation",
            [".zip"] = "application/zip",
        };

        internal static string ForExtension(string extension)
            => extension != null && ByExtension.TryGetValue(extension, out var type) ? type : "application/octet-stream";
    }
}
