// Stand-in for Plugin.Connectivity (not served): CrossConnectivity.Current reports whether a non-loopback network interface is up and tests host reachability with a real TCP connect bounded by a timeout.
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading.Tasks;
using Plugin.Connectivity.Abstractions;

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        private static readonly Lazy<IConnectivity> Implementation =
            new Lazy<IConnectivity>(() => new NetworkConnectivity(), isThreadSafe: true);

        /// <summary>The checks work on any platform .NET runs on.</summary>
        public static bool IsSupported => true;

        public static IConnectivity Current => Implementation.Value;
    }

    /// <summary>Connectivity read from System.Net.NetworkInformation and System.Net.Sockets.</summary>
    public class NetworkConnectivity : IConnectivity
    {
        public bool IsConnected
        {
            get
            {
                try
                {
                    return NetworkInterface.GetAllNetworkInterfaces().Any(n =>
                        n.OperationalStatus == OperationalStatus.Up
                        && n.NetworkInterfaceType != NetworkInterfaceType.Loopback
                        && n.NetworkInterfaceType != NetworkInterfaceType.Tunnel);
                }
                catch (NetworkInformationException)
                {
                    return NetworkInterface.GetIsNetworkAvailable();
                }
                catch (PlatformNotSupportedException)
                {
                    return NetworkInterface.GetIsNetworkAvailable();
                }
            }
        }

        public async Task<bool> IsRemoteReachable(string host, int port = 80, int msTimeout = 5000)
        {
            if (string.IsNullOrWhiteSpace(host))
                throw new ArgumentNullException(nameof(host));
            if (port < 1 || port > 65535)
                throw new ArgumentOutOfRangeException(nameof(port), port, "Port must be between 1 and 65535.");
            if (msTimeout <= 0)
                throw new ArgumentOutOfRangeException(nameof(msTimeout), msTimeout, "Timeout must be positive.");

            host = HostPart(host);
            var client = new TcpClient();
            try
            {
                var connect = client.ConnectAsync(host, port);
                var finished = await Task.WhenAny(connect, Task.Delay(msTimeout)).ConfigureAwait(false);
                if (finished != connect)
                {
                    // Observe the abandoned attempt's outcome so it cannot surface as an unobserved exception.
                    _ = connect.ContinueWith(t => _ = t.Exception, TaskContinuationOptions.OnlyOnFaulted);
                    return false;
                }
                await connect.ConfigureAwait(false);
                return client.Connected;
            }
            catch (SocketException)
            {
                return false;
            }
            catch (ObjectDisposedException)
            {
                return false;
            }
            finally
            {
                client.Dispose();
            }
        }

        /// <summary>Accepts "host", "host:port", "[v6]", "scheme://host[:port]/path" or "host/path" and returns the host name or address.</summary>
        private static string HostPart(string host)
        {
            host = host.Trim();
            if (host.Contains("://") && Uri.TryCreate(host, UriKind.Absolute, out var uri) && !string.IsNullOrEmpty(uri.Host))
                return uri.Host;
            int slash = host.IndexOf('/');
            if (slash > 0)
                host = host.Substring(0, slash);
            if (host.StartsWith("[", StringComparison.Ordinal) && host.EndsWith("]", StringComparison.Ordinal))
                return host.Substring(1, host.Length - 2);
            // "name:port": the port is given separately, so drop it (a bare IPv6 address has several colons and stays whole).
            int colon = host.IndexOf(':');
            if (colon > 0 && colon == host.LastIndexOf(':') && host.Substring(colon + 1).All(char.IsDigit))
                host = host.Substring(0, colon);
            return host;
        }
    }
}
