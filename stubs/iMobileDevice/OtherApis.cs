// Stand-in for imobiledevice-net (not served): the Lockdown API object the callers fetch, and the Notification, Service and AfcClient namespaces they import.
namespace iMobileDevice.Lockdown
{
    /// <summary>
    /// Fetched from <see cref="LibiMobileDevice.Lockdown"/> by the callers but never called, so it
    /// has no members. Pairing and lockdown services do not exist for a device that is a local port.
    /// </summary>
    public interface ILockdownApi
    {
    }

    public sealed class LockdownApi : ILockdownApi
    {
    }
}

// The callers only import the namespaces below (no member of them is used); one type each keeps
// the `using` directives compiling.
namespace iMobileDevice.Notification
{
    public interface INotificationApi
    {
    }
}

namespace iMobileDevice.Service
{
    public interface IServiceApi
    {
    }
}

namespace iMobileDevice.AfcClient
{
    public interface IAfcClientApi
    {
    }
}
