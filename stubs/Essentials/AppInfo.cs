// Stand-in for Xamarin.Essentials (platform part, this machine): AppInfo and FileSystem from the host's settings.
using System.IO;

namespace Xamarin.Essentials
{
    /// <summary>The app's identity as the host installs it.</summary>
    public static class AppInfo
    {
        public static string PackageName => HostPlatform.PackageName;

        public static string Name => HostPlatform.AppName;

        public static string VersionString => HostPlatform.VersionString;

        public static string BuildString => HostPlatform.BuildString;
    }

    /// <summary>The app's own folder: the host's data folder (--data).</summary>
    public static class FileSystem
    {
        public static string AppDataDirectory
        {
            get
            {
                var folder = HostPlatform.AppDataDirectory;
                Directory.CreateDirectory(folder);
                return folder;
            }
        }
    }
}
