// Stand-in for Plugin.FilePicker (not served): CrossFilePicker.Current, by default a console picker that writes a prompt line and reads a file path from Console.In (an empty line cancels).
namespace Plugin.FilePicker
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using Plugin.FilePicker.Abstractions;

    /// <summary>The file picker of the platform.</summary>
    public static class CrossFilePicker
    {
        private static readonly Lazy<IFilePicker> Default = new Lazy<IFilePicker>(() => new ConsoleFilePicker());
        private static IFilePicker _current;

        /// <summary>The picker (by default <see cref="ConsoleFilePicker"/>); a host may set its own.</summary>
        public static IFilePicker Current
        {
            get => _current ?? Default.Value;
            set => _current = value;
        }
    }

    /// <summary>
    /// Picks a file on the console: writes one prompt line to Console.Out and reads one line from Console.In
    /// (off the calling thread). The line is the file's path, absolute or relative to the working folder,
    /// optionally in quotes. An empty line or the end of input cancels (null); so does a path that names no file
    /// or, when extensions are among the allowed types, a file with another extension (a line says why).
    /// </summary>
    public sealed class ConsoleFilePicker : IFilePicker
    {
        public async Task<FileData> PickFile(string[] allowedTypes = null)
        {
            var extensions = (allowedTypes ?? new string[0])
                .Where(t => !string.IsNullOrWhiteSpace(t) && t.Trim().StartsWith(".", StringComparison.Ordinal))
                .Select(t => t.Trim())
                .ToList();
            var prompt = "Pick a file: type its path (empty line: cancel)";
            if (extensions.Count > 0)
                prompt += " [" + string.Join(", ", extensions) + "]";
            Say(prompt);

            var line = await Task.Run(() => Console.In.ReadLine()).ConfigureAwait(false);
            var text = line?.Trim();
            if (string.IsNullOrEmpty(text))
                return null;
            if (text.Length >= 2 && (text[0] == '"' || text[0] == '\'') && text[text.Length - 1] == text[0])
                text = text.Substring(1, text.Length - 2);

            string path;
            try
            {
                path = Path.GetFullPath(text);
            }
            catch (Exception)
            {
                Say($"'{text}' is not a file path.");
                return null;
            }
            if (!File.Exists(path))
            {
                Say($"No file at {path}.");
                return null;
            }
            if (extensions.Count > 0
                && !extensions.Any(e => string.Equals(Path.GetExtension(path), e, StringComparison.OrdinalIgnoreCase)))
            {
                Say($"{Path.GetFileName(path)} is not of an allowed type ({string.Join(", ", extensions)}).");
                return null;
            }
            return new FileData(path);
        }

        private static void Say(string text)
        {
            Console.Out.WriteLine(text);
            Console.Out.Flush();
        }
    }
}
