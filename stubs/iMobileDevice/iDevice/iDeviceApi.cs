// Stand-in for imobiledevice-net (not served): the iDevice API over TCP on this machine — device list and add/remove events from AttachedDevices, connections as sockets.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace iMobileDevice.iDevice
{
    /// <summary>
    /// The device list and the add/remove events come from AttachedDevices on this machine rather
    /// than from usbmuxd, which is where libimobiledevice gets them, and idevice_connect opens a
    /// plain TCP socket to the device's host address instead of a connection tunnelled through
    /// usbmuxd.
    /// </summary>
    public sealed class iDeviceApi : IiDeviceApi
    {
        /// <summary>How long idevice_connect waits for the other side to accept.</summary>
        private const int ConnectTimeoutMilliseconds = 5000;

        /// <summary>How often the event watcher looks for devices coming and going.</summary>
        private const int PollMilliseconds = 250;

        /// <summary>
        /// A receive that fails (closed connection) waits this long before returning, so callers
        /// that loop on receive until a flag changes do not spin a core.
        /// </summary>
        private const int FailedReceiveDelayMilliseconds = 50;

        private readonly ConcurrentDictionary<IntPtr, iDeviceHandleBase> live = new ConcurrentDictionary<IntPtr, iDeviceHandleBase>();

        private readonly object subscriptionLock = new object();

        private Watcher watcher;

        public iDeviceError idevice_get_device_list(out ReadOnlyCollection<string> devices, ref int count)
        {
            devices = new ReadOnlyCollection<string>(this.Attached().Select(d => d.Key).ToList());
            count = devices.Count;
            return iDeviceError.Success;
        }

        public iDeviceError idevice_new(out iDeviceHandle device, string udid)
        {
            var found = AttachedDevices.Find(udid);
            if (found == null)
            {
                device = iDeviceHandle.Invalid();
                return iDeviceError.NoDevice;
            }

            device = new iDeviceHandle(found.Value.Key, found.Value.Value);
            this.live[device.DangerousGetHandle()] = device;
            return iDeviceError.Success;
        }

        public iDeviceError idevice_connect(iDeviceHandle device, ushort port, out iDeviceConnectionHandle connection)
        {
            connection = iDeviceConnectionHandle.Invalid();
            if (device == null || device.IsInvalid || !this.live.ContainsKey(device.DangerousGetHandle()))
            {
                return iDeviceError.InvalidArg;
            }

            IPAddress address;
            try
            {
                if (!IPAddress.TryParse(device.Host, out address))
                {
                    address = Dns.GetHostAddresses(device.Host).First();
                }
            }
            catch (Exception)
            {
                return iDeviceError.NoDevice;
            }

            var socket = new Socket(address.AddressFamily, SocketType.Stream, ProtocolType.Tcp) { NoDelay = true };
            try
            {
                var pending = socket.BeginConnect(new IPEndPoint(address, port), null, null);
                if (!pending.AsyncWaitHandle.WaitOne(ConnectTimeoutMilliseconds))
                {
                    socket.Close();
                    return iDeviceError.Timeout;
                }

                socket.EndConnect(pending);
            }
            catch (Exception)
            {
                // Refused (nothing listens on that port) or unreachable.
                socket.Close();
                return iDeviceError.UnknownError;
            }

            connection = new iDeviceConnectionHandle(socket);
            this.live[connection.DangerousGetHandle()] = connection;
            return iDeviceError.Success;
        }

        public iDeviceError idevice_connection_send(iDeviceConnectionHandle connection, byte[] data, uint len, ref uint sentBytes)
        {
            sentBytes = 0;
            if (!this.IsOpen(connection) || data == null || len > data.Length)
            {
                return iDeviceError.InvalidArg;
            }

            var sent = 0;
            try
            {
                while (sent < len)
                {
                    sent += connection.Socket.Send(data, sent, (int)len - sent, SocketFlags.None);
                }

                sentBytes = (uint)sent;
                return iDeviceError.Success;
            }
            catch (Exception)
            {
                connection.PeerClosed = true;
                sentBytes = (uint)sent;
                return sent > 0 ? iDeviceError.NotEnoughData : iDeviceError.UnknownError;
            }
        }

        /// <summary>
        /// Unlike libimobiledevice, a failed receive here waits 50 ms before it returns, and once
        /// PeerClosed is set, every later call fails without touching the socket.
        /// </summary>
        public iDeviceError idevice_connection_receive(iDeviceConnectionHandle connection, byte[] data, uint len, ref uint receivedBytes)
        {
            receivedBytes = 0;
            if (!this.IsOpen(connection) || data == null || len > data.Length)
            {
                Thread.Sleep(FailedReceiveDelayMilliseconds);
                return iDeviceError.InvalidArg;
            }

            if (connection.PeerClosed)
            {
                Thread.Sleep(FailedReceiveDelayMilliseconds);
                return iDeviceError.UnknownError;
            }

            if (len == 0)
            {
                return iDeviceError.Success;
            }

            try
            {
                var received = connection.Socket.Receive(data, 0, (int)len, SocketFlags.None);
                if (received == 0)
                {
                    // The other side closed the connection.
                    connection.PeerClosed = true;
                    return iDeviceError.UnknownError;
                }

                receivedBytes = (uint)received;
                return iDeviceError.Success;
            }
            catch (ObjectDisposedException)
            {
                // Disconnected by another thread while waiting.
                return iDeviceError.InvalidArg;
            }
            catch (Exception)
            {
                connection.PeerClosed = true;
                return iDeviceError.UnknownError;
            }
        }

        public iDeviceError idevice_disconnect(iDeviceConnectionHandle connection)
        {
            if (connection == null || connection.IsInvalid)
            {
                return iDeviceError.InvalidArg;
            }

            return this.idevice_disconnect(connection.DangerousGetHandle());
        }

        public iDeviceError idevice_disconnect(IntPtr connection)
        {
            if (connection == IntPtr.Zero
                || !this.live.TryGetValue(connection, out var handle)
                || !(handle is iDeviceConnectionHandle open)
                || !this.live.TryRemove(connection, out _))
            {
                return iDeviceError.InvalidArg;
            }

            open.Invalidate();
            try
            {
                open.Socket.Shutdown(SocketShutdown.Both);
            }
            catch (Exception)
            {
            }

            open.Socket.Close();
            return iDeviceError.Success;
        }

        public iDeviceError idevice_free(iDeviceHandle device)
        {
            if (device == null || device.IsInvalid)
            {
                return iDeviceError.InvalidArg;
            }

            return this.idevice_free(device.DangerousGetHandle());
        }

        /// <summary>
        /// Here freeing only drops the handle from the live table, and connections opened from the
        /// device keep working, because each one holds its own socket.
        /// </summary>
        public iDeviceError idevice_free(IntPtr device)
        {
            // Connections opened from the device stay open until disconnected.
            if (device == IntPtr.Zero
                || !this.live.TryGetValue(device, out var handle)
                || !(handle is iDeviceHandle opened)
                || !this.live.TryRemove(device, out _))
            {
                return iDeviceError.InvalidArg;
            }

            opened.Invalidate();
            return iDeviceError.Success;
        }

        public iDeviceError idevice_event_subscribe(iDeviceEventCallBack callback, IntPtr userData)
        {
            if (callback == null)
            {
                return iDeviceError.InvalidArg;
            }

            lock (this.subscriptionLock)
            {
                this.watcher?.Stop();
                this.watcher = new Watcher(callback, userData, this.Attached);
                this.watcher.Start();
            }

            return iDeviceError.Success;
        }

        public iDeviceError idevice_event_unsubscribe()
        {
            lock (this.subscriptionLock)
            {
                this.watcher?.Stop();
                this.watcher = null;
            }

            return iDeviceError.Success;
        }

        /// <summary>The attached devices, counting a connection still open as the device being on the cable.</summary>
        private IReadOnlyList<KeyValuePair<string, string>> Attached()
            => AttachedDevices.Current(this.live.Values.OfType<iDeviceConnectionHandle>().Any(c => !c.IsInvalid && !c.PeerClosed));

        private bool IsOpen(iDeviceConnectionHandle connection)
        {
            return connection != null && !connection.IsInvalid && this.live.ContainsKey(connection.DangerousGetHandle());
        }

        /// <summary>
        /// One subscription: a background thread that compares the attached devices with what it
        /// reported before and raises Add/Remove for the difference (so first Add for each device
        /// already attached). It may be stopped from inside its own callback.
        /// </summary>
        private sealed class Watcher
        {
            private readonly iDeviceEventCallBack callback;

            private readonly IntPtr userData;

            private readonly Func<IReadOnlyList<KeyValuePair<string, string>>> attached;

            private readonly ManualResetEvent stopped = new ManualResetEvent(false);

            private Thread thread;

            internal Watcher(iDeviceEventCallBack callback, IntPtr userData, Func<IReadOnlyList<KeyValuePair<string, string>>> attached)
            {
                this.callback = callback;
                this.userData = userData;
                this.attached = attached;
            }

            internal void Start()
            {
                this.thread = new Thread(this.Run) { IsBackground = true, Name = "iDevice events" };
                this.thread.Start();
            }

            internal void Stop()
            {
                this.stopped.Set();
                if (this.thread != null && this.thread != Thread.CurrentThread)
                {
                    this.thread.Join(PollMilliseconds * 4);
                }
            }

            private void Run()
            {
                var known = new List<string>();
                do
                {
                    var now = this.attached().Select(d => d.Key).ToList();
                    foreach (var udid in known.Where(u => !now.Contains(u)).ToList())
                    {
                        known.Remove(udid);
                        this.Raise(iDeviceEventType.Remove, udid);
                    }

                    foreach (var udid in now.Where(u => !known.Contains(u)).ToList())
                    {
                        known.Add(udid);
                        this.Raise(iDeviceEventType.Add, udid);
                    }
                }
                while (!this.stopped.WaitOne(PollMilliseconds));
            }

            private void Raise(iDeviceEventType type, string udid)
            {
                if (this.stopped.WaitOne(0))
                {
                    return;
                }

                var devEvent = new iDeviceEvent { @event = type, udidString = udid };
                try
                {
                    this.callback(ref devEvent, this.userData);
                }
                catch (Exception ex)
                {
                    // The event thread belongs to the library; a subscriber's exception is reported,
                    // not allowed to end the process.
                    Console.Error.WriteLine($"iDevice event callback ({type} {udid}) threw: {ex}");
                }
            }
        }
    }
}
