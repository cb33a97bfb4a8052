// Stand-in for imobiledevice-net (not served): the device added/removed event, its type and the subscriber callback.
using System;

namespace iMobileDevice.iDevice
{
    /// <summary>
    /// Kind of device event. The callers use two spellings in different files
    /// (Add/Remove and DeviceAdd/DeviceRemove); both name the same values.
    /// </summary>
    public enum iDeviceEventType
    {
        Add = 1,
        Remove = 2,
        DeviceAdd = Add,
        DeviceRemove = Remove,
    }

    /// <summary>What a subscriber receives: which device (by UDID) was added or removed.</summary>
    public struct iDeviceEvent
    {
        public iDeviceEventType @event;

        public string udidString;
    }

    /// <summary>
    /// Called on a background thread for every device event; <paramref name="userData"/> is the
    /// pointer given to idevice_event_subscribe.
    /// </summary>
    public delegate void iDeviceEventCallBack(ref iDeviceEvent devEvent, IntPtr userData);
}
