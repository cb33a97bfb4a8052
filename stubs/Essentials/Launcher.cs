// Stand-in for Xamarin.Essentials (platform part, this machine): Launcher prints the file it would open, there is no desktop to open it on; Browser prints the address and loads it, as a browser would, without showing it.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>Opens a file in the program the platform chooses: here it prints the file and its size.</summary>
    public static class Launcher
    {
        public static Task OpenAsync(OpenFileRequest request)
        {
            if (request == null)
                throw new ArgumentNullException(nameof(request));
            if (request.File == null)
                throw new ArgumentNullException(nameof(request) + "." + nameof(request.File));
            var path = request.File.FullPath;
            var info = new FileInfo(path);
            if (!info.Exists)
                throw new FileNotFoundException("The file to open does not exist.", path);
            HostPlatform.Say($"open-file: {path} ({info.Length} bytes, {request.File.ContentType})");
            return Task.CompletedTask;
        }
    }

    /// <summary>Opens a web page: here it prints the address, and the console browser loads it (following redirects to http(s) addresses) in the background, unseen.</summary>
    public static class Browser
    {
        public static Task OpenAsync(string uri, BrowserLaunchMode launchMode)
        {
            if (string.IsNullOrWhiteSpace(uri))
                throw new ArgumentNullException(nameof(uri));
            // As the platforms do: the text must be an absolute address.
            new Uri(uri, UriKind.Absolute);
            HostPlatform.Say($"open-browser: {uri} ({launchMode})");
            _ = Task.Run(async () =>
            {
                var address = uri;
                for (var hops = 0; address != null && address.StartsWith("http", StringComparison.OrdinalIgnoreCase) && hops < 10; hops++)
                    address = (await HostBrowser.LoadAsync(address)).Location;
            });
            return Task.CompletedTask;
        }
    }

    public enum BrowserLaunchMode
    {
        SystemPreferred = 0,
        External = 1,
    }
}
