// Host stand-in (a platform head, headless): Xamarin.Forms' platform services (IPlatformServices), device info, ticker, system resources and isolated storage for this machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Inspection.Management.Host
{
    /// <summary>What a platform head gives Xamarin.Forms, on the host's UI thread and without a screen.</summary>
    public sealed class HeadlessPlatformServices : IPlatformServices
    {
        private static readonly HttpClient Http = new HttpClient();
        private readonly UiThread _ui;
        private readonly string _storageFolder;

        public HeadlessPlatformServices(UiThread ui, string runtimePlatform, string storageFolder)
        {
            _ui = ui;
            RuntimePlatform = runtimePlatform;
            _storageFolder = storageFolder;
        }

        /// <summary>Called when the app asks the platform to quit.</summary>
        public Action Quit { get; set; }

        public bool IsInvokeRequired => !_ui.IsCurrent;

        /// <summary>
        /// Always Light here, whatever the machine's settings, whereas a real head reports the
        /// operating system's current theme.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform { get; }

        public void BeginInvokeOnMainThread(Action action) => _ui.Post(action);

        public Ticker CreateTicker() => new HeadlessTicker(_ui);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => Hex(SHA256.HashData(Encoding.UTF8.GetBytes(input ?? string.Empty)));

        public string GetMD5Hash(string input) => Hex(MD5.HashData(Encoding.UTF8.GetBytes(input ?? string.Empty)));

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                // The sizes are fixed numbers that ignore targetElementType and useOldSizes,
                // unlike a real head, whose sizes vary with the platform, the element type and the
                // old-sizes switch.
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 12;
                case NamedSize.Medium: return 15;
                case NamedSize.Large: return 20;
                case NamedSize.Body: return 14;
                case NamedSize.Header: return 46;
                case NamedSize.Title: return 24;
                case NamedSize.Subtitle: return 20;
                case NamedSize.Caption: return 12;
                default: return 14;
            }
        }

        /// <summary>
        /// Every name gives Color.Default in this stub, unlike a real head, which looks the name up
        /// among the platform's named colors.
        /// </summary>
        public Color GetNamedColor(string name) => Color.Default;

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            var response = await Http.GetAsync(uri, HttpCompletionOption.ResponseHeadersRead, cancellationToken).ConfigureAwait(false);
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsStreamAsync(cancellationToken).ConfigureAwait(false);
        }

        public IIsolatedStorageFile GetUserStoreForApplication() => new FolderStorage(_storageFolder);

        /// <summary>The addresses Device.OpenUri was asked to open, in order.</summary>
        public List<Uri> OpenedUris { get; } = new List<Uri>();

        public void OpenUriAction(Uri uri)
        {
            lock (OpenedUris)
                OpenedUris.Add(uri);
            HostConsole.Say("open-uri: " + uri);
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            var period = interval < TimeSpan.FromMilliseconds(1) ? TimeSpan.FromMilliseconds(1) : interval;
            timer = new Timer(_ => _ui.Post(() =>
            {
                bool again;
                try
                {
                    again = callback();
                }
                catch
                {
                    timer.Dispose();
                    throw;
                }
                if (again)
                    timer.Change(period, Timeout.InfiniteTimeSpan);
                else
                    timer.Dispose();
            }), null, Timeout.Infinite, Timeout.Infinite);
            timer.Change(period, Timeout.InfiniteTimeSpan);
        }

        public void QuitApplication() => Quit?.Invoke();

        /// <summary>
        /// Every view measures as zero by zero here, unlike a real head, which measures the native
        /// control within the given constraints.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
            => new SizeRequest(new Size(0, 0));

        private static string Hex(byte[] bytes)
        {
            var text = new StringBuilder(bytes.Length * 2);
            foreach (var b in bytes)
                text.Append(b.ToString("x2"));
            return text.ToString();
        }
    }

    /// <summary>
    /// The animation clock. Without a screen nothing is drawn, so it reports animations as switched off
    /// (SystemEnabled false): Xamarin.Forms then jumps every animation to its end at once.
    /// </summary>
    public sealed class HeadlessTicker : Ticker
    {
        private readonly UiThread _ui;
        private Timer _timer;

        public HeadlessTicker(UiThread ui)
        {
            _ui = ui;
        }

        public override bool SystemEnabled => false;

        protected override void EnableTimer()
        {
            _timer?.Dispose();
            _timer = new Timer(_ => _ui.Post(() => SendSignals()), null, 16, 16);
        }

        protected override void DisableTimer()
        {
            _timer?.Dispose();
            _timer = null;
        }
    }

    /// <summary>The screen the idiom stands for (no screen is drawn on).</summary>
    public sealed class HeadlessDeviceInfo : Xamarin.Forms.Internals.DeviceInfo
    {
        public HeadlessDeviceInfo(string idiom)
        {
            switch (idiom)
            {
                case "Phone":
                    PixelScreenSize = new Size(1080, 2340);
                    ScalingFactor = 2.625;
                    CurrentOrientation = DeviceOrientation.Portrait;
                    break;
                case "Tablet":
                    PixelScreenSize = new Size(2048, 1536);
                    ScalingFactor = 2;
                    CurrentOrientation = DeviceOrientation.Landscape;
                    break;
                default:
                    PixelScreenSize = new Size(1920, 1080);
                    ScalingFactor = 1;
                    CurrentOrientation = DeviceOrientation.Landscape;
                    break;
            }
            ScaledScreenSize = new Size(PixelScreenSize.Width / ScalingFactor, PixelScreenSize.Height / ScalingFactor);
        }

        public override Size PixelScreenSize { get; }

        public override Size ScaledScreenSize { get; }

        public override double ScalingFactor { get; }
    }

    /// <summary>The platform's system resources (the Device.Styles keys): none here, an empty dictionary.</summary>
    public sealed class HeadlessSystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    /// <summary>Application.Properties' store: a folder of the data directory.</summary>
    public sealed class FolderStorage : IIsolatedStorageFile
    {
        private readonly string _root;

        public FolderStorage(string root)
        {
            _root = root;
            Directory.CreateDirectory(root);
        }

        private string Full(string path) => Path.Combine(_root, path ?? string.Empty);

        public Task CreateDirectoryAsync(string path)
        {
            Directory.CreateDirectory(Full(path));
            return Task.CompletedTask;
        }

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access)
            => Task.FromResult<Stream>(new FileStream(Full(path), mode, access));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
            => Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
    }
}
