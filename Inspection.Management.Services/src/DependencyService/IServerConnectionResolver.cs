/*
 * Declares one asynchronous lookup that returns an NsdResult for a service name, bounded by a
 * timeout in milliseconds.
 */
using System.Threading.Tasks;

namespace Inspection.Management.Services.DependencyService
{
    public interface IServerConnectionResolver
    {

        Task<Models.NsdResult> GetConnectionDetails(string servicename, int timeoutInMilliSeconds);

    }
}
