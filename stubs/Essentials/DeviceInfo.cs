// Stand-in for Xamarin.Essentials (platform part, this machine): DeviceInfo, DevicePlatform and DeviceIdiom.
using System;

namespace Xamarin.Essentials
{
    /// <summary>This machine's device facts; Platform and Idiom are the ones the host plays.</summary>
    public static class DeviceInfo
    {
        /// <summary>
        /// Where the real Essentials reports the device's model, this stub reads the machine's DMI
        /// product name under /sys and gives "PC" when that file is missing, unreadable or empty.
        /// </summary>
        public static string Model =>
            HostPlatform.ReadMachineFile("/sys/class/dmi/id/product_name") ?? "PC";

        public static string Manufacturer =>
            HostPlatform.ReadMachineFile("/sys/class/dmi/id/sys_vendor") ?? "Unknown";

        public static string Name => Environment.MachineName;

        public static string VersionString => Version.ToString();

        public static Version Version => Environment.OSVersion.Version;

        /// <summary>
        /// This gives the platform the host was told to play (Unknown until the host sets one), not
        /// one detected from this machine as the real property does.
        /// </summary>
        public static DevicePlatform Platform => HostPlatform.Platform;

        public static DeviceIdiom Idiom => HostPlatform.Idiom;
    }

    /// <summary>A platform name; compares by name.</summary>
    public readonly struct DevicePlatform : IEquatable<DevicePlatform>
    {
        private readonly string _name;

        private DevicePlatform(string name)
        {
            if (name == null)
                throw new ArgumentNullException(nameof(name));
            if (name.Length == 0)
                throw new ArgumentException("A platform needs a name.", nameof(name));
            _name = name;
        }

        public static DevicePlatform Android { get; } = new DevicePlatform("Android");

        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");

        public static DevicePlatform UWP { get; } = new DevicePlatform("UWP");

        public static DevicePlatform Unknown { get; } = new DevicePlatform("Unknown");

        public bool Equals(DevicePlatform other) => string.Equals(_name, other._name, StringComparison.Ordinal);

        public override bool Equals(object obj) => obj is DevicePlatform other && Equals(other);

        public override int GetHashCode() => _name == null ? 0 : _name.GetHashCode();

        public override string ToString() => _name ?? string.Empty;

        public static bool operator ==(DevicePlatform left, DevicePlatform right) => left.Equals(right);

        public static bool operator !=(DevicePlatform left, DevicePlatform right) => !left.Equals(right);
    }

    /// <summary>A kind of device (phone, tablet, desktop); compares by name.</summary>
    public readonly struct DeviceIdiom : IEquatable<DeviceIdiom>
    {
        private readonly string _name;

        private DeviceIdiom(string name)
        {
            if (name == null)
                throw new ArgumentNullException(nameof(name));
            if (name.Length == 0)
                throw new ArgumentException("An idiom needs a name.", nameof(name));
            _name = name;
        }

        public static DeviceIdiom Phone { get; } = new DeviceIdiom("Phone");

        public static DeviceIdiom Tablet { get; } = new DeviceIdiom("Tablet");

        public static DeviceIdiom Desktop { get; } = new DeviceIdiom("Desktop");

        public static DeviceIdiom Unknown { get; } = new DeviceIdiom("Unknown");

        public bool Equals(DeviceIdiom other) => string.Equals(_name, other._name, StringComparison.Ordinal);

        public override bool Equals(object obj) => obj is DeviceIdiom other && Equals(other);

        public override int GetHashCode() => _name == null ? 0 : _name.GetHashCode();

        public override string ToString() => _name ?? string.Empty;

        public static bool operator ==(DeviceIdiom left, DeviceIdiom right) => left.Equals(right);

        public static bool operator !=(DeviceIdiom left, DeviceIdiom right) => !left.Equals(right);
    }
}
