/*
 * Contract for checking whether a host answers on a port, by default port 80 within 5000 ms.
 */
using System.Threading.Tasks;

namespace Inspection.Management.Services
{
    public interface IConnectivityService
    {
        Task<bool> IsHostReachable(string host, int port = 80, int msTimeout = 5000);
    }
}
