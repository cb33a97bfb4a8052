/*
 * Builds the dashboard's list of ongoing inspections grouped by vessel, and handles moving one
 * inspection to a desktop application or picking a file to import. Initialize first runs one-time
 * port setting updates, then does several online checks, then marks inspections the server reports
 * as fully synced as completed, and finally fills the same grouped collection that InitializeAsync
 * refills. Both loaders use one filter: only Fresh visits whose customer id equals the id read
 * from the security token, or that have no customer id while that id is "1". The export path
 * stores the chosen visit and the socket connection in fields that the background receive loop and
 * the send and close commands read later. InitializeAsync consumes _usbTransferedVstID to flag a
 * visit that was just transferred, and WriteErrorToFile appends text lines to a file under
 * FilePath.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Inspection.Management.Common;
using Inspection.Management.Models;
using Inspection.Management.ViewModels.Base;
using Xamarin.Forms;
using Inspection.Management.Models.Entities.Wrappers;
using Inspection.Management.Model.Enums;
using Inspection.Management.Services.DependencyService;
using Inspection.Management.Services;
using Inspection.Management.Model.Entities.API_Contacts;
using System.IO;
using System.Net.Sockets;
using System.Net;
using System.Text;
using Inspection.Management.Models.Helper;
using Prism.Services;
using PageLibrary = Inspection.Management.Common.PageLibrary;
using Inspection.Management.Data.LocalDBOEntities;
using Inspection.Management.Models.Entities.Dbo;
using Plugin.FilePicker.Abstractions;
using Plugin.FilePicker;
using Inspection.Management.Model.Config;
using Xamarin.Essentials;
using System.Net.NetworkInformation;

namespace Inspection.Management.ViewModels
{
    public partial class DashBoardViewModel : BaseViewModel
    {
        #region Public Function

        /// <summary>
        /// Allows only one queued retry of InitializeAsync. It is set before the retry is queued
        /// and cleared after that retry returns, so a failure inside the retried call clears IsBusy
        /// instead of queuing another run.
        /// </summary>
        private bool _isInitializeRetried;
        /// <summary>
        /// Rebuilds the ongoing-inspection groups from local data. On an exception the whole
        /// method is queued once more on the main thread; a failing retry ends the load.
        /// </summary>
        public async Task InitializeAsync()
        {
            try
            {
                // When the token yields no customer id, the check below fails for every vessel, so
                // no groups are built and OngoingInspectionCount becomes 0.
                string CustomerId = GetCustomerIdFromToken(SecurityService.Token);

                // Awaited before any read so that the count and visit queries below see whatever
                // status change this call stores.
                await _LocalInspectionService.UpdateStatusPlannedToOngoing();

                int vesVisitCount = await _LocalInspectionService.GetCompletedReportCount();
                VesVisitCount = vesVisitCount;
                var vesVisits = await _LocalInspectionService.GetOngoingAndUpcomingVesVisitDetails();
                // The collection is created only once and then cleared in place, so the instance
                // already bound to the view is reused.
                if (OngoingInspection == null)
                {
                    OngoingInspection = new ObservableCollection<Grouping<string, VesVisitWrapper>>();
                }
                OngoingInspection.Clear();
                if (vesVisits != null && vesVisits.Any())
                {
                    foreach (var vessel in vesVisits)
                    {
                        // A vessel gets a group only if at least one visit passes the filter, so
                        // no empty headers appear. For example, with a token customer id of "7", a
                        // Fresh visit with CustomerId "7" passes, while a Fresh visit with a null
                        // CustomerId is skipped. That same null visit would pass only when the
                        // token id is "1".
                        if (vessel.VesVisits != null && CustomerId != null && vessel.VesVisits.Any(x => x.ReportStatus == EnumExtensions.GetEnumKeyValue(ReportStatus.Fresh) && ((x.CustomerId == null && CustomerId == "1") || (x.CustomerId != null && x.CustomerId == CustomerId))))
                        {
                            List<VesVisitWrapper> inspectionList = new List<VesVisitWrapper>();
                            // Applies the same predicate again to pick the visits, then snapshots
                            // them with ToList before the awaits inside the loop run.
                            foreach (var item in vessel.VesVisits.Where(x => x.ReportStatus == EnumExtensions.GetEnumKeyValue(ReportStatus.Fresh) && ((x.CustomerId == null && CustomerId == "1") || (x.CustomerId != null && x.CustomerId == CustomerId))).ToList())
                            {
                                // Runs one awaited completion-level query per visit, in sequence,
                                // so load time grows with the number of listed visits.
                                item.CompletionLevel = await _LocalInspectionService.GetVeselInspectioncompletionlevel(item.VstID);
                                // The transferred-visit id is used only once. The first visit that
                                // matches it is flagged and the field is set to null, so a later
                                // reload does not flag it again.
                                if (!string.IsNullOrWhiteSpace(_usbTransferedVstID) && _usbTransferedVstID == item.VstID)
                                {
                                    item.IsUsbdatatransferuwptoios = true;
                                    _usbTransferedVstID = null;
                                }
                                // Each wrapper carries the vessel name so that a row can show it
                                // without looking at its group.
                                inspectionList.Add(new VesVisitWrapper(item) { VesselName = vessel.Name });
                                item.IsDataSyncActivate = true;

                            }


                            // The group key is the vessel name, and its items are the visits that
                            // passed the filter for that vessel.
                            OngoingInspection.Add(new Grouping<string, VesVisitWrapper>(vessel.Name, inspectionList));
                        }
                    }
                }
                // The total counts visits across all groups. For example, groups holding 2 and 3
                // visits give 5.
                OngoingInspectionCount = OngoingInspection.Sum(x => x.ToList().Count);
                IsBusy = false;
                // Both flags are reset only on the success path. After a first failure, IsBusy
                // keeps its value until the queued retry finishes or fails.
                isSyncedUsingUsb = false;
            }
            catch (Exception ex)
            {
                ExceptionService.Error(GetType().Name, ex);
                // On the first failure, a full rerun is queued on the main thread and this call
                // returns without waiting for it. If that rerun throws too, it sees the flag
                // already set and only clears IsBusy. The flag is then reset once the rerun
                // returns, so a later call can retry again.
                if (!_isInitializeRetried)
                {
                    _isInitializeRetried = true;
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await InitializeAsync();
                        _isInitializeRetried = false;
                    });
                }
                else
                    IsBusy = false;

            }
        }
        /// <summary>
        /// Initialize
        /// </summary>
        public override async Task Initialize()
        {
            // Unsubscribing before subscribing keeps exactly one handler when Initialize runs more
            // than once. Without it, each call would add another IsBusy handler for the same
            // message.
            MessagingCenter.Unsubscribe<MasterViewModel, bool>(this, MessagingTokens.DownloadingErrorLog);
            MessagingCenter.Subscribe<MasterViewModel, bool>(this, MessagingTokens.DownloadingErrorLog,
                                  (sender, arg) =>
                                  {
                                      // Lets MasterViewModel turn the busy indicator on or off
                                      // while it downloads the error log.
                                      IsBusy = arg;
                                  });
            try
            {

                IsBusy = true;
                // Runs once per local settings store. The marker setting's presence means this was
                // already done. When the marker is absent, the port setting is overwritten or
                // created with the fixed value, and then the marker is added.
                AppSetting DocumentPortUpdatedSetting = await _SettingService.GetSetting("DocumentServicePortUpdated");
                if (DocumentPortUpdatedSetting == null)
                {
                    string newDocumentPortNumber = "31348";

                    AppSetting DocumentSetting = await _SettingService.GetSetting("DocumentServicePort");
                    if (DocumentSetting != null)
                    {
                        // An existing port value is replaced whatever it was before, including a
                        // value the user may have entered.
                        DocumentSetting.SettingValue = newDocumentPortNumber;
                        await _SettingService.UpdateSetting(DocumentSetting);
                    }
                    else
                    {
                        DocumentSetting = new AppSetting();
                        DocumentSetting.Settingname = "DocumentServicePort";
                        DocumentSetting.SettingValue = newDocumentPortNumber;
                        await _SettingService.AddSetting(DocumentSetting);
                    }
                    // The marker is stored as a new record whose value is "True", the result of
                    // bool.ToString. Only the marker's presence is checked on later runs.
                    DocumentSetting = new AppSetting();
                    DocumentSetting.Settingname = "DocumentServicePortUpdated";
                    DocumentSetting.SettingValue = true.ToString();
                    await _SettingService.AddSetting(DocumentSetting);
                }

                
                // Uses the same once-only marker pattern as the document port, here for the data
                // service port setting.
                AppSetting DataPortUpdatedSetting = await _SettingService.GetSetting("DataServicePortUpdated");
                if (DataPortUpdatedSetting == null)
                {
                    string newDataPortNumber = "31401";

                    AppSetting DataSetting = await _SettingService.GetSetting("DataServicePort");
                    if (DataSetting != null)
                    {
                        DataSetting.SettingValue = newDataPortNumber;
                        await _SettingService.UpdateSetting(DataSetting);
                    }
                    else
                    {
                        DataSetting = new AppSetting();
                        DataSetting.Settingname = "DataServicePort";
                        DataSetting.SettingValue = newDataPortNumber;
                        await _SettingService.AddSetting(DataSetting);
                    }
                    DataSetting = new AppSetting();
                    DataSetting.Settingname = "DataServicePortUpdated";
                    DataSetting.SettingValue = true.ToString();
                    await _SettingService.AddSetting(DataSetting);
                }


                // Uses the same once-only marker pattern, here for the token service port setting.
                AppSetting TokenPortUpdatedSetting = await _SettingService.GetSetting("TokenServicePortUpdated");
                if (TokenPortUpdatedSetting == null)
                {
                    string newTokenPortNumber = "31334";

                    AppSetting TokenSetting = await _SettingService.GetSetting("TokenServicePort");
                    if (TokenSetting != null)
                    {
                        TokenSetting.SettingValue = newTokenPortNumber;
                        await _SettingService.UpdateSetting(TokenSetting);
                    }
                    else
                    {
                        TokenSetting = new AppSetting();
                        TokenSetting.Settingname = "TokenServicePort";
                        TokenSetting.SettingValue = newTokenPortNumber;
                        await _SettingService.AddSetting(TokenSetting);
                    }
                    TokenSetting = new AppSetting();
                    TokenSetting.Settingname = "TokenServicePortUpdated";
                    TokenSetting.SettingValue = true.ToString();
                    await _SettingService.AddSetting(TokenSetting);
                }


                // The status update runs before the server sync check and the list build, whether
                // or not the device is online.
                await _LocalInspectionService.UpdateStatusPlannedToOngoing();

                // With no connectivity, all the online checks below are skipped, and the list is
                // still built from local data.
                if (CommonFunctions.IsInternetAvailable())
                {
                    // The update check runs only on Android, only for users who are not office
                    // users, and only while the configuration says no update has been applied or
                    // checked yet.
                    if (Device.RuntimePlatform == "Android" && !AppConfiguration.IsAppUpdated && !AppConfiguration.IsUpdateChecked && !AppConfiguration.IsOfficeUser)
                    {
                        // The result is not used, so the response callback is left empty.
                        await InvokeWebCallAsync(async () =>
                        {
                            await CheckForUpdate();
                            return true;
                        }, response =>
                        {
                        }, null, true, true, false, true);
                    }

                    //Fetch User ID and Permissions
                    if (SecurityService.UserPrimaryRole == null)
                    {
                        // Roles are fetched only while no primary role is cached. The inner call
                        // stores its response in a local variable, and SaveUserPrimaryRoleId then
                        // runs after it.
                        await InvokeWebCallAsync(async () =>
                        {
                            List<UserRole> userRole = null;
                            await InvokeWebCallAsync(async () => await SecurityService.GetUserRoles(GetCurrentCancellationToken()), response =>
                            {
                                userRole = response;

                            }, null, true, true, false, true);

                            SaveUserPrimaryRoleId();
                            return true;
                        }, response =>
                        {
                        }, null, true, true, false, true);

                    }
                    // The device details are initialized before being synced, both inside one
                    // wrapped web call.
                    await InvokeWebCallAsync(async () => { await _deviceDetails.Initialize(); await _deviceDetails.SyncDeviceDetails(); return true; }, response => { });

                    //Check If the UserHas App Access from Omni
                    if (AppConfiguration.IsOfficeUser && !AppConfiguration.IsOmniAppAccessChecked)
                    {
                        await InvokeWebCallAsync(async () =>
                        {
                            var hasAccess = await SecurityService.CheckUserAppAccessFromOmni(new LoginResponse() { AccessToken = SecurityService.Token },GetCurrentCancellationToken());

                            AppConfiguration.IsOmniAppAccessChecked = true;
                            if (!hasAccess)
                            {
                                await SecurityService.EndSession();

                                await _pageDialogService.DisplayAlertAsync("", Constants.NoAppAccess, "Ok");

                                await NavigateAsync($"app:///{PageLibrary.NavigationPage}/{PageLibrary.LoginPage}");
                            }

                            return hasAccess;
                        }, response =>
                        {
                        }, null, true, true, false, true);

                    }

                }

                // This stays null when the device is offline, when there is nothing to check, or
                // when the call gives no response. In any of those cases the completion loop is
                // skipped.
                List<InpectionSynedDetails> syncedInpectionList = null;

                if (CommonFunctions.IsInternetAvailable())
                {
                    // Errors here are logged and swallowed, so a failed sync check does not stop
                    // the ongoing list from being built below.
                    try
                    {
                        // The request is built from local ongoing inspections. When it is empty,
                        // the server is not called.
                        var request = await _LocalInspectionService.GetOngoingInspecSyncedCheckRequest();
                        if (request != null && request.Any())
                        {
                            // The cancellation token is captured once, before the web call, and
                            // passed into the server request.
                            var token = GetCurrentCancellationToken();
                            await InvokeWebCallAsync(async () =>
                            {
                                return await _ServerConnectionService.GetSyncedInspectionsWithDocCheck(token, request);

                            }, response =>
                            {
                                syncedInpectionList = response;

                            }, null, true, false, true, true);


                            if (syncedInpectionList != null && syncedInpectionList.Any())
                            {
                                foreach (InpectionSynedDetails syncedInspetion in syncedInpectionList)
                                {
                                    // A visit is treated as done only if it is synced and either
                                    // has no document or its document is also synced. For example,
                                    // synced with a document that is not synced leaves it ongoing.
                                    // Synced with no document marks it completed.
                                    if (syncedInspetion.IsVesVisitSynced && (!syncedInspetion.IsDocAvailable || (syncedInspetion.IsDocAvailable && syncedInspetion.IsDocSynced)))
                                    {
                                        #region Check The Vst report Status
                                        // The local visit is loaded, marked Completed with both
                                        // sync flags set, and saved. Because only Fresh visits are
                                        // listed, it drops out of the list built below.
                                        VesVisit vstreportdeleted = await _LocalInspectionService.GetVesVisitDetails(syncedInspetion.VstId, false, false);
                                        vstreportdeleted.ReportStatus = EnumExtensions.GetEnumKeyValue(ReportStatus.Completed);
                                        vstreportdeleted.IsDataDocSyncfromotherdata = true;
                                        vstreportdeleted.IsDataSynced = true;
                                        await _LocalInspectionService.SaveVesselVisit(vstreportdeleted);
                                        #endregion 
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ExceptionService.Error(GetType().Name, ex);

                    }
                }

                // Rebuilds the grouped list with the same filter as InitializeAsync, but without
                // the transferred-visit flag handling.
                int vesVisitCount = await _LocalInspectionService.GetCompletedReportCount();
                VesVisitCount = vesVisitCount;
                var vesVisits = await _LocalInspectionService.GetOngoingAndUpcomingVesVisitDetails();
                if (OngoingInspection == null)
                {
                    OngoingInspection = new ObservableCollection<Grouping<string, VesVisitWrapper>>();
                }
                OngoingInspection.Clear();
                if (vesVisits != null && vesVisits.Any())
                {
                    OngoingInspection = new ObservableCollection<Grouping<string, VesVisitWrapper>>();
                    // A null customer id here matches no visit at all, because both branches of
                    // the filter need a non-null token id.
                    string CustomerId = GetCustomerIdFromToken(SecurityService.Token);
                    foreach (var vessel in vesVisits)
                    {

                        List<VesVisitWrapper> inspectionList = new List<VesVisitWrapper>();
                        if (vessel.VesVisits != null && vessel.VesVisits.Any(x => x.ReportStatus == EnumExtensions.GetEnumKeyValue(ReportStatus.Fresh) && ((x.CustomerId == null && CustomerId == "1") || (x.CustomerId != null && x.CustomerId == CustomerId))))
                        {
                            foreach (var item in vessel.VesVisits.Where(x => x.ReportStatus == EnumExtensions.GetEnumKeyValue(ReportStatus.Fresh) && ((x.CustomerId == null && CustomerId == "1") || (x.CustomerId != null && x.CustomerId == CustomerId))).ToList())
                            {
                                #region MyRegion

                                item.CompletionLevel = await _LocalInspectionService.GetVeselInspectioncompletionlevel(item.VstID);
                                inspectionList.Add(new VesVisitWrapper(item) { VesselName = vessel.Name });
                                item.IsDataSyncActivate = true;

                                #endregion
                            }

                            OngoingInspection.Add(new Grouping<string, VesVisitWrapper>(vessel.Name, inspectionList));
                        }
                    }
                }

                // Counts the visits in all groups, as InitializeAsync does.
                OngoingInspectionCount = OngoingInspection.Sum(x => x.ToList().Count);
                IsBusy = false;
            }
            catch (Exception ex)
            {
                // Unlike InitializeAsync, any failure here only logs the error and clears IsBusy,
                // with no retry.
                ExceptionService.Error(GetType().Name, ex);
                IsBusy = false;
            }
        }

        /// <summary>
        /// Execute Export To USB Inspection Command.
        /// </summary>
        /// <param name="selectedReport"></param>
        private async void ExecuteExportToUSBInspectionCommand(object selectedReport)
        {
            // IsBusy is cleared at the end of this method. On iOS that happens as soon as
            // listening starts, not when the transfer finishes, and transfer progress is shown
            // through SocketOpenStatus and the data-transfer popup instead.
            IsBusy = true;
            IsPopupOpen = false;
            // On any other platform, this only toggles IsBusy and closes the popup.
            if (Device.RuntimePlatform == "iOS" || Device.RuntimePlatform == "Android")
            {
                // Resets receiveAttemptscount for this export before any socket or send work
                // starts.
                receiveAttemptscount = 0;
                try
                {
                    string CustomerId = GetCustomerIdFromToken(SecurityService.Token);
                    // Applies the same customer rule as the lists. A selection that is not a
                    // wrapper, or that belongs to another customer, does nothing.
                    if (selectedReport != null && selectedReport is VesVisitWrapper)
                    {
                        // Kept in a field because the receive loop later marks and saves this
                        // entity once the desktop confirms receipt.
                        vesVisitwrapper = selectedReport as VesVisitWrapper;
                        if (vesVisitwrapper != null && ((vesVisitwrapper.Entity.CustomerId == null && CustomerId == "1") || (vesVisitwrapper.Entity.CustomerId != null && vesVisitwrapper.Entity.CustomerId == CustomerId)))
                        {
                            string confirmMessage = "Are you sure, you want to transfer data from IOS to Desktop application. Once you click on Yes, Kindly select Import button in desktop application.";
                            if (Device.RuntimePlatform == "Android")
                            {
                                confirmMessage = "Are you sure, you want to transfer data from Android to Desktop application. Once you click on Yes, Kindly select Import button in desktop application.";
                            }
                            // Nothing is sent or opened unless the user answers Yes.
                            bool confirm = await _pageDialogService.DisplayAlertAsync("Confirm", confirmMessage, "Yes", "No");
                            if (confirm)
                            {

                                IsDataTransferPopupOpen = true;
                                // On iOS, the device listens on the loopback address for the
                                // desktop application to connect. On Android, the send command
                                // runs directly, with no socket.
                                if (Device.RuntimePlatform == "iOS")
                                {
                                    try
                                    {
                                        SocketOpenStatus = "Opening Connection...";


                                        try
                                        {
                                            // Binding can fail while a socket from an earlier
                                            // export still holds the port. The catch closes both
                                            // the old connected socket and the old listening
                                            // socket, then binds once more. If that second bind
                                            // fails, the error reaches the outer catch and is
                                            // shown as the status.
                                            this.socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                                            this.socket.Bind(new IPEndPoint(IPAddress.Loopback, portid));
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
                                            catch (Exception e)
                                            {
                                                SocketOpenStatus = e.Message;
                                            }
                                            this.socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                                            this.socket.Bind(new IPEndPoint(IPAddress.Loopback, portid));
                                        }


                                        SocketOpenStatus = "Started Connection...";
                                        // The backlog is 100, but only one connection is accepted,
                                        // by the single BeginAccept below.
                                        this.socket.Listen(100);
                                        SocketOpenStatus = $"Started Listninig to port{ portid }...";
                                        // The receive loop runs while stayConnected is true. It is
                                        // cleared here on a zero-byte read or when the save fails.
                                        stayConnected = true;

                                        // The callback gets the listening socket through
                                        // AsyncState, which is passed as this.socket at the end of
                                        // the call, and accepts one connection from it.
                                        this.socket.BeginAccept(new AsyncCallback(ar =>
                                        {

                                            try
                                            {
                                                Socket socket = (Socket)ar.AsyncState;
                                                // The accepted connection is stored in a field
                                                // shared with the send and close commands.
                                                connectedSocket = socket.EndAccept(ar);

                                                // The read loop runs on a thread-pool task, so the
                                                // accept callback returns right away.
                                                var task = Task.Run(async () =>
                                                {
                                                    while (stayConnected)
                                                    {
                                                        uint receivedBytes = 0;
                                                        // A new zero-filled buffer is used for each read, so
                                                        // the tail after the received bytes is only null
                                                        // characters, which Trim('\0') later removes.
                                                        byte[] _inboxBuffer = new byte[dataBufferSize];
                                                        // ReceiveFromUWP is registered as the completion
                                                        // callback and also runs when this read completes.
                                                        var asyncResult = connectedSocket.BeginReceive(_inboxBuffer, 0, _inboxBuffer.Length, SocketFlags.None, new AsyncCallback(ReceiveFromUWP), connectedSocket);

                                                        if (asyncResult != null)
                                                        {
                                                            try
                                                            {
                                                                Socket client = asyncResult.AsyncState as Socket;
                                                                // EndReceive straight after BeginReceive blocks this
                                                                // loop until data arrives, so reads are handled one
                                                                // at a time. A zero-byte read means the desktop closed
                                                                // the connection, so the loop stops.
                                                                receivedBytes = (uint)client.EndReceive(asyncResult);

                                                                if (receivedBytes != 0)
                                                                {
                                                                    // The whole buffer is decoded, not just
                                                                    // receivedBytes. For example, "READY;" followed by
                                                                    // zeros trims to "READY;". A command only matches if
                                                                    // it arrives as one whole read on its own.
                                                                    string dataStr = Encoding.ASCII.GetString(_inboxBuffer);

                                                                    if (!string.IsNullOrWhiteSpace(dataStr))
                                                                    {
                                                                        // _isDataSentToUWP is cleared before the send
                                                                        // starts, so a RECEIVED; that arrives while the flag
                                                                        // is still false saves nothing.
                                                                        if (dataStr.Trim('\0') == "READY;")
                                                                        {
                                                                            _isDataSentToUWP = false;
                                                                            ExecuteSendDataCommand();
                                                                        }
                                                                        // The transfer completes only if data was marked as
                                                                        // sent. Then the visit is flagged as transferred by
                                                                        // USB, saved, the status is updated, and the socket
                                                                        // is closed.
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
                                                                                    ExceptionService.Error(GetType().Name, ex);
                                                                                    SocketOpenStatus = ex.Message;
                                                                                    stayConnected = false;
                                                                                    ExecuteCloseSocketConnectionCommand();
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                    // skipdata is reset after every non-empty read,
                                                                    // whatever text it held.
                                                                    skipdata = false;
                                                                }
                                                                else
                                                                {
                                                                    // A zero-byte read ends the loop and closes the
                                                                    // connection.
                                                                    stayConnected = false;
                                                                    ExecuteCloseSocketConnectionCommand();
                                                                }
                                                            }
                                                            catch (Exception ex)
                                                            {
                                                                // A read error is shown as the status, and the loop
                                                                // keeps reading while stayConnected stays true.
                                                                SocketOpenStatus = ex.Message;
                                                            }
                                                        }
                                                    }
                                                });
                                            }
                                            catch (Exception e)
                                            {
                                                SocketOpenStatus = e.Message;
                                            }

                                        }), this.socket);
                                        // Set as soon as BeginAccept returns, before any desktop
                                        // connection has arrived.
                                        SocketOpenStatus = "Awaiting from Windows device....";
                                    }
                                    catch (Exception ex)
                                    {
                                        SocketOpenStatus = ex.Message;
                                    }
                                }
                                else if (Device.RuntimePlatform == "Android")
                                {
                                    // Android prepares and sends the files through the send
                                    // command, without opening a socket.
                                    SocketOpenStatus = "Preparing files for data transfer....";
                                    ExecuteSendDataCommand();
                                }
                            }
                        }
                    }

                }
                catch (Exception ex)
                {
                    ExceptionService.Error(GetType().Name, ex);

                }
            }
            IsBusy = false;
        }
        /// <summary>
        /// Execute Import New Inspection Command
        /// </summary>
        /// <param name="obj"></param>
        private async void ExecuteImportNewInspectionCommand(VesVisitWrapper obj)
        {
            IsBusy = true;
            try
            {
                string[] fileTypes = null;
                // The picker is queued on the main thread and not awaited, so IsBusy is cleared
                // right after queuing, before the picker opens.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await PickAndShowNew(fileTypes);
                }
                );
            }
            catch (Exception ex)
            {
                ExceptionService.Error(GetType().Name, ex);

            }

            IsBusy = false;
        }

        /// <summary>
        /// Write File for testing
        /// </summary>
        /// <param name="Message"></param>
        public void WriteErrorToFile(string Message)
        {
            // Any exception is swallowed, so writing to this file never throws to the caller.
            try
            {
                string fnm = FilePath;
                // Creates the FilePath directory first, because creating the file fails if its
                // folder is missing.
                if (!Directory.Exists(fnm))
                {
                    Directory.CreateDirectory(fnm);
                }
                string pth = Path.Combine(FilePath, "InspectionReportSyncError.txt");

                // Each message is written as one line, either into a newly created file or
                // appended after the existing lines.
                if (!File.Exists(pth))
                {
                    using (StreamWriter sw = File.CreateText(pth))
                    {
                        sw.WriteLine(Message);
                    }
                }
                else
                {
                    using (StreamWriter sw = File.AppendText(pth))
                    {
                        sw.WriteLine(Message);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion 
    }
}
