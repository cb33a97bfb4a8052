// Host stand-in (a platform head, headless): the head's Prism IPlatformInitializer, registering this machine's platform services in the app's container.
using EvraTo.DeviceInfoDetails.DependencyService;
using Inspection.Management.Data;
using Inspection.Management.Services;
using Inspection.Management.Services.DependencyService;
using Prism;
using Prism.Ioc;

namespace Inspection.Management.Host
{
    /// <summary>
    /// Runs after the app's own RegisterTypes: the services the app gets by constructor injection (the SQLite
    /// IDbConnection, IDeviceInformation, IMediaService, IServerConnectionResolver) and, for constructors that
    /// ask for them too, the ones it otherwise gets through DependencyService. All as single instances.
    /// </summary>
    public sealed class HostPlatformInitializer : IPlatformInitializer
    {
        private readonly HostServices _services;

        public HostPlatformInitializer(HostServices services)
        {
            _services = services;
        }

        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterInstance<IDbConnection>(_services.Database);
            containerRegistry.RegisterInstance<IDeviceInformation>(_services.DeviceInformation);
            containerRegistry.RegisterInstance<IMediaService>(_services.Media);
            ((Services.MediaServiceHost)_services.Media).Events = () => ((IContainerProvider)containerRegistry).Resolve<Prism.Events.IEventAggregator>();
            containerRegistry.RegisterInstance<IServerConnectionResolver>(_services.ServerConnectionResolver);
            containerRegistry.RegisterInstance<ISave>(_services.Save);
            containerRegistry.RegisterInstance<IUsbServices>(_services.Usb);
            containerRegistry.RegisterInstance<IWebViewDataCleaner>(_services.WebViewDataCleaner);
            containerRegistry.RegisterInstance<IAndroidVersionService>(_services.AndroidVersion);
            containerRegistry.RegisterInstance<IImageOrientationService>(_services.ImageOrientation);
            containerRegistry.RegisterInstance<ISafeAreaService>(_services.SafeArea);
            containerRegistry.RegisterInstance<IBaseUrl>(_services.BaseUrl);
            containerRegistry.RegisterInstance<IDeviceDetails>(_services.DeviceDetails);
        }
    }
}
