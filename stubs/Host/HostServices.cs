// Host stand-in (a platform head, headless): the platform services of this machine, registered with Xamarin.Forms' DependencyService and (through HostPlatformInitializer) with Prism's container.
using EvraTo.DeviceInfoDetails.DependencyService;
using Inspection.Management.Data;
using Inspection.Management.Host.Services;
using Inspection.Management.Services;
using Inspection.Management.Services.DependencyService;
using Xamarin.Forms;

namespace Inspection.Management.Host
{
    /// <summary>One instance of each platform service, made for the options' data folder.</summary>
    public sealed class HostServices
    {
        public HostServices(HostOptions options, LineSource lines)
        {
            Folders = new HostFolders(options.DataDirectory);
            Save = new SaveHost(Folders);
            Usb = new UsbServicesHost(Folders.Root);
            WebViewDataCleaner = new WebViewDataCleanerHost();
            AndroidVersion = new AndroidVersionServiceHost();
            ImageOrientation = new ImageOrientationServiceHost();
            SafeArea = new SafeAreaServiceHost();
            Media = new MediaServiceHost(lines);
            ServerConnectionResolver = new ServerConnectionResolverHost();
            DeviceInformation = new DeviceInformationHost();
            BaseUrl = new BaseUrlHost();
            DeviceDetails = new DeviceDetailsHost(Folders);
            Database = new DbConnection(Folders.Root);
        }

        public HostFolders Folders { get; }
        public ISave Save { get; }
        public IUsbServices Usb { get; }
        public IWebViewDataCleaner WebViewDataCleaner { get; }
        public IAndroidVersionService AndroidVersion { get; }
        public IImageOrientationService ImageOrientation { get; }
        public ISafeAreaService SafeArea { get; }
        public IMediaService Media { get; }
        public IServerConnectionResolver ServerConnectionResolver { get; }
        public IDeviceInformation DeviceInformation { get; }
        public IBaseUrl BaseUrl { get; }
        public IDeviceDetails DeviceDetails { get; }

        /// <summary>The app's SQLite database, in the data folder.</summary>
        public IDbConnection Database { get; }

        /// <summary>What the app takes through DependencyService.Get (the heads' classes carry no [assembly: Dependency], so a head registers them).</summary>
        public void RegisterDependencies()
        {
            DependencyService.RegisterSingleton(Save);
            DependencyService.RegisterSingleton(Usb);
            DependencyService.RegisterSingleton(WebViewDataCleaner);
            DependencyService.RegisterSingleton(AndroidVersion);
            DependencyService.RegisterSingleton(ImageOrientation);
            DependencyService.RegisterSingleton(SafeArea);
            DependencyService.RegisterSingleton(BaseUrl);
            DependencyService.RegisterSingleton(DeviceDetails);
            DependencyService.RegisterSingleton(Media);
            DependencyService.RegisterSingleton(ServerConnectionResolver);
            DependencyService.RegisterSingleton(DeviceInformation);
            DependencyService.RegisterSingleton(Database);
        }
    }
}
