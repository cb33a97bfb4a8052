/*
 * Contract for an asynchronous operation that syncs device details.
 */
using System.Threading.Tasks;

namespace EvraTo.DeviceInfoDetails
{
    public interface IDeviceDetailsSync
    {
        Task SyncDeviceDetails();
    }
}
