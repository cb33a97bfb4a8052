// Host stand-in (a platform head, headless): the app's folders under --data DIR (the app's local folder, as a head's LocalFolder / app data folder).
using System;
using System.Globalization;
using System.IO;

namespace Inspection.Management.Host.Services
{
    /// <summary>
    /// DIR is the app's local folder (UWP's ApplicationData.LocalFolder, Essentials' AppDataDirectory): the database,
    /// reports and exports. Inside it: temp/ (files opened once), cache/ (camera captures), Downloads/ (attachments
    /// saved for the user), Transfer/ (the folder a desktop reads and writes over USB), Properties/ (Application.Properties).
    /// </summary>
    public sealed class HostFolders
    {
        public HostFolders(string dataDirectory)
        {
            Root = Path.GetFullPath(dataDirectory);
            Directory.CreateDirectory(Root);
        }

        public string Root { get; }

        public string Temp => Ensure(Path.Combine(Root, "temp"));

        public string Downloads => Ensure(Path.Combine(Root, "Downloads"));

        public string Transfer => Ensure(Path.Combine(Root, "Transfer"));

        public string Properties => Ensure(Path.Combine(Root, "Properties"));

        public static string Ensure(string folder)
        {
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>A time stamp like the heads put into file names.</summary>
        public static string Stamp(string format = "yyyyMMddhhmmssff") => DateTime.Now.ToString(format, CultureInfo.InvariantCulture);

        /// <summary>The path of a new file: <paramref name="name"/> in <paramref name="folder"/>, with " (2)", " (3)"... when taken.</summary>
        public static string NewFile(string folder, string name)
        {
            var path = Path.Combine(folder, name);
            var stem = Path.GetFileNameWithoutExtension(name);
            var extension = Path.GetExtension(name);
            for (var n = 2; File.Exists(path); n++)
                path = Path.Combine(folder, $"{stem} ({n}){extension}");
            return path;
        }

        /// <summary>Removes characters a file name can't hold here (or on Windows, where the files may go).</summary>
        public static string SafeName(string text)
        {
            var name = text ?? string.Empty;
            foreach (var c in Path.GetInvalidFileNameChars())
                name = name.Replace(c, '_');
            foreach (var c in new[] { '\\', ':', '*', '?', '"', '<', '>', '|' })
                name = name.Replace(c, '_');
            return name;
        }

        /// <summary>Writes the rest of <paramref name="stream"/> to a new file.</summary>
        public static void Write(string path, Stream stream)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var file = File.Create(path))
            {
                if (stream != null)
                {
                    if (stream.CanSeek)
                        stream.Position = 0;
                    stream.CopyTo(file);
                }
            }
        }
    }
}
