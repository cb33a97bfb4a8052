// Stand-in for imobiledevice-net (not served): the iDevice API contract the app calls (device list, events, connect, send, receive, disconnect, free).
using System;
using System.Collections.ObjectModel;

namespace iMobileDevice.iDevice
{
    public interface IiDeviceApi
    {
        /// <summary>UDIDs of the attached devices; Success with an empty list when there is none.</summary>
        iDeviceError idevice_get_device_list(out ReadOnlyCollection<string> devices, ref int count);

        /// <summary>Opens the attached device with that UDID (null: the first attached one).</summary>
        iDeviceError idevice_new(out iDeviceHandle device, string udid);

        /// <summary>Opens a TCP connection to <paramref name="port"/> on the device.</summary>
        iDeviceError idevice_connect(iDeviceHandle device, ushort port, out iDeviceConnectionHandle connection);

        /// <summary>Sends the first <paramref name="len"/> bytes; <paramref name="sentBytes"/> tells how many went.</summary>
        iDeviceError idevice_connection_send(iDeviceConnectionHandle connection, byte[] data, uint len, ref uint sentBytes);

        /// <summary>Waits for data and stores up to <paramref name="len"/> bytes; an error once the other side has closed.</summary>
        iDeviceError idevice_connection_receive(iDeviceConnectionHandle connection, byte[] data, uint len, ref uint receivedBytes);

        iDeviceError idevice_disconnect(iDeviceConnectionHandle connection);

        /// <summary>Disconnects the connection whose handle pointer this is; InvalidArg for zero or an unknown pointer.</summary>
        iDeviceError idevice_disconnect(IntPtr connection);

        iDeviceError idevice_free(iDeviceHandle device);

        /// <summary>Frees the device whose handle pointer this is; InvalidArg for zero or an unknown pointer.</summary>
        iDeviceError idevice_free(IntPtr device);

        /// <summary>
        /// Calls <paramref name="callback"/> (on a background thread) with Add for every device already
        /// attached and then with Add/Remove as devices come and go. A new subscription replaces the old.
        /// </summary>
        iDeviceError idevice_event_subscribe(iDeviceEventCallBack callback, IntPtr userData);

        iDeviceError idevice_event_unsubscribe();
    }
}
