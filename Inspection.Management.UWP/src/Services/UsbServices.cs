/*
 * Drives device data transfers through the app's full-trust companion process: each method writes
 * its arguments into local settings, then launches that process with a parameter group naming the
 * action. Status is shared through the TransferProcessStatus setting, which the send and receive
 * methods set to processing before launching and GetTransferStatus reads back.
 */
using System;
using System.Collections.Generic;
using Inspection.Management.Helpers;
using Inspection.Management.Services;
using Windows.Storage;
using Windows.Networking;
using Windows.Networking.Sockets;
using Windows.ApplicationModel;
using Windows.Data.Xml.Dom;
using Windows.Devices.Geolocation;
using Windows.UI.Notifications;

namespace Inspection.Management.UWP.Services
{
    public class UsbServices : IUsbServices
    {
        /// <summary>
        /// Holds the callback from the latest GetAllConnectedIOSDevices call; each call replaces
        /// the previous one.
        /// </summary>
        Action<string> _ConnectionAction;
        /// <summary>
        /// Being async void, the caller cannot await the launch or catch its exceptions.
        /// </summary>
        public async void GetAllConnectedIOSDevices(Action<string> callbackmethod, string path)
        {
            _ConnectionAction = callbackmethod;
            await Windows.ApplicationModel.FullTrustProcessLauncher.LaunchFullTrustProcessForCurrentAppAsync("List");

        }

        public async void ReceiveDataFromIOS(Action<string> callbackmethod, string path)
        {           
            // The settings are written before the launch so they are already stored when the
            // process starts.
            ApplicationData.Current.LocalSettings.Values["parameters"] = path;
            ApplicationData.Current.LocalSettings.Values["osname"] = "ios";
            ApplicationData.Current.LocalSettings.Values["TransferProcessStatus"] = "processing";
            await Windows.ApplicationModel.FullTrustProcessLauncher.LaunchFullTrustProcessForCurrentAppAsync("Receive");
        }

        public async void SendDataToIOS( string path)
        {
            ApplicationData.Current.LocalSettings.Values["parameters"] = path;
            ApplicationData.Current.LocalSettings.Values["osname"] = "ios";
            ApplicationData.Current.LocalSettings.Values["TransferProcessStatus"] = "processing";
            await Windows.ApplicationModel.FullTrustProcessLauncher.LaunchFullTrustProcessForCurrentAppAsync("Send");

        }

        public async void ReceiveDataFromAndroid(string path)
        {
            ApplicationData.Current.LocalSettings.Values["parameters"] = path;
            ApplicationData.Current.LocalSettings.Values["osname"] = "android";
            ApplicationData.Current.LocalSettings.Values["TransferProcessStatus"] = "processing";
            await Windows.ApplicationModel.FullTrustProcessLauncher.LaunchFullTrustProcessForCurrentAppAsync("Receive");
        }

        public string GetTransferStatus()
        {
            // The as cast yields null when the stored value is not a string.
            string status = ApplicationData.Current.LocalSettings.Values["TransferProcessStatus"] as string;
            return status;
        }
    }


   
}
