// Stand-in for imobiledevice-net (not served): the device and connection handles (a device's UDID and address; an open TCP socket).
using System;
using System.Net.Sockets;
using System.Threading;

namespace iMobileDevice.iDevice
{
    /// <summary>
    /// Base of the handles: each live handle has a distinct non-zero pointer value, which the
    /// IntPtr overloads of idevice_free/idevice_disconnect accept. A handle returned with an
    /// error is invalid (pointer zero).
    /// </summary>
    public abstract class iDeviceHandleBase : IDisposable
    {
        private static long lastId;

        private IntPtr handle;

        protected iDeviceHandleBase(bool valid)
        {
            this.handle = valid ? new IntPtr(Interlocked.Increment(ref lastId)) : IntPtr.Zero;
        }

        /// <summary>True for a handle returned with an error, or one already freed/disconnected.</summary>
        public bool IsInvalid => this.handle == IntPtr.Zero;

        public IntPtr DangerousGetHandle() => this.handle;

        internal void Invalidate() => this.handle = IntPtr.Zero;

        public abstract void Dispose();
    }

    /// <summary>A device opened by idevice_new: its UDID and the address its ports are reached on.</summary>
    public sealed class iDeviceHandle : iDeviceHandleBase
    {
        internal iDeviceHandle(string udid, string host)
            : base(udid != null)
        {
            this.Udid = udid;
            this.Host = host;
        }

        internal static iDeviceHandle Invalid() => new iDeviceHandle(null, null);

        internal string Udid { get; }

        internal string Host { get; }

        /// <summary>Same as idevice_free.</summary>
        public override void Dispose()
        {
            if (!this.IsInvalid)
            {
                LibiMobileDevice.Instance.iDevice.idevice_free(this);
            }
        }
    }

    /// <summary>A connection opened by idevice_connect: a TCP socket to the device's port.</summary>
    public sealed class iDeviceConnectionHandle : iDeviceHandleBase
    {
        internal iDeviceConnectionHandle(Socket socket)
            : base(socket != null)
        {
            this.Socket = socket;
        }

        internal static iDeviceConnectionHandle Invalid() => new iDeviceConnectionHandle(null);

        internal Socket Socket { get; }

        /// <summary>Set once the other side has closed the connection (or it failed).</summary>
        internal bool PeerClosed { get; set; }

        /// <summary>Same as idevice_disconnect.</summary>
        public override void Dispose()
        {
            if (!this.IsInvalid)
            {
                LibiMobileDevice.Instance.iDevice.idevice_disconnect(this);
            }
        }
    }
}
