/*
 * Holds the state and commands behind the dashboard screen. Its bindable properties cover popups,
 * sync progress, socket transfer status and grouped ongoing inspections, and its lazily built
 * Prism commands route taps to handler methods. The constructor stores the injected services,
 * prepares local tables, and registers MessagingCenter handlers so other view models can trigger a
 * refresh, an update check or the busy indicator. AutoRefresh reruns Initialize on the UI thread
 * on every call after the first. SaveUserPrimaryRoleId copies the user's primary role into app
 * configuration and persists it as a setting.
 */
using iMobileDevice.iDevice;
using Inspection.Management.Common;
using Inspection.Management.Model;
using Inspection.Management.Model.Config;
using Inspection.Management.Model.Entities.API_Contacts;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Model.Entities.Shared;
using Inspection.Management.Model.Entities.Wrappers;
using Inspection.Management.Models;
using Inspection.Management.Models.Entities.Dbo;
using Inspection.Management.Models.Entities.Wrappers;
using Inspection.Management.Services;
using Inspection.Management.Services.DependencyService;
using Inspection.Management.ViewModels.Base;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Sockets;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Inspection.Management.Data.LocalDBOEntities;
using InspectionTemplateScale = Inspection.Management.Model.Entities.Dbo.InspectionTemplateScale;
using VESInspectionSection = Inspection.Management.Model.Entities.Dbo.VESInspectionSection;

namespace Inspection.Management.ViewModels
{
    public partial class DashBoardViewModel : BaseViewModel
    {
        #region variable declaration START......        

        /// <summary>
        /// Built in the constructor from the same services this view model receives, so both
        /// objects share one set of dependencies.
        /// </summary>
        private readonly DeviceInfoExtensionVieModel _deviceDetails;
        protected readonly IServiceResources _serviceResources;
        /// <summary>
        /// The inspection the action overlay belongs to; it is handed to the chosen action's
        /// callback when SelectedOngoingAction changes to a non-null item.
        /// </summary>
        private VesVisitWrapper _SelectedVesVisitWrapper;
        private IServerConnectionService _ServerConnectionService;
        private ILocalInspectionService _LocalInspectionService;
        private IPageDialogService _pageDialogService;
        private IDeviceInformation _DeviceInformation;
        private OverlayActionItem _SelectedOngoingAction;
        private bool _IsActionOverlayOpen;
        private ISettingService _SettingService;
        private ObservableCollection<OverlayActionItem> _OngoingActionList;
        /// <summary>
        /// Text shown in the socket popup until later status updates replace it.
        /// </summary>
        private string _SocketOpenStatus = "Opening Connection...";
        private double _SocketReceiveProgress = 0;
        private bool _IsDataTransferPopupOpen = false;
        private bool _IsDataReceivePopupOpen = false;
        private bool _IsDataSyncPopupOpen;
        private bool _IsUpdateAppPopupContentVisible = false;
        private bool _IsActivateContentVisible = false;
        private bool _IsSwipeActivateContentVisible = false;
        private int _OngoingInspectionCount;
        private bool _IsPopupOpen;
        private bool _IsDataTransfering = false;
        private IMediaService _mediaService;
        private int _vesVisitCount;
        private ObservableCollection<AppUpdateDetails> _AppUpdateDetails;
        private ObservableCollection<Grouping<string, VesVisitWrapper>> _OngoingInspection;
        private int _SyncDataProgressPercentage;
        private string _StrSyncDataProgressPercentage;
        private string _syncMessage;
        private string _LatestVersionNumber;
        private bool _IsSyncPhotoDocs = true;
        private VesVisit _VesVisitDetails;
        private ObservableCollection<InspectionTemplateScale> _InspectionScaleList;
        private IiDeviceApi _iDeviceApi;
        private iDeviceEventCallBack _eventCallback;
        private Socket connectedSocket;
        private List<Lookup> _SectionHierarchyList;
        private List<Lookup> _LocalSectionHierarchyList = new List<Lookup>();
        /// <summary>
        /// Limit and running count for receive attempts; the count starts at zero and the limit is
        /// 5.
        /// </summary>
        private int receiveAttemptsMaxCount = 5;
        private int receiveAttemptscount = 0;
        /// <summary>
        /// Port number held as a ushort, so any new value must fit in 0 to 65535.
        /// </summary>
        private ushort portid = 5500;
        private bool stayConnected = true;
        private bool skipdata = false;
        private string receivedDataStr = "";
        private bool isSyncedUsingUsb = false;
        /// <summary>
        /// 1048576 bytes is 1024 × 1024, one mebibyte.
        /// </summary>
        private int dataBufferSize = 1048576;
        private bool isFilefound = false;
        private bool _isDataSentToUWP = false;
        private List<VESInspectionSection> sortedList = null;
        private List<VESInspectionSection> _localSaveList = null;
        private string _usbTransferedVstID = null;


        #region Commands

        /// <summary>
        /// Command backing fields start null and are filled on first access by the public getters
        /// below, so each command is built once and then reused.
        /// </summary>
        private DelegateCommand _ToggleDrawerCommand, _UpdateCommand, _CancleUpdateCommand;

        private ObservableCollection<InspectionTemplateSectionDetailsWrapper> _QuestionsList;

        private DelegateCommand<object> _OngoingEditInspectionCommand, _UpcomingEditInspectionCommand, _ViewInspectionCommand, _DownloadReportCommand, _DeleteInspectionCommand, _ExportInspectionCommand;

        private DelegateCommand _SendDataCommand, _CloseSocketConnectionCommand, _CloseReceiveDataCommand, _RefreshInspectionCommand;

        private DelegateCommand<VesVisitWrapper> _ImportNewInspectionCommand, _ImportiostouwpInspcCommand;
        private DelegateCommand<object> _ExportToUSBInspectionCommand;

        private DelegateCommand<VesVisitWrapper> _ImportInspectionCommand;

        private DelegateCommand _ManageReportCommand;

        private DelegateCommand<object> _NavigateMainSectionCommand;

        private DelegateCommand _NavigatePlanInspectionCommand;

        private DelegateCommand<object> _NavigateSyncDataCommand;

        private DelegateCommand<object> _syncDocumentCommand;

        private DelegateCommand<object> _ShowAcionsCommand;

        private DelegateCommand _CloseAcionsCommand;

        private DelegateCommand _CloseSyncDataPopupCommand, _SyncInspectionDataCommand;

        /// <summary>
        /// Picking an action from the overlay both dismisses the overlay and runs that action
        /// against _SelectedVesVisitWrapper.
        /// </summary>
        public OverlayActionItem SelectedOngoingAction
        {
            get => _SelectedOngoingAction;
            set
            {
                // Prism's SetProperty returns false when the new value equals the stored one, so
                // re-selecting the same item runs nothing unless the property has changed in
                // between.
                if (SetProperty(ref _SelectedOngoingAction, value))
                {
                    // A null assignment, such as a cleared selection, only updates the field and
                    // runs no action.
                    if (SelectedOngoingAction != null)
                    {
                        // The overlay is closed before the callback runs, so the action begins
                        // with the overlay already told to close.
                        CloseOverlayPopup();
                        // The null-conditional call skips items whose ActionSelected delegate is
                        // null.
                        SelectedOngoingAction.ActionSelected?.Invoke(_SelectedVesVisitWrapper);
                    }
                }
            }
        }

        public bool IsActionOverlayOpen
        {
            get => _IsActionOverlayOpen;
            set => SetProperty(ref _IsActionOverlayOpen, value);
        }

        public ObservableCollection<OverlayActionItem> OngoingActionList
        {
            get => _OngoingActionList;
            set => SetProperty(ref _OngoingActionList, value);
        }

        public string SocketOpenStatus
        {
            get => _SocketOpenStatus;
            set => SetProperty(ref _SocketOpenStatus, value);
        }

        public double SocketReceiveProgress
        {
            get => _SocketReceiveProgress;
            set => SetProperty(ref _SocketReceiveProgress, value);
        }

        public bool IsDataTransferPopupOpen
        {
            get => _IsDataTransferPopupOpen;
            set => SetProperty(ref _IsDataTransferPopupOpen, value);
        }

        public bool IsDataReceivePopupOpen
        {
            get => _IsDataReceivePopupOpen;
            set => SetProperty(ref _IsDataReceivePopupOpen, value);
        }

        public bool IsUpdateAppPopupContentVisible
        {
            get => _IsUpdateAppPopupContentVisible;
            set => SetProperty(ref _IsUpdateAppPopupContentVisible, value);
        }

        public bool IsActivateContentVisible
        {
            get => _IsActivateContentVisible;
            set => SetProperty(ref _IsActivateContentVisible, value);
        }

        public bool IsSwipeActivateContentVisible
        {
            get => _IsSwipeActivateContentVisible;
            set => SetProperty(ref _IsSwipeActivateContentVisible, value);
        }

        /// <summary>
        /// Besides notifying the UI, a change here makes the close-socket command re-query its
        /// CanExecute predicate.
        /// </summary>
        public bool IsDataTransfering
        {
            get => _IsDataTransfering;
            set
            {
                if (SetProperty(ref _IsDataTransfering, value))
                {
                    // CloseSocketConnectionCommand is built with
                    // CanExecuteCloseSocketConnectionCommand, so its enabled state depends on this
                    // flag being re-evaluated whenever it flips.
                    CloseSocketConnectionCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public bool IsDataSyncPopupOpen
        {
            get => _IsDataSyncPopupOpen;
            set => SetProperty(ref _IsDataSyncPopupOpen, value);
        }

        public int OngoingInspectionCount
        {
            get => _OngoingInspectionCount;
            set => SetProperty(ref _OngoingInspectionCount, value);
        }

        public int VesVisitCount
        {
            get => _vesVisitCount;
            set => SetProperty(ref _vesVisitCount, value);
        }

        public ObservableCollection<AppUpdateDetails> AppUpdateDetails
        {
            get => _AppUpdateDetails;
            set => SetProperty(ref _AppUpdateDetails, value);
        }

        public ObservableCollection<Grouping<string, VesVisitWrapper>> OngoingInspection
        {
            get => _OngoingInspection;
            set => SetProperty(ref _OngoingInspection, value);
        }

        public int SyncDataProgressPercentage
        {
            get => _SyncDataProgressPercentage;
            set => SetProperty(ref _SyncDataProgressPercentage, value);
        }

        /// <summary>
        /// Setter for the shared popup flag used by the update popup and other overlays.
        /// </summary>
        public bool IsPopupOpen
        {
            get => _IsPopupOpen;
            set
            {
                try
                {
                    // On UWP the setter blocks the calling thread for 20 ms before storing the
                    // value; on other platforms it stores at once.
                    if (Device.RuntimePlatform == "UWP")
                        Task.Delay(20).Wait();
                    if (SetProperty(ref _IsPopupOpen, value))
                    {
                    }
                }
                catch (Exception e)
                {
                    // If the delay or the notification throws, the error is logged and not
                    // rethrown.
                    ExceptionService.Error(GetType().Name, e);
                    // The value is still stored after a failure, so the flag matches what the
                    // caller asked for.
                    SetProperty(ref _IsPopupOpen, value);
                }
            }
        }

        public string StrSyncDataProgressPercentage
        {
            get => _StrSyncDataProgressPercentage;
            set => SetProperty(ref _StrSyncDataProgressPercentage, value);
        }

        public string SyncMessage
        {
            get => _syncMessage;
            set => SetProperty(ref _syncMessage, value);
        }

        public string LatestVersionNumber
        {
            get => _LatestVersionNumber;
            set => SetProperty(ref _LatestVersionNumber, value);
        }

        public VesVisit VesVisitDetails
        {
            get => _VesVisitDetails;
            set => SetProperty(ref _VesVisitDetails, value);
        }

        public ObservableCollection<InspectionTemplateScale> InspectionScaleList
        {
            get => _InspectionScaleList;
            set => SetProperty(ref _InspectionScaleList, value);
        }

        public bool IsSyncPhotoDocs
        {
            get => _IsSyncPhotoDocs;
            set => SetProperty(ref _IsSyncPhotoDocs, value);
        }

        public List<Lookup> SectionHierarchyList
        {
            get => _SectionHierarchyList;
            set => SetProperty(ref _SectionHierarchyList, value);
        }

        /// <summary>
        /// Same lazy pattern as the other commands; the drawer call is skipped when DrawerViewModel
        /// is null.
        /// </summary>
        public DelegateCommand ToggleDrawerCommand => _ToggleDrawerCommand ?? (_ToggleDrawerCommand = new DelegateCommand(ExecuteToggleDrawerCommand));

        private void ExecuteToggleDrawerCommand()
        {
            DrawerViewModel?.ToggleDrawer();
        }

        /// <summary>
        /// Hides the update prompt, then opens the app download page in the browser the system
        /// prefers.
        /// </summary>
        public DelegateCommand UpdateAPPCommand => _UpdateCommand ?? (_UpdateCommand = new DelegateCommand(async () =>
        {
            IsUpdateAppPopupContentVisible = false;
            IsPopupOpen = false;
            // The URL is the data service endpoint plus a fixed relative path; if
            // _serviceResources is null, the null-conditional gives null and the concatenation
            // leaves only "apks/download.htm".
            AppConfiguration.UpadteAppURLPath = _serviceResources?.DataServiceEndpoint + "apks/download.htm";
            await Browser.OpenAsync(AppConfiguration.UpadteAppURLPath, BrowserLaunchMode.SystemPreferred);
        }));

        /// <summary>
        /// Dismisses the update prompt without opening anything, resetting the same two flags as
        /// UpdateAPPCommand.
        /// </summary>
        public DelegateCommand CancleUpdateCommand => _CancleUpdateCommand ?? (_CancleUpdateCommand = new DelegateCommand(() =>
        {
            IsUpdateAppPopupContentVisible = false;
            IsPopupOpen = false;
        }));

        public ObservableCollection<InspectionTemplateSectionDetailsWrapper> QuestionsList
        {
            get => _QuestionsList;
            set => SetProperty(ref _QuestionsList, value);
        }

        public DelegateCommand<object> OngoingEditInspectionCommand
            => _OngoingEditInspectionCommand ?? (_OngoingEditInspectionCommand = new DelegateCommand<object>(ExecuteOngoingEditInspectionCommand));

        public DelegateCommand<object> UpcomingEditInspectionCommand
            => _UpcomingEditInspectionCommand ?? (_UpcomingEditInspectionCommand = new DelegateCommand<object>(ExecuteUpcomingEditInspectionCommand));

        public DelegateCommand<object> ViewInspectionCommand
            => _ViewInspectionCommand ?? (_ViewInspectionCommand = new DelegateCommand<object>(ExecuteViewInspectionCommand));

        public DelegateCommand<object> DownloadReportCommand
            => _DownloadReportCommand ?? (_DownloadReportCommand = new DelegateCommand<object>(ExecuteDownloadReportCommand));

        /// <summary>
        /// The delete command is bound to ConfirmDeleteReport, which is not named Execute… like the
        /// other handlers.
        /// </summary>
        public DelegateCommand<object> DeleteInspectionCommand
            => _DeleteInspectionCommand ?? (_DeleteInspectionCommand = new DelegateCommand<object>(ConfirmDeleteReport));

        public DelegateCommand<object> ExportInspectionCommand
            => _ExportInspectionCommand ?? (_ExportInspectionCommand = new DelegateCommand<object>(ExecuteExportInspectionCommand));

        public DelegateCommand SendDataCommand
            => _SendDataCommand ?? (_SendDataCommand = new DelegateCommand(ExecuteSendDataCommand));

        /// <summary>
        /// The only command here with a CanExecute predicate; IsDataTransfering's setter raises its
        /// CanExecuteChanged.
        /// </summary>
        public DelegateCommand CloseSocketConnectionCommand
            => _CloseSocketConnectionCommand ?? (_CloseSocketConnectionCommand = new DelegateCommand(ExecuteCloseSocketConnectionCommand, CanExecuteCloseSocketConnectionCommand));

        public DelegateCommand CloseReceiveDataCommand
            => _CloseReceiveDataCommand ?? (_CloseReceiveDataCommand = new DelegateCommand(ExecuteCloseReceiveDataCommand));

        public DelegateCommand RefreshInspectionCommand
            => _RefreshInspectionCommand ?? (_RefreshInspectionCommand = new DelegateCommand(ExecuteRefreshInspectionCommand));
        private async void ExecuteRefreshInspectionCommand()
        {
            // The command is async void, so an exception that escaped here would be raised on the
            // synchronization context and could end the app; it is caught and logged instead.
            try
            {
                await Initialize();
            }
            catch (Exception e)
            {
                ExceptionService.Error(GetType().Name, e);
            }
        }

        public DelegateCommand<VesVisitWrapper> ImportNewInspectionCommand
            => _ImportNewInspectionCommand ?? (_ImportNewInspectionCommand = new DelegateCommand<VesVisitWrapper>(ExecuteImportNewInspectionCommand));


        public DelegateCommand<VesVisitWrapper> ImportiostouwpInspcCommand
            => _ImportiostouwpInspcCommand ?? (_ImportiostouwpInspcCommand = new DelegateCommand<VesVisitWrapper>(ExecuteImportiostouwpInspcCommand));

        public DelegateCommand<object> ExportToUSBInspectionCommand
            => _ExportToUSBInspectionCommand ?? (_ExportToUSBInspectionCommand = new DelegateCommand<object>(ExecuteExportToUSBInspectionCommand));

        public DelegateCommand<VesVisitWrapper> ImportInspectionCommand
            => _ImportInspectionCommand ?? (_ImportInspectionCommand = new DelegateCommand<VesVisitWrapper>(ExecuteImportInspectionCommand));

        public DelegateCommand ManageReportCommand
            => _ManageReportCommand ?? (_ManageReportCommand = new DelegateCommand(ExecuteManageReportCommand));

        public DelegateCommand<object> NavigateMainSectionCommand
            => _NavigateMainSectionCommand ?? (_NavigateMainSectionCommand = new DelegateCommand<object>(ExecuteNavigateMainSectionCommand));

        public DelegateCommand NavigatePlanInspectionCommand
            => _NavigatePlanInspectionCommand ?? (_NavigatePlanInspectionCommand = new DelegateCommand(ExecuteNavigatePlanInspectionListPageCommand));

        public DelegateCommand<object> NavigateSyncDataCommand
            => _NavigateSyncDataCommand ?? (_NavigateSyncDataCommand = new DelegateCommand<object>(ExecuteSyncDataCommand));

        public DelegateCommand<object> SyncDocumentCommand
            => _syncDocumentCommand ?? (_syncDocumentCommand = new DelegateCommand<object>(ExecuteSyncDocumentCommand));

        /// <summary>
        /// Readable by bindings but only settable from inside the view model.
        /// </summary>
        public string FilePath { get; private set; }
        public DelegateCommand<object> ShowAcionsCommand
            => _ShowAcionsCommand ?? (_ShowAcionsCommand = new DelegateCommand<object>(ExecuteShowActionsCommand));

        /// <summary>
        /// Uses the same CloseOverlayPopup method that SelectedOngoingAction calls, so closing by
        /// button and closing by choosing an action dismiss the overlay the same way.
        /// </summary>
        public DelegateCommand CloseAcionsCommand
            => _CloseAcionsCommand ?? (_CloseAcionsCommand = new DelegateCommand(CloseOverlayPopup));

        public DelegateCommand CloseSyncDataPopupCommand
            => _CloseSyncDataPopupCommand ?? (_CloseSyncDataPopupCommand = new DelegateCommand(ExecuteCloseSyncDataPopupCommand));

        /// <summary>
        /// Bound to SyncConfirmedInspectionData, the step run once the user confirms a sync.
        /// </summary>
        public DelegateCommand SyncInspectionDataCommand
            => _SyncInspectionDataCommand ?? (_SyncInspectionDataCommand = new DelegateCommand(SyncConfirmedInspectionData));

        #endregion

        /// <summary>
        /// These transfer file paths are static, so every DashBoardViewModel instance reads and
        /// writes the same values.
        /// </summary>
        private static string transferDataFileProcessingPath;
        private static string transferDataFilePath;
        private static string transferDataCompleteFilePath;
        private static string transferDataCompleteRenameFilePath;
        private VesVisitWrapper vesVisitwrapper;
        private Socket socket;
        nint UniqueUserId;

        #endregion variable declaration END......    

        #region Constructor part START.....
        /// <summary>
        /// Stores the injected services, builds the helper view model and registers message
        /// handlers; the base class receives the security, navigation, exception and connectivity
        /// services.
        /// </summary>
        public DashBoardViewModel(ILocalInspectionService localInspectionService, IPageDialogService pageDialogService, ISecurityService securityService, INavigationService navigationService, IExceptionService exceptionService, IConnectivityService connectivityService, IServerConnectionService serverConnectionService, IMediaService mediaService, IDeviceInformation deiviceInformation, IServiceResources serviceResources, ISettingService settingService)
           : base(securityService, navigationService, exceptionService, connectivityService)
        {
            _DeviceInformation = deiviceInformation;
            Title = "Dashboard";
            _LocalInspectionService = localInspectionService;
            // Called as soon as the local inspection service is stored and before any message
            // handler is registered, so a refresh triggered by a message finds the tables already
            // prepared.
            _LocalInspectionService.GeneratePrerequisiteTables();
            _serviceResources = serviceResources;
            _mediaService = mediaService;
            _ServerConnectionService = serverConnectionService;
            _pageDialogService = pageDialogService;
            _SettingService = settingService;
            // _deviceDetails is readonly with no initializer, so it is null at this point and the
            // helper is created each time the constructor runs.
            if (_deviceDetails == null)
            {
                _deviceDetails = new DeviceInfoExtensionVieModel(securityService, navigationService, exceptionService, serverConnectionService, connectivityService, settingService, localInspectionService);
            }
            // Enables the auto-refresh path, which calls AutoRefresh below.
            IsAutoRefreshingRequired = true;
            // Unsubscribing before subscribing leaves at most one refresh handler registered for
            // this instance on this token.
            MessagingCenter.Unsubscribe<DashBoardViewModel, bool>(this, MessagingTokens.RefreshDetailsToken);
            MessagingCenter.Subscribe<DashBoardViewModel, bool>(
                this,
                MessagingTokens.RefreshDetailsToken,
                (sender, arg) =>
                {
                    // The returned task is kept in a local and not awaited, so the message handler
                    // returns at once while initialization continues.
                    var t = InitializeAsync();
                }
            );
            MessagingCenter.Unsubscribe<MasterViewModel, bool>(this, MessagingTokens.CheckUpdateAppToken);
            // Update checks are requested by MasterViewModel; the handler awaits CheckForUpdate
            // inside InvokeWebCallAsync.
            MessagingCenter.Subscribe<MasterViewModel, bool>(
                this,
                MessagingTokens.CheckUpdateAppToken,
                async (sender, arg) =>
                {
                    // The work delegate returns true so it fits InvokeWebCallAsync's
                    // result-producing signature; the response callback is empty and the last
                    // argument is null.
                    await InvokeWebCallAsync(
                    async () =>
                    {
                        await CheckForUpdate();
                        return true;
                    },
                    (response) =>
                    {
                    }, null);
                }
            );
            MessagingCenter.Unsubscribe<MasterViewModel, bool>(this, MessagingTokens.DownloadingErrorLog);
            // Lets MasterViewModel drive this view model's busy indicator while an error log
            // downloads: true shows it, false hides it.
            MessagingCenter.Subscribe<MasterViewModel, bool>(
                this,
                MessagingTokens.DownloadingErrorLog,
                (sender, arg) =>
                {
                    IsBusy = arg;
                }
            );
            // The same token and handler are registered again; because Unsubscribe runs first,
            // this replaces the earlier registration instead of adding a second handler.
            MessagingCenter.Unsubscribe<MasterViewModel, bool>(this, MessagingTokens.DownloadingErrorLog);
            MessagingCenter.Subscribe<MasterViewModel, bool>(
                  this,
                  MessagingTokens.DownloadingErrorLog,
                  (sender, arg) =>
                  {
                      IsBusy = arg;
                  }
              );
            // Set at the end of construction, so the swipe activation content starts out visible.
            IsSwipeActivateContentVisible = true;
        }

        /// <summary>
        /// The method is async but awaits nothing itself; it posts the work to the main thread and
        /// returns without waiting for Initialize to finish.
        /// </summary>
        public override async Task AutoRefresh()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                // The first call only marks the view model as initialized. From the second call
                // on, Initialize runs. For example, the first AutoRefresh sets IsInitialized to
                // true without reloading, and the next one reloads the dashboard.
                if (IsInitialized)
                {
                    await Initialize();
                }
                // Set after the check, so the first pass skips Initialize even though the flag
                // ends up true.
                IsInitialized = true;
            });
        }

        //Method to store the user's primary role
        public async void SaveUserPrimaryRoleId()
        {
            // Stays null when there is no primary role, and null is then what gets saved as the
            // setting value.
            string strJsonUserRole = null;
            // The null-conditionals give a null UserRole when UserRoles is null or no role has
            // IsPrimary true; if several roles are primary, the first in list order is used.
            AppConfiguration.UserRole = SecurityService.UserRoles?.FirstOrDefault(role => role.IsPrimary == true)?.RoleDescription;

            // Uses the same IsPrimary predicate as the line above, so the serialized JSON
            // describes the same role whose description went into UserRole.
            if (SecurityService.UserRoles != null && SecurityService.UserRoles.Any(role => role.IsPrimary == true))
                strJsonUserRole = JsonConvert.SerializeObject(SecurityService.UserRoles.FirstOrDefault(role => role.IsPrimary == true));

            // Reads the existing "UseRole" setting first so the value is updated in place when
            // present and added only when absent, which keeps one record under that name.
            var useRoleSetting = await _SettingService.GetSetting("UseRole");
            if (useRoleSetting != null)
            {
                useRoleSetting.SettingValue = strJsonUserRole;
                await _SettingService.UpdateSetting(useRoleSetting);
            }
            else
            {
                // When no setting exists yet, a new AppSetting is created with the same name and
                // JSON value and then added.
                useRoleSetting = new AppSetting();
                useRoleSetting.Settingname = "UseRole";
                useRoleSetting.SettingValue = strJsonUserRole;
                await _SettingService.AddSetting(useRoleSetting);
            }
        }
        #endregion  Constructor part END....................                               
    }
}
