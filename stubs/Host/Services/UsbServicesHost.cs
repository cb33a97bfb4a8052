// Host stand-in (a platform head, headless): IUsbServices as the UWP head's UsbServices: the transfer goes to the desktop's USB program (USBConnectivity), started as its full-trust process, with the settings it shares with the app (Windows.Storage stand-in).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Inspection.Management.Services;
using Windows.Storage;

namespace Inspection.Management.Host.Services
{
    /// <summary>
    /// As the UWP head: the folder, the phone's OS and the status "processing" go into LocalSettings, then the
    /// full-trust program (USBConnectivity, beside the host) starts with the parameter group; it writes the status
    /// "completed", or the data and signal files or an error file into the folder, which the app watches.
    /// The parameter group is the program's third argument in lower case (its Main reads args[2]), after
    /// <c>--data DIR</c>, the app's data folder, where both processes keep LocalSettings. Windows gives the program a
    /// console of its own (its Main waits on Console.ReadKey while the transfer runs): here a terminal of its own,
    /// through <c>script</c>; what it prints goes to standard error. A program still running when the host ends is ended.
    /// </summary>
    public sealed class UsbServicesHost : IUsbServices
    {
        private readonly string _dataFolder;
        private readonly List<Process> _programs = new List<Process>();

        public UsbServicesHost(string dataFolder)
        {
            _dataFolder = dataFolder;
            AppDomain.CurrentDomain.ProcessExit += (s, e) => EndPrograms();
        }

        public void GetAllConnectedIOSDevices(Action<string> callbackmethod, string path) => Launch("List");

        public void ReceiveDataFromIOS(Action<string> callbackmethod, string path)
        {
            ApplicationData.Current.LocalSettings.Values["parameters"] = path;
            ApplicationData.Current.LocalSettings.Values["osname"] = "ios";
            ApplicationData.Current.LocalSettings.Values["TransferProcessStatus"] = "processing";
            Launch("Receive");
        }

        public void SendDataToIOS(string path)
        {
            ApplicationData.Current.LocalSettings.Values["parameters"] = path;
            ApplicationData.Current.LocalSettings.Values["osname"] = "ios";
            ApplicationData.Current.LocalSettings.Values["TransferProcessStatus"] = "processing";
            Launch("Send");
        }

        public void ReceiveDataFromAndroid(string path)
        {
            ApplicationData.Current.LocalSettings.Values["parameters"] = path;
            ApplicationData.Current.LocalSettings.Values["osname"] = "android";
            Launch("Receive");
        }

        public string GetTransferStatus() => ApplicationData.Current.LocalSettings.Values["TransferProcessStatus"] as string;

        private void Launch(string parameterGroup)
        {
            var dotnet = Path.GetFileNameWithoutExtension(Environment.ProcessPath) == "dotnet" ? Environment.ProcessPath : "dotnet";
            var arguments = new[] { dotnet, Path.Combine(AppContext.BaseDirectory, "USBConnectivity.dll"), "--data", _dataFolder, parameterGroup.ToLowerInvariant() };
            var info = new ProcessStartInfo("script") { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
            foreach (var argument in new[] { "-q", "-e", "-c", string.Join(" ", arguments.Select(a => "'" + a.Replace("'", "'\\''") + "'")), "/dev/null" })
                info.ArgumentList.Add(argument);
            var program = new Process { StartInfo = info, EnableRaisingEvents = true };
            program.OutputDataReceived += (s, e) => { if (e.Data != null) HostConsole.Log("USBConnectivity: " + e.Data); };
            program.ErrorDataReceived += (s, e) => { if (e.Data != null) HostConsole.Log("USBConnectivity: " + e.Data); };
            program.Exited += (s, e) => HostConsole.Say("usb: USBConnectivity " + parameterGroup + " ended");
            HostConsole.Say("usb: USBConnectivity " + parameterGroup + " started");
            program.Start();
            program.BeginOutputReadLine();
            program.BeginErrorReadLine();
            lock (_programs)
                _programs.Add(program);
        }

        private void EndPrograms()
        {
            lock (_programs)
            {
                foreach (var program in _programs)
                {
                    try
                    {
                        if (!program.HasExited)
                            program.Kill(true);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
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
