// Stand-in for Xamarin.Essentials (platform part, this machine): the values a platform head gives Essentials; set by the host (stubs/Host) at start.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// What the host tells Essentials about the platform it plays and this machine. Internal: only the host
    /// (InternalsVisibleTo InspectionManagement.Host) sets it, as a platform head initialises its own Essentials.
    /// </summary>
    internal static class HostPlatform
    {
        internal static DevicePlatform Platform { get; set; } = DevicePlatform.Unknown;

        internal static DeviceIdiom Idiom { get; set; } = DeviceIdiom.Unknown;

        internal static string AppDataDirectory { get; set; } = Path.Combine(Environment.CurrentDirectory, "data");

        internal static string PackageName { get; set; } = "com.example.inspectionmanagement";

        internal static string AppName { get; set; } = "Inspection Management";

        internal static string VersionString { get; set; } = "1.0.0";

        internal static string BuildString { get; set; } = "1";

        /// <summary>Writes one line for the person (or test) driving the host.</summary>
        internal static void Say(string text)
        {
            Console.Out.WriteLine(OneLine(text));
            Console.Out.Flush();
        }

        /// <summary>
        /// Reads the answer line from standard input off the calling thread, so the UI thread keeps running
        /// while the question waits. Null at the end of input.
        /// </summary>
        internal static Task<string> ReadAnswerAsync() => Task.Run(() => Console.In.ReadLine());

        internal static string OneLine(string text)
            => (text ?? string.Empty).Replace("\r\n", "\\n").Replace("\n", "\\n").Replace("\r", "\\n");

        /// <summary>Reads a small text file of the machine (e.g. under /sys), or null.</summary>
        internal static string ReadMachineFile(string path)
        {
            try
            {
                if (File.Exists(path))
                {
                    var text = File.ReadAllText(path).Trim();
                    return text.Length == 0 ? null : text;
                }
            }
            catch (Exception)
            {
            }
            return null;
        }
    }
}
