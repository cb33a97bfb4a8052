/*
 * Imports an exported inspection from a JSON file into local storage and rebuilds the dashboard's
 * list of ongoing inspections. PickAndShow reads the file text, deserializes it into
 * ExportInspectionDetails records, and asks the server whether the flagged records are already
 * synced. If not, it checks that the selected inspection's id is among them and that the app build
 * letter matches, then passes each accepted record to ImportSaveInspection on a background task.
 * InitializeAsync fills OngoingInspection, filtered by the customer id in the security token. It
 * also consumes _usbTransferedVstID, and the constructor's messaging subscriptions trigger it.
 */
using Inspection.Management.Common;
using Inspection.Management.Data;
using Inspection.Management.Data.LocalDBOEntities;
using Inspection.Management.Model.Config;
using Inspection.Management.Model.Entities.API_Contacts;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Model.Entities.Shared;
using Inspection.Management.Model.Enums;
using Inspection.Management.Models;
using Inspection.Management.Models.Entities.Wrappers;
using Inspection.Management.Models.Helper;
using Inspection.Management.Services;
using Inspection.Management.Services.DependencyService;
using Inspection.Management.ViewModels.Base;
using Inspection.Management.Views;
using Newtonsoft.Json;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using VESInspectionSection = Inspection.Management.Model.Entities.Dbo.VESInspectionSection;

namespace Inspection.Management.ViewModels
{
    public partial class DashboardUwpViewModel : BaseViewModel
    {
        /// <summary>
        /// Holds the connection status text; ImportSaveInspection also writes a save exception's
        /// message here instead of showing a dialog.
        /// </summary>
        string _SocketOpenStatus = "Opening Connection...";

        bool _IsOngoingSelected = true;

        List<Lookup> _LocalSectionHierarchyList = new List<Lookup>();

        double _SocketReceiveProgress = 0;
        bool _IsDataTransferPopupOpen = false;
        bool _IsDataReceivePopupOpen = false;


        bool _IsUpdateAppPopupContentVisible = false;
        bool _IsActivateContentVisible = false;
        bool _IsSwipeActivateContentVisible = false;

        bool _IsDataTransfering = false;
        bool _IsImportFromUWP = false;
        bool _IsSyncPhotoDocs = true;

        private int dataBufferSize = 1048576;

        private ushort portid = 5500;
        private bool stayConnected = true;


        private bool skipdata = false;
        private string receivedDataStr = "";
        /// <summary>
        /// Cleared at the end of each successful InitializeAsync run.
        /// </summary>
        bool isSyncedUsingUsb = false;
        #region Methods
        /// <summary>
        /// Every exit path clears IsBusy: the early returns do it themselves and the others reach
        /// the last line. fileTypes is used only off UWP, and selectedinspection_vstid must match
        /// the VstId of a record flagged IsPreviousInspectionDownloaded or nothing is imported.
        /// </summary>
        private async Task PickAndShow(string[] fileTypes, string selectedinspection_vstid)
        {
            IsBusy = true;
            if (Device.RuntimePlatform == Device.iOS)
                await Task.Delay(50);
            try
            {
                string data = string.Empty;
                if (Device.RuntimePlatform == Device.UWP)
                {
                    // On UWP the text comes from the media service, so the file picker and
                    // fileTypes are bypassed.
                    data = await _mediaService.GetTxtStreamAsync();
                }
                else
                {
                    var pickedFile = await CrossFilePicker.Current.PickFile(fileTypes);

                    if (pickedFile != null)
                        data = System.IO.File.ReadAllText(pickedFile.FilePath);
                }

                if (!string.IsNullOrWhiteSpace(data))
                {
                    // The only format test is this substring; any other text gets the "Incorrect
                    // file format" alert.
                    if (data.Contains("VesselDetails"))
                    {
                        string currentAppVersion = _DeviceInformation.GetDeviceDetails().AppDisplayVersion;
                        string strcurrentAppVersion = "";
                        // Reduces the version to one build letter, tested in order "d", "u", then
                        // "l" as the fallback. For example "1.4d" gives "d", "1.4" gives "l", and
                        // a string with both "d" and "u" gives "d".
                        if (currentAppVersion.Contains("d"))
                            strcurrentAppVersion = "d";
                        else if (currentAppVersion.Contains("u"))
                            strcurrentAppVersion = "u";
                        else
                            strcurrentAppVersion = "l";
                        try
                        {
                            /*******Check the inspection should not be synced already******/
                            List<ExportInspectionDetails> importlistobj = JsonConvert.DeserializeObject<List<ExportInspectionDetails>>(data);
                            List<InpectionSynedDetails> request = new List<InpectionSynedDetails>();
                            foreach (ExportInspectionDetails importobj in importlistobj)
                            {
                                // Only records flagged as previously downloaded are sent for the
                                // sync check. DatId is taken from the first document with no
                                // ParentRefId, and IsDocAvailable is true when any document
                                // exists.
                                if (importobj.VesVisitDetails.IsPreviousInspectionDownloaded)
                                {
                                    request.Add(new InpectionSynedDetails()
                                    {
                                        VstId = importobj.VesVisitDetails.VstID,
                                        IsDocAvailable = importobj.DocDetails.Any(),
                                        DatId = importobj.DocDetails.FirstOrDefault(x => x.ParentRefId == null)?.DatId
                                    });
                                }
                            }

                            // Without internet nothing is imported and the user is told so. The
                            // dashboard still refreshes below.
                            if (CommonFunctions.IsInternetAvailable())
                            {
                                var syncedInpectionList = new List<InpectionSynedDetails>();
                                try
                                {
                                    // With an empty request no server call is made, and the VstId
                                    // check further down then rejects the file as not belonging to
                                    // this inspection.
                                    if (request != null && request.Any())
                                    {
                                        CancellationToken token = GetCurrentCancellationToken();
                                        // Both the delegate and the response callback assign
                                        // syncedInpectionList, so either route leaves the server's
                                        // answer there.
                                        await InvokeWebCallAsync(
                                                           async () =>
                                                           {
                                                           return syncedInpectionList = await _ServerConnectionService.GetSyncedInspectionsWithDocCheck(token, request);
                                                        },
                                                           (response) =>
                                                           {
                                                               syncedInpectionList = response;
                                                           }
                                                           , null);
                                        if (syncedInpectionList != null && syncedInpectionList.Any())
                                        {
                                            foreach (var syncedInspetion in syncedInpectionList)
                                            {
                                                // A record blocks the import when its visit is
                                                // synced and it either has no documents or its
                                                // documents are synced too. A synced visit whose
                                                // documents are still unsynced does not block. One
                                                // blocking record stops the whole file before
                                                // anything is saved.
                                                if (syncedInspetion.IsVesVisitSynced && (!syncedInspetion.IsDocAvailable || syncedInspetion.IsDocSynced))
                                                {
                                                    await _pageDialogService.DisplayAlertAsync("Alert", "This inspection is already synced. You cannot import file.", "OK");
                                                    IsBusy = false;
                                                    return;
                                                }
                                            }

                                        }
                                    }
                                }

                                catch (Exception ex)
                                {
                                    // Returning here also skips the dashboard refresh that follows
                                    // the outer try.
                                    ExceptionService.Error(GetType().Name, ex);
                                    await _pageDialogService.DisplayAlertAsync("Alert", ex.Message, "OK");
                                    IsBusy = false;
                                    return;
                                }

                                int importedCount = 0;
                                // Once the selected id is found, every record in the file goes
                                // through the loop below, not only the selected one.
                                if (request.Select(x => x.VstId).ToList().Contains(selectedinspection_vstid))
                                {
                                    foreach (var importobj in importlistobj)
                                    {
                                        importobj.VesVisitDetails.IsExporteddata = false;
                                        string strimportedfileversion = importobj.CurrentAppVersion;
                                        string strimportedAppVersion = "";
                                        // A null file version leaves strimportedAppVersion empty,
                                        // and the next check rejects that record anyway.
                                        if (strimportedfileversion != null)
                                        {
                                            if (strimportedfileversion.Contains("d"))
                                                strimportedAppVersion = "d";
                                            else if (strimportedfileversion.Contains("u"))
                                                strimportedAppVersion = "u";
                                            else
                                                strimportedAppVersion = "l";
                                        }
                                        // Example: a file from "2.0u" opened in app "2.1u" gives
                                        // "u" on both sides and is saved. A file from "2.0d" in
                                        // the same app gets the mismatch alert.
                                        if (strimportedfileversion != null && strimportedAppVersion.Equals(strcurrentAppVersion))
                                        {
                                            // The save runs on a thread-pool task but is awaited,
                                            // so records are saved one at a time in file order.
                                            await Task.Run(async () =>
                                            {
                                                await ImportSaveInspection(importobj);
                                            });
                                            // ImportSaveInspection catches its own exceptions, so
                                            // a record counts as imported even if its save failed.
                                            importedCount++;
                                        }
                                        else
                                        {
                                            // Shown once for each mismatched record; matching
                                            // records in the same file are still saved.
                                            await _pageDialogService.DisplayAlertAsync("Success", "Inspection imported file version is  not same as current app version.", "OK");
                                        }
                                    }
                                }
                                else
                                {
                                    await _pageDialogService.DisplayAlertAsync("Alert", "Selected file is not belongs to this inspection. Please select a valid file.", "OK");
                                    IsBusy = false;
                                    return;
                                }

                                // This shows once after the loop, and only when at least one
                                // record was saved.
                                if (importedCount > 0)
                                    await _pageDialogService.DisplayAlertAsync("Success", "Inspection imported successfully, can be updated on this device only.", "OK");
                            }
                            else
                            {
                                await _pageDialogService.DisplayAlertAsync("Alert", "Internet connection is required to import this file.", "OK");
                            }
                        }
                        catch (Exception e)
                        {
                            await _pageDialogService.DisplayAlertAsync("Alert", e.Message, "OK");
                        }
                        // The refresh is started without awaiting, after a successful, rejected or
                        // failed import. The early returns above skip it.
                        var t = Initialize();
                    }
                    else
                    {
                        await _pageDialogService.DisplayAlertAsync("Alert", "Incorrect file format. You cannot import file.", "OK");
                    }
                }
            }
            catch (Exception ex)
            {
                await _pageDialogService.DisplayAlertAsync("Alert", ex.Message, "OK");
            }

            IsBusy = false;
        }

        /// <summary>
        /// Clears the USB-transfer and exported flags and marks the visit for the synced check
        /// before saving it through SaveUSBTransferedData. A failure only sets SocketOpenStatus,
        /// from the background task that PickAndShow starts. Initialize is started even when
        /// importobj is null.
        /// </summary>
        private async Task ImportSaveInspection(ExportInspectionDetails importobj)
        {
            if (importobj != null)
            {
                try
                {
                    importobj.VesVisitDetails.IsUsbdatatransfer = false;
                    importobj.VesVisitDetails.IsUsbdatatransferuwptoios = false;
                    importobj.VesVisitDetails.IsExporteddata = false;
                    importobj.VesVisitDetails.IsSyncedCheckApplicable = true;
                    await _LocalInspectionService.SaveUSBTransferedData(importobj);
                }
                catch (Exception ex)
                {
                    SocketOpenStatus = ex.Message;
                }
            }
            var t = Initialize();
        }
        #endregion

        #region Commands
        /// <summary>
        /// Each command is created on first read and cached in its backing field, so bindings
        /// always get the same instance.
        /// </summary>
        public DelegateCommand ManageReportCommand =>
            _ManageReportCommand ?? (_ManageReportCommand = new DelegateCommand(ExecuteManageReportCommand));
        public DelegateCommand<object> NavigateMainSectionCommand =>
            _NavigateMainSectionCommand ?? (_NavigateMainSectionCommand = new DelegateCommand<object>(ExecuteNavigateMainSectionCommand));
        public DelegateCommand NavigatePlanInspectionCommand =>
            _NavigatePlanInspectionCommand ?? (_NavigatePlanInspectionCommand = new DelegateCommand(ExecuteNavigatePlanInspectionListPageCommand));
        public DelegateCommand<object> NavigateSyncDataCommand =>
            _NavigateSyncDataCommand ?? (_NavigateSyncDataCommand = new DelegateCommand<object>(ExecuteSyncDataCommand));

        public DelegateCommand<object> SyncDocumentCommand =>
            _syncDocumentCommand ?? (_syncDocumentCommand = new DelegateCommand<object>(ExecuteSyncDocumentCommand));
        #endregion

        #region "Import from usb transfer folder"
        public string FilePath { get; private set; }
        private List<VESInspectionSection> sortedList = null;
        private List<VESInspectionSection> _localSaveList = null;
        /// <summary>
        /// When set, InitializeAsync marks the ongoing visit with this VstID as USB-transferred and
        /// then clears the field, so the mark is applied only once.
        /// </summary>
        string _usbTransferedVstID = null;

        #endregion

        #region "Common Method"
        public DelegateCommand<object> ShowAcionsCommand =>
            _ShowAcionsCommand ?? (_ShowAcionsCommand = new DelegateCommand<object>(ExecuteShowActionsCommand));
        public DelegateCommand CloseAcionsCommand =>
            _CloseAcionsCommand ?? (_CloseAcionsCommand = new DelegateCommand(CloseOverlayPopup));
        public DelegateCommand NavigateChangeViewCommand =>
            _NavigateChangeViewCommand ?? (_NavigateChangeViewCommand = new DelegateCommand(ExecuteNavigateChangeViewCommand));
        #endregion
        /// <summary>
        /// GeneratePrerequisiteTables runs as soon as the local service is assigned, before the
        /// messaging handlers that call InitializeAsync are registered.
        /// </summary>
        public DashboardUwpViewModel(ILocalInspectionService localInspectionService,
            IPageDialogService pageDialogService,
            ISecurityService securityService,
            INavigationService navigationService,
            IExceptionService exceptionService,
            IConnectivityService connectivityService,
            IServerConnectionService serverConnectionService,
            IMediaService mediaService,
            IDeviceInformation deiviceInformation,
            IServiceResources serviceResources,
            ISettingService settingService) : base(securityService, navigationService, exceptionService, connectivityService, null, null)
        {
            _DeviceInformation = deiviceInformation;
            Title = "DASHBOARD";
            _LocalInspectionService = localInspectionService;
            _LocalInspectionService.GeneratePrerequisiteTables();
            _serviceResources = serviceResources;
            _mediaService = mediaService;
            _ServerConnectionService = serverConnectionService;
            _pageDialogService = pageDialogService;
            _SettingService = settingService;
            IsAutoRefreshingRequired = true;
            // Unsubscribing first keeps this instance at most one handler for the token.
            MessagingCenter.Unsubscribe<DashboardUwpViewModel, bool>(this, MessagingTokens.RefreshDetailsToken);
            // Only messages whose sender type is DashboardUwpViewModel reach this handler. It
            // reloads the list on the main thread without awaiting.
            MessagingCenter.Subscribe<DashboardUwpViewModel, bool>(this, MessagingTokens.RefreshDetailsToken, (sender, arg) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    var t = InitializeAsync();
                });
            });
            MessagingCenter.Unsubscribe<MasterViewModel, bool>(this, MessagingTokens.CheckUpdateAppToken);
            // A CheckUpdateAppToken message from MasterViewModel runs CheckForUpdate through
            // InvokeWebCallAsync, and the response is ignored.
            MessagingCenter.Subscribe<MasterViewModel, bool>(this, MessagingTokens.CheckUpdateAppToken, async (sender, arg) =>
            {
                await InvokeWebCallAsync(
                async () =>
                {
                    await CheckForUpdate();
                    return true;
                },
                (response) =>
                {
                },
                null, false, true);
            });
            // The swipe-activate content is hidden on UWP and shown on every other platform.
            if (Device.RuntimePlatform == Device.UWP)
                IsSwipeActivateContentVisible = false;
            else
                IsSwipeActivateContentVisible = true;

            // Stores an action that opens the menu edit popup; it runs only when something invokes
            // MouseOverAction.
            MouseOver(() =>
            {
                IsMenuEditPopupOpen = true;
            });
        }

        /// <summary>
        /// The action is set by MouseOver; nothing in this class invokes it.
        /// </summary>
        public Action MouseOverAction
        {
            get;
            set;
        }

        public void MouseOver(Action action)
        {
            MouseOverAction = action;
        }

        /// <summary>
        /// The first call only sets IsInitialized; later calls run Initialize. The work is queued
        /// on the main thread, so this method returns before it runs.
        /// </summary>
        public override async Task AutoRefresh()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (IsInitialized)
                    await Initialize();
                IsInitialized = true;
            });
        }

        /// <summary>
        /// Callers cannot await this method. The primary role's description goes to
        /// AppConfiguration.UserRole, and its JSON is upserted into the "UseRole" setting. With no
        /// primary role both are null, and a null value is still stored.
        /// </summary>
        public async void SaveUserPrimaryRoleId()
        {
            string strJsonUserRole = null;

            AppConfiguration.UserRole = SecurityService.UserRoles?.FirstOrDefault(r => r.IsPrimary)?.RoleDescription;

            if (SecurityService.UserRoles != null && SecurityService.UserRoles.Any(r => r.IsPrimary))
                strJsonUserRole = JsonConvert.SerializeObject(SecurityService.UserRoles.FirstOrDefault(r => r.IsPrimary));

            AppSetting useRoleSetting = await _SettingService.GetSetting("UseRole");
            if (useRoleSetting != null)
            {
                useRoleSetting.SettingValue = strJsonUserRole;
                await _SettingService.UpdateSetting(useRoleSetting);
            }
            else
            {
                useRoleSetting = new AppSetting();
                useRoleSetting.Settingname = "UseRole";
                useRoleSetting.SettingValue = strJsonUserRole;
                await _SettingService.AddSetting(useRoleSetting);
            }
        }

        private bool _isInitializeRetried;
        /// <summary>
        /// Moves planned visits to ongoing, reads the completed-report count, then rebuilds
        /// OngoingInspection. For each vessel it adds ongoing visits for the current customer,
        /// oldest UpdatedOn first, with their completion level looked up one by one.
        /// </summary>
        public async Task InitializeAsync()
        {
            try
            {
                // A null customer id from the token means no visit passes the filter below, so the
                // list ends up empty.
                string customerIDFromToken = GetCustomerIdFromToken(SecurityService.Token);
                await _LocalInspectionService.UpdateStatusPlannedToOngoing();

                int vesVisitCount = await _LocalInspectionService.GetCompletedReportCount();
                VesVisitCount = vesVisitCount;

                var vesVisits = await _LocalInspectionService.GetOngoingAndUpcomingVesVisitDetails();

                // The collection is created once and cleared afterwards, so bound views keep the
                // same instance.
                if (OngoingInspection == null)
                    OngoingInspection = new ObservableCollection<VesVisitWrapper>();

                OngoingInspection.Clear();
                if (vesVisits != null && vesVisits.Any())
                {
                    foreach (var vessel in vesVisits)
                    {
                        // A visit with no CustomerId is shown only when the token's customer id is
                        // "1"; otherwise the ids must match. Example: token "7" shows visits for
                        // "7" only, while token "1" shows visits for "1" and those with no
                        // customer.
                        if (vessel.VesVisits != null &&
                            customerIDFromToken != null &&
                            vessel.VesVisits.Any(x => x.ReportStatus == EnumExtensions.GetEnumKeyValue(ReportStatus.Ongoing) &&
                                            ((x.CustomerId == null && customerIDFromToken == "1") ||
                                            (x.CustomerId != null && x.CustomerId == customerIDFromToken))))
                        {
                            foreach (var item in vessel.VesVisits.Where(x => x.ReportStatus == EnumExtensions.GetEnumKeyValue(ReportStatus.Ongoing) &&
                                            ((x.CustomerId == null && customerIDFromToken == "1") ||
                                            (x.CustomerId != null && x.CustomerId == customerIDFromToken))).OrderBy(z => z.UpdatedOn).ToList())
                            {
                                item.CompletionLevel = await _LocalInspectionService.GetVeselInspectioncompletionlevel(item.VstID);
                                if(!string.IsNullOrWhiteSpace(_usbTransferedVstID) && _usbTransferedVstID == item.VstID)
                                {
                                    item.IsUsbdatatransfer = true;
                                    _usbTransferedVstID = null;
                                }
                                OngoingInspection.Add(new VesVisitWrapper(item) { VesselName=vessel.Name });
                                item.IsDataSyncActivate = true;
                            }
                        }
                    }
                }
                // The count comes from the rebuilt collection, so it covers only the visits that
                // passed the filter.
                OngoingInspectionCount = OngoingInspection.Count();
                IsBusy = false;
                isSyncedUsingUsb = false;
            }
            catch (Exception ex)
            {
                ExceptionService.Error(GetType().Name, ex);
                // On an error the whole load is queued once more on the main thread; a failing
                // retry ends the load.
                if (!_isInitializeRetried)
                {
                    // The flag allows one retry. If the retry also fails, its own catch sees the
                    // flag set and clears IsBusy, and the flag is reset once the retry returns.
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
    }
}
