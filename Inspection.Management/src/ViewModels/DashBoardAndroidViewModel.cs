/*
 * Dashboard view model for the inspection app. The constructor takes the injected services,
 * prepares the local tables and builds a device-info view model for the sync screen. It also
 * subscribes to messaging-center tokens that reload the dashboard, check for an app update or
 * toggle the busy flag. InitializeAsync reloads ongoing inspections from local storage, filtered
 * by status and by the customer id read from the security token, and publishes the counts.
 * Bindable properties hold popup visibility and transfer progress. Commands are created lazily,
 * and the fields at the end hold socket and USB transfer state that persists between calls.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Inspection.Management.Common;
using Inspection.Management.Data.LocalDBOEntities;
using Inspection.Management.Model.Config;
using Inspection.Management.Model.Entities.API_Contacts;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Model.Entities.Shared;
using Inspection.Management.Model.Enums;
using Inspection.Management.Models;
using Inspection.Management.Models.Entities.Dbo;
using Inspection.Management.Models.Entities.Wrappers;
using Inspection.Management.Models.Helper;
using Inspection.Management.Services;
using Inspection.Management.Services.DependencyService;
using Inspection.Management.ViewModels.Base;
using Inspection.Management.Views;
using iMobileDevice;
using iMobileDevice.iDevice;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using Plugin.Clipboard;
using Plugin.FilePicker;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using FFImageLoading.Forms;
using System.IO.Compression;
using System.Net.Sockets;
using Device = Xamarin.Forms.Device;
using iMobileDevice.Service;
using iMobileDevice.AfcClient;
using System.Runtime.InteropServices;
using iMobileDevice.Lockdown;
using Xamarin.Forms.PlatformConfiguration.TizenSpecific;
using InspectionTemplateScale = Inspection.Management.Model.Entities.Dbo.InspectionTemplateScale;
using VESInspectionSection = Inspection.Management.Model.Entities.Dbo.VESInspectionSection;

namespace Inspection.Management.ViewModels
{
    public partial class DashBoardAndroidViewModel : BaseViewModel
    {
        #region Fields

        /// <summary>
        /// Assigned once in the constructor and kept for the sync screen; being readonly, no other
        /// member can replace it.
        /// </summary>
        private readonly DeviceInfoExtensionVieModel _deviceDetails;

        /// <summary>
        /// Supplies DataServiceEndpoint, which UpdateAPPCommand joins with the download page path
        /// to build the update URL.
        /// </summary>
        protected readonly IServiceResources _serviceResources;

        /// <summary>
        /// Passed to the chosen overlay action's callback when SelectedOngoingAction is set, so it
        /// must hold the visit the overlay was opened for.
        /// </summary>
        private VesVisitWrapper _SelectedVesVisitWrapper;
        private IServerConnectionService _ServerConnectionService;

        private ILocalInspectionService _LocalInspectionService;
        private IPageDialogService _pageDialogService;
        private IDeviceInformation _DeviceInformation;
        private ISettingService _SettingService;
        #endregion

        /// <summary>
        /// The four services named in the base call go to BaseViewModel; the rest are stored here
        /// before the local tables are prepared and the message subscriptions are made.
        /// </summary>
        public DashBoardAndroidViewModel(ILocalInspectionService localInspectionService, IPageDialogService pageDialogService,
            ISecurityService securityService, INavigationService navigationService,
            IExceptionService exceptionService, IConnectivityService connectivityService, IServerConnectionService serverConnectionService,
            IMediaService mediaService, IDeviceInformation deiviceInformation, IServiceResources serviceResources, ISettingService settingService
            ) :
            base(securityService, navigationService, exceptionService, connectivityService)
        {
            _DeviceInformation = deiviceInformation;
            Title = "Dashboard";
            _LocalInspectionService = localInspectionService;
            // Runs synchronously inside the constructor, so the local service field must be
            // assigned on the line before and the tables exist before any refresh message can
            // arrive.
            _LocalInspectionService.GeneratePrerequisiteTables();
            _serviceResources = serviceResources;
            _mediaService = mediaService;
            _ServerConnectionService = serverConnectionService;
            _pageDialogService = pageDialogService;
            _SettingService = settingService;
          
            #region for sync screen

            // A readonly field starts as null and can only be set in a constructor, so this branch
            // runs exactly once for each instance.
            if (_deviceDetails == null)
            {
                _deviceDetails = new DeviceInfoExtensionVieModel(securityService, navigationService, exceptionService, _ServerConnectionService, connectivityService, settingService, localInspectionService);
            }
            #endregion for sync screen


            // Turns on the base view model's auto-refresh flag for this dashboard.
            IsAutoRefreshingRequired = true;
            
            

            // Unsubscribing first means a repeated registration on the same instance replaces the
            // handler instead of adding a second one, which would reload the dashboard twice per
            // message. Unsubscribing when nothing is registered does nothing.
            MessagingCenter.Unsubscribe<DashBoardAndroidViewModel, bool>(this, MessagingTokens.RefreshDetailsToken);
            MessagingCenter.Subscribe<DashBoardAndroidViewModel, bool>(this, MessagingTokens.RefreshDetailsToken, (sender, arg) =>
            {
                // The task is discarded rather than awaited; InitializeAsync catches and logs its
                // own exceptions and resets IsBusy, so nothing escapes from the message handler.
                _ = InitializeAsync();
            });

            // Same unsubscribe-then-subscribe pattern, for messages sent by MasterViewModel; each
            // message starts CheckForUpdate without awaiting it.
            MessagingCenter.Unsubscribe<MasterViewModel, bool>(this, MessagingTokens.CheckUpdateAppToken);
            MessagingCenter.Subscribe<MasterViewModel, bool>(this, MessagingTokens.CheckUpdateAppToken, (sender, arg) =>
            {
                _ = CheckForUpdate();
            });
            MessagingCenter.Unsubscribe<MasterViewModel, bool>(this, MessagingTokens.DownloadingErrorLog);
            // The bool sent with this message is copied straight into IsBusy, so the sender turns
            // the busy indicator on with true and off with false.
            MessagingCenter.Subscribe<MasterViewModel, bool>(this, MessagingTokens.DownloadingErrorLog, (sender, arg) =>
            {
                IsBusy = arg;
            });
            // The field behind this property starts false, so the swipe-to-activate content
            // becomes visible only at this point of construction.
            IsSwipeActivateContentVisible = true;
        }
        #region For Sync data

        /// <summary>
        /// Initial status text, shown until a new status is assigned.
        /// </summary>
        private string _SocketOpenStatus = "Opening Connection...";

        public string SocketOpenStatus
        {
            get { return _SocketOpenStatus; }
            set { this.SetProperty(ref _SocketOpenStatus, value); }
        }

        /// <summary>
        /// Receive progress as a double, starting at 0.
        /// </summary>
        private double _SocketReceiveProgress = 0;

        public double SocketReceiveProgress
        {
            get { return _SocketReceiveProgress; }
            set { this.SetProperty(ref _SocketReceiveProgress, value); }
        }

        private bool _IsDataTransferPopupOpen = false;

        public bool IsDataTransferPopupOpen
        {
            get { return _IsDataTransferPopupOpen; }
            set { this.SetProperty(ref _IsDataTransferPopupOpen, value); }
        }
        private bool _IsDataReceivePopupOpen = false;

        public bool IsDataReceivePopupOpen
        {
            get { return _IsDataReceivePopupOpen; }
            set { this.SetProperty(ref _IsDataReceivePopupOpen, value); }
        }
        private bool _IsUpdateAppPopupContentVisible = false;

        public bool IsUpdateAppPopupContentVisible
        {
            get { return _IsUpdateAppPopupContentVisible; }
            set { this.SetProperty(ref _IsUpdateAppPopupContentVisible, value); }
        }

        private bool _IsActivateContentVisible = false;

        public bool IsActivateContentVisible
        {
            get { return _IsActivateContentVisible; }
            set { this.SetProperty(ref _IsActivateContentVisible, value); }
        }

        private bool _IsSwipeActivateContentVisible = false;

        public bool IsSwipeActivateContentVisible
        {
            get { return _IsSwipeActivateContentVisible; }
            set { this.SetProperty(ref _IsSwipeActivateContentVisible, value); }
        }

        private bool _IsDataTransfering = false;

        public bool IsDataTransfering
        {
            get { return _IsDataTransfering; }
            set
            {
                // SetProperty returns true only when the value actually changed, so the
                // close-connection command re-evaluates its can-execute predicate once per real
                // transition, not on every assignment.
                if (SetProperty(ref _IsDataTransfering, value))
                {
                    CloseSocketConnectionCommand.RaiseCanExecuteChanged();
                }
            }
        }

        private bool _IsDataSyncPopupOpen = false;
        public bool IsDataSyncPopupOpen
        {
            get
            {
                return _IsDataSyncPopupOpen;
            }
            set
            {
                this.SetProperty(ref _IsDataSyncPopupOpen, value);
            }
        }
        #endregion For Sync data
        /// <summary>
        /// Selecting an item closes the overlay first and then invokes the item's callback with
        /// _SelectedVesVisitWrapper. Reselecting the current item does nothing, because SetProperty
        /// returns false. Setting null only stores it, and an item without a callback is skipped by
        /// the null-conditional call.
        /// </summary>
        public OverlayActionItem SelectedOngoingAction
        {
            get => _SelectedOngoingAction;
            set
            {
                if (SetProperty(ref _SelectedOngoingAction, value))
                {
                    if (SelectedOngoingAction != null)
                    {
                        CloseOverlayPopup();
                        SelectedOngoingAction.ActionSelected?.Invoke(this._SelectedVesVisitWrapper);
                    }
                }
            }
        }


        private bool _IsActionOverlayOpen;
        private OverlayActionItem _SelectedOngoingAction;
        /// <summary>
        /// Set to OngoingInspection.Count at the end of a successful InitializeAsync run.
        /// </summary>
        private int _OngoingInspectionCount;

        public bool IsActionOverlayOpen
        {
            get => _IsActionOverlayOpen;
            set { SetProperty(ref _IsActionOverlayOpen, value); }
        }


        /// <summary>
        /// Entries shown in the action overlay; selecting one goes through SelectedOngoingAction.
        /// </summary>
        private ObservableCollection<OverlayActionItem> _OngoingActionList;
        public ObservableCollection<OverlayActionItem> OngoingActionList
        {
            get => _OngoingActionList;
            set { this.SetProperty(ref _OngoingActionList, value); }
        }

        /// <summary>
        /// Numeric progress; StrSyncDataProgressPercentage holds a separate text form for display.
        /// </summary>
        private int _SyncDataProgressPercentage;
        private bool _IsPopupOpen;
        private IMediaService _mediaService;
        private int _vesVisitCount;
        private ObservableCollection<AppUpdateDetails> _AppUpdateDetails;
        private ObservableCollection<VesVisitWrapper> _OngoingInspection;

        public int OngoingInspectionCount
        {
            get { return _OngoingInspectionCount; }
            set { SetProperty(ref _OngoingInspectionCount, value); }
        }

        public int VesVisitCount
        {
            get => _vesVisitCount;
            set { SetProperty(ref _vesVisitCount, value); }
        }

        public ObservableCollection<AppUpdateDetails> AppUpdateDetails
        {
            get => _AppUpdateDetails;
            set { this.SetProperty(ref _AppUpdateDetails, value); }
        }

        public ObservableCollection<VesVisitWrapper> OngoingInspection
        {
            get => _OngoingInspection;
            set { this.SetProperty(ref _OngoingInspection, value); }
        }

        public int SyncDataProgressPercentage
        {
            get { return _SyncDataProgressPercentage; }
            set { this.SetProperty(ref _SyncDataProgressPercentage, value); }
        }


        /// <summary>
        /// If raising the change notification throws, the exception is logged through
        /// ExceptionService and the assignment is attempted once more inside the catch block.
        /// </summary>
        public bool IsPopupOpen
        {
            get
            {
                return _IsPopupOpen;
            }
            set
            {

                try
                {
                    if (Device.RuntimePlatform == Device.UWP)
                        Task.Delay(20);
                    if (this.SetProperty(ref _IsPopupOpen, value))
                    {
                    }
                }
                catch (Exception e)
                {
                    ExceptionService.Error(this.GetType().Name, e, true);
                    this.SetProperty(ref _IsPopupOpen, value);
                }
            }
        }

        #region Asset Sync

        private string _StrSyncDataProgressPercentage;
        private string _syncMessage;
        private string _LatestVersionNumber;
        private Inspection.Management.Models.Entities.Dbo.VesVisit _VesVisitDetails;
        private ObservableCollection<InspectionTemplateScale> _InspectionScaleList;
        private IiDeviceApi _iDeviceApi;
        private iDeviceEventCallBack _eventCallback;
        private Socket connectedSocket;
        private List<Lookup> _SectionHierarchyList;

        public string StrSyncDataProgressPercentage
        {
            get => _StrSyncDataProgressPercentage;
            set { SetProperty(ref _StrSyncDataProgressPercentage, value); }
        }

        public string SyncMessage
        {
            get => _syncMessage;
            set => SetProperty(ref _syncMessage, value);
        }

        public string LatestVersionNumber
        {
            get { return _LatestVersionNumber; }
            set { this.SetProperty(ref _LatestVersionNumber, value); }
        }

        #endregion Asset Sync

        public Inspection.Management.Models.Entities.Dbo.VesVisit VesVisitDetails
        {
            get { return _VesVisitDetails; }
            set { this.SetProperty(ref _VesVisitDetails, value); }
        }

        public ObservableCollection<InspectionTemplateScale> InspectionScaleList
        {
            get => _InspectionScaleList;
            set { this.SetProperty(ref _InspectionScaleList, value); }
        }

        /// <summary>
        /// Starts true, so photos and documents are included in a sync unless the user turns this
        /// off.
        /// </summary>
        private bool _IsSyncPhotoDocs = true;
        public bool IsSyncPhotoDocs
        {
            get => _IsSyncPhotoDocs;
            set { this.SetProperty(ref _IsSyncPhotoDocs, value); }
        }

        public List<Lookup> SectionHierarchyList
        {
            get => _SectionHierarchyList;
            set { this.SetProperty(ref _SectionHierarchyList, value); }
        }


        #region Command

        private DelegateCommand _UpdateCommand;
        /// <summary>
        /// The command is built once on first access. It hides the update popup, stores the
        /// download URL in AppConfiguration and opens it in the system's preferred browser.
        /// </summary>
        public DelegateCommand UpdateAPPCommand => _UpdateCommand ?? (_UpdateCommand = new DelegateCommand(async () =>
        {
            IsUpdateAppPopupContentVisible = false;
            IsPopupOpen = false;
            // Plain concatenation, so the endpoint must end with a slash: an endpoint "E/" gives
            // "E/apks/download.htm". If _serviceResources is null, the null-conditional yields
            // null and only the relative path "apks/download.htm" remains.
            AppConfiguration.UpadteAppURLPath = _serviceResources?.DataServiceEndpoint + "apks/download.htm";

            await Browser.OpenAsync(AppConfiguration.UpadteAppURLPath, BrowserLaunchMode.SystemPreferred);

        }));

        private DelegateCommand _CancleUpdateCommand;
        /// <summary>
        /// Closes the update prompt without opening anything; both flags are cleared, exactly as in
        /// UpdateAPPCommand.
        /// </summary>
        public DelegateCommand CancleUpdateCommand => _CancleUpdateCommand ?? (_CancleUpdateCommand = new DelegateCommand(() =>
        {
            IsUpdateAppPopupContentVisible = false;
            IsPopupOpen = false;

        }));

        private ObservableCollection<Inspection.Management.Model.Entities.Wrappers.InspectionTemplateSectionDetailsWrapper> _QuestionsList;
        public ObservableCollection<Inspection.Management.Model.Entities.Wrappers.InspectionTemplateSectionDetailsWrapper> QuestionsList
        {
            get => _QuestionsList;
            set => SetProperty(ref _QuestionsList, value);
        }
        #endregion

        #region Command


        #region ICommands

        /// <summary>
        /// Each command property uses ??, so the DelegateCommand is created on first read and the
        /// same instance is returned on every later read, which keeps view bindings stable.
        /// </summary>
        private DelegateCommand<object> _OngoingEditInspectionCommand;
        public DelegateCommand<object> OngoingEditInspectionCommand => _OngoingEditInspectionCommand ?? (_OngoingEditInspectionCommand = new DelegateCommand<object>(ExecuteOngoingEditInspectionCommand));

        private DelegateCommand<object> _UpcomingEditInspectionCommand;
        public DelegateCommand<object> UpcomingEditInspectionCommand => _UpcomingEditInspectionCommand ?? (_UpcomingEditInspectionCommand = new DelegateCommand<object>(ExecuteUpcomingEditInspectionCommand));

        private DelegateCommand<object> _ViewInspectionCommand;
        public DelegateCommand<object> ViewInspectionCommand => _ViewInspectionCommand ?? (_ViewInspectionCommand = new DelegateCommand<object>(ExecuteViewInspectionCommand));

        private DelegateCommand<object> _DownloadReportCommand;
        public DelegateCommand<object> DownloadReportCommand => _DownloadReportCommand ?? (_DownloadReportCommand = new DelegateCommand<object>(ExecuteDownloadReportCommand));

        private DelegateCommand<object> _DeleteInspectionCommand;
        /// <summary>
        /// Bound to ConfirmDeleteReport, so the delete goes through that handler instead of a
        /// direct delete call.
        /// </summary>
        public DelegateCommand<object> DeleteInspectionCommand => _DeleteInspectionCommand ??
            (_DeleteInspectionCommand = new DelegateCommand<object>(ConfirmDeleteReport));

        private DelegateCommand<object> _ExportInspectionCommand;
        public DelegateCommand<object> ExportInspectionCommand => _ExportInspectionCommand ??
            (_ExportInspectionCommand = new DelegateCommand<object>(ExecuteExportInspectionCommand));

        private DelegateCommand _SendDataCommand;
        public DelegateCommand SendDataCommand => _SendDataCommand ?? (_SendDataCommand = new DelegateCommand(ExecuteSendDataCommand));

        private DelegateCommand _CloseSocketConnectionCommand;
        /// <summary>
        /// The only command here with a can-execute predicate; the IsDataTransfering setter raises
        /// its CanExecuteChanged.
        /// </summary>
        public DelegateCommand CloseSocketConnectionCommand => _CloseSocketConnectionCommand ?? (_CloseSocketConnectionCommand = new DelegateCommand(ExecuteCloseSocketConnectionCommand, CanExecuteCloseSocketConnectionCommand));

        private DelegateCommand _CloseReceiveDataCommand;
        public DelegateCommand CloseReceiveDataCommand => _CloseReceiveDataCommand ?? (_CloseReceiveDataCommand = new DelegateCommand(ExecuteCloseReceiveDataCommand));

        private DelegateCommand _RefreshInspectionCommand;
        public DelegateCommand RefreshInspectionCommand => _RefreshInspectionCommand ??
            (_RefreshInspectionCommand = new DelegateCommand(ExecuteRefreshInspectionCommand));

        /// <summary>
        /// An async void handler cannot be awaited by the command, so a failure in Initialize is
        /// caught and logged here instead of escaping to the synchronization context.
        /// </summary>
        async void ExecuteRefreshInspectionCommand()
        {
            try
            {
                await Initialize();
            }
            catch (Exception ex)
            {
                ExceptionService.Error(this.GetType().Name, ex, true);
            }
        }

        /// <summary>
        /// Typed as VesVisitWrapper, so the bound command parameter must be that type.
        /// </summary>
        private DelegateCommand<VesVisitWrapper> _ImportNewInspectionCommand;
        public DelegateCommand<VesVisitWrapper> ImportNewInspectionCommand => _ImportNewInspectionCommand ??
            (_ImportNewInspectionCommand = new DelegateCommand<VesVisitWrapper>(ExecuteImportNewInspectionCommand));

        private DelegateCommand<VesVisitWrapper> _ImportiostouwpInspcCommand;
        public DelegateCommand<VesVisitWrapper> ImportiostouwpInspcCommand => _ImportiostouwpInspcCommand ??
            (_ImportiostouwpInspcCommand = new DelegateCommand<VesVisitWrapper>(ExecuteImportiostouwpInspcCommand));

        private DelegateCommand<object> _ExportToUSBInspectionCommand;
        public DelegateCommand<object> ExportToUSBInspectionCommand => _ExportToUSBInspectionCommand ??
            (_ExportToUSBInspectionCommand = new DelegateCommand<object>(ExecuteExportToUSBInspectionCommand));

        private DelegateCommand<VesVisitWrapper> _ImportInspectionCommand;
        public DelegateCommand<VesVisitWrapper> ImportInspectionCommand => _ImportInspectionCommand ??
            (_ImportInspectionCommand = new DelegateCommand<VesVisitWrapper>(ExecuteImportInspectionCommand));

        private DelegateCommand _ManageReportCommand;
        public DelegateCommand ManageReportCommand => _ManageReportCommand ??
            (_ManageReportCommand = new DelegateCommand(ExecuteManageReportCommand));

        private DelegateCommand<object> _NavigateMainSectionCommand;
        public DelegateCommand<object> NavigateMainSectionCommand => _NavigateMainSectionCommand ??
            (_NavigateMainSectionCommand = new DelegateCommand<object>(ExecuteNavigateMainSectionCommand));

        private DelegateCommand _NavigatePlanInspectionCommand;
        public DelegateCommand NavigatePlanInspectionCommand => _NavigatePlanInspectionCommand ??
            (_NavigatePlanInspectionCommand = new DelegateCommand(ExecuteNavigatePlanInspectionListPageCommand));

        private DelegateCommand<object> _NavigateSyncDataCommand;
        public DelegateCommand<object> NavigateSyncDataCommand => _NavigateSyncDataCommand ??
            (_NavigateSyncDataCommand = new DelegateCommand<object>(ExecuteSyncDataCommand));

        private DelegateCommand<object> _syncDocumentCommand;
        public DelegateCommand<object> SyncDocumentCommand => _syncDocumentCommand ?? (_syncDocumentCommand = new DelegateCommand<object>(ExecuteSyncDocumentCommand));

        /// <summary>
        /// Settable only from inside this class.
        /// </summary>
        public string FilePath { get; private set; }

        private DelegateCommand<object> _ShowAcionsCommand;
        public DelegateCommand<object> ShowAcionsCommand => _ShowAcionsCommand ??
            (_ShowAcionsCommand = new DelegateCommand<object>(ExecuteShowActionsCommand));

        private DelegateCommand _CloseAcionsCommand;
        public DelegateCommand CloseAcionsCommand => _CloseAcionsCommand ??
            (_CloseAcionsCommand = new DelegateCommand(CloseOverlayPopup));

        private DelegateCommand _CloseSyncDataPopupCommand;
        public DelegateCommand CloseSyncDataPopupCommand => _CloseSyncDataPopupCommand ??
            (_CloseSyncDataPopupCommand = new DelegateCommand(ExecuteCloseSyncDataPopupCommand));
        private DelegateCommand _SyncInspectionDataCommand;
        public DelegateCommand SyncInspectionDataCommand => _SyncInspectionDataCommand ??
            (_SyncInspectionDataCommand = new DelegateCommand(SyncConfirmedInspectionData));
        #endregion ICommands

        #endregion Command
        private nint UniqueUserId;

        #region Asset Sync

        /// <summary>
        /// The work is posted to the main thread and this method returns at once, so the returned
        /// task completes before Initialize has run.
        /// </summary>
        public override async Task AutoRefresh()
        {
            Device.BeginInvokeOnMainThread(async () =>
                        {
                            // On the first call IsInitialized is false, so nothing is reloaded and
                            // the flag is only set. Every later call runs Initialize first.
                            if (IsInitialized) await Initialize();
                            IsInitialized = true;
                        });
        }

        /// <summary>
        /// Picks the first role marked primary. Its description goes into AppConfiguration.UserRole
        /// and its JSON into the "UseRole" setting, updating the existing row or adding a new one.
        /// With no primary role, both values become null and the stored setting is overwritten with
        /// null. Because the method is async void, callers cannot await it, and exceptions from the
        /// setting service are not caught here.
        /// </summary>
        public async void SaveUserPrimaryRoleId()
        {
            String strJsonUserRole = null;

            AppConfiguration.UserRole = SecurityService.UserRoles?.FirstOrDefault(role => role.IsPrimary)?.RoleDescription;

            if (SecurityService.UserRoles != null && SecurityService.UserRoles.Any(role => role.IsPrimary))
                strJsonUserRole =
                    JsonConvert
                    .SerializeObject(SecurityService
                    .UserRoles
                    .FirstOrDefault(role => role.IsPrimary));

            // Looked up by name, so exactly this spelling decides whether the row is updated or
            // added.
            var useRoleSetting = await _SettingService.GetSetting("UseRole");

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

        /// <summary>
        /// Reload order matters: planned visits are moved to ongoing first, so they are counted and
        /// listed in the same pass. Then the completed-report count is read and the vessels with
        /// their visits are fetched. Any exception is logged and IsBusy is cleared, but the list
        /// may be left partly filled with its count not updated.
        /// </summary>
        public async Task InitializeAsync()
        {
            try
            {
                string customerIDFromToken = GetCustomerIdFromToken(SecurityService.Token);
                /*
                 * Move MSR and DSR from scheduled status to ongoing status .In Ideal case App should get 6 am of
                 * schedule time and can get status update accotmplished by server.
                 */

                await this._LocalInspectionService.UpdateStatusPlannedToOngoing();
                // Stored in VesVisitCount, the completed-report figure shown on the dashboard.
                int vesVisitCount = await _LocalInspectionService.GetCompletedReportCount();
                VesVisitCount = vesVisitCount;
                List<Vessel> vesVisits =
                                  await _LocalInspectionService.GetOngoingAndUpcomingVesVisitDetails();

                // The existing collection is cleared and refilled rather than replaced, so views
                // bound to this instance see the change through collection notifications.
                if (OngoingInspection == null) { OngoingInspection = new ObservableCollection<VesVisitWrapper>(); }
                OngoingInspection.Clear();
                if (vesVisits != null && vesVisits.Any())
                {
                    foreach (Vessel vessel in vesVisits)
                    {
                        // A visit is listed only if its status is Ongoing and its customer matches
                        // the token. A visit with no CustomerId is shown only when the token's
                        // customer id is "1"; otherwise the ids must be equal. For token "7", a
                        // visit with CustomerId "7" is shown and one with null is hidden. If the
                        // token yields null, nothing is listed.
                        if (vessel.VesVisits != null && customerIDFromToken != null && vessel.VesVisits.Any(x => x.ReportStatus == ReportStatus.Ongoing.GetEnumKeyValue() && (x.CustomerId == null && customerIDFromToken == "1" || x.CustomerId != null && x.CustomerId == customerIDFromToken)))
                        {
                            // Applies the same filter as the Any check above, materialized with
                            // ToList before the awaited calls inside the loop.
                            foreach (Inspection.Management.Models.Entities.Dbo.VesVisit item in vessel.VesVisits.Where(x => x.ReportStatus == ReportStatus.Ongoing.GetEnumKeyValue() && (x.CustomerId == null && customerIDFromToken == "1" || x.CustomerId != null && x.CustomerId == customerIDFromToken)).ToList())
                            {
                                // One awaited local query per visit, so refresh time grows with
                                // the number of ongoing visits.
                                item.CompletionLevel = await _LocalInspectionService.GetVeselInspectioncompletionlevel(item.VstID);
                                // _usbTransferedVstID is a one-shot marker: the matching visit is
                                // flagged and the marker is cleared, so later refreshes do not
                                // flag it again.
                                if (!string.IsNullOrWhiteSpace(_usbTransferedVstID) && _usbTransferedVstID == item.VstID)
                                {
                                    item.IsUsbdatatransferuwptoios = true;
                                    _usbTransferedVstID = null;
                                }
                                // The wrapper takes the vessel name from the outer loop, because
                                // the visit entity is wrapped without it.
                                OngoingInspection.Add(new VesVisitWrapper(item) { VesselName = vessel.Name });
                                item.IsDataSyncActivate = true;
                            }
                        }
                    }
                }
                // Reached only when the whole load succeeded. It publishes the count, clears the
                // busy indicator and resets the USB-sync flag for the next transfer.
                OngoingInspectionCount = OngoingInspection.Count;
                IsBusy = false;
                isSyncedUsingUsb = false;
            }
            catch (Exception ex)
            {

                // Log Exception
                ExceptionService.Error(this.GetType().Name, ex, true);
                // Also cleared on failure, so the busy indicator never stays on after an
                // exception.
                IsBusy = false;
            }

        }


        #endregion Asset Sync


        #region For Sync data
        /// <summary>
        /// Starts as an empty list, not null.
        /// </summary>
        private List<Lookup> _LocalSectionHierarchyList = new List<Lookup>();
        /// <summary>
        /// Receive attempts are limited to 5; the counter starts at 0.
        /// </summary>
        int receiveAttemptsMaxCount = 5;
        int receiveAttemptscount = 0;
        /// <summary>
        /// Port number 5500, held as a ushort, whose range of 0 to 65535 covers every TCP port.
        /// </summary>
        ushort portid = 5500;
        /// <summary>
        /// Starts true; skipdata starts false and receivedDataStr starts empty.
        /// </summary>
        bool stayConnected = true;
        bool skipdata = false;
        string receivedDataStr = "";
        /// <summary>
        /// Reset to false at the end of each successful InitializeAsync run.
        /// </summary>
        bool isSyncedUsingUsb = false;
        /// <summary>
        /// 1048576 bytes, that is 1024 × 1024, or 1 MiB.
        /// </summary>
        int dataBufferSize = 1048576;

        /// <summary>
        /// Static, so these paths are shared by every instance of this view model and survive when
        /// a new dashboard instance is created.
        /// </summary>
        static string transferDataFileProcessingPath;
        static string transferDataFilePath;
        static string transferDataCompleteFilePath;
        static string transferDataCompleteRenameFilePath;
        bool isFilefound = false;
        VesVisitWrapper vesVisitwrapper;
        Socket socket;

        /// <summary>
        /// Starts false; the two section lists start null.
        /// </summary>
        bool _isDataSentToUWP = false;
        List<VESInspectionSection> sortedList = null;
        List<VESInspectionSection> _localSaveList = null;

        /// <summary>
        /// Set to a visit id to flag that visit on the next InitializeAsync run, which consumes it
        /// and clears it back to null.
        /// </summary>
        private string _usbTransferedVstID = null;
        #endregion For Sync data

    }
}
