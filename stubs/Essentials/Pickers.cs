// Stand-in for Xamarin.Essentials (platform part, this machine): FilePicker and MediaPicker ask on the console for the path of a file on this machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class PickOptions
    {
        public string PickerTitle { get; set; }
    }

    public class MediaPickerOptions
    {
        public string Title { get; set; }
    }

    /// <summary>
    /// The platform's file dialog: prints a question and reads one line from standard input, the path of a
    /// file (PickMultipleAsync: paths separated by ';'). An empty line (or the end of input) cancels: null.
    /// </summary>
    public static class FilePicker
    {
        public static async Task<FileResult> PickAsync(PickOptions options = null)
        {
            var title = options?.PickerTitle ?? "pick a file";
            HostPlatform.Say($"file-picker: {title}; type the path of a file (empty line = cancel):");
            var line = (await HostPlatform.ReadAnswerAsync().ConfigureAwait(false))?.Trim();
            if (string.IsNullOrEmpty(line))
                return null;
            var path = Unquote(line);
            if (!File.Exists(path))
            {
                HostPlatform.Say($"file-picker: no such file: {path}");
                return null;
            }
            return new FileResult(path);
        }

        public static async Task<IEnumerable<FileResult>> PickMultipleAsync(PickOptions options = null)
        {
            var title = options?.PickerTitle ?? "pick files";
            HostPlatform.Say($"file-picker: {title}; type the paths of files separated by ';' (empty line = cancel):");
            var line = (await HostPlatform.ReadAnswerAsync().ConfigureAwait(false))?.Trim();
            if (string.IsNullOrEmpty(line))
                return null;
            var results = new List<FileResult>();
            foreach (var part in line.Split(';').Select(p => Unquote(p.Trim())).Where(p => p.Length > 0))
            {
                if (File.Exists(part))
                    results.Add(new FileResult(part));
                else
                    HostPlatform.Say($"file-picker: no such file: {part}");
            }
            return results.Count == 0 ? null : results;
        }

        internal static string Unquote(string text)
        {
            if (text.Length >= 2 && ((text[0] == '"' && text[text.Length - 1] == '"') || (text[0] == '\'' && text[text.Length - 1] == '\'')))
                return text.Substring(1, text.Length - 2);
            return text;
        }
    }

    /// <summary>
    /// The platform's camera: there is none here, so the question asks for the path of an image file that
    /// stands for the photograph; it is copied into the app's cache folder as a new capture, as the camera
    /// app would write it. An empty line cancels: null.
    /// </summary>
    public static class MediaPicker
    {
        public static async Task<FileResult> CapturePhotoAsync(MediaPickerOptions options = null)
        {
            var title = options?.Title ?? "take a photo";
            HostPlatform.Say($"camera: {title}; type the path of an image file to stand for the photo (empty line = cancel):");
            var line = (await HostPlatform.ReadAnswerAsync().ConfigureAwait(false))?.Trim();
            if (string.IsNullOrEmpty(line))
                return null;
            var source = FilePicker.Unquote(line);
            if (!File.Exists(source))
            {
                HostPlatform.Say($"camera: no such file: {source}");
                return null;
            }
            var folder = Path.Combine(FileSystem.AppDataDirectory, "cache");
            Directory.CreateDirectory(folder);
            var extension = Path.GetExtension(source);
            if (string.IsNullOrEmpty(extension))
                extension = ".jpg";
            var target = Path.Combine(folder, "IMG_" + DateTime.Now.ToString("yyyyMMdd_HHmmssfff") + extension);
            File.Copy(source, target, true);
            return new FileResult(target);
        }
    }
}
