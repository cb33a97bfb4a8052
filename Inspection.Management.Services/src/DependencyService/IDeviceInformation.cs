/*
 * Declares one parameterless call that returns a DeviceDetails model.
 */
using Inspection.Management.Models;

namespace Inspection.Management.Services.DependencyService
{
    public interface IDeviceInformation
    {
        DeviceDetails GetDeviceDetails();
    }
}
