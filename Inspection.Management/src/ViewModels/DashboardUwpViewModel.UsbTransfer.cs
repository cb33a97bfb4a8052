/*
 * Moves inspection data between this app and a connected mobile device over USB, using the folder
 * in FilePath as the hand-off point and, for one path, a raw device connection. Sending writes the
 * JSON to InspectionReportSend.txt, appends DONE; to a send-complete marker, asks the native
 * IUsbServices to push the folder, then polls on a background task for a completed status or for
 * the sync-error file. Receiving clears old receive files, starts the native receive, and polls
 * for InspectionReportComplete.txt and InspectionReport.txt, passing the text to ImportData; the
 * iDevice path instead gathers START;/END;-framed chunks from a connection. WriteErrorToFile
 * appends to the same sync-error file that the pollers treat as a failure signal, so a logged
 * error can also end a wait. Manual file import goes through PickAndShowNew, which checks the
 * customer and the server's sync state before saving each inspection.
 */
using iMobileDevice;
using iMobileDevice.iDevice;
using iMobileDevice.Lockdown;
using Inspection.Management.Common;
using Inspection.Management.Model.Entities.API_Contacts;
using Inspection.Management.Model.Entities.Shared;
using Inspection.Management.Models.Entities;
using Inspection.Management.Models.Entities.Dbo;
using Inspection.Management.Models.Entities.Wrappers;
using Inspection.Management.Services;
using Inspection.Management.Services.DependencyService;
using Inspection.Management.ViewModels.Base;
using Newtonsoft.Json;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;


namespace Inspection.Management.ViewModels
{
    public partial class DashboardUwpViewModel : BaseViewModel
    {
        #region Properties

        #region Private Properties

        /// <summary>
        /// Clears the send-complete, sync-error and send files left by an earlier run, writes
        /// strData as one line, appends the DONE; marker, then hands FilePath to the native
        /// service. It returns while a background task waits for the outcome. A failure before the
        /// poll starts is only logged, with no alert.
        /// </summary>
        public async Task WriteToFileToSend(string strData)
        {
            try
            {
                string path = FilePath;
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                string filepath = path + "\\InspectionReportSendComplete.txt";
                if (File.Exists(filepath))
                {
                    try
                    {
                        File.Delete(filepath);
                    }
                    catch (Exception ex)
                    {
                        WriteErrorToFile(ex.Message);
                    }
                }

                // The sync-error file is cleared after the first delete, so a message logged by a
                // failed delete above is removed too. An error file that is left over, or that a
                // later failure writes, is read by the poll below as a failed transfer.
                filepath = path + "\\InspectionReportSyncError.txt";
                if (File.Exists(filepath))
                {
                    try
                    {
                        File.Delete(filepath);
                    }
                    catch (Exception ex)
                    {
                        WriteErrorToFile(ex.Message);
                    }
                }

                filepath = path + "\\InspectionReportSend.txt";

                if (File.Exists(filepath))
                {
                    try
                    {
                        File.Delete(filepath);
                    }
                    catch (Exception ex)
                    {
                        WriteErrorToFile(ex.Message);
                    }
                }
                // The file can still be present here only when its delete failed. In that case the
                // new data is appended after the old content instead of replacing it.
                if (!File.Exists(filepath))
                {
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
                // The marker is written after the data file is closed, so by the time the marker
                // exists the data file is already complete.
                await WriteToCompleteSignalFile("DONE;");
                DependencyService.Get<IUsbServices>().SendDataToIOS(FilePath);
                // This flag is shared only with the poll loop. The task t is not awaited, so this
                // method returns as soon as polling starts.
                bool isTransferComplete = false;
                Task t = Task.Run(async () =>
                {
                    try
                    {
                        while (!isTransferComplete)
                        {
                            try
                            {
                                // Only the exact lowercase string completed counts as success. Any
                                // other non-blank value, and a blank value, keep the loop going.
                                string transferStatus = DependencyService.Get<IUsbServices>().GetTransferStatus();
                                if (!string.IsNullOrWhiteSpace(transferStatus))
                                {
                                    if (transferStatus == "completed")
                                    {
                                        isTransferComplete = true;
                                        // On success the visit is flagged as transferred to iOS
                                        // and saved through the local inspection service before
                                        // the loop ends.
                                        vesVisitwrapper.Entity.IsUsbdatatransferuwptoios = true;
                                        await _LocalInspectionService.SaveVesselVisit(vesVisitwrapper.Entity);
                                    }
                                }
                                string errorfilepath = FilePath + "\\InspectionReportSyncError.txt";
                                // The error file is checked only while the transfer is not yet
                                // complete, so a completed status in the same iteration wins over
                                // an error file.
                                if (!isTransferComplete)
                                {
                                    if (File.Exists(errorfilepath))
                                    {
                                        isTransferComplete = true;
                                        string errorstr = "";
                                        // FileShare.ReadWrite lets the read succeed while another
                                        // writer still has the file open.
                                        using (FileStream fs = new FileStream(errorfilepath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                                        {
                                            using (var sr = new StreamReader(fs, Encoding.Default))
                                            {
                                                errorstr = sr.ReadToEnd();
                                            }
                                        }
                                        // The text goes back through WriteErrorToFile, which
                                        // appends it to the same file it was just read from.
                                        WriteErrorToFile(errorstr);
                                        // The alert is marshalled to the UI thread because this
                                        // code runs on a thread-pool task.
                                        Device.BeginInvokeOnMainThread(async () =>
                                        {
                                            await _pageDialogService.DisplayAlertAsync("Transfer Failed", errorstr, "OK");
                                        });
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // An exception does not set the flag, so the loop keeps polling
                                // after the alert is shown.
                                WriteErrorToFile(ex.Message);
                                Device.BeginInvokeOnMainThread(async () =>
                                {
                                    await _pageDialogService.DisplayAlertAsync("Transfer Failed", ex.Message, "OK");
                                });
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        WriteErrorToFile(ex.Message);
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await _pageDialogService.DisplayAlertAsync("Transfer Failed", ex.Message, "OK");
                        });
                    }
                });
            }
            catch (Exception ex)
            {
                WriteErrorToFile(ex.Message);
            }
        }
        /// <summary>
        /// Appends Message as a line to the send-complete marker, creating the folder and file if
        /// needed. WriteToFileToSend deletes the marker first, so on that path the file holds a
        /// single DONE; line. The method has no await and finishes synchronously, and any failure
        /// is only logged.
        /// </summary>
        public async Task WriteToCompleteSignalFile(string Message)
        {
            try
            {
                string path = FilePath;
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                string filepath = path + "\\InspectionReportSendComplete.txt";

                if (!File.Exists(filepath))
                {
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
            }
        }
        #region Delegate Commands
        #endregion 
        #endregion

        #endregion

        #region Commands

        /// <summary>
        /// PickAndShowNew is only queued on the UI thread, so IsBusy is cleared here before the
        /// pick runs; PickAndShowNew sets and clears IsBusy itself. fileTypes stays null and is
        /// passed to the picker unchanged.
        /// </summary>
        private async void ExecuteImportNewInspectionCommand(VesVisitWrapper obj)
        {
            IsBusy = true;
            try
            {
                string[] fileTypes = null;
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await PickAndShowNew(fileTypes);
                });
            }
            catch (Exception ex)
            {
                ExceptionService.Error(GetType().Name, ex, true, null, "Error");
            }
            IsBusy = false;
        }

        /// <summary>
        /// Uses the same sync folder as the iOS receive path. Old receive files are removed before
        /// the native receive and the poll start, so a stale complete marker or error file from an
        /// earlier run is not taken as this run's result. IsBusy stays set here; only the poll's
        /// error paths clear it.
        /// </summary>
        private async void ExecuteImportFromAndroidCommand()
        {
            IsBusy = true;
            FilePath = FileSystem.AppDataDirectory + "\\InspectionManagerSyncData";
            await DeleteUSBTransferReceiveFiles();
            DependencyService.Get<IUsbServices>().ReceiveDataFromAndroid(FilePath);
            ReceiveFileFromLocalDevice();
        }

        #endregion

        #region Methods
        /// <summary>
        /// Appends Message as a line to InspectionReportSyncError.txt under FilePath, creating the
        /// folder and file as needed. Every exception is swallowed, so logging never throws to the
        /// caller. Both pollers treat the existence of this file as a failed transfer, so a message
        /// logged while a poll runs ends that poll and becomes its alert text.
        /// </summary>
        public void WriteErrorToFile(string Message)
        {
            try
            {
                string path = FilePath;
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                string filepath = path + "\\InspectionReportSyncError.txt";

                if (!File.Exists(filepath))
                {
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
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Removes the receive-side complete marker, the data file and the sync-error file, in that
        /// order. The first delete that fails skips the rest and shows an alert with the exception
        /// text.
        /// </summary>
        private async Task DeleteUSBTransferReceiveFiles()
        {
            try
            {
                string filepath = FilePath + "\\InspectionReportComplete.txt";
                if (File.Exists(filepath))
                {
                    File.Delete(filepath);
                }
                string datafilepath = FilePath + "\\InspectionReport.txt";
                if (File.Exists(datafilepath))
                {
                    File.Delete(datafilepath);
                }
                string errorFilepath = FilePath + "\\InspectionReportSyncError.txt";
                if (File.Exists(errorFilepath))
                {
                    File.Delete(errorFilepath);
                }
            }
            catch (Exception ex)
            {
                await _pageDialogService.DisplayAlertAsync("Transfer Failed", ex.Message + "Cannot delete previous files", "Ok");
            }
        }

        /// <summary>
        /// Runs only on UWP. It opens the receive popup, clears old receive files, starts the
        /// native iOS receive with ExecuteReceiveData as the callback, then starts the file poll
        /// that does the actual import.
        /// </summary>
        private async void ReceiveDataFromUSB(VesVisitWrapper obj)
        {
            if (Device.RuntimePlatform == "UWP")
            {
                IsDataReceivePopupOpen = true;
                SocketOpenStatus = "Importing from mobile device...";

                FilePath = FileSystem.AppDataDirectory + "\\InspectionManagerSyncData";
                await DeleteUSBTransferReceiveFiles();

                DependencyService.Get<IUsbServices>().ReceiveDataFromIOS(ExecuteReceiveData, FilePath);
                ReceiveFileFromLocalDevice();
            }
        }
        private void ReceiveFileFromLocalDevice()
        {
            // This local flag is shared with the polling task. It stops the loop after the first
            // import attempt or the first error file, whichever comes first.
            bool isFilefound = false;
            try
            {
                Task t = Task.Run(async () =>
                 {
                     try
                     {
                         while (!isFilefound)
                         {
                             string filepath = FilePath + "\\InspectionReportComplete.txt";
                             // The data file is read only after the complete marker exists, so the
                             // marker decides when the data is taken.
                             if (File.Exists(filepath))
                             {
                                 string datafilepath = FilePath + "\\InspectionReport.txt";
                                 if (File.Exists(datafilepath))
                                 {
                                     try
                                     {
                                         // The flag is set before the read, so a failing read or
                                         // import still ends polling. That failure is only logged
                                         // to the error file, and no alert is shown, because the
                                         // error-file check below is skipped once the flag is set.
                                         isFilefound = true;
                                         string data = "";
                                         using (FileStream fs = new FileStream(datafilepath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                                         {
                                             using (var sr = new StreamReader(fs, Encoding.Default))
                                             {
                                                 data = sr.ReadToEnd();
                                             }
                                         }
                                         // ImportData only queues the parse on the UI thread, so
                                         // the receive files are deleted right after queueing, not
                                         // after the inspections are saved.
                                         await ImportData(data);
                                         await DeleteUSBTransferReceiveFiles();
                                     }
                                     catch (Exception ex)
                                     {
                                         WriteErrorToFile(ex.Message);
                                     }
                                 }
                                 else
                                 {
                                     // Example: the marker is present but the data file is
                                     // missing. This line writes the error file, and the check
                                     // just below, in the same iteration, finds it, reads Unable
                                     // to find data file, clears the files and shows that text as
                                     // the failure alert.
                                     WriteErrorToFile("Unable to find data file");
                                 }
                             }
                             string errorfilepath = FilePath + "\\InspectionReportSyncError.txt";
                             if (!isFilefound)
                             {
                                 // This is reached only when no import happened in this iteration.
                                 // An error file written by the native side or by WriteErrorToFile
                                 // ends the wait, clears the files, closes the popup and shows the
                                 // file text as the alert.
                                 if (File.Exists(errorfilepath))
                                 {
                                     isFilefound = true;
                                     string errorstr = "";
                                     using (FileStream fs = new FileStream(errorfilepath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                                     {
                                         using (var sr = new StreamReader(fs, Encoding.Default))
                                         {
                                             errorstr = sr.ReadToEnd();
                                         }
                                     }
                                     await DeleteUSBTransferReceiveFiles();
                                     Device.BeginInvokeOnMainThread(async () =>
                                     {
                                         IsBusy = false;
                                         IsDataReceivePopupOpen = false;
                                         await _pageDialogService.DisplayAlertAsync("Transfer Failed", errorstr, "OK");
                                     });
                                 }
                             }
                         }
                     }
                     catch (Exception ex)
                     {
                         // An unexpected exception also clears the receive files and IsBusy before
                         // the alert is shown.
                         await DeleteUSBTransferReceiveFiles();
                         Device.BeginInvokeOnMainThread(async () =>
                         {
                             IsBusy = false;
                             await _pageDialogService.DisplayAlertAsync("Transfer Failed", ex.Message, "OK");
                         });
                     }
                 });
            }
            catch (Exception ex)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    IsBusy = false;
                    await _pageDialogService.DisplayAlertAsync("Transfer Failed", ex.Message, "OK");
                });
            }
        }
        /// <summary>
        /// Callback for the native iOS receive. It only clears IsBusy; the import itself is done by
        /// the file poll.
        /// </summary>
        private void ExecuteReceiveData(string data)
        {
            IsBusy = false;
        }

        private void ReceiveFromUWP(IAsyncResult result)
        {

        }

        /// <summary>
        /// Stores the library's iDevice API for Connect, ReceiveDataFromDevice and Disconnect, then
        /// subscribes _eventCallback for device events with a zero user-data pointer. Any exception
        /// becomes the status text instead of propagating.
        /// </summary>
        public void BeginListening()
        {
            try
            {
                SocketOpenStatus = "Searching Device...";

                var iDevice = LibiMobileDevice.Instance.iDevice;
                _iDeviceApi = iDevice;

                UniqueUserId = default(System.IntPtr);
                iDevice.idevice_event_subscribe(_eventCallback, UniqueUserId);
            }
            catch (Exception e)
            {
                SocketOpenStatus = e.Message;
            }
        }
        private iDeviceEventCallBack EventCallback()
        {
            // Wraps OnDeviceEvent in the native callback delegate type.
            var callback = new iDeviceEventCallBack(OnDeviceEvent);
            return callback;
        }

        /// <summary>
        /// Disconnects the stored connection, which frees its handle. All errors are swallowed.
        /// </summary>
        private void Disconnect(string udidString)
        {
            try
            {
                // The buffer is cleared first, so a later connection starts from empty text even
                // if the disconnect call fails.
                receivedDataStr = "";
                SocketOpenStatus = "Disconnecting Device " + udidString + "...";
                _iDeviceApi.idevice_disconnect(_connection);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// A failing idevice_new throws through ThrowOnError, while a failing idevice_connect
        /// returns quietly and leaves _connection, the buffer and the progress as they were.
        /// Receiving starts only when IsImportFromUWP is set; otherwise the connection is just
        /// stored for Disconnect.
        /// </summary>
        private void Connect(string newUdid)
        {
            SocketOpenStatus = "Device found " + newUdid + "...";
            _iDeviceApi.idevice_new(out iDeviceHandle device, newUdid).ThrowOnError();
            var nErr = _iDeviceApi.idevice_connect(device, portid, out iDeviceConnectionHandle connection);
            if (nErr != iDeviceError.Success)
            {
                return;
            }
            receivedDataStr = "";
            SocketReceiveProgress = 0;
            _connection = connection;
            if (IsImportFromUWP)
            {
                ReceiveDataFromDevice(connection);
            }
        }

        /// <summary>
        /// Reads chunks until "END;" is seen. Each chunk decodes only the received count of bytes.
        /// Every comparison still trims '\0'.
        /// </summary>
        private void ReceiveDataFromDevice(iDeviceConnectionHandle connection)
        {
            SocketOpenStatus = "Connected Sucessfully...";
            stayConnected = true;
            // The task is not awaited. The loop runs on the shared stayConnected field until a
            // read fails with zero bytes or END; is seen.
            Task WaitForClientIp = Task.Run(() =>
              {
                  while (stayConnected)
                  {
                      uint recieved = 0;
                      // A fresh buffer of dataBufferSize bytes is used for each read, and only the
                      // first recieved bytes are decoded.
                      byte[] receivedData = new byte[dataBufferSize];
                      var nErr = _iDeviceApi.idevice_connection_receive(connection, receivedData, (uint)receivedData.Length, ref recieved);
                      // A failed read that still returned bytes is processed, and the loop goes
                      // on.
                      if (nErr != iDeviceError.Success && recieved == 0)
                      {
                          stayConnected = false;
                      }
                      if (recieved > 0)
                      {
                          SocketOpenStatus = "Receiving Data...";
                          var receivedDict = Encoding.ASCII.GetString(receivedData, 0, (int)recieved);
                          if (!string.IsNullOrWhiteSpace(receivedDict))
                          {
                              // A chunk that is exactly START; or END; after trimming nulls is a
                              // marker and is not appended. END; also stops the loop.
                              if (receivedDict.Trim(new char[1] { '\0' }) == "START;")
                              {
                                  skipdata = true;
                              }
                              else if (receivedDict.Trim(new char[1] { '\0' }) == "END;")
                              {
                                  skipdata = true;
                                  stayConnected = false;
                              }
                              if (!skipdata)
                              {
                                  receivedDataStr = receivedDataStr + receivedDict;
                              }

                              // Import fires only when the accumulated text ends with END;, which
                              // happens when the marker arrives in the same chunk as data.
                              // Example: START; is skipped, [{...} is appended, ]END; is appended,
                              // and the buffer [{...}]END; passes the test. A lone END; chunk only
                              // stops the loop.
                              if (!string.IsNullOrWhiteSpace(receivedDataStr))
                              {
                                  string str = receivedDataStr.Trim(new char[1] { '\0' });
                                  if (str.EndsWith("END;"))
                                  {
                                      SocketReceiveProgress = 1;
                                      stayConnected = false;
                                      if (!stayConnected)
                                      {
                                          // IsImportFromUWP is cleared so a later Connect does not
                                          // start another receive. ImportData is started without
                                          // awaiting, on the full buffer including the END;
                                          // marker, which ImportData strips.
                                          IsImportFromUWP = false;
                                          Task t = ImportData(receivedDataStr);
                                      }                                      
                                  }
                              }
                          }
                          // skipdata is reset after every chunk, so a marker suppresses only the
                          // chunk it arrived in.
                          skipdata = false;
                      }
                  }
              });
        }

        /// <summary>
        /// Everything runs as one queued UI-thread action, and the method returns without waiting
        /// for it. Marker stripping is gated on the receivedDataStr field, not on the data
        /// argument. Replace removes every occurrence of a marker, not just the one at each end.
        /// </summary>
        private async Task ImportData(string data)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                if (!string.IsNullOrWhiteSpace(receivedDataStr))
                {
                    // Example: START;[...]END;\0\0 becomes START;[...]END; after the trim, then
                    // [...]END; after the first Replace, then [...] after the second.
                    data = data.TrimEnd(new char[1] { '\0' });
                    if (data.StartsWith("START;"))
                    {
                        data = data.Replace("START;", "");
                    }
                    if (data.Trim(new char[1] { '\0' }).EndsWith("END;"))
                    {
                        data = data.Replace("END;", "");
                    }
                }
                SocketOpenStatus = "Received Data Successfully.";
                if (!string.IsNullOrWhiteSpace(data))
                {
                    try
                    {
                        var alltableData = JsonConvert.DeserializeObject<List<ExportInspectionDetails>>(data);
                        SocketOpenStatus = "Saving Data locally, Please wait..";
                        foreach (var importobj in alltableData)
                        {
                            if (importobj.VesVisitDetails != null)
                            {
                                // An entry with a blank VstIdPrevious sets _usbTransferedVstID.
                                // When several entries qualify, the last one in the list wins.
                                if (string.IsNullOrWhiteSpace(importobj.VesVisitDetails.VstIdPrevious))
                                {
                                    _usbTransferedVstID = importobj.VesVisitDetails.VstID;
                                }
                            }
                            // Each save is queued separately and not awaited, so the status text
                            // and refresh message below are sent before the saves finish.
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                await ImportSaveInspection(importobj);
                            });
                        }
                    }
                    catch (Exception ex)
                    {
                        // A parse failure is only logged. The status still reads Data Saved
                        // locally and the refresh message is still sent.
                        WriteErrorToFile(ex.Message);
                    }
                    SocketOpenStatus = "Data Saved locally...";

                    isSyncedUsingUsb = true;
                    // Tells subscribers of RefreshDetailsToken to reload, passing true.
                    MessagingCenter.Send(this, MessagingTokens.RefreshDetailsToken, true);
                    data = null;
                }
            });
        }
        #endregion

        #region

        /// <summary>
        /// On UWP the text comes from the media service; elsewhere it comes from a picked file read
        /// whole. Text without the substring VesselDetails is rejected as the wrong format. The
        /// list needs at least one visit whose customer ID matches the one in the security token;
        /// otherwise an alert is chosen by the token's customer ID. Except on the already-synced
        /// return, a parsed file ends by starting Initialize without awaiting it.
        /// </summary>
        private async Task PickAndShowNew(string[] fileTypes)
        {
            IsBusy = true;
            if (Device.RuntimePlatform == "iOS")
            {
                await Task.Delay(50);
            }
            try
            {
                string data = string.Empty;
                if (Device.RuntimePlatform == "UWP")
                {
                    data = await _mediaService.GetTxtStreamAsync();
                }
                else
                {
                    FileData file = await CrossFilePicker.Current.PickFile(fileTypes);
                    if (file != null)
                    {
                        data = File.ReadAllText(file.FilePath);
                    }
                }

                if (!string.IsNullOrWhiteSpace(data))
                {
                    string currentAppVersion = _DeviceInformation.GetDeviceDetails().AppDisplayVersion;
                    string strcurrentAppVersion = "";
                    if (currentAppVersion.Contains("d"))
                    {
                        strcurrentAppVersion = "d";
                    }
                    else if (currentAppVersion.Contains("u"))
                    {
                        strcurrentAppVersion = "u";
                    }
                    else
                    {
                        strcurrentAppVersion = "l";
                    }
                    if (data != null)
                    {
                        if (data.Contains("VesselDetails"))
                        {
                            try
                            {
                                var customerIDFromToken = GetCustomerIdFromToken(SecurityService.Token);
                                List<ExportInspectionDetails> importlistobj = JsonConvert.DeserializeObject<List<ExportInspectionDetails>>(data);

                                List<InpectionSynedDetails> request = new List<InpectionSynedDetails>();
                                // A single matching visit is enough to accept the whole list.
                                if (importlistobj != null && importlistobj.Any(x => x.VesVisitDetails != null && x.VesVisitDetails.CustomerId == customerIDFromToken))
                                {
                                    foreach (var importobj in importlistobj)
                                    {
                                        // Only visits marked as previously downloaded are sent for
                                        // the server check. IsDocAvailable is true when the visit
                                        // has any document, and DatId is the first document with
                                        // DatApiDownloadedYN true, or null.
                                        if (importobj.VesVisitDetails.IsPreviousInspectionDownloaded == true)
                                        {
                                            request.Add(new InpectionSynedDetails() { VstId = importobj.VesVisitDetails.VstID, IsDocAvailable = importobj.DocDetails.Any(), DatId = importobj.DocDetails.FirstOrDefault(x => x.DatApiDownloadedYN == true)?.DatId });
                                        }
                                    }

                                    bool isImported = false;
                                    //apply the check of synced inspection only when internet is available
                                    if (CommonFunctions.IsInternetAvailable())
                                    {
                                        List<InpectionSynedDetails> syncedInpectionList = null;
                                        try
                                        {
                                            var token = GetCurrentCancellationToken();
                                            await InvokeWebCallAsync<List<InpectionSynedDetails>>(() => _ServerConnectionService.GetSyncedInspectionsWithDocCheck(token, request), result => syncedInpectionList = result, null, true, false, true, true);

                                            if (syncedInpectionList != null && syncedInpectionList.Any())
                                            {
                                                foreach (var syncedInspetion in syncedInpectionList)
                                                {
                                                    // Example: a synced visit with no document, or with
                                                    // a document that is also synced, blocks the import
                                                    // and returns without calling Initialize. A synced
                                                    // visit whose document is not yet synced does not
                                                    // block.
                                                    if (syncedInspetion.IsVesVisitSynced && (!syncedInspetion.IsDocAvailable || syncedInspetion.IsDocSynced))
                                                    {
                                                        await _pageDialogService.DisplayAlertAsync("Alert", "This inspection is already synced. You cannot import file.", "OK");
                                                        IsBusy = false;
                                                        return;
                                                    }
                                                }
                                            }
                                            else
                                            {

                                                // A null or empty answer saves every item right away
                                                // and marks the import as done. A non-empty answer
                                                // with no blocking entry falls through to the save
                                                // below instead.
                                                foreach (var importobj in importlistobj)
                                                {
                                                    importobj.VesVisitDetails.IsExporteddata = false;

                                                    await Device.InvokeOnMainThreadAsync(async () =>
                                                    {
                                                        await ImportSaveInspection(importobj);
                                                    });
                                                }
                                                await _pageDialogService.DisplayAlertAsync("Success", "Inspection imported successfully, can be updated on this device only.", "OK");
                                                isImported = true;
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            // A failed web call is logged and isImported stays
                                            // false, so the files are still saved by the offline
                                            // path below.
                                            ExceptionService.Error(GetType().Name, ex, true, null, "Error");
                                        }
                                    }

                                    //begin (saving the files)
                                    if (!isImported)
                                    foreach (var importobj in importlistobj)
                                    {
                                        //Set exported Version flag to false and leave the data intact
                                        importobj.VesVisitDetails.IsExporteddata = false;

                                        // This save runs when offline, after a failed server call,
                                        // or when the server answer had entries but none of them
                                        // blocked. Each save is awaited on the UI thread before
                                        // the next one starts.
                                        await Device.InvokeOnMainThreadAsync(async () =>
                                        {
                                            await ImportSaveInspection(importobj);
                                        });

                                    }
                                    if (!isImported)
                                    await _pageDialogService.DisplayAlertAsync("Success", "Inspection imported successfully, can be updated on this device only.", "OK");
                                }
                                else
                                {
                                    // The alert text is picked by the token's customer ID, with a
                                    // default message for any other ID.
                                    if (customerIDFromToken == "1")
                                    {
                                        await _pageDialogService.DisplayAlertAsync("Alert", "This inspection is not of Evrato. Please import the correct inspection file.", "OK");
                                    }
                                    else if (customerIDFromToken == "6")
                                    {
                                        await _pageDialogService.DisplayAlertAsync("Alert", "This inspection is not of Bluewater Lines. Please import the correct inspection file.", "OK");
                                    }
                                    else if (customerIDFromToken == "96889")
                                    {
                                        await _pageDialogService.DisplayAlertAsync("Alert", "This inspection is not of Bluewater Lines. Please import the correct inspection file.", "OK");
                                    }
                                    else if (customerIDFromToken == "1001")
                                    {
                                        await _pageDialogService.DisplayAlertAsync("Alert", "This inspection is not of Lakeside Carriers. Please import the correct inspection file.", "OK");
                                    }
                                    else
                                    {
                                        await _pageDialogService.DisplayAlertAsync("Alert", "This inspection is not of Evrato. Please import the correct inspection file.", "OK");
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                await _pageDialogService.DisplayAlertAsync("Alert", ex.Message, "OK");
                            }
                            // Initialize is started without awaiting, after both success and
                            // failure alerts.
                            var t = Initialize();
                        }
                        else
                        {
                            await _pageDialogService.DisplayAlertAsync("Alert", "Incorrect file format. You cannot import file.", "OK");
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                await _pageDialogService.DisplayAlertAsync("Alert", ex.Message, "OK");

            }
            IsBusy = false;
        }
        #endregion

        #region

        /// <summary>
        /// A null selectedItem keeps the previously selected wrapper, whose menu popup is still
        /// closed. The pick is only queued on the UI thread, so IsBusy is cleared before
        /// PickAndShow runs. The visit ID passed is null unless selectedItem is a VesVisitWrapper.
        /// </summary>
        private async void ExecuteImportInspectionCommand(object selectedItem)
        {
            if (selectedItem != null)
            {
                _SelectedVesVisitWrapper = selectedItem as VesVisitWrapper;
            }

            _SelectedVesVisitWrapper.IsMenuPopupOpen = false;

            IsBusy = true;
            try
            {
                string[] fileTypes = null;
                string selectedinspection_vstid = (selectedItem as VesVisitWrapper)?.Entity.VstID;
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await PickAndShow(fileTypes, selectedinspection_vstid);
                });
            }
            catch (Exception ex)
            {
                ExceptionService.Error(GetType().Name, ex, true, null, "Error");
            }
            IsBusy = false;
        }
        #endregion        
    }
}
