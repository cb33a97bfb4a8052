// Host stand-in (a platform head, headless): Xamarin.Forms.Forms.Init's part for this host: platform services, device info and idiom, system resources, this machine's Essentials, and the dialogs.
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Inspection.Management.Host
{
    public static class HeadlessPlatform
    {
        /// <summary>MessagingCenter holds its subscribers weakly: this keeps the dialogs subscribed for the host's life.</summary>
        private static Dialogs _dialogs;

        /// <summary>Sets Xamarin.Forms and Xamarin.Essentials up as the played head would. On the UI thread.</summary>
        public static HeadlessPlatformServices Init(HostOptions options, UiThread ui, LineSource lines, string propertiesFolder, Action quit)
        {
            var services = new HeadlessPlatformServices(ui, options.Platform, propertiesFolder) { Quit = quit };
            Device.PlatformServices = services;
            Device.Info = new HeadlessDeviceInfo(options.Idiom);
            Device.SetIdiom(TargetIdiomOf(options.Idiom));
            Device.SetFlags(Array.Empty<string>());
            Device.SetFlowDirection(FlowDirection.LeftToRight);
            DependencyService.Register<ISystemResourcesProvider, HeadlessSystemResources>();

            Xamarin.Essentials.HostPlatform.Platform = EssentialsPlatform(options.Platform);
            Xamarin.Essentials.HostPlatform.Idiom = EssentialsIdiom(options.Idiom);
            Xamarin.Essentials.HostPlatform.AppDataDirectory = options.DataDirectory;
            if (options.AppVersion != null)
                Xamarin.Essentials.HostPlatform.VersionString = options.AppVersion;

            _dialogs = new Dialogs(lines);
            _dialogs.Subscribe();
            return services;
        }

        public static TargetIdiom TargetIdiomOf(string idiom)
        {
            switch (idiom)
            {
                case "Phone": return TargetIdiom.Phone;
                case "Tablet": return TargetIdiom.Tablet;
                default: return TargetIdiom.Desktop;
            }
        }

        private static Xamarin.Essentials.DevicePlatform EssentialsPlatform(string platform)
        {
            switch (platform)
            {
                case "Android": return Xamarin.Essentials.DevicePlatform.Android;
                case "iOS": return Xamarin.Essentials.DevicePlatform.iOS;
                default: return Xamarin.Essentials.DevicePlatform.UWP;
            }
        }

        private static Xamarin.Essentials.DeviceIdiom EssentialsIdiom(string idiom)
        {
            switch (idiom)
            {
                case "Phone": return Xamarin.Essentials.DeviceIdiom.Phone;
                case "Tablet": return Xamarin.Essentials.DeviceIdiom.Tablet;
                default: return Xamarin.Essentials.DeviceIdiom.Desktop;
            }
        }
    }
}
