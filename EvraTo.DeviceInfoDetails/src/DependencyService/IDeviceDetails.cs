/*
 * Platform contract that the shared code resolves through the Xamarin.Forms DependencyService to
 * read storage figures, a device identifier and the installed apps for given name and package
 * lists.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using EvraTo.DeviceInfoDetails.Models;
using Inspection.Management.Model.Entities.Shared;

namespace EvraTo.DeviceInfoDetails.DependencyService
{
    public interface IDeviceDetails
    {
        Task<double> GetRemainingStorage();
        Task<double> GetTotalStorage();
        Task<string> GetUniqueId();
        Task<List<InstalledApps>> GetSoftwaresInstalled(List<string> appNameList, List<string> pakageNameList);
    }
}
