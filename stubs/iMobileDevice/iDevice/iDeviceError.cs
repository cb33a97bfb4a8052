// Stand-in for imobiledevice-net (not served): the iDevice result codes, ThrowOnError() and the exception it throws.
using System;

namespace iMobileDevice.iDevice
{
    /// <summary>
    /// Result of every iDevice call. The callers only compare with <see cref="Success"/> or call
    /// <see cref="iDeviceErrorExtensions.ThrowOnError"/>.
    /// </summary>
    public enum iDeviceError
    {
        Success = 0,
        /// <summary>A null, freed or unknown handle or buffer, or a bad length.</summary>
        InvalidArg = -1,
        /// <summary>The connection was refused, reset or closed by the other side.</summary>
        UnknownError = -2,
        /// <summary>No attached device has the requested UDID.</summary>
        NoDevice = -3,
        /// <summary>Fewer bytes were sent than asked for.</summary>
        NotEnoughData = -4,
        /// <summary>Connecting took too long.</summary>
        Timeout = -7,
    }

    public static class iDeviceErrorExtensions
    {
        /// <summary>Throws an <see cref="iDeviceException"/> unless the code is Success.</summary>
        public static void ThrowOnError(this iDeviceError value)
        {
            if (value != iDeviceError.Success)
            {
                throw new iDeviceException(value);
            }
        }
    }

    public class iDeviceException : Exception
    {
        public iDeviceException(iDeviceError errorCode)
            : base($"An iDevice operation failed: {errorCode} ({(int)errorCode}).")
        {
            this.ErrorCode = errorCode;
        }

        public iDeviceError ErrorCode { get; }
    }
}
