// Stand-in for imobiledevice-net (not served): LibiMobileDevice.Instance, the entry point to the iDevice and Lockdown APIs.
using iMobileDevice.iDevice;
using iMobileDevice.Lockdown;

namespace iMobileDevice
{
    /// <summary>
    /// One process-wide set of APIs. <see cref="iDevice"/> lists, watches and connects to devices;
    /// <see cref="Lockdown"/> is only fetched by the callers, never used.
    /// </summary>
    public sealed class LibiMobileDevice
    {
        public static LibiMobileDevice Instance { get; } = new LibiMobileDevice();

        private LibiMobileDevice()
        {
            this.iDevice = new iDeviceApi();
            this.Lockdown = new LockdownApi();
        }

        public IiDeviceApi iDevice { get; }

        public ILockdownApi Lockdown { get; }
    }
}
