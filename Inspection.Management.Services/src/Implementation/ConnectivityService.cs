/*
 * Answers network questions through the Connectivity plugin's CrossConnectivity: whether a data
 * connection is up, whether a host and port answer within a timeout, and whether the plugin works
 * on this platform.
 */
using Plugin.Connectivity;
using System.Threading.Tasks;

namespace Inspection.Management.Services.Implementation
{
    /// <summary>
    /// To check connectivity
    /// </summary>
    public class ConnectivityService : IConnectivityService
    {
        /// <summary>
        /// Read data connection.
        /// </summary>
        /// <returns></returns>
        public bool IsDataConnectionAvailable()
        {
            // Platforms without plugin support report true, so callers treat them as connected.
            if (CrossConnectivity.IsSupported)
                return CrossConnectivity.Current.IsConnected;
            else
                return true;
        }

        public Task<bool> IsHostReachable(string host, int port = 80, int msTimeout = 5000)
        {
            return CrossConnectivity.Current.IsRemoteReachable(host, port, msTimeout);
        }

        /// <summary>
        /// Gets internet connectivity
        /// </summary>
        public bool IsConnectivityAvailable
        {
            get
            {
                // Reflects plugin support only; no live connection is checked.
                if (CrossConnectivity.IsSupported)
                {
                    return true;
                }
                else
                    return false;
            }
        }
    }
}
