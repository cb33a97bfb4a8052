/*
 * Handles dashboard start-up and transfers of inspection data to and from a desktop application.
 * Initialize marks planned visits as ongoing, and when online it checks for updates, loads user
 * roles and syncs device details. It also asks the server which ongoing inspections are already
 * synced and marks those submitted locally. Finally it rebuilds OngoingInspection from the ongoing
 * visits that belong to the current customer. The export and import commands on iOS listen on a
 * loopback TCP port and read from the accepted socket in a background loop, while Android export
 * sends data straight away. These loops share the socket, connectedSocket, stayConnected, skipdata
 * and SocketOpenStatus fields.
 */
using iMobileDevice;
using iMobileDevice.iDevice;
using Inspection.Management.Common;
using Inspection.Management.ViewModels.Base;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Inspection.Management.Models;
using Inspection.Management.Models.Entities.Wrappers;
using Inspection.Management.Services.DependencyService;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Services;
using Xamarin.Forms;
using File = System.IO.File;
using Inspection.Management.Services;
using System.Net.Sockets;
using Net = System.Net;
using Inspection.Management.Model.Entities;
using Inspection.Management.Model.Config;
using Inspection.Management.Models.Entities.Shared;
using Inspection.Management.Model.Entities.Shared;
using Inspection.Management.Model.Enums;
using static Inspection.Management.Common.CommonFunctions;
using System.IO;
using Plugin.FilePicker.Abstractions;
using Inspection.Management.Model.Entities.API_Contacts;
using Inspection.Management.Models.Entities.Dbo;
using Inspection.Management.Models.Helper;

namespace Inspection.Management.ViewModels
{
    public partial class DashBoardAndroidViewModel : BaseViewModel
    {
        /// <summary>
        /// Unsubscribing first keeps repeated Initialize calls from stacking duplicate
        /// DownloadingErrorLog handlers. The message's bool goes straight into IsBusy, so
        /// MasterViewModel can show or hide this view's busy indicator.
        /// </summary>
        public async override Task Initialize()
        {
            MessagingCenter.Unsubscribe<MasterViewModel, bool>(this, MessagingTokens.DownloadingErrorLog);
            MessagingCenter.Subscribe<MasterViewModel, bool>(this, MessagingTokens.DownloadingErrorLog, (sender, arg) =>
                {
                    IsBusy = arg;
                });
            try
            {
                IsBusy = true;
                // Runs before any online step, so the status change happens even when the device
                // is offline.
                await _LocalInspectionService.UpdateStatusPlannedToOngoing();
                if (IsInternetAvailable())
                {
                    // The update check runs only on Android, and not for office users or once
                    // AppConfiguration records that an update was checked or applied.
                    if (Device.RuntimePlatform == "Android" && !AppConfiguration.IsAppUpdated && !AppConfiguration.IsUpdateChecked && !AppConfiguration.IsOfficeUser)
                    {
                        await CheckForUpdate();
                    }

                    // User roles are fetched only when no primary role is cached, and
                    // SaveUserPrimaryRoleId runs after that call.
                    if (SecurityService.UserPrimaryRole == null)
                    {
                        List<UserRole> userRole = null;
                        await this.InvokeWebCallAsync<List<UserRole>>(
                         async () => await SecurityService.GetUserRoles(GetCurrentCancellationToken()),
                        (response) =>
                           {
                               userRole = response;
                           }, null, true, true, false);
                        SaveUserPrimaryRoleId();
                    }
                    // Device details are initialized and then synced, in that order, inside one
                    // web call whose success callback ignores the result.
                    await this.InvokeWebCallAsync(async () => { await _deviceDetails.Initialize(); await _deviceDetails.SyncDeviceDetails(); return true; }, (response) => { });
                }

                if (IsInternetAvailable())
                {
                    List<InpectionSynedDetails> syncedInpectionList = null;
                    try
                    {
                        // The request describes the local ongoing inspections, and the server
                        // answers which are synced and whether their documents are. Any error in
                        // this block is logged and does not stop the dashboard from loading.
                        var request = await _LocalInspectionService.GetOngoingInspecSyncedCheckRequest();
                        if (request != null && request.Any())
                        {
                            var token = GetCurrentCancellationToken();
                            await this.InvokeWebCallAsync<List<InpectionSynedDetails>>(
                               async () =>
                               {
                                   return await _ServerConnectionService.GetSyncedInspectionsWithDocCheck(token, request);
                               },
                               (response) =>
                               {
                                   syncedInpectionList = response;
                               }, null, true, false, true, true);

                            if (syncedInpectionList != null && syncedInpectionList.Any())
                            {
                                foreach (var syncedInspetion in syncedInpectionList)
                                {
                                    if (syncedInspetion.IsVesVisitSynced)
                                    {
                                        // A visit synced on the server is finished locally when it
                                        // has no document or its document is synced too. It
                                        // becomes Submitted and is flagged as synced. A visit
                                        // whose document exists but is not yet synced is left
                                        // unchanged.
                                        if (!syncedInspetion.IsDocAvailable || syncedInspetion.IsDocSynced)
                                        {
                                            var vstreportdeleted = await _LocalInspectionService.GetVesVisitDetails(syncedInspetion.VstId);
                                            vstreportdeleted.ReportStatus = ReportStatus.Submitted.GetEnumKeyValue();
                                            vstreportdeleted.IsDataDocSyncfromotherdata = true;
                                            vstreportdeleted.IsDataSynced = true;
                                            await _LocalInspectionService.SaveVesselVisit(vstreportdeleted);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ExceptionService.Error(GetType().Name, ex, true);
                    }
                }

                // The completed count and the ongoing list are loaded from the local store whether
                // or not the device is online.
                var vesVisitCount = await _LocalInspectionService.GetCompletedReportCount();
                VesVisitCount = vesVisitCount;
                var vesVisits = await _LocalInspectionService.GetOngoingAndUpcomingVesVisitDetails();

                if (OngoingInspection == null)
                {
                    OngoingInspection = new ObservableCollection<VesVisitWrapper>();
                }

                // Clearing first means the bound list shows empty when no visits come back. When
                // visits exist, a new collection replaces the cleared one.
                OngoingInspection.Clear();

                if (vesVisits != null && vesVisits.Any())
                {
                    OngoingInspection = new ObservableCollection<VesVisitWrapper>();
                    // The customer rule is also used by the USB export. A visit with no CustomerId
                    // matches only when the token's customer id is "1"; otherwise the two ids must
                    // be equal. Example: with token id "7", a visit with CustomerId "7" is listed
                    // and one with a null CustomerId is not.
                    var customerIDFromToken = GetCustomerIdFromToken(SecurityService.Token);

                    foreach (var vessel in vesVisits)
                    {
                        if (vessel.VesVisits != null && vessel.VesVisits.Any(x => x.ReportStatus == ReportStatus.Ongoing.GetEnumKeyValue() && (x.CustomerId == null && customerIDFromToken == "1" || (x.CustomerId != null && x.CustomerId == customerIDFromToken))))
                        {
                            foreach (var vesVisit in vessel.VesVisits.Where(x => x.ReportStatus == ReportStatus.Ongoing.GetEnumKeyValue() && (x.CustomerId == null && customerIDFromToken == "1" || (x.CustomerId != null && x.CustomerId == customerIDFromToken))).ToList())
                            {
                                // The completion level is fetched one visit at a time before the
                                // visit is wrapped with its vessel's name.
                                vesVisit.CompletionLevel = await _LocalInspectionService.GetVeselInspectioncompletionlevel(vesVisit.VstID);
                                OngoingInspection.Add(new VesVisitWrapper(vesVisit) { VesselName = vessel.Name });

                                vesVisit.IsDataSyncActivate = true;
                            }
                        }
                    }
                }
                // OngoingInspectionCount is taken from the rebuilt list.
                OngoingInspectionCount = OngoingInspection.Count();
                IsBusy = false;
            }
            catch (Exception ex)
            {
                ExceptionService.Error(GetType().Name, ex, true);
            }
        }

        /// <summary>
        /// Sends the selected visit to the desktop application, and only for iOS or Android. IsBusy
        /// is cleared as soon as this method returns; progress after that is shown through
        /// SocketOpenStatus and the transfer popup.
        /// </summary>
        private async void ExecuteExportToUSBInspectionCommand(object selectedReport)
        {
            IsBusy = true;
            IsPopupOpen = false;

            if (Device.RuntimePlatform == "iOS" || Device.RuntimePlatform == "Android")
            {
                receiveAttemptscount = 0;

                try
                {
                    var customerIDFromToken = GetCustomerIdFromToken(SecurityService.Token);
                    if (selectedReport != null && selectedReport is VesVisitWrapper)
                    {
                        vesVisitwrapper = selectedReport as VesVisitWrapper;
                        // Applies the same customer rule as the dashboard list. A visit that fails
                        // it is ignored without a message.
                        if (vesVisitwrapper != null && (vesVisitwrapper.Entity.CustomerId == null && customerIDFromToken == "1" || (vesVisitwrapper.Entity.CustomerId != null && vesVisitwrapper.Entity.CustomerId == customerIDFromToken)))
                        {
                            string confirmMessage = "Are you sure, you want to transfer data from IOS to Desktop application. Once you click on Yes, Kindly select Import button in desktop application.";
                            if (Device.RuntimePlatform == "Android")
                            {
                                confirmMessage = "Are you sure, you want to transfer data from Android to Desktop application. Once you click on Yes, Kindly select Import button in desktop application.";
                            }

                            // The prompt names the current platform. Answering Yes opens the
                            // transfer popup and starts the platform-specific path.
                            bool confirm = await _pageDialogService.DisplayAlertAsync("Confirm", confirmMessage, "Yes", "No");
                            if (confirm)
                            {
                                IsDataTransferPopupOpen = true;
                                if (Device.RuntimePlatform == "iOS")
                                {
                                    try
                                    {
                                        SocketOpenStatus = "Opening Connection...";
                                        try
                                        {
                                            // On iOS the device acts as the server: it binds a TCP
                                            // socket to the loopback address on portid and waits
                                            // for the desktop side to connect. If binding fails,
                                            // for instance because an earlier socket still holds
                                            // the port, both sockets are closed and the bind is
                                            // tried once more. A second failure reaches the outer
                                            // catch and appears in SocketOpenStatus.
                                            socket = new Socket(Net.Sockets.AddressFamily.InterNetwork, Net.Sockets.SocketType.Stream, Net.Sockets.ProtocolType.Tcp);
                                            socket.Bind(new Net.IPEndPoint(Net.IPAddress.Loopback, portid));
                                        }
                                        catch (Exception exSocket)
                                        {
                                            try
                                            {
                                                connectedSocket?.Close();
                                                connectedSocket = null;
                                                this.socket?.Close();
                                                this.socket = null;
                                            }
                                            catch (Exception exSocket1)
                                            {
                                                SocketOpenStatus = exSocket1.Message;
                                            }

                                            socket = new Socket(Net.Sockets.AddressFamily.InterNetwork, Net.Sockets.SocketType.Stream, Net.Sockets.ProtocolType.Tcp);
                                            socket.Bind(new Net.IPEndPoint(Net.IPAddress.Loopback, portid));
                                        }


                                        SocketOpenStatus = "Started Connection...";
                                        // The backlog allows 100 pending connections, but
                                        // BeginAccept is called once, so only the first accepted
                                        // connection is served.
                                        socket.Listen(100);
                                        SocketOpenStatus = $"Started Listninig to port{portid}...";
                                        stayConnected = true;

                                        // Runs when the desktop connects. EndAccept yields
                                        // connectedSocket, and a background task then reads from
                                        // it until stayConnected turns false.
                                        socket.BeginAccept(new AsyncCallback((IAsyncResult ar) =>
                                        {
                                            try
                                            {
                                                var socket = (Socket)ar.AsyncState;
                                                connectedSocket = socket.EndAccept(ar);

                                                Task.Run(async () =>
                                                {
                                                    while (stayConnected)
                                                    {
                                                        // Each pass allocates a fresh buffer of
                                                        // dataBufferSize bytes and blocks in EndReceive.
                                                        // ReceiveFromUWP is passed as the callback, but the
                                                        // result is taken here.
                                                        uint receivedBytes = 0;
                                                        var _inboxBuffer = new byte[dataBufferSize];
                                                        var asyncResult = connectedSocket.BeginReceive(_inboxBuffer, 0, _inboxBuffer.Length, Net.Sockets.SocketFlags.None,
                                                                                                      new AsyncCallback(ReceiveFromUWP), connectedSocket);
                                                        if (asyncResult != null)
                                                        {
                                                            try
                                                            {
                                                                var soc = asyncResult.AsyncState as Socket;
                                                                receivedBytes = (uint)soc.EndReceive(asyncResult);
                                                                if (receivedBytes != 0)
                                                                {
                                                                    // The whole buffer is decoded as ASCII, so unused
                                                                    // space shows up as trailing null characters that
                                                                    // Trim('\0') removes. As a result, a control message
                                                                    // matches only when it arrives by itself in one
                                                                    // read.
                                                                    string dataStr = Encoding.ASCII.GetString(_inboxBuffer);
                                                                    if (!string.IsNullOrWhiteSpace(dataStr))
                                                                    {
                                                                        // READY; from the desktop means it is waiting, so
                                                                        // the sent flag is reset and the data is sent.
                                                                        if (dataStr.Trim('\0') == "READY;")
                                                                        {
                                                                            _isDataSentToUWP = false;
                                                                            ExecuteSendDataCommand();
                                                                        }

                                                                        // RECEIVED; acknowledges the data. Only when
                                                                        // _isDataSentToUWP is true is the visit marked
                                                                        // IsUsbdatatransfer, saved and the connection
                                                                        // closed. If saving fails, the loop stops and the
                                                                        // connection is closed anyway.
                                                                        if (dataStr.Trim('\0') == "RECEIVED;" || !stayConnected)
                                                                        {
                                                                            if (_isDataSentToUWP)
                                                                            {
                                                                                try
                                                                                {
                                                                                    vesVisitwrapper.Entity.IsUsbdatatransfer = true;
                                                                                    await _LocalInspectionService.SaveVesselVisit(vesVisitwrapper.Entity);
                                                                                    SocketOpenStatus = "Data Transfered Successfully";
                                                                                    IsDataTransfering = false;
                                                                                    ExecuteCloseSocketConnectionCommand();
                                                                                }
                                                                                catch (Exception ex)
                                                                                {
                                                                                    stayConnected = false;
                                                                                    ExecuteCloseSocketConnectionCommand();
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                    skipdata = false;
                                                                }
                                                                else
                                                                {
                                                                    // A zero-byte read means the desktop closed its
                                                                    // side, so the loop stops and the connection is
                                                                    // closed.
                                                                    stayConnected = false;
                                                                    ExecuteCloseSocketConnectionCommand();
                                                                }
                                                            }
                                                            catch (Exception ex)
                                                            {
                                                                SocketOpenStatus = ex.Message;
                                                            }
                                                        }
                                                    }
                                                });
                                            }
                                            catch (Exception caEx)
                                            {
                                                SocketOpenStatus = caEx.Message;
                                            }
                                        }), socket);
                                        // BeginAccept returns at once, so this status is what the
                                        // user sees while waiting for the desktop.
                                        SocketOpenStatus = "Awaiting from Windows device....";
                                    }
                                    catch (Exception ex)
                                    {
                                        SocketOpenStatus = ex.Message;
                                    }


                                }
                                else if (Device.RuntimePlatform == "Android")
                                {
                                    // Android needs no listener, so ExecuteSendDataCommand is
                                    // called straight away.
                                    SocketOpenStatus = $"Preparing files for data transfer....";
                                    ExecuteSendDataCommand();
                                }
                            }

                        }
                    }
                }
                catch (Exception ex)
                {
                    ExceptionService.Error(GetType().Name, ex, true);
                }
            }
            IsBusy = false;
        }

        /// <summary>
        /// The file picker is posted to the main thread and this method does not wait for it.
        /// IsBusy is therefore cleared as soon as the request is queued.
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
                ExceptionService.Error(GetType().Name, ex, true);
            }
            IsBusy = false;
        }

        /// <summary>
        /// Appends Message as one line to InspectionReportSyncError.txt under FilePath, creating
        /// the folder and the file on first use. Any failure is swallowed, so writing the log never
        /// interrupts the caller.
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
                string filepath = FilePath + "\\InspectionReportSyncError.txt";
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
                    // This text is always added, making the file longer over time
                    using (StreamWriter sw = File.AppendText(filepath))
                    {
                        sw.WriteLine(Message);
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Receives inspections sent from the desktop application, on iOS only. It listens on the
        /// loopback port as the export does and accepts one connection. A background loop collects
        /// the text between the START; and END; markers into receivedDataStr. That text is then
        /// deserialized as a list of ExportInspectionDetails, and each item is saved with
        /// ImportSaveInspection.
        /// </summary>
        private async void ExecuteImportiostouwpInspcCommand(VesVisitWrapper obj)
        {
            if (Device.RuntimePlatform == "iOS")
            {
                IsDataReceivePopupOpen = true;
                try
                {
                    try
                    {
                        SocketOpenStatus = "Opening Connection...";
                        this.socket = new Socket(Net.Sockets.AddressFamily.InterNetwork, Net.Sockets.SocketType.Stream, Net.Sockets.ProtocolType.Tcp);
                        this.socket.Bind(new Net.IPEndPoint(Net.IPAddress.Loopback, portid));
                        SocketOpenStatus = "Started Connection...";
                        this.socket.Listen(100);
                        SocketOpenStatus = $"Started Listninig to port{portid}...";
                    }
                    catch (Exception ex)
                    {
                        try
                        {
                            connectedSocket?.Close();
                            connectedSocket = null;
                            this.socket?.Close();
                            this.socket = null;
                        }
                        catch (Exception exSocket1)
                        {
                            SocketOpenStatus = exSocket1.Message;
                        }

                        // Unlike the export path, the retry after a failed bind also repeats
                        // Listen and the status messages.
                        this.socket = new Socket(Net.Sockets.AddressFamily.InterNetwork, Net.Sockets.SocketType.Stream, Net.Sockets.ProtocolType.Tcp);
                        this.socket.Bind(new Net.IPEndPoint(Net.IPAddress.Loopback, portid));
                        SocketOpenStatus = "Started Connection...";
                        this.socket.Listen(100);
                        SocketOpenStatus = $"Started Listninig to port{portid}...";
                    }

                    SocketOpenStatus = "Awaiting from Windows device....";
                    stayConnected = true;
                    // receivedDataStr is reset so that data from an earlier import cannot end up
                    // at the front of this one.
                    receivedDataStr = string.Empty;
                    this.socket.BeginAccept(new AsyncCallback((IAsyncResult ar) =>
                    {
                        try
                        {
                            var socket = (Socket)ar.AsyncState;
                            connectedSocket = socket.EndAccept(ar);

                            Task.Run(async () =>
                            {
                                try
                                {
                                    while (stayConnected)
                                    {
                                        try
                                        {
                                            uint receivedBytes = 0;
                                            var _inboxBuffer = new byte[dataBufferSize];
                                            var asyncResult = connectedSocket.BeginReceive(_inboxBuffer, 0, _inboxBuffer.Length, Net.Sockets.SocketFlags.None,
                                                                                          new AsyncCallback(ReceiveFromUWP), connectedSocket);
                                            if (asyncResult != null)
                                            {
                                                try
                                                {
                                                    var soc = asyncResult.AsyncState as Socket;
                                                    // EndReceive blocks until this read completes, so
                                                    // the loop handles one chunk at a time.
                                                    receivedBytes = (uint)soc.EndReceive(asyncResult);
                                                    if (receivedBytes != 0)
                                                    {
                                                        SocketOpenStatus = "Receiving Data...";
                                                        string dataStr = Encoding.ASCII.GetString(_inboxBuffer);
                                                        if (!string.IsNullOrWhiteSpace(dataStr))
                                                        {

                                                            #region Get Receive String Find End Star

                                                            // A read that is exactly START; or END; after
                                                            // trimming nulls counts as a marker and is not
                                                            // appended, and END; also ends the loop. Any other
                                                            // read is appended after its null padding is
                                                            // trimmed. skipdata is cleared after every non-empty
                                                            // read.
                                                            if (dataStr.Trim('\0') == "START;")
                                                            {
                                                                skipdata = true;
                                                            }
                                                            else if (dataStr.Trim('\0') == "END;")
                                                            {
                                                                skipdata = true;
                                                                stayConnected = false;
                                                            }

                                                            if (!skipdata)
                                                            {
                                                                dataStr = dataStr.Trim('\0');
                                                                receivedDataStr += dataStr;
                                                            }
                                                            if (!string.IsNullOrWhiteSpace(receivedDataStr))
                                                            {
                                                                // Saving happens only when the accumulated text ends
                                                                // with END;, meaning the marker arrived in the same
                                                                // read as the last data. Example: reads "START;"
                                                                // then "[{...}]END;" leave receivedDataStr as
                                                                // "[{...}]END;", which triggers the save.
                                                                if (receivedDataStr.Trim('\0').EndsWith("END;"))
                                                                {
                                                                    stayConnected = false;

                                                                    #region save in Local
                                                                    SocketOpenStatus = "Receiving Data...";
                                                                    if (!stayConnected)
                                                                    {
                                                                        if (!string.IsNullOrWhiteSpace(receivedDataStr))
                                                                        {
                                                                            receivedDataStr = receivedDataStr.TrimEnd('\0');
                                                                            if (receivedDataStr.StartsWith("START;")) //Removing START KEYWORD
                                                                            {
                                                                                // Replace removes every occurrence of the marker,
                                                                                // not only a leading or trailing one, so the payload
                                                                                // itself must not contain START; or END;.
                                                                                receivedDataStr = receivedDataStr.Replace("START;", "");
                                                                            }
                                                                            if (receivedDataStr.Trim('\0').EndsWith("END;"))//Removing END KEYWORD
                                                                            {
                                                                                receivedDataStr = receivedDataStr.Replace("END;", "");
                                                                            }

                                                                            receivedDataStr = receivedDataStr.Trim('\0');
                                                                        }
                                                                        SocketOpenStatus = "Received Data Successfully. Saving locally....";

                                                                        if (!string.IsNullOrWhiteSpace(receivedDataStr))
                                                                        {
                                                                            try
                                                                            {
                                                                                // If parsing or saving throws, the error is written
                                                                                // to the error file and shown in SocketOpenStatus,
                                                                                // and the remaining items of the list are not saved.
                                                                                var importlistobj = JsonConvert.DeserializeObject<List<ExportInspectionDetails>>(receivedDataStr);

                                                                                if (importlistobj != null && importlistobj.Any())
                                                                                {
                                                                                    foreach (var importobj in importlistobj)
                                                                                    {
                                                                                        if (importobj.VesVisitDetails != null)
                                                                                        {
                                                                                            // The transfer and export flags are cleared on each
                                                                                            // imported visit before it is saved. The id of a
                                                                                            // visit with no VstIdPrevious is kept in
                                                                                            // _usbTransferedVstID; if several qualify, the last
                                                                                            // one wins.
                                                                                            importobj.VesVisitDetails.IsUsbdatatransferuwptoios = false;
                                                                                            importobj.VesVisitDetails.IsUsbdatatransfer = false;
                                                                                            importobj.VesVisitDetails.IsExporteddata = false;

                                                                                            if (string.IsNullOrWhiteSpace(importobj.VesVisitDetails.VstIdPrevious))
                                                                                            {
                                                                                                _usbTransferedVstID = importobj.VesVisitDetails.VstID;
                                                                                            }
                                                                                        }
                                                                                        await ImportSaveInspection(importobj);
                                                                                    }
                                                                                }
                                                                                else
                                                                                {
                                                                                    SocketOpenStatus = "Not properly transfered";
                                                                                }
                                                                            }
                                                                            catch (Exception ex)
                                                                            {
                                                                                WriteErrorToFile(ex.Message);
                                                                                SocketOpenStatus = ex.Message;
                                                                            }

                                                                            // isSyncedUsingUsb is set whether or not the import
                                                                            // succeeded, and the connection to the desktop is
                                                                            // closed afterwards.
                                                                            isSyncedUsingUsb = true;
                                                                            try
                                                                            {
                                                                                connectedSocket?.Close();
                                                                                connectedSocket = null;
                                                                            }
                                                                            catch (Exception ex)
                                                                            {
                                                                                SocketOpenStatus = ex.Message;
                                                                            }
                                                                        }
                                                                    }
                                                                    #endregion
                                                                }
                                                            }
                                                            #endregion
                                                        }
                                                        skipdata = false;
                                                    }
                                                    else
                                                    {
                                                        // Zero bytes means the peer closed, so the loop ends
                                                        // and nothing more is saved.
                                                        stayConnected = false;
                                                    }


                                                }
                                                catch (Exception ex)
                                                {
                                                    // A receive error stops the loop and closes only the
                                                    // connected socket; the listening socket stays open.
                                                    stayConnected = false;
                                                    try
                                                    {
                                                        connectedSocket?.Close();
                                                        connectedSocket = null;
                                                    }
                                                    catch (Exception ex1)
                                                    {
                                                        SocketOpenStatus = ex1.Message;
                                                    }

                                                    SocketOpenStatus = ex.Message;
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            SocketOpenStatus = ex.Message;
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    SocketOpenStatus = ex.Message;
                                }

                            });
                        }
                        catch (Exception caEx)
                        {
                            try
                            {
                                connectedSocket?.Close();
                                connectedSocket = null;
                            }
                            catch (Exception ex1)
                            {
                                SocketOpenStatus = ex1.Message;
                            }
                            SocketOpenStatus = caEx.Message;
                        }


                    }), socket);
                }
                catch (Exception ex)
                {
                    SocketOpenStatus = ex.Message;
                }
            }
        }

        /// <summary>
        /// Passed as the BeginReceive callback. It has no body because the receive loops call
        /// EndReceive on the same result themselves.
        /// </summary>
        private void ReceiveFromUWP(IAsyncResult asyncResult)
        {
        }

        /// <summary>
        /// Starts watching for iOS devices through libimobiledevice. It keeps the iDevice API in
        /// _iDeviceApi and registers _eventCallback for device events, with UniqueUserId set to a
        /// null pointer as the user data. Errors only update SocketOpenStatus.
        /// </summary>
        public void BeginListening()
        {
            try
            {
                SocketOpenStatus = "Searching Device...";


                var idevice = LibiMobileDevice.Instance.iDevice;


                _iDeviceApi = idevice;

                UniqueUserId = default(IntPtr);
                idevice.idevice_event_subscribe(_eventCallback, UniqueUserId);

            }
            catch (Exception ex)
            {
                SocketOpenStatus = ex.Message;
            }
        }
    }
}
