// Stand-in for imobiledevice-net (not served): which devices are attached, i.e. which ports on this machine stand for phones (IMOBILEDEVICE_DEVICES / IMOBILEDEVICE_PORT).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;

namespace iMobileDevice.iDevice
{
    /// <summary>
    /// There is no usbmux daemon here; "a device" is an address on this machine where a phone-side
    /// instance of the app listens, and idevice_connect(port) connects to that address and port.
    ///
    /// IMOBILEDEVICE_DEVICES unset: one device, UDID "local", address 127.0.0.1, attached while
    ///   something on this machine listens on TCP port IMOBILEDEVICE_PORT (default 5500), or while a
    ///   connection this process opened to it is open (a phone stays on the cable when its app stops
    ///   listening after a transfer). The listener is read from the system's listener table, never by
    ///   connecting: the phone side accepts only one client, so a probing connection would use it up.
    /// IMOBILEDEVICE_DEVICES set: "udid=address" entries separated by ',' or ';' (address defaults to
    ///   127.0.0.1). These are always attached, like phones on a cable, whether or not anything
    ///   listens; connecting then fails if nothing does. Empty or "none": no device.
    /// The variables are read on every call, so a change takes effect at once.
    /// </summary>
    internal static class AttachedDevices
    {
        internal const string DevicesVariable = "IMOBILEDEVICE_DEVICES";

        internal const string PortVariable = "IMOBILEDEVICE_PORT";

        internal const string DefaultUdid = "local";

        internal const string DefaultAddress = "127.0.0.1";

        internal const ushort DefaultPort = 5500;

        /// <summary>The attached devices, in configuration order: (UDID, address).</summary>
        internal static IReadOnlyList<KeyValuePair<string, string>> Current(bool connectionOpen = false)
        {
            var configured = Environment.GetEnvironmentVariable(DevicesVariable);
            if (configured == null)
            {
                return connectionOpen || LocalInstanceListens()
                    ? new[] { new KeyValuePair<string, string>(DefaultUdid, DefaultAddress) }
                    : new KeyValuePair<string, string>[0];
            }

            var devices = new List<KeyValuePair<string, string>>();
            foreach (var entry in configured.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var text = entry.Trim();
                if (text.Length == 0 || string.Equals(text, "none", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                var equals = text.IndexOf('=');
                var udid = (equals < 0 ? text : text.Substring(0, equals)).Trim();
                var address = equals < 0 ? string.Empty : text.Substring(equals + 1).Trim();
                if (udid.Length == 0 || devices.Any(d => d.Key == udid))
                {
                    continue;
                }

                devices.Add(new KeyValuePair<string, string>(udid, address.Length == 0 ? DefaultAddress : address));
            }

            return devices;
        }

        internal static KeyValuePair<string, string>? Find(string udid)
        {
            foreach (var device in Current())
            {
                if (udid == null || device.Key == udid)
                {
                    return device;
                }
            }

            return null;
        }

        /// <summary>
        /// True when a TCP listener on this machine accepts connections to 127.0.0.1 on the watched
        /// port (bound to 127.0.0.1 or to all addresses). If the listener table cannot be read, the
        /// device counts as attached and idevice_connect decides.
        /// </summary>
        private static bool LocalInstanceListens()
        {
            var port = DefaultPort;
            var text = Environment.GetEnvironmentVariable(PortVariable);
            if (!string.IsNullOrWhiteSpace(text) && !ushort.TryParse(text.Trim(), out port))
            {
                port = DefaultPort;
            }

            IPEndPoint[] listeners;
            try
            {
                listeners = IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners();
            }
            catch (Exception)
            {
                return true;
            }

            return listeners.Any(l => l.Port == port
                && (l.Address.Equals(IPAddress.Loopback)
                    || l.Address.Equals(IPAddress.Any)
                    || l.Address.Equals(IPAddress.IPv6Any)));
        }
    }
}
