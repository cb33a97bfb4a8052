/*
 * Moves inspection reports off the dashboard. A visit's current and previous inspection details
 * are serialized to JSON and then handled by platform: on iOS they stream over an already
 * connected socket, on Android they are written as a file for a Windows machine to pick up, and
 * local export saves them as a text file. The Android path is a file handshake: the report is
 * written under a processing name, renamed to its final name, and a background loop waits for a
 * completion file before marking the visit as USB-transferred and deleting all three files. The
 * class also builds the mobile action menu for a visit, blocks editing of exported or transferred
 * visits, runs the Android update check until AppConfiguration records it as done, and deletes
 * reports after confirmation.
 */
using Inspection.Management.Common;
using Inspection.Management.Model.Config;
using Inspection.Management.Model.Entities.Shared;
using Inspection.Management.Models.Entities.Wrappers;
using Inspection.Management.Services.DependencyService;
using Newtonsoft.Json;
using Inspection.Management.ViewModels.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.IO;
using Xamarin.Forms;
using System.Net.Sockets;
using System.Text;
using Inspection.Management.Services;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Essentials;

namespace Inspection.Management.ViewModels
{
    public partial class DashBoardViewModel : BaseViewModel
    {
        /// <summary>
        /// Sends the visit held in the vesVisitwrapper member. IsDataTransfering is raised first
        /// and lowered on every exit path: in the iOS finally block, in each Android catch, when
        /// the completion file is seen, or in the outer catch.
        /// </summary>
        private async void ExecuteSendDataCommand()
        {
            IsDataTransfering = true;
            try
            {
                List<ExportInspectionDetails> lstresponses = new List<ExportInspectionDetails>();
                // The current visit's details come first in the list and the previous visit's
                // second; either is skipped when the service returns null, so the JSON can be an
                // empty array.
                var response = await _LocalInspectionService.GetExportInspectionDetails(vesVisitwrapper?.Entity.VstID);
                ExportInspectionDetails prevresponse = null;
                // This line has no null-conditional, so a null wrapper throws here and ends up in
                // the outer catch, which also closes the socket.
                if (vesVisitwrapper.Entity.VstIdPrevious != null)
                {
                    prevresponse = await _LocalInspectionService.GetExportInspectionDetails(vesVisitwrapper?.Entity.VstIdPrevious);
                }
                if (response != null)
                {
                    lstresponses.Add(response);
                }
                if (prevresponse != null)
                {
                    lstresponses.Add(prevresponse);
                }

                string data = JsonConvert.SerializeObject(lstresponses, new JsonSerializerSettings { StringEscapeHandling = StringEscapeHandling.EscapeNonAscii });
                if (Device.RuntimePlatform == "iOS")
                {
                    try
                    {
                        // Characters outside 7-bit ASCII are escaped in the JSON, so Encoding.ASCII
                        // keeps the text whole.
                        byte[] dataBytes = Encoding.ASCII.GetBytes(data);
                        int datalength = Encoding.ASCII.GetBytes(data).Length;
                        int sendlength = 0;
                        // The payload is framed as the ASCII marker "START;", then the JSON bytes,
                        // then "END;", all on connectedSocket, which must already be connected
                        // before this command runs.
                        int successStart = connectedSocket.Send(Encoding.ASCII.GetBytes("START;"));
                        byte[] first = new byte[dataBufferSize];
                        // A payload no larger than dataBufferSize goes out in a single Send of the
                        // whole encoded string.
                        if (datalength <= dataBufferSize)
                        {
                            System.Buffer.BlockCopy(dataBytes, 0, first, 0, datalength);
                            int success = connectedSocket.Send(Encoding.ASCII.GetBytes(data));
                        }
                        else
                        {
                            // Larger payloads go out in pieces of at most dataBufferSize bytes.
                            // For example, with a buffer of 1024 and 2500 bytes: the first send is
                            // 1024 and leaves 1476; 1476 - 1024 = 452 is not negative, so another
                            // 1024 goes and 452 remain; 452 - 1024 is negative, so the last 452 go
                            // and the loop ends at 0.
                            System.Buffer.BlockCopy(dataBytes, 0, first, 0, dataBufferSize);
                            int success = connectedSocket.Send(first);
                            sendlength = dataBufferSize;
                            int remainingdatasize = datalength - sendlength;
                            while (remainingdatasize > 0)
                            {
                                int sendanoterdataSize = remainingdatasize - dataBufferSize;
                                // A remainder exactly equal to dataBufferSize gives 0 here and
                                // takes the full-buffer branch, after which the remainder becomes
                                // 0.
                                if (sendanoterdataSize < 0)
                                {
                                    byte[] second = new byte[remainingdatasize];
                                    System.Buffer.BlockCopy(dataBytes, sendlength, second, 0, remainingdatasize);
                                    success = connectedSocket.Send(second);
                                    sendlength = sendlength + remainingdatasize;
                                    remainingdatasize = datalength - sendlength;
                                }
                                else
                                {
                                    byte[] second = new byte[dataBufferSize];
                                    System.Buffer.BlockCopy(dataBytes, sendlength, second, 0, dataBufferSize);
                                    success = connectedSocket.Send(second);
                                    sendlength = sendlength + dataBufferSize;
                                    remainingdatasize = datalength - sendlength;
                                }
                            }
                        }
                        int successEnd = connectedSocket.Send(Encoding.ASCII.GetBytes("END;"));
                        // The flag is set only after the END marker was handed to the socket; any
                        // exception before that leaves it unchanged and puts the message in
                        // SocketOpenStatus.
                        _isDataSentToUWP = true;
                    }
                    catch (Exception ex)
                    {
                        SocketOpenStatus = ex.Message;
                    }
                    finally
                    {
                        // Runs whether the send succeeded or failed, so the connection is no
                        // longer kept open after one send attempt.
                        IsDataTransfering = false;
                        stayConnected = false;
                    }
                    
                }
                else if (Device.RuntimePlatform == "Android")
                {
                    var readstatus = (new Permissions.StorageRead()).CheckStatusAsync();
                    var writestatus = (new Permissions.StorageWrite()).CheckStatusAsync();
                    var isWriteAccess = await CheckAndRequestWriteStoragePermission();
                    // The transfer directory comes from the platform ISave service. The three
                    // handshake file names below are built from it.
                    var transferDataDirectory = await DependencyService.Get<ISave>().GetTransferDataFilePath();
                    SetAndroidTransferFilePaths(transferDataDirectory);
                    // Clears any processing, report or completion file left from an earlier
                    // transfer so the wait loop cannot mistake an old completion file for this
                    // one.
                    CleanupAndroidTransferFiles();
                    try
                    {
                        // The JSON is written under the processing name and only then moved to
                        // InspectionReport.txt, so the final name appears only once the content is
                        // fully written. Because cleanup just removed the processing file, this
                        // branch normally runs.
                        if (!File.Exists(transferDataFileProcessingPath))
                        {
                            using (StreamWriter sw = File.CreateText(transferDataFileProcessingPath))
                            {
                                sw.WriteLine(data);
                            }
                            File.Move(transferDataFileProcessingPath, transferDataFilePath);
                        }
                        // From here the phone only waits; the other side is expected to create
                        // InspectionReportComplete.txt in the same directory.
                        SocketOpenStatus = "Awaiting from Windows device...";

                        isFilefound = false;
                        try
                        {

                            // The polling loop runs on a thread-pool task that is not awaited, so
                            // this method returns while the loop keeps checking for the completion
                            // file. The surrounding catch only sees exceptions thrown while
                            // starting the task, not from inside the loop.
                            Task TransferCompletesignalTask = Task.Run(async () =>
                            {
                                while (!isFilefound)
                                {
                                    try
                                    {
                                        if (File.Exists(transferDataCompleteFilePath))
                                        {
                                            // On completion the visit is flagged as
                                            // USB-transferred and saved, which removes the sync
                                            // and export actions from its menu and blocks editing
                                            // through the edit commands.
                                            vesVisitwrapper.Entity.IsUsbdatatransfer = true;
                                            await _LocalInspectionService.SaveVesselVisit(vesVisitwrapper.Entity);
                                            SocketOpenStatus = "Data Transfered Successfully";
                                            isFilefound = true;

                                            if (isFilefound)
                                            {
                                                IsDataTransfering = false;
                                                // Cleanup also deletes the completion file, leaving
                                                // the directory empty for the next transfer.
                                                CleanupAndroidTransferFiles();
                                                break;
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // Any exception inside the loop, such as a failed save,
                                        // ends the wait by setting isFilefound and shows the error
                                        // text as the status.
                                        isFilefound = true;
                                        IsDataTransfering = false;
                                        SocketOpenStatus = ex.Message;
                                    }
                                }
                            });
                        }
                        catch (Exception ex)
                        {
                            isFilefound = true;
                            IsDataTransfering = false;
                            SocketOpenStatus = ex.Message;
                        }
                    }
                    catch (Exception ex)
                    {
                        IsDataTransfering = false;
                        SocketOpenStatus = ex.Message;
                    }

                }

            }
            catch (Exception ex)
            {
                // Failures before the platform branches, such as fetching details or serializing,
                // reset both flags and also close the socket connection.
                IsDataTransfering = false;
                stayConnected = false;
                SocketOpenStatus = ex.Message;
                ExecuteCloseSocketConnectionCommand();
            }
        }
        /// <summary>
        /// Deletes whichever of the three handshake files exist. It uses the paths from the last
        /// SetAndroidTransferFilePaths call, so it must not run before that call.
        /// </summary>
        private void CleanupAndroidTransferFiles()
        {
            if (File.Exists(transferDataFileProcessingPath))
            {
                File.Delete(transferDataFileProcessingPath);
            }
            if (File.Exists(transferDataFilePath))
            {
                File.Delete(transferDataFilePath);
            }
            if (File.Exists(transferDataCompleteFilePath))
            {
                File.Delete(transferDataCompleteFilePath);
            }
        }
        /// <summary>
        /// A static method, so the path fields it fills are shared by every instance of the view
        /// model. The rename path gets a timestamp down to hundredths of a second, taken when this
        /// method is called.
        /// </summary>
        private static void SetAndroidTransferFilePaths(string transferDataDirectory)
        {
            transferDataFileProcessingPath = transferDataDirectory + "/InspectionReport_Processing.txt";
            transferDataFilePath = transferDataDirectory + "/InspectionReport.txt";
            transferDataCompleteFilePath = transferDataDirectory + "/InspectionReportComplete.txt";
            transferDataCompleteRenameFilePath = transferDataDirectory + "/InspectionReportComplete" + DateTime.Now.ToString("yyyyMMddhhmmssff") + ".txt";
        }
        /// <summary>
        /// Writes the same current-plus-previous detail list to a text file through the ISave
        /// service. IsBusy is reset after the try/catch, so it clears even when an error is logged.
        /// </summary>
        private async void ExecuteExportInspectionCommand(object selectedReport)
        {
            IsBusy = true;
            try
            {
                // A visit may be exported only if it has no CustomerId and the token's customer id
                // is "1", or if its CustomerId equals the token's id. Any other visit falls
                // through without a message.
                var customerIDFromToken = GetCustomerIdFromToken(SecurityService.Token);
                if (selectedReport != null && selectedReport is VesVisitWrapper)
                {
                    // This local hides the vesVisitwrapper member used by ExecuteSendDataCommand,
                    // so the export works only on the item passed in.
                    VesVisitWrapper vesVisitwrapper = selectedReport as VesVisitWrapper;
                    if (vesVisitwrapper != null && (vesVisitwrapper?.Entity.CustomerId == null && customerIDFromToken == "1" || vesVisitwrapper?.Entity.CustomerId != null && vesVisitwrapper?.Entity.CustomerId == customerIDFromToken))
                    {
                        var confirm = true;
                        if (confirm)
                        {

                            List<ExportInspectionDetails> lstresponses = new List<ExportInspectionDetails>();
                            var response = await _LocalInspectionService.GetExportInspectionDetails(vesVisitwrapper?.Entity.VstID);
                            var currentexportAppVersion = _DeviceInformation.GetDeviceDetails().AppDisplayVersion;
                            var vesselnm = vesVisitwrapper.VesselName;
                            ExportInspectionDetails prevresponse = null;
                            if (vesVisitwrapper?.Entity.VstIdPrevious != null)
                            {
                                prevresponse = await _LocalInspectionService.GetExportInspectionDetails(vesVisitwrapper?.Entity.VstIdPrevious);
                            }
                            if (response != null)
                            {
                                lstresponses.Add(response);
                            }
                            if (prevresponse != null)
                            {
                                lstresponses.Add(prevresponse);
                            }

                            if (lstresponses != null)
                            {
                                // Unlike the transfer path, this serialization uses default
                                // settings, so non-ASCII characters stay unescaped in the file.
                                string data = JsonConvert.SerializeObject(lstresponses);
                                string fileFullPath = "";
                                if (vesselnm != null)
                                {
                                    // The file name is derived from the vessel name, or from an
                                    // empty string when the wrapper has no vessel name.
                                    fileFullPath = await DependencyService.Get<ISave>().GetTxtFilePath(vesselnm);
                                }
                                else
                                {
                                    fileFullPath = await DependencyService.Get<ISave>().GetTxtFilePath("");
                                }

                                // Opening and closing the stream creates the file if it is
                                // missing. WriteAllText below then replaces its whole content.
                                using (Stream output = File.OpenWrite(fileFullPath))
                                {
                                    if (output != null)
                                    {
                                        output.Flush();
                                        output.Close();
                                    }
                                }
                                try
                                {
                                    File.WriteAllText(fileFullPath, data);
                                    _pageDialogService.DisplayAlertAsync("Success", "Data Exported in downloads folder successfully.", "OK");
                                }
                                catch (Exception ex)
                                {
                                    // A write failure is reported through ExceptionService instead
                                    // of the success alert.
                                    ExceptionService.Error(GetType().Name, ex, true);
                                }
                            }
                            else
                            {
                                await _pageDialogService.DisplayAlertAsync("Failed", "NO data found", "OK");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionService.Error(GetType().Name, ex, true);
            }
            IsBusy = false;
        }
        private void CloseOverlayPopup()
        {
            IsActionOverlayOpen = false;
        }
        /// <summary>
        /// A null argument keeps the previously selected visit, so _SelectedVesVisitWrapper must
        /// already be set or the lines below dereference null.
        /// </summary>
        private async void ExecuteShowActionsCommand(object selectedContext)
        {
            if (selectedContext != null)
                _SelectedVesVisitWrapper = selectedContext as VesVisitWrapper;

            SetOngoingActionMenuItems();
            // Android and iOS show the shared overlay list. Other platforms show the per-item
            // popup on the wrapper instead, with an empty action list.
            if (Device.RuntimePlatform == "Android" || Device.RuntimePlatform == "iOS")
            {
                IsActionOverlayOpen = true;
                _SelectedVesVisitWrapper.IsMenuPopupOpen = false;
            }
            else
            {
                IsActionOverlayOpen = false;
                _SelectedVesVisitWrapper.IsMenuPopupOpen = true;
            }
        }

        /// <summary>
        /// Rebuilds the list from scratch on each call. Items are added only on Android or iOS and
        /// only when a visit is selected, in this order: sync, desktop export, photo sync, then the
        /// three download actions.
        /// </summary>
        private void SetOngoingActionMenuItems()
        {
            if (OngoingActionList == null)
                OngoingActionList = new ObservableCollection<OverlayActionItem>();

            OngoingActionList.Clear();
            if (Device.RuntimePlatform == "Android" || Device.RuntimePlatform == "iOS")
            {
                if (OngoingActionList != null && _SelectedVesVisitWrapper != null)
                {
                    var vesVisit = _SelectedVesVisitWrapper.Entity;
                    // Sync and desktop export share one condition: sync is active and the visit
                    // has not yet been synced, exported or USB-transferred. After a transfer
                    // completes, neither item appears again.
                    if (vesVisit.IsDataSyncActivate && !vesVisit.IsDataSynced && !vesVisit.IsExporteddata && !vesVisit.IsUsbdatatransfer)
                        OngoingActionList.Add(new OverlayActionItem { Name = "Transfer Report to ShipSure", Description = "Transfer the Report to ShipSure for further processing", IconName = IconResources.IC_Sync_Data, ActionSelected = ExecuteSyncDataCommand });

                    if (vesVisit.IsDataSyncActivate && !vesVisit.IsDataSynced && !vesVisit.IsExporteddata && !vesVisit.IsUsbdatatransfer)
                    {
                        if (Device.RuntimePlatform == "iOS")
                        {
                            OngoingActionList.Add(new OverlayActionItem { Name = "Export Report to the mobile desktop app", Description = "Export from your Apple device and edit on the desktop inspection app", IconName = IconResources.IC_Datatransfer_Black, ActionSelected = ExecuteExportToUSBInspectionCommand });
                        }
                        else
                        {
                            OngoingActionList.Add(new OverlayActionItem { Name = "Export Report to the mobile desktop app", Description = "Export from your Android device and edit on the desktop inspection app", IconName = IconResources.IC_Datatransfer_Black, ActionSelected = ExecuteExportToUSBInspectionCommand });
                        }
                    }
                    // Photo sync appears only after the data sync has happened and while documents
                    // are still unsynced, with the same export and transfer exclusions.
                    if (vesVisit.IsDataSynced && !vesVisit.IsDocumentSynced && !vesVisit.IsExporteddata && !vesVisit.IsUsbdatatransfer)
                        OngoingActionList.Add(new OverlayActionItem { Name = "Sync Photograpgh(s)", Description = "Syncs the photographs(s) to server over network", IconName = IconResources.IC_Sync_Doc_Black, ActionSelected = ExecuteSyncDocumentCommand });

                    // The three download actions are offered for every selected visit on mobile,
                    // whatever its sync state.
                    OngoingActionList.Add(new OverlayActionItem { Name = "Download", Description = "Download Inspection Finding Details", IconName = IconResources.IC_Download_Black, ActionSelected = ExecuteDownloadReportCommand });
                    OngoingActionList.Add(new OverlayActionItem { Name = "Download Questions", Description = "Download Inspection Questions Details", IconName = IconResources.IC_Download_Black, ActionSelected = ExecuteDownloadQuestionReportCommand });
                    OngoingActionList.Add(new OverlayActionItem { Name = "Download All Images", Description = "Download Inspection images", IconName = IconResources.IC_Download_Black, ActionSelected = ExecuteDownloadImagesCommand });

                }
            }

        }
        /// <summary>
        /// Runs only on Android, and the server query is skipped once
        /// AppConfiguration.IsUpdateChecked is set. The CheckUpdateAppToken message is still sent
        /// on every Android call.
        /// </summary>
        async Task CheckForUpdate()
        {
            if (Device.RuntimePlatform == "Android")
            {
                string appversion = _DeviceInformation.GetDeviceDetails().AppDisplayVersion;
                if (!string.IsNullOrWhiteSpace(appversion) && !AppConfiguration.IsUpdateChecked)
                {
                    // Strips the display prefix to leave a plain dotted version; for example
                    // "v.2.3.1" becomes "2.3.1" under the other configuration types. A string that
                    // is still not numeric makes new Version throw out of this method.
                    if (Model.Config.AppConfiguration.configType == Model.Enums.ConfigurationType.DRY2 || Model.Config.AppConfiguration.configType == Model.Enums.ConfigurationType.DRY5)
                    {
                        appversion = appversion.Replace("v-u.", "");
                        appversion = appversion.Replace("v-d.", "");
                    }
                    else
                    {
                        appversion = appversion.Replace("v.", "");
                    }

                    // Inside this Android-only branch the platform is never UWP, so the mobile
                    // package id is the one queried.
                    var appID = (Device.RuntimePlatform == DevicePlatform.UWP.ToString()) ? Constants.UWPAppPkId : Constants.MobileAppPkId;
                    var appUpdateDetails = await _ServerConnectionService.CheckForUpdatebyAppId(appversion, appID, GetCurrentCancellationToken());

                    AppUpdateDetails = new ObservableCollection<Model.Entities.API_Contacts.AppUpdateDetails>();
                    // An empty or null list from the server counts as up to date.
                    if (appUpdateDetails != null && appUpdateDetails.Any())
                    {
                        //check latest version number from the list
                        var latestAppDetails = appUpdateDetails.OrderByDescending(x => new Version(x.AppVersionNumber)).FirstOrDefault();

                        Version serverVersion = new Version(latestAppDetails.AppVersionNumber);
                        Version localVersion = new Version(appversion);
                        // Versions are compared numerically, so 2.10 ranks above 2.9. Equal
                        // versions need no update. A server version below the local one ends the
                        // session and returns to login. A higher one, such as server 2.4.0 against
                        // local 2.3.9, fills the popup list newest first and shows it, leaving
                        // IsAppUpdated unchanged.
                        if (serverVersion.CompareTo(localVersion) == 0)
                        {
                            //app doesnt require updation, so make it updated
                            AppConfiguration.IsAppUpdated = true;
                        }
                        else if (serverVersion.CompareTo(localVersion) == -1)
                        {
                            //app doesnt require updation, so make it updated
                            AppConfiguration.IsAppUpdated = true;
                            AppConfiguration.IsVesselLowerVersionDetected = true;
                            await _pageDialogService.DisplayAlertAsync("", $"Current vessel version ({latestAppDetails.AppVersionNumber}) is lower than the App version ({appversion}). Please use vessel build and then connect to vessel server", "OK");
                            await SecurityService.EndSession();
                            await NavigationService.NavigateAsync("/NavigationPage/" + PageLibrary.LoginPage);
                        }
                        else
                        {
                            foreach (var item in appUpdateDetails.OrderByDescending(x => new Version(x.AppVersionNumber)).ToList())
                                AppUpdateDetails.Add(item);

                            LatestVersionNumber = latestAppDetails.AppVersionNumber;
                            IsUpdateAppPopupContentVisible = true;
                            IsPopupOpen = true;
                        }
                    }
                    else
                    {
                        //app doesnt require updation, so make it updated
                        AppConfiguration.IsAppUpdated = true;
                    }
                    // Set in every path that reached the server, including the logout path, so the
                    // query is not repeated while this flag stays true.
                    AppConfiguration.IsUpdateChecked = true;
                }
                MessagingCenter.Send(this, MessagingTokens.CheckUpdateAppToken, true);
            }
        }
        /// <summary>
        /// Visits that were exported or transferred over USB are read-only here: the command
        /// returns without navigating. UWP opens its own section page, and other platforms open
        /// MainSectionPage with the same parameters.
        /// </summary>
        private async void ExecuteOngoingEditInspectionCommand(object selectedItem)
        {
            if (selectedItem != null && selectedItem is VesVisitWrapper)
            {
                var selectisExporteddata = (selectedItem as VesVisitWrapper).Entity.IsExporteddata;
                if (selectisExporteddata)
                    return;
            }
            if (selectedItem != null && selectedItem is VesVisitWrapper)
            {
                var selectisusbdatatransfer = (selectedItem as VesVisitWrapper).Entity.IsUsbdatatransfer;
                if (selectisusbdatatransfer)
                {
                    return;
                }
            }

            if (selectedItem != null && selectedItem is VesVisitWrapper)
            {
                NavigationParameters parameter = new NavigationParameters();
                parameter.Add(NavigationParams.VstId, (selectedItem as VesVisitWrapper).Entity.VstID);
                parameter.Add(NavigationParams.IsFromDashboardPage, true);

                if (Device.RuntimePlatform == "UWP")
                {
                    INavigationResult res = await
                   NavigateAsync(PageLibrary.MainSectionUWPPage, parameter);
                }
                else
                {
                    INavigationResult res = await
                   NavigateAsync(PageLibrary.MainSectionPage, parameter);
                }
            }
        }
        /// <summary>
        /// The internet check comes before anything else, so an offline user gets the alert even
        /// for a locked visit. The exported and USB-transferred checks then block editing the same
        /// way as for ongoing visits.
        /// </summary>
        private async void ExecuteUpcomingEditInspectionCommand(object selectedItem)
        {
            if (!CommonFunctions.IsInternetAvailable())
            {
                await _pageDialogService.DisplayAlertAsync("No Internet", Constants.NoNetworkAccess, "OK");
                return;
            }
            if (selectedItem != null && selectedItem is VesVisitWrapper)
            {
                var selectisExporteddata = (selectedItem as VesVisitWrapper).Entity.IsExporteddata;
                if (selectisExporteddata)
                    return;
            }
            if (selectedItem != null && selectedItem is VesVisitWrapper)
            {
                var selectisusbdatatransfer = (selectedItem as VesVisitWrapper).Entity.IsUsbdatatransfer;
                if (selectisusbdatatransfer)
                {
                    return;
                }
            }
            if (selectedItem != null && selectedItem is VesVisitWrapper)
            {
                NavigationParameters parameter = new NavigationParameters();
                parameter.Add(NavigationParams.VstId, (selectedItem as VesVisitWrapper).Entity.VstID);
                parameter.Add(NavigationParams.IsFromDashboardPage, true);
                INavigationResult res = await
               NavigateAsync(PageLibrary.AddEditPlanInspectionPage, parameter);
            }
        }
        /// <summary>
        /// Unlike the edit commands, viewing has no exported or transferred check, uses
        /// MainSectionPage on every platform and does not pass IsFromDashboardPage.
        /// </summary>
        private async void ExecuteViewInspectionCommand(object selectedItem)
        {
            if (selectedItem != null && selectedItem is VesVisitWrapper)
            {
                NavigationParameters parameter = new NavigationParameters();
                parameter.Add(NavigationParams.VstId, (selectedItem as VesVisitWrapper).Entity.VstID);

                INavigationResult res = await
               NavigateAsync(PageLibrary.MainSectionPage, parameter);
            }
        }
        /// <summary>
        /// IsBusy stays raised while the confirmation dialog is open. It is lowered after a
        /// successful reload and again at the end, whichever branch ran.
        /// </summary>
        private async void ConfirmDeleteReport(object selectedReport)
        {
            IsBusy = true;
            try
            {
                if (selectedReport != null && selectedReport is VesVisitWrapper)
                {
                    VesVisitWrapper vesVisitwrapper = selectedReport as VesVisitWrapper;
                    // Unsynced visits warn that data will be lost. Synced visits warn that
                    // attachment sync is still pending.
                    var confirmMessage = !vesVisitwrapper.Entity.IsDataSynced ? "Inspection will be delete permanently and data will be lost. Are you sure you want to delete this inspection?" : "Attachment sync is pending. Are you sure you want to delete this inspection?";
                    var confirm = await _pageDialogService.DisplayAlertAsync("Confirm", confirmMessage, "Yes", "No");
                    if (confirm)
                    {
                        bool Success = await _LocalInspectionService.DeleteInspectionReportById(vesVisitwrapper?.Entity.VstID);
                        if (Success)
                        {
                            await _pageDialogService.DisplayAlertAsync("Success", Constants.InspectionReportDeletedSuccessMessage, "OK");
                            // After a successful delete, Initialize runs again so the dashboard
                            // lists no longer show the removed visit.
                            await Initialize();
                            IsBusy = false;
                        }
                        else
                        {
                            await _pageDialogService.DisplayAlertAsync("Failed", Constants.InspectionReportDeletedFailedMessage, "OK");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionService.Error(GetType().Name, ex, true);
            }
            IsBusy = false;
        }
    }
}
