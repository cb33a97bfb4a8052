/*
 * Console program that moves a text inspection report between this PC and a phone over USB. It
 * reads a working folder and an OS name from the app's local settings, and the third command-line
 * argument picks receive or send. For iOS it loads libimobiledevice and subscribes to device
 * events. When a device is added, Connect opens the port in portid and either collects text framed
 * by START; and END; or waits for local marker files and sends a file framed the same way. For
 * Android it uses MediaDevices to copy the report out of the phone's Download folder and upload a
 * completion file. Results and errors are written as text files in the working folder, and most
 * paths end with Environment.Exit(0).
 */
using iMobileDevice.iDevice;
using Windows.Storage;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using MediaDevices;
namespace USBConnectivity
{
    /// <summary>
    /// Holds the entry point and the two Win32 imports it uses to hide its own console window.
    /// </summary>
    public class DataTransferUSB
    {
        /// <summary>
        /// Returns the handle of this process's console window, which Main passes straight to
        /// ShowWindow.
        /// </summary>
        [DllImport("kernel32.dll")]
        static extern IntPtr GetConsoleWindow();

        [DllImport("user32.dll")]
        static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);
        /// <summary>
        /// ShowWindow command values; Main passes only SW_HIDE.
        /// </summary>
        const int SW_HIDE = 0;
        const int SW_SHOW = 5;
        /// <summary>
        /// Handler bound to SyncIosData.CloseMainApplication; it ends the whole process with exit
        /// code 0.
        /// </summary>
        public static void CloseMainApplication()
        {
            Console.WriteLine("Exit if no connection available");
            Environment.Exit(0);
        }
        static void Main(string[] args)
        {
            // The console is hidden before any other work, so the program runs with no visible
            // window while Console.ReadKey still keeps it alive.
            ShowWindow(GetConsoleWindow(), SW_HIDE);
            try
            {
                // The "parameters" setting is the working folder. The as-cast gives null when the
                // key is missing or not a string, and SyncIosData uses this value as the base of
                // every file path it builds.
                string filepath = ApplicationData.Current.LocalSettings.Values["parameters"] as string;
                Console.WriteLine(filepath);

                // The OS name is only checked on the receive branch; the send branch always uses
                // the iOS path.
                string osType = ApplicationData.Current.LocalSettings.Values["osname"] as string;
                Console.WriteLine(string.IsNullOrWhiteSpace(osType) ? "No OS Parameter" : osType);

                SyncIosData syncIosData = new SyncIosData(filepath);
                syncIosData.CloseMainApplication += new Action(CloseMainApplication);
                // The mode comes from args[2]. With fewer than three arguments, or any other
                // value, no transfer starts and the process only waits on ReadKey.
                if (args.Length > 2)
                {
                    if (args[2] == "receive")
                    {
                        // IsReceiveData must be set before DetectIosDevice, because Connect reads
                        // it inside the device-add callback to choose between receiving and
                        // sending.
                        syncIosData.IsReceiveData = true;
                        if (osType == "android")
                        {
                            // IsFromAndroid makes CleanupIosDeviceConnection skip all
                            // libimobiledevice calls, since none were set up on this path.
                            syncIosData.IsFromAndroid = true;
                            Console.WriteLine("Android Receive method calling");
                            syncIosData.ReceiveDataFromAndroidDevice();

                        }
                        else
                        {
                            Console.WriteLine("Parametes proper for receive from IOS");
                            // DetectIosDevice returns once it has subscribed; the transfer itself
                            // runs later from OnDeviceEvent, so Main has to stay alive.
                            syncIosData.DetectIosDevice();
                        }

                    }
                    else if (args[2] == "send")
                    {
                        Console.WriteLine("Parametes proper for send from IOS");
                        syncIosData.IsReceiveData = false;
                        syncIosData.DetectIosDevice();
                    }

                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }


            // Blocks the main thread so device callbacks and background tasks can finish; those
            // paths end the process themselves through Environment.Exit.
            Console.ReadKey();
        }
    }
    /// <summary>
    /// Per-run transfer state shared by the native event callback, the background receive and send
    /// tasks, and the Android path. All results are reported through files under PathFile.
    /// </summary>
    public class SyncIosData
    {
        /// <summary>
        /// Invoked by Connect when the device port can't be opened; Main binds it to a handler that
        /// exits the process.
        /// </summary>
        public Action CloseMainApplication;
        public bool IsFromAndroid;
        private string PathFile;
        /// <summary>
        /// Set in DetectIosDevice and then used by Connect, Disconnect, the send methods and
        /// cleanup, so none of those may run before DetectIosDevice.
        /// </summary>
        private IiDeviceApi _iDeviceApi;
        private iDeviceConnectionHandle _connection;
        /// <summary>
        /// Kept in a field so the delegate handed to native code stays referenced while the
        /// subscription lives; otherwise the garbage collector could reclaim a delegate that only
        /// native code holds.
        /// </summary>
        private iDeviceEventCallBack _eventCallback;
        /// <summary>
        /// Set when a read is exactly "START;" so that read is not appended to the buffer; it is
        /// reset after every read that returned bytes.
        /// </summary>
        private bool skipdata;
        /// <summary>
        /// Left at default by DetectIosDevice; passed as user data to subscribe and as the handle
        /// argument to disconnect and free.
        /// </summary>
        private IntPtr UniqueUserId;
        ushort portid = 5500;
        /// <summary>
        /// Loop flag for the receive task. It is cleared on a failed read that returned no bytes,
        /// and when END; arrives.
        /// </summary>
        private bool stayConnected = true;
        /// <summary>
        /// Accumulates decoded text across reads; Connect clears it before each new transfer.
        /// </summary>
        private string receivedDataStr = "";
        /// <summary>
        /// Size of each receive buffer and of each outgoing chunk in SendDataToIOS.
        /// </summary>
        int dataBufferSize = 1024 * 1024; // 1 MB
        public SyncIosData(string pathFile)
        {
            PathFile = pathFile;
        }
        /// <summary>
        /// Loads the native libraries, lists attached devices and subscribes OnDeviceEvent. An
        /// empty list, or any exception, ends in cleanup, an error-file entry and process exit.
        /// </summary>
        public void DetectIosDevice()
        {
            try
            {
                iMobileDevice.NativeLibraries.Load();
                Console.WriteLine("Native Libraries loaded");
                int count = 0;
                // The device count is filled through the ref argument. The list itself is only
                // checked after the subscription below is in place.
                iDeviceError returnCode = iMobileDevice.LibiMobileDevice.Instance.iDevice.idevice_get_device_list(out ReadOnlyCollection<string> deviceList, ref count);
                Console.WriteLine("device list found");
                returnCode.ThrowOnError();
                _iDeviceApi = iMobileDevice.LibiMobileDevice.Instance.iDevice;
                IiDeviceApi iDeviceApi = iMobileDevice.LibiMobileDevice.Instance.iDevice;
                // The Lockdown property is read only for its getter; the value is thrown away.
                _ = iMobileDevice.LibiMobileDevice.Instance.Lockdown;
                UniqueUserId = default;
                _eventCallback = EventCallback();
                // From here on, OnDeviceEvent can run for each device add or remove, and a
                // DeviceAdd event is what starts Connect.
                iDeviceApi.idevice_event_subscribe(_eventCallback, UniqueUserId);
                Console.WriteLine("Event subscribed");

                // With no device attached, the reconnect hint goes to the error file and to the
                // console, and the process ends.
                if (deviceList == null || !deviceList.Any())
                {
                    WriteErrorToFile($"Retry by connecting the charging/data cable from the mobile device to the pc and restart the transfer process from Mobile device");
                    Console.WriteLine("Retry by connecting the charging/data cable from the mobile device to the pc and restart the transfer process from Mobile device");

                    CleanupIosDeviceConnection();
                    Console.WriteLine("Clean up connection");
                    Environment.Exit(0);
                }
            }
            catch (Exception ex)
            {
                CleanupIosDeviceConnection();
                WriteErrorToFile(ex.Message);
                Console.WriteLine(ex.Message);
                Environment.Exit(0);
            }
        }
        /// <summary>
        /// Wraps OnDeviceEvent in the delegate type expected by idevice_event_subscribe.
        /// </summary>
        private iDeviceEventCallBack EventCallback()
        {
            return new iDeviceEventCallBack(OnDeviceEvent);
        }
        /// <summary>
        /// Runs on a DeviceRemove event. It calls free only if disconnect succeeded, then runs
        /// cleanup, and reaches Environment.Exit whether or not an exception was caught.
        /// </summary>
        private void Disconnect(string udidString)
        {
            try
            {
                Console.WriteLine("Disconnecting Device " + udidString + "...");
                var returncode = _iDeviceApi.idevice_disconnect(UniqueUserId);
                if (returncode == iDeviceError.Success)
                    _iDeviceApi.idevice_free(UniqueUserId).ThrowOnError();

                CleanupIosDeviceConnection();

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            Environment.Exit(0);
        }
        /// <summary>
        /// Runs on a DeviceAdd event. It creates a handle for the device's udid and connects to
        /// portid. On failure it writes a hint and invokes CloseMainApplication; on success it
        /// stores the connection and starts receiving or sending according to IsReceiveData.
        /// </summary>
        private void Connect(string newUdid)
        {
            try
            {
                Console.WriteLine("Device found " + newUdid + "...");
                // ThrowOnError turns a failed handle creation into an exception, which the outer
                // catch only records in the error file.
                iDeviceError returnCode = _iDeviceApi.idevice_new(out iDeviceHandle phone, newUdid);
                returnCode.ThrowOnError();
                var conn = _iDeviceApi.idevice_connect(phone, portid, out iDeviceConnectionHandle connection);
                // Any connect result other than Success is reported as a request to start the
                // transfer from the mobile side, with the same message for both modes.
                if (conn != iDeviceError.Success)
                {


                    if (IsReceiveData)
                    {
                        Console.WriteLine("IsReceiveData");
                        WriteErrorToFile($"Kindly initiate transfer report from mobile device");
                        Console.WriteLine("Kindly initiate transfer report from mobile device");
                    }
                    else
                    {
                        Console.WriteLine("no IsReceiveData");
                        WriteErrorToFile($"Kindly initiate transfer report from mobile device");
                        Console.WriteLine("Kindly initiate transfer report from mobile device");
                    }
                    try
                    {
                        Console.WriteLine("Line no 263");
                        // With Main's handler attached, this call ends the process. The
                        // null-conditional call also allows for no handler being attached.
                        CloseMainApplication?.Invoke();

                        Console.WriteLine("Line no 265");
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message);

                    }
                    CleanupIosDeviceConnection();


                    return;
                }
                // Clearing the buffer for each connection keeps text from an earlier connection
                // out of this import.
                receivedDataStr = "";
                _connection = connection;
                if (IsReceiveData)
                {
                    // ReceiveDataFromDevice only starts a background loop and returns, so READY;
                    // is sent while that loop is already waiting for data.
                    ReceiveDataFromDevice(connection);
                    SendReadyForSyncSignal();
                }
                else
                {
                    SendFileFromLocalDevice();
                }



                
            }
            catch (Exception ex)
            {
                WriteErrorToFile(ex.Message);
                
            }
        }
        /// <summary>
        /// Sends the ASCII text READY; on the stored connection, or does nothing if there is none.
        /// A failure is logged and ends the process.
        /// </summary>
        private void SendReadyForSyncSignal()
        {
            try
            {
                string readyMessage = $"READY;";
                byte[] data1 = System.Text.Encoding.ASCII.GetBytes(readyMessage);
                uint readCount = 0;
                if (_connection != null)
                {
                    // readCount receives the number of bytes actually sent; its value is not
                    // checked.
                    _iDeviceApi.idevice_connection_send(_connection, data1, (uint)data1.Length, ref readCount);
                }
            }
            catch(Exception ex)
            {
                WriteErrorToFile(ex.Message);
                Console.WriteLine(ex.Message);
                Environment.Exit(0);
            }
        }

        /// <summary>
        /// Same framing as SendReadyForSyncSignal but with RECEIVED;. Here a failure is only logged
        /// and the process keeps running.
        /// </summary>
        private void SendSyncCompletedSignal()
        {
            try
            {
                string readyMessage = $"RECEIVED;";
                byte[] data1 = System.Text.Encoding.ASCII.GetBytes(readyMessage);
                uint readCount = 0;
                if (_connection != null)
                {
                    _iDeviceApi.idevice_connection_send(_connection, data1, (uint)data1.Length, ref readCount);
                }
            }
            catch (Exception ex)
            {
                WriteErrorToFile(ex.Message);
                Console.WriteLine(ex.Message);
                
            }
        }
        /// <summary>
        /// Set by Main before DetectIosDevice and read by Connect.
        /// </summary>
        public bool IsReceiveData { get; internal set; }
        /// <summary>
        /// Starts a background task that reads from the device until END; is seen or a read fails
        /// with no bytes. Each read decodes the whole 1 MB buffer, so trailing NUL characters are
        /// trimmed before any marker check or append.
        /// </summary>
        private void ReceiveDataFromDevice(iDeviceConnectionHandle connection)
        {
            Console.WriteLine("Connected Sucessfully...");
            stayConnected = true;

            Task.Run(() =>
            {
                while (stayConnected)
                {
                    uint count = 0;
                    // A new zero-filled buffer for each read means every byte past count is '\0',
                    // which the Trim('\0') calls below depend on.
                    byte[] dataBuffer = new byte[dataBufferSize];
                    var nErr = _iDeviceApi.idevice_connection_receive(connection, dataBuffer, (uint)dataBuffer.Length, ref count);
                    // The loop stops only when a read fails and also delivered nothing. A failed
                    // read that still returned bytes is processed first.
                    if (nErr != iDeviceError.Success && count == 0)
                    {
                        stayConnected = false;
                    }
                    if (count > 0)
                    {
                        Console.WriteLine("Receiving Data...");
                        // Decodes all dataBufferSize bytes, not just count. Receiving "END;" gives
                        // "END;" followed by 1,048,572 NUL characters, which Trim('\0') reduces to
                        // "END;".
                        string strData = System.Text.Encoding.ASCII.GetString(dataBuffer);
                        
                        if (!string.IsNullOrWhiteSpace(strData))
                        {

                            // These equality checks match only when a marker arrives alone in one
                            // read. Markers joined to payload text are removed later by
                            // ImportData.
                            if (strData.Trim('\0') == "START;")
                            {
                                skipdata = true;
                            }
                            else if (strData.Trim('\0') == "END;")
                            {
                                
                                // A lone END; stops the loop but is still appended below, which
                                // makes the EndsWith check trigger the import.
                                stayConnected = false;
                            }
                           

                            if (!skipdata)
                            {
                                strData = strData.Trim('\0');
                                receivedDataStr += strData;
                            }

                            if (!string.IsNullOrWhiteSpace(receivedDataStr))
                            {
                                var trimmedData = receivedDataStr.Trim('\0');
                                // Example: reads of "START;" (dropped), "abc" and "END;" leave
                                // receivedDataStr as "abcEND;". That ends with END;, so the text
                                // goes to ImportData.
                                var endValid = trimmedData.EndsWith("END;");
                                if (endValid)
                                {
                                    stayConnected = false;
                                    if (!stayConnected)
                                    {
                                        // Not awaited. ImportData writes the files and then ends
                                        // the process itself.
                                        ImportData(receivedDataStr);
                                    }
                                }

                            }


                        }
                        skipdata = false;
                    }
                }

            });

        }

        

        /// <summary>
        /// Strips the START; and END; markers, writes the report and the completion file, runs
        /// cleanup and exits. Replace removes every occurrence of each marker text, not only the
        /// one at the edge.
        /// </summary>
        async Task ImportData(string data)
        {
            // This tests the field rather than the parameter; on the one call in this file, both
            // hold the same text.
            if (!string.IsNullOrWhiteSpace(receivedDataStr))
            {
                data = data.TrimEnd('\0');
                if (data.StartsWith("START;"))
                {
                    data = data.Replace("START;", "");
                }
                if (data.Trim('\0').EndsWith("END;"))
                {
                    data = data.Replace("END;", "");
                }
            }
            Console.WriteLine("Received Data Successfully.");

            if (!string.IsNullOrWhiteSpace(data))
            {
                try
                {
                    WriteToFile(data);
                    // The completion file is written after the report, and its line is the text
                    // InspectionReport.txt.
                    WriteToCompleteSignalFile("InspectionReport.txt");
                }
                catch (Exception ex)
                {
                    WriteErrorToFile(ex.Message);
                    Console.WriteLine(ex.Message);
                }

                data = null;
            }
            CleanupIosDeviceConnection();
            Environment.Exit(0);
        }

        /// <summary>
        /// Runs only on the iOS path. Errors from unsubscribe, disconnect or free go to the console
        /// only, and their return codes are not checked.
        /// </summary>
        private void CleanupIosDeviceConnection()
        {
            if (!IsFromAndroid)
            {
                try
                {
                    _iDeviceApi.idevice_event_unsubscribe();
                    _iDeviceApi.idevice_disconnect(UniqueUserId);
                    _iDeviceApi.idevice_free(UniqueUserId);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }
        }

        /// <summary>
        /// Sends START;, then the payload, then END;. A payload up to dataBufferSize goes in one
        /// call; a larger one goes in full 1 MB chunks plus a final shorter chunk. ASCII encoding
        /// turns any non-ASCII character into '?'. Afterwards it sets TransferProcessStatus and
        /// exits.
        /// </summary>
        public async Task SendDataToIOS(string data)
        {
            try
            {
                byte[] byteData = System.Text.Encoding.ASCII.GetBytes(data);

                int byteLength = System.Text.Encoding.ASCII.GetBytes(data).Length;
                int currentlength = 0;

                string readyMessage = $"START;";
                byte[] data1 = System.Text.Encoding.ASCII.GetBytes(readyMessage);
                uint readCount = 0;
                if (_connection != null)
                {
                    _iDeviceApi.idevice_connection_send(_connection, data1, (uint)data1.Length, ref readCount);
                }
                else
                {
                    Console.WriteLine("Connection is null");
                }
                byte[] buffer = new byte[dataBufferSize];


                // A small payload is sent as freshly encoded bytes at its exact length, so no
                // padding follows it.
                if (byteLength <= dataBufferSize)
                {
                    Buffer.BlockCopy(byteData, 0, buffer, 0, byteLength);
                    data1 = System.Text.Encoding.ASCII.GetBytes(data);
                    readCount = 0;
                    if (_connection != null)
                    {
                        _iDeviceApi.idevice_connection_send(_connection, data1, (uint)data1.Length, ref readCount);
                    }
                }
                else
                {
                    // The first chunk of a large payload fills the buffer completely and is sent
                    // whole.
                    Buffer.BlockCopy(byteData, 0, buffer, 0, dataBufferSize);

                    uint readCount1 = 0;
                    if (_connection != null)
                    {
                        _iDeviceApi.idevice_connection_send(_connection, buffer, (uint)buffer.Length, ref readCount1);
                    }
                    currentlength = dataBufferSize;
                    var remainBytes = byteLength - currentlength;

                    while (remainBytes > 0)
                    {
                        // Example with 2,500,000 bytes: the first chunk leaves 1,451,424. That is
                        // at least 1,048,576, so a full chunk follows and leaves 402,848. That is
                        // now below 1,048,576, so it goes as one remainder chunk and the loop
                        // ends. A remainder exactly equal to dataBufferSize takes the full-chunk
                        // branch.
                        if ((remainBytes - dataBufferSize) < 0)
                        {
                            byte[] remainbuffer = new byte[remainBytes];
                            Buffer.BlockCopy(byteData, currentlength, remainbuffer, 0, remainBytes);
                            uint remainCount = 0;
                            if (_connection != null)
                            {
                                _iDeviceApi.idevice_connection_send(_connection, remainbuffer, (uint)remainbuffer.Length, ref remainCount);
                            }
                            currentlength += remainBytes;
                            remainBytes = byteLength - currentlength;
                        }
                        else
                        {
                            byte[] remainbuffer = new byte[dataBufferSize];
                            Buffer.BlockCopy(byteData, currentlength, remainbuffer, 0, dataBufferSize);

                            uint remainCount = 0;
                            if (_connection != null)
                            {
                                _iDeviceApi.idevice_connection_send(_connection, remainbuffer, (uint)remainbuffer.Length, ref remainCount);
                            }
                            currentlength += dataBufferSize;
                            remainBytes = byteLength - currentlength;
                        }
                    }
                }
                // END; is sent after the last chunk, so the receiver sees START;, then the
                // payload, then END;.
                readCount = 0;
                if (_connection != null)
                {
                    _iDeviceApi.idevice_connection_send(_connection, System.Text.Encoding.ASCII.GetBytes("END;"), (uint)System.Text.Encoding.ASCII.GetBytes("END;").Length, ref readCount);
                }

                Console.WriteLine("Data sent Successfully...");
                // The status is written to the same local settings store that supplied
                // "parameters" and "osname".
                ApplicationData.Current.LocalSettings.Values["TransferProcessStatus"] = "completed";
                CleanupIosDeviceConnection();
                Environment.Exit(0);
            }
            catch (Exception ex)
            {
                WriteErrorToFile(ex.Message);
                Console.WriteLine(ex.Message);
                Environment.Exit(0);
            }
        }

        /// <summary>
        /// A background task polls, with no pause between checks, for
        /// InspectionReportSendComplete.txt in PathFile. Once that marker exists it sends
        /// InspectionReportSend.txt; if the data file is missing, it logs the problem and exits.
        /// </summary>
        private void SendFileFromLocalDevice()
        {
            bool isFilefound = false;
            Task.Run(async () => 
            {
                while (!isFilefound)
                {
                    if (File.Exists(PathFile + "\\InspectionReportSendComplete.txt"))
                    {
                        string filepath1 = PathFile + "\\InspectionReportSend.txt";
                        if (File.Exists(filepath1))
                        {
                            try
                            {
                                Console.WriteLine("Data file found ready for sending...");
                                isFilefound = true;
                                string data = string.Empty;
                                // FileShare.ReadWrite lets the file be read even while another
                                // process still has it open for writing.
                                using (FileStream fs = new FileStream(filepath1, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                                {
                                    // The text is read with Encoding.Default here and re-encoded
                                    // as ASCII in SendDataToIOS.
                                    using (StreamReader streamReader = new StreamReader(fs, Encoding.Default))
                                    {
                                        data = streamReader.ReadToEnd();
                                    }
                                }
                                // SendDataToIOS calls Environment.Exit in both its success and
                                // error paths, so the loop does not run again after this call.
                                await SendDataToIOS(data);
                            }
                            catch (Exception ex)
                            {
                                Console.WriteLine(ex.Message);
                                WriteErrorToFile(ex.Message);
                                CleanupIosDeviceConnection();
                                Environment.Exit(0);
                            }
                        }
                        else
                        {
                            WriteErrorToFile($"Unable to find data file");
                            CleanupIosDeviceConnection();
                            Environment.Exit(0);
                        }
                    }

                   
                }
            });
        }

        /// <summary>
        /// Android receive over the media-device API. It takes the first device and finds the
        /// Download folder under the storage root picked by manufacturer. If InspectionReport.txt
        /// is there, it copies the file to PathFile, writes the local completion file and uploads
        /// InspectionReportComplete.txt to the phone.
        /// </summary>
        public void ReceiveDataFromAndroidDevice()
        {
            try
            {
                Console.WriteLine("Getting the devices");
                var devices = MediaDevices.MediaDevice.GetDevices();

                if (devices != null)
                {
                    Console.WriteLine("Android device found");
                    // Only the first device returned is used; with several attached, which one
                    // that is depends on the order GetDevices returns.
                    var connectedDevice = devices.FirstOrDefault();
                    if (connectedDevice != null)
                    {

                        try
                        {
                            var Path = PathFile;

                            if (!Directory.Exists(Path))
                            {
                                Directory.CreateDirectory(Path);
                            }
                            // The old local report is deleted first, so a report present later
                            // came from this run; that check decides whether completion files are
                            // written.
                            var filepath = Path + "\\" + "InspectionReport.txt";
                            if (File.Exists(filepath))
                            {
                                File.Delete(filepath);
                            }
                            Console.WriteLine("Path found");




                            // This path sets and later clears stayConnected but never loops on it.
                            stayConnected = true;
                            Console.WriteLine("Write to file started");
                            
                            
                            
                            try
                            {
                                

                                connectedDevice.Connect(MediaDeviceAccess.Default, MediaDeviceShare.Default);
                                Console.WriteLine("device found : device friendly Name :" + connectedDevice.FriendlyName + ",  Device Manufacturer: " + connectedDevice.Manufacturer + ", Device Model " + connectedDevice.Model);
                                Console.WriteLine("Check internal path location");
                                // An empty top-level listing is reported as the phone not being in
                                // file-transfer mode.
                                var dirs = connectedDevice.GetDirectories("\\");
                                if (dirs == null || !dirs.Any())
                                {
                                    connectedDevice.Disconnect();
                                    WriteErrorToFile($"Please plug in the USB as Transfer mode");
                                    Console.WriteLine("Please plug in the USB as Transfer mode");
                                    return;
                                }
                                string internalPath = "";
                                string sep = "Samsung";

                                // If the manufacturer, friendly name or model contains sep
                                // (case-insensitive), the storage root is the first entry starting
                                // with \Phone; otherwise it is the first entry starting with
                                // \Internal. Under that root, the child chosen starts with
                                // root\Download and ends with \Download; for example "\Internal
                                // shared storage" gives "\Internal shared storage\Download".
                                if ((!string.IsNullOrWhiteSpace(connectedDevice.Manufacturer) && connectedDevice.Manufacturer.ToLower().Contains(sep.ToLower())) || (!string.IsNullOrWhiteSpace(connectedDevice.FriendlyName) && connectedDevice.FriendlyName.ToLower().Contains(sep.ToLower())) || (!string.IsNullOrWhiteSpace(connectedDevice.Model) && connectedDevice.Model.ToLower().Contains(sep.ToLower())))
                                {
                                    var samsungInternalDirectoryPath = dirs.FirstOrDefault(x => x.ToLower().StartsWith("\\Phone".ToLower()));
                                    internalPath = connectedDevice.GetDirectories(samsungInternalDirectoryPath).FirstOrDefault(x => x.ToLower().StartsWith((samsungInternalDirectoryPath + "\\Download").ToLower()) && x.ToLower().EndsWith("\\Download".ToLower()));
                                }
                                else
                                {
                                    var internalSharedStorageDirectoryPath = dirs.FirstOrDefault(x => x.ToLower().StartsWith("\\Internal".ToLower()));
                                    internalPath = connectedDevice.GetDirectories(internalSharedStorageDirectoryPath).FirstOrDefault(x => x.ToLower().StartsWith((internalSharedStorageDirectoryPath + "\\Download").ToLower()) && x.ToLower().EndsWith("\\Download".ToLower()));
                                }
                                Console.WriteLine(internalPath);

                                // Only when the chosen Download folder exists on the device is a
                                // pull attempted or a completion file written.
                                if (connectedDevice.DirectoryExists(internalPath))
                                {

                                    string filename = "InspectionReport.txt";
                                    string remoteFilePath = System.IO.Path.Combine(internalPath, filename);
                                    if (connectedDevice.FileExists(remoteFilePath))
                                    {
                                        using (MemoryStream memFile = new MemoryStream())
                                        {
                                            // The file is downloaded into memory first. Position
                                            // is reset to 0 before copying, because DownloadFile
                                            // leaves the stream at its end.
                                            connectedDevice.DownloadFile(remoteFilePath, memFile);
                                            using (var file = File.Create(filepath))
                                            {

                                                memFile.Position = 0;
                                                memFile.CopyTo(file);
                                            }
                                        }
                                        Console.WriteLine("Pulled file from Android and copied to local");
                                    }
                                    else
                                    {
                                        WriteErrorToFile($"Initiate transfer data from mobile");
                                        Console.WriteLine("Initiate transfer data from mobile");
                                    }



                                    stayConnected = false;
                                    if (File.Exists(filepath))
                                    {
                                        // "Completed" is written to the local completion file, and
                                        // the same word, as UTF-8 bytes, is uploaded as
                                        // InspectionReportComplete.txt beside the report on the
                                        // phone.
                                        WriteToCompleteSignalFile("Completed");
                                        var remoteFilePathComplete = System.IO.Path.Combine(internalPath, "InspectionReportComplete.txt");
                                        using (Stream sourceStream = new MemoryStream(Encoding.UTF8.GetBytes("Completed")))
                                        {
                                            connectedDevice.UploadFile(sourceStream, remoteFilePathComplete);
                                        }
                                    }



                                }
                                Console.WriteLine("Stored in local PC location");
                                connectedDevice.Disconnect();
                            }
                            catch (Exception ex)
                            {
                                // The device is disconnected here as well, so the session is
                                // released when any step after Connect throws.
                                connectedDevice.Disconnect();
                                WriteErrorToFile(ex.Message);
                                Console.WriteLine(ex.Message);
                            }

                        }


                        catch(Exception ex)
                        {
                            WriteErrorToFile(ex.Message);
                            Console.WriteLine(ex.Message);
                        }


                    }
                    else
                    {
                        WriteErrorToFile($"Connect USB Mobile Device to Mobile Desktop and Initiate transfer data");
                        Console.WriteLine("Connect USB Mobile Device to Mobile Desktop and Initiate transfer data");
                    }
                }
            }
            catch(Exception ex)
            {
                WriteErrorToFile(ex.Message);
                Console.WriteLine(ex.Message);
            }
            // Reached after success or after any caught error; the empty-listing branch returns
            // before this line.
            Environment.Exit(0);
        }


        /// <summary>
        /// Writes the received text as one line to InspectionReport.txt. If a completion file from
        /// an earlier run exists, that file and the old report are deleted first, so the new report
        /// starts empty; otherwise the text is appended.
        /// </summary>
        public  void WriteToFile(string strData)
        {
            try
            {
               
                var Path = PathFile;

                if (!Directory.Exists(Path))
                {
                    Directory.CreateDirectory(Path);
                }



                // Example: if InspectionReportComplete.txt and InspectionReport.txt both exist,
                // both are deleted, and InspectionReport.txt is then created holding only strData
                // plus a newline.
                var filepath = Path + "\\" + "InspectionReportComplete.txt";
                if (File.Exists(filepath))
                {
                    File.Delete(filepath);
                    var filepath1 = Path + "\\" + "InspectionReport.txt";
                    if (File.Exists(filepath1))
                    {
                        File.Delete(filepath1);
                    }
                }


                filepath = Path + "\\" + "InspectionReport.txt";
                if (!File.Exists(filepath))
                {
                    // Create a file to write to.
                    using (StreamWriter sw = File.CreateText(filepath))
                    {
                        sw.WriteLine(strData);
                    }
                }
                else
                {
                    using (StreamWriter sw = File.AppendText(filepath))
                    {
                        sw.WriteLine(strData);
                    }
                }
                Console.WriteLine("Data write to file...");



            }
            catch (Exception ex)
            {
                WriteErrorToFile(ex.Message);
                Console.WriteLine(ex.Message);
            }
        }


        /// <summary>
        /// Adds Message as one line to InspectionReportComplete.txt, creating the file and folder
        /// when needed. Errors go to the error file.
        /// </summary>
        public void WriteToCompleteSignalFile(string Message)
        {
            try
            {


                var Path = PathFile;

                if (!Directory.Exists(Path))
                {
                    Directory.CreateDirectory(Path);
                }


                var filepath = Path + "\\" + "InspectionReportComplete.txt";
                if (!File.Exists(filepath))
                {
                    // Create a file to write to.
                    using (StreamWriter sw = File.CreateText(filepath))
                    {
                        sw.WriteLine(Message);
                    }
                }
                else
                {
                    using (StreamWriter sw = File.AppendText(filepath))
                    {
                        sw.WriteLine(Message);
                    }
                }


                
            }
            catch (Exception ex)
            {
                WriteErrorToFile(ex.Message);
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Adds Message as one line to InspectionReportSyncError.txt under PathFile. If that write
        /// itself fails, the message goes only to the console, so this method never calls itself.
        /// </summary>
        public  void WriteErrorToFile(string Message)
        {
            try
            {
                var Path = PathFile;

                if (!Directory.Exists(Path))
                {
                    Directory.CreateDirectory(Path);
                }

                var filepath = PathFile + "\\" + "InspectionReportSyncError.txt";
                Console.WriteLine("Error Path File");
                Console.WriteLine(filepath);
                if (!File.Exists(filepath))
                {
                    // Create a file to write to.
                    using (StreamWriter sw = File.CreateText(filepath))
                    {
                        sw.WriteLine(Message);
                    }
                }
                else
                {
                    using (StreamWriter sw = File.AppendText(filepath))
                    {
                        sw.WriteLine(Message);
                    }
                }


            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Native callback for device events. DeviceAdd starts Connect, DeviceRemove runs
        /// Disconnect, and all other event types are ignored.
        /// </summary>
        private void OnDeviceEvent(ref iDeviceEvent devEvent, IntPtr data)
        {
            switch (devEvent.@event)
            {
                case iDeviceEventType.DeviceAdd:
                    Console.WriteLine("Device Add event call back called");
                    Connect(devEvent.udidString);
                    break;
                case iDeviceEventType.DeviceRemove:
                    Console.WriteLine("Device remove event call back called");
                    Disconnect(devEvent.udidString);
                    break;
            }
        }
    }
}
