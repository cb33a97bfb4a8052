/*
 * Sets up a timed wait for a DNS-SD network service lookup. A cancellation token fires after the
 * given number of milliseconds and completes a result that is still pending as a timeout, carrying
 * the service name and the service type. When the result task finishes, a continuation releases
 * the token registration and its source.
 */
using Inspection.Management.Models;
using System;
using System.Threading;
using System.Threading.Tasks;
using Windows.Networking;
using Windows.Networking.Connectivity;
using Windows.Networking.ServiceDiscovery.Dnssd;

namespace Inspection.Management.UWP.Helper
{
    class NsDiscoveryHelper
    {
        /// <summary>
        /// This is the service type written into timeout results.
        /// </summary>
        static string Services_TYPE = "_ssapi._tcp";

        #region Resovlve network Service
        public static Task<NsdResult> StartNetworkserviceAndResolve(string serviceName, int timeInMilliSeconds)
        {
            TaskCompletionSource<NsdResult> nsResult = new TaskCompletionSource<NsdResult>();
            // The source cancels itself after this many milliseconds; -1 means no timeout, and a
            // value below -1 throws.
            CancellationTokenSource wcTokenSource = new CancellationTokenSource(timeInMilliSeconds);
            try
            {
                CancellationTokenRegistration registration = wcTokenSource.Token.Register(() =>
                {
                    // A result that was already set is left alone; calling SetResult a second time
                    // on the same source would throw.
                    if (nsResult.Task.Status != TaskStatus.RanToCompletion)
                    {
                        NsdResult result = new NsdResult
                        {
                            FailureCategory = NsdFailureCateogry.TimeOut,
                            ServiceName = serviceName,
                            ServiceType = Services_TYPE
                        };
                        nsResult.SetResult(result);
                    }

                });
                // Disposal waits for the task to finish, so the timeout callback is not released
                // while it can still fire.
                nsResult.Task.ContinueWith(_ =>
                {
                    registration.Dispose();
                    wcTokenSource.Dispose();
                });

            }
            catch (Exception ex) { wcTokenSource?.Dispose(); }
            return null;
        }
        #endregion
    }
}
