// Host stand-in (a platform head, headless): IDeviceInformation, IDeviceDetails, IBaseUrl and IServerConnectionResolver with this machine's values.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using EvraTo.DeviceInfoDetails.DependencyService;
using Inspection.Management.Model.Entities.Shared;
using Inspection.Management.Models;
using Inspection.Management.Services.DependencyService;
using Xamarin.Forms;

namespace Inspection.Management.Host.Services
{
    /// <summary>
    /// IDeviceInformation: the app's version and this machine's facts. AppDisplayVersion is "v." followed by the
    /// version (the callers strip "v." before System.Version parses the rest; no "d"/"u" letter: a release build).
    /// </summary>
    public sealed class DeviceInformationHost : IDeviceInformation
    {
        public DeviceDetails GetDeviceDetails()
        {
            var manufacturer = Xamarin.Essentials.DeviceInfo.Manufacturer;
            var info = Device.Info;
            return new DeviceDetails
            {
                AppDisplayVersion = "v." + Xamarin.Essentials.AppInfo.VersionString,
                AppBuildVersion = Xamarin.Essentials.AppInfo.BuildString,
                Brand = manufacturer,
                Manufacturer = manufacturer,
                Model = Xamarin.Essentials.DeviceInfo.Model,
                Osname = RuntimeInformation.IsOSPlatform(OSPlatform.Linux) ? "Linux" : RuntimeInformation.OSDescription,
                OsVersion = Environment.OSVersion.Version.ToString(),
                OsApiLevel = RuntimeInformation.OSDescription,
                ScreenSize = info == null ? string.Empty
                    : string.Format(CultureInfo.InvariantCulture, "{0}x{1}", info.PixelScreenSize.Width, info.PixelScreenSize.Height),
                Locale = string.IsNullOrEmpty(CultureInfo.CurrentCulture.Name) ? "en-US" : CultureInfo.CurrentCulture.Name,
                UserDevicename = Environment.MachineName,
            };
        }
    }

    /// <summary>IDeviceDetails (device inventory): the data folder's disk, this machine's id, and which of the asked-for apps is installed (this one).</summary>
    public sealed class DeviceDetailsHost : IDeviceDetails
    {
        private readonly HostFolders _folders;

        public DeviceDetailsHost(HostFolders folders)
        {
            _folders = folders;
        }

        public Task<double> GetRemainingStorage() => Task.FromResult((double)Drive().AvailableFreeSpace);

        public Task<double> GetTotalStorage() => Task.FromResult((double)Drive().TotalSize);

        /// <summary>The machine id (/etc/machine-id), else an id kept in the data folder.</summary>
        public Task<string> GetUniqueId()
        {
            foreach (var file in new[] { "/etc/machine-id", "/var/lib/dbus/machine-id" })
            {
                try
                {
                    if (File.Exists(file))
                    {
                        var id = File.ReadAllText(file).Trim();
                        if (id.Length > 0)
                            return Task.FromResult(id);
                    }
                }
                catch (Exception)
                {
                }
            }
            var kept = Path.Combine(_folders.Root, "device-id");
            if (!File.Exists(kept))
                File.WriteAllText(kept, Guid.NewGuid().ToString("N"));
            return Task.FromResult(File.ReadAllText(kept).Trim());
        }

        public Task<List<InstalledApps>> GetSoftwaresInstalled(List<string> appNameList, List<string> pakageNameList)
        {
            var installed = new List<InstalledApps>();
            var names = appNameList ?? new List<string>();
            var packages = pakageNameList ?? new List<string>();
            var since = Directory.GetCreationTime(_folders.Root);
            for (var i = 0; i < Math.Max(names.Count, packages.Count); i++)
            {
                var name = i < names.Count ? names[i] : null;
                var package = i < packages.Count ? packages[i] : null;
                var ours = string.Equals(package, Xamarin.Essentials.AppInfo.PackageName, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(name, Xamarin.Essentials.AppInfo.Name, StringComparison.OrdinalIgnoreCase);
                if (ours)
                {
                    installed.Add(new InstalledApps
                    {
                        appName = name ?? Xamarin.Essentials.AppInfo.Name,
                        packageName = package ?? Xamarin.Essentials.AppInfo.PackageName,
                        installedDate = since,
                    });
                }
            }
            return Task.FromResult(installed);
        }

        private DriveInfo Drive()
        {
            var root = Path.GetPathRoot(_folders.Root);
            var drive = DriveInfo.GetDrives()
                .Where(d => d.IsReady && _folders.Root.StartsWith(d.RootDirectory.FullName, StringComparison.Ordinal))
                .OrderByDescending(d => d.RootDirectory.FullName.Length)
                .FirstOrDefault();
            return drive ?? new DriveInfo(root);
        }
    }

    /// <summary>IBaseUrl: where the app's bundled web content (help pages) lies: the installed program's folder.</summary>
    public sealed class BaseUrlHost : IBaseUrl
    {
        public string Get() => AppContext.BaseDirectory;
    }

    /// <summary>
    /// IServerConnectionResolver: network service discovery of the vessel's servers. No such service is announced
    /// on this machine's network, so discovery ends without a result: FailureCategory TimeOut (at once).
    /// </summary>
    public sealed class ServerConnectionResolverHost : IServerConnectionResolver
    {
        public Task<NsdResult> GetConnectionDetails(string servicename, int timeoutInMilliSeconds)
            => Task.FromResult(new NsdResult { ServiceName = servicename, FailureCategory = NsdFailureCateogry.TimeOut });
    }
}
