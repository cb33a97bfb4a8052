// Stand-in for Plugin.Connectivity (not served): the interface behind CrossConnectivity.Current (network-up state and host reachability).
using System.Threading.Tasks;

namespace Plugin.Connectivity.Abstractions
{
    public interface IConnectivity
    {
        /// <summary>True when a non-loopback network interface is up.</summary>
        bool IsConnected { get; }

        /// <summary>True when a TCP connection to <paramref name="host"/>:<paramref name="port"/> opens within <paramref name="msTimeout"/> ms.</summary>
        Task<bool> IsRemoteReachable(string host, int port = 80, int msTimeout = 5000);
    }
}
