// Host stand-in (a platform head, headless): IUsbServices; no phone is connected to this machine over USB, so every transfer ends at once with the error the desktop-side transfer program reports.
using System;
using System.IO;
using Inspection.Management.Services;

namespace Inspection.Management.Host.Services
{
    /// <summary>
    /// The UWP head hands a transfer to the desktop-side USB program (005) with the folder, the phone's OS and the
    /// status "processing"; that program writes the status "completed", or an error file into the folder, which
    /// the app watches. No phone is connected here: the transfer fails the way that program reports it, with the
    /// error file (the folder and file name joined with a backslash, as that program and the app's watchers do).
    /// </summary>
    public sealed class UsbServicesHost : IUsbServices
    {
        public const string ErrorFileName = "InspectionReportSyncError.txt";

        private readonly object _gate = new object();
        private string _status;

        public string Parameters { get; private set; }

        public string OsName { get; private set; }

        public void GetAllConnectedIOSDevices(Action<string> callbackmethod, string path)
            => HostConsole.Say("usb: looking for iOS devices: none is connected to this machine");

        public void ReceiveDataFromIOS(Action<string> callbackmethod, string path) => Fail("receive", "ios", path);

        public void SendDataToIOS(string path) => Fail("send", "ios", path);

        public void ReceiveDataFromAndroid(string path) => Fail("receive", "android", path);

        public string GetTransferStatus()
        {
            lock (_gate)
                return _status;
        }

        private void Fail(string direction, string os, string path)
        {
            lock (_gate)
            {
                Parameters = path;
                OsName = os;
                _status = "processing";
            }
            var device = os == "ios" ? "iOS" : "Android";
            var message = $"No {device} device is connected to this machine over USB.";
            HostConsole.Say($"usb: {direction} ({device}) with {path}: {message}");
            try
            {
                // The transfer program and the app's watchers join folder and name with a backslash; on this
                // machine that is part of a file name, so the file is also written where Path.Combine puts it.
                foreach (var errorFile in new[] { path + "\\" + ErrorFileName, Path.Combine(path, ErrorFileName) })
                {
                    var folder = Path.GetDirectoryName(errorFile);
                    if (!string.IsNullOrEmpty(folder))
                        Directory.CreateDirectory(folder);
                    File.AppendAllText(errorFile, message + Environment.NewLine);
                    if (Path.DirectorySeparatorChar == '\\')
                        break;
                }
            }
            catch (Exception e)
            {
                HostConsole.Log("usb: could not write the error file: " + e.Message);
            }
            lock (_gate)
                _status = "failed";
        }
    }

    /// <summary>IWebViewDataCleaner: there is no web view (and so no web view cookies) on this machine; nothing to clear.</summary>
    public sealed class WebViewDataCleanerHost : IWebViewDataCleaner
    {
        public void ClearWebViewData()
        {
        }
    }

    /// <summary>ISafeAreaService: a window on this machine has no notch or home indicator.</summary>
    public sealed class SafeAreaServiceHost : ISafeAreaService
    {
        public Xamarin.Forms.Thickness GetSafeAreaInsets() => new Xamarin.Forms.Thickness(0);
    }

    /// <summary>IAndroidVersionService: this machine is not an Android device (as an Android head it reports no Android 15 behaviour).</summary>
    public sealed class AndroidVersionServiceHost : IAndroidVersionService
    {
        public string GetVersionMessage() => "Not an Android device: " + System.Runtime.InteropServices.RuntimeInformation.OSDescription;

        public bool IsAndroid15OrAbove() => false;
    }
}
