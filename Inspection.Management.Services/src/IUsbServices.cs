/*
 * Declares USB transfer calls between this host and iOS or Android devices, each addressed by a
 * path.
 */
using System;

namespace Inspection.Management.Services
{
    public interface IUsbServices
    {
        /// <summary>
        /// Results from this call and ReceiveDataFromIOS come back through the callback instead of
        /// a return value.
        /// </summary>
        void GetAllConnectedIOSDevices(Action<string> callbackmethod, string path);
        void ReceiveDataFromIOS(Action<string> callbackmethod, string path);
        void SendDataToIOS(string path);
        void ReceiveDataFromAndroid(string path);
        string GetTransferStatus();
    }
}
