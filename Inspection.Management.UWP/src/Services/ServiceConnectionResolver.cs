/*
 * Answers network-service connection lookups by passing the service name and a timeout in
 * milliseconds straight to NsDiscoveryHelper and returning its task unchanged.
 */
using Inspection.Management.Models;
using Inspection.Management.Model.Config;
using Inspection.Management.Services;
using Inspection.Management.Services.DependencyService;
using Inspection.Management.UWP.Helper;
using System.Threading.Tasks;

namespace Inspection.Management.UWP.Services
{
    class ServiceConnectionResolver : IServerConnectionResolver

    {
        public Task<NsdResult> GetConnectionDetails(string serviceName, int timeInMilliSeconds)
        {
            return NsDiscoveryHelper.StartNetworkserviceAndResolve(serviceName, timeInMilliSeconds);
        }
    }
}
