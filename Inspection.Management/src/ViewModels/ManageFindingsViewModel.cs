using Acr.UserDialogs;
using Inspection.Management.Common;
using Inspection.Management.Data.LocalDBOEntities;
using Inspection.Management.Model.Config;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Model.Entities.Shared;
using Inspection.Management.Model.Entities.Wrappers;
using Inspection.Management.Model.Enums;
using Inspection.Management.Models;
using Inspection.Management.Models.Entities.Dbo;
using Inspection.Management.Models.Entities.Shared.DataAttributes;
using Inspection.Management.Models.Entities.Wrappers;
using Inspection.Management.Models.Helper;
using Inspection.Management.Services;
using Inspection.Management.Services.DependencyService;
using Inspection.Management.ViewModels.Base;
using Inspection.Management.ViewModels.DialogViewModel;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telerik.XamarinForms.DataControls.ListView;
using Telerik.XamarinForms.DataControls.ListView.Commands;
using Telerik.XamarinForms.DataControls.TreeView.Commands;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Inspection.Management.ViewModels
{
    /// <summary>
    /// Manage Findings view model
    /// </summary>
    public class ManageFindingsViewModel : BaseViewModel
    {
        #region   "      Services        "

        /// <summary>
        /// Injected services kept for the lifetime of the view model; _LocalInspectionService is
        /// the local store that the loading, saving and image methods below read and write.
        /// </summary>
        ILocalInspectionService _LocalInspectionService;
        IPageDialogService _pageDialogService;
        INavigationService _navigationService;
        IExceptionService _exceptionService;
        IConnectivityService _connectivityService;
        ISecurityService _securityService;
        /// <summary>
        /// Setting store that holds the image resize choice under the key
        /// "DocumentResizeimageCode"; GetDefaultResizeOption reads it and
        /// ExecuteReSizeSelectionChangedCommand writes it.
        /// </summary>
        Data.LocalDBOEntities.ISettingService _settingService;
        IDialogService _DialogService;
        IEventAggregator _eventAggregrator;

        #endregion

        #region "   Fields   "

        /// <summary>
        /// Node currently selected in the section tree. Findings, images, the system area id and
        /// the ids stamped onto a new finding all come from it, so Initialize or a section tap must
        /// set it before those loaders or a save run.
        /// </summary>
        SectionHierarchy _SectionEquipmentNode;
        bool _IsPopupOpen;
        /// <summary>
        /// Pending media result kept while the resize choice is outstanding;
        /// ExecuteReSizeSelectionChangedCommand processes up to 30 of its images with the chosen
        /// option and then sets it back to null so they are not added twice.
        /// </summary>
        private MediaResult imageobj;

        IMediaService _mediaService;
        /// <summary>
        /// Streams picked or dropped by the user. They are kept in a field because
        /// ExecuteReSizeSelectionChangedCommand on UWP processes whatever is still here; the
        /// pipelines set it to null before calling that method so the same images are not added a
        /// second time.
        /// </summary>
        List<ImageDetails> strstrems;

        bool _IsFindingsSaveEnable;
        string _SelectedItemName;
        string _AttachmentsCount;
        /// <summary>
        /// Add tile the user tapped or dropped onto. AddPhotographToItemSourceAsync copies its face
        /// text, sequence, section detail id, detail type and required flag into each new photo, so
        /// it must point at the right tile before images are processed.
        /// </summary>
        PhotographDetailsWrapper _SelectedItem;
        /// <summary>
        /// Attachment under construction. AddPhotographToItemSourceAsync takes it from this field
        /// instead of a parameter, so each caller assigns it immediately before the call.
        /// </summary>
        DocAttachment _DocAttachment;
        bool _IsSynced;
        VESInspectionSection _VESInspectionSection;
        /// <summary>
        /// Visit id taken from the VstId navigation parameter in Initialize; it is the visit key
        /// for section, child and attachment queries.
        /// </summary>
        string vstId;
        string visID;
        /// <summary>
        /// Snapshot of the six editable fields of a finding, taken when its edit or download action
        /// starts; ResetPopup copies them back when the popup is dismissed without saving.
        /// </summary>
        RiskManDefic previousFindingDetails = new RiskManDefic();
        VESInspectionSectionDetails previousFindingphotosDetails = new VESInspectionSectionDetails();

        #endregion

        #region "       Constructor     "

        /// <summary>
        /// Manage Findings view model constructor
        /// </summary>
        /// <param name="localInspectionService"></param>
        /// <param name="pageDialogService"></param>
        /// <param name="serverConnectionService"></param>
        /// <param name="securityService"></param>
        /// <param name="navigationService"></param>
        /// <param name="exceptionService"></param>
        /// <param name="connectivityService"></param>
        public ManageFindingsViewModel(ILocalInspectionService localInspectionService, IPageDialogService pageDialogService, IServerConnectionService serverConnectionService,
            ISecurityService securityService, IMediaService mediaService, INavigationService navigationService, IExceptionService exceptionService, Data.LocalDBOEntities.ISettingService settingService, IDialogService dialogService, IEventAggregator eventAggregrator,
             IConnectivityService connectivityService) : base(securityService, navigationService, exceptionService, connectivityService)
        {
            Title = "Inspection Report";
            this._LocalInspectionService = localInspectionService;
            this._pageDialogService = pageDialogService;
            this._navigationService = navigationService;
            _exceptionService = exceptionService;
            _DialogService = dialogService;
            _connectivityService = connectivityService;
            _mediaService = mediaService;
            _settingService = settingService;
            _eventAggregrator = eventAggregrator;
            // Unsubscribing first leaves one DeleteImageToken handler for this instance. The image
            // viewer dialog sends the wrapper it deleted, and the handler removes it from both
            // image collections without asking again.
            MessagingCenter.Unsubscribe<ViewImageDialogViewModel, PhotographDetailsWrapper>(this, MessagingTokens.DeleteImageToken);
            MessagingCenter.Subscribe<ViewImageDialogViewModel, PhotographDetailsWrapper>(this, MessagingTokens.DeleteImageToken, (sender, arg) =>
            {
                ExecuteDeletePhotoFromViewCommand(arg);
            });

            // Child view models for the summary and comments popups are built here with the same
            // services this view model received.
            this.ExecuteSummaryViewModel = new ExecuteSummaryViewModel(localInspectionService, pageDialogService, serverConnectionService, securityService, navigationService, exceptionService, connectivityService);
            this.CommentsPopupViewModel = new CommentsPopupViewModel(localInspectionService, pageDialogService, serverConnectionService, securityService, navigationService, exceptionService, connectivityService);
            IsAutoRefreshingRequired = true;
        }
        #endregion

        #region    "    Public   Properties "

        private DelegateCommand _SelectDateCommand;

        /// <summary>
        /// Select Date Command
        /// </summary>
        public DelegateCommand SelectDateCommand => _SelectDateCommand ?? (_SelectDateCommand = new DelegateCommand(ExecuteSelectDateCommand));
        /// <summary>
        /// Token source recreated on each due-date prompt; its token is passed to DatePromptAsync.
        /// </summary>
        private CancellationTokenSource tokenSource;
        /// <summary>
        /// Enables the popup's save button; FindingDetail_PropertyChanged recomputes it from
        /// CheckValidforSave whenever the bound finding reports a change.
        /// </summary>
        public bool IsFindingsSaveEnable
        {
            get { return _IsFindingsSaveEnable; }
            set
            {
                SetProperty(ref _IsFindingsSaveEnable, value);
            }
        }
        /// <summary>
        /// Lower bound for the due-date picker; ExecuteSelectDateCommand uses its date part as
        /// MinimumDate.
        /// </summary>
        DateTime _StartDate;

        private DelegateCommand<object> _DeleteFindingsCommand;

        /// <summary>
        /// Delete findings command
        /// </summary>
        public DelegateCommand<object> DeleteFindingsCommand =>
            _DeleteFindingsCommand ?? (_DeleteFindingsCommand = new DelegateCommand<object>(ExecuteDeleteFindingsCommand));

        public string SelectedItemName
        {
            get { return _SelectedItemName; }
            set
            {
                SetProperty(ref _SelectedItemName, value);
            }
        }
        /// <summary>
        /// Attachment count text in the form "(n)". Most writers compute n as the finding
        /// collection's count minus one to leave out the add tile, so three photos plus the tile
        /// show "(3)".
        /// </summary>
        public string AttachmentsCount

        {
            get { return _AttachmentsCount; }
            set
            {
                SetProperty(ref _AttachmentsCount, value);
            }
        }

        /// <summary>
        /// Finding Detail
        /// </summary>
        private RiskManDefic _FindingDetail = new RiskManDefic();
        /// <summary>
        /// Finding bound to the popup. Add and edit replace the whole object, so they also detach
        /// and reattach FindingDetail_PropertyChanged on the new instance; the setter itself does
        /// not move that subscription.
        /// </summary>
        public RiskManDefic FindingDetail
        {
            get { return _FindingDetail; }
            set
            {
                SetProperty(ref _FindingDetail, value);
            }
        }
        private ObservableCollection<PhotographDetailsWrapper> _ItemSource = new ObservableCollection<PhotographDetailsWrapper>();

        /// <summary>
        /// ItemSource
        /// </summary>
        public ObservableCollection<PhotographDetailsWrapper> ItemSource
        {
            get { return _ItemSource; }
            set
            {
                SetProperty(ref _ItemSource, value);
            }
        }

        private List<LookUpAttribute> _TypeList = new List<LookUpAttribute>();

        /// <summary>
        /// Type List
        /// </summary>
        public List<LookUpAttribute> TypeList
        {
            get { return _TypeList; }
            set
            {
                SetProperty(ref _TypeList, value);
            }
        }

        private List<LookUpAttribute> _AssignToList = new List<LookUpAttribute>();

        /// <summary>
        /// Assign to list
        /// </summary>
        public List<LookUpAttribute> AssignToList
        {
            get { return _AssignToList; }
            set
            {
                SetProperty(ref _AssignToList, value);
            }
        }

        private List<LookUpAttribute> _SystemAreaList = new List<LookUpAttribute>();
        /// <summary>
        /// System Area List
        /// </summary>
        public List<LookUpAttribute> SystemAreaList
        {
            get { return _SystemAreaList; }
            set
            {
                SetProperty(ref _SystemAreaList, value);
            }
        }

        /// <summary>
        /// Label for the resize button; GetDefaultResizeOption and
        /// ExecuteReSizeSelectionChangedCommand rewrite it to show the stored option, for example
        /// "Image Resizing ( Small )".
        /// </summary>
        private string _DefaultResizeOption = "Image Resizing";

        public string DefaultResizeOption
        {
            get { return _DefaultResizeOption; }
            set
            {
                SetProperty(ref _DefaultResizeOption, value);
            }
        }
        LookUpAttribute _SystemArea;

        /// <summary>
        /// System Area
        /// </summary>
        public LookUpAttribute SystemArea
        {
            get { return _SystemArea; }
            set
            {
                // A null value is ignored, so a picker clearing its selection does not drop the
                // current choice; code that must clear it writes _SystemArea and raises the change
                // itself. A selected attribute's id is copied into FindingDetail.NtyId, one of the
                // fields CheckValidforSave requires.
                if (value != null)
                {
                    SetProperty(ref _SystemArea, value);
                }
                if (SystemArea != null && !string.IsNullOrEmpty(SystemArea.AttributeId))
                {
                    FindingDetail.NtyId = SystemArea.AttributeId;
                }
            }
        }
        LookUpAttribute _AssignTo;

        /// <summary>
        /// Assign To
        /// </summary>
        public LookUpAttribute AssignTo
        {
            get { return _AssignTo; }
            set
            {
                // Same pattern as SystemArea: null is ignored, and the chosen id goes into
                // FindingDetail.RmcId, which CheckValidforSave requires before a save is allowed.
                if (value != null)
                {
                    SetProperty(ref _AssignTo, value);
                }
                if (AssignTo != null && !string.IsNullOrEmpty(AssignTo.AttributeId))
                {
                    FindingDetail.RmcId = AssignTo.AttributeId;
                }
            }
        }

        private DelegateCommand<PhotographDetailsWrapper> _DeleteCommand;

        /// <summary>
        /// Delete Command
        /// </summary>
        public DelegateCommand<PhotographDetailsWrapper> DeleteCommand => _DeleteCommand ?? (_DeleteCommand = new DelegateCommand<PhotographDetailsWrapper>(ExecuteDeletePhotoCommand));

        /// <summary>
        /// Visit wrapper received in Initialize and passed on unchanged when switching to the grid
        /// or overview pages.
        /// </summary>
        private VesVisitWrapper reportDetails;

        /// <summary>
        /// Image Details
        /// </summary>
        private DocAttachment _ImageDetails;
        public DocAttachment ImageDetails
        {
            get { return _ImageDetails; }
            set
            {
                SetProperty(ref _ImageDetails, value);
            }
        }

        /// <summary>
        /// Photographs tab items. When the visit is not synced, there is one add tile per image
        /// type of the section template, followed by the stored images of the section.
        /// </summary>
        private ObservableCollection<PhotographDetailsWrapper> _ItemSourcePhotographDetails = new ObservableCollection<PhotographDetailsWrapper>();

        public ObservableCollection<PhotographDetailsWrapper> ItemSourcePhotographDetails
        {
            get { return _ItemSourcePhotographDetails; }
            set
            {
                SetProperty(ref _ItemSourcePhotographDetails, value);
            }
        }

        /// <summary>
        /// Finding attachment items, normally headed by a single add tile, which is why attachment
        /// counts are taken as Count - 1.
        /// </summary>
        private ObservableCollection<PhotographDetailsWrapper> _ItemSourceFindingDetails = new ObservableCollection<PhotographDetailsWrapper>();

        public ObservableCollection<PhotographDetailsWrapper> ItemSourceFindingDetails
        {
            get { return _ItemSourceFindingDetails; }
            set
            {
                SetProperty(ref _ItemSourceFindingDetails, value);
            }
        }
        private LookUpAttribute _Type;

        /// <summary>
        /// Type
        /// </summary>
        public LookUpAttribute Type
        {
            get { return _Type; }
            set
            {
                if (value != null)
                {
                    SetProperty(ref _Type, value);
                }

                // Same pattern as SystemArea: null is ignored, and the chosen id goes into
                // FindingDetail.DtpId, the type field checked by CheckValidforSave.
                if (Type != null && !string.IsNullOrEmpty(Type.AttributeId))
                {
                    FindingDetail.DtpId = Type.AttributeId;
                }
            }
        }

        /// <summary>
        /// Is Synced
        /// </summary>
        public bool IsSynced
        {
            get { return _IsSynced; }
            set
            {
                SetProperty(ref _IsSynced, value);
            }
        }

        public VESInspectionSection VESInspectionSection
        {
            get { return _VESInspectionSection; }
            set
            {
                SetProperty(ref _VESInspectionSection, value);
            }
        }
        FindingsTabItemViewModel _FindingsTabItemViewModel;
        public FindingsTabItemViewModel FindingsTabItemViewModel
        {
            get { return _FindingsTabItemViewModel; }
            set { SetProperty(ref _FindingsTabItemViewModel, value); }
        }
        PhotographsTabItemViewModel _PhotographsTabItemViewModel;
        public PhotographsTabItemViewModel PhotographsTabItemViewModel
        {
            get { return _PhotographsTabItemViewModel; }
            set { SetProperty(ref _PhotographsTabItemViewModel, value); }
        }
        ObservableCollection<SectionHierarchy> _SectionHierarchies = new ObservableCollection<SectionHierarchy>();
        public ObservableCollection<SectionHierarchy> SectionHierarchies
        {
            get { return _SectionHierarchies; }
            set
            {
                SetProperty(ref _SectionHierarchies, value);
            }
        }
        VesVisit _VesVisitDetails;
        public VesVisit VesVisitDetails
        {
            get { return _VesVisitDetails; }
            set { SetProperty(ref _VesVisitDetails, value); }
        }

        string _PgrId;
        public string PgrId
        {
            get => _PgrId;
            set => SetProperty(ref _PgrId, value);
        }

        bool _IsnavigatefromManagingPopup;
        public bool IsnavigatefromManagingPopup
        {
            get => _IsnavigatefromManagingPopup;
            set => SetProperty(ref _IsnavigatefromManagingPopup, value);
        }

        bool _IsManageFindingsPopup;
        public bool IsManageFindingsPopup
        {
            get => _IsManageFindingsPopup;
            set => SetProperty(ref _IsManageFindingsPopup, value);
        }

        /// <summary>
        /// Starts on the findings tab. The message goes out only when SetProperty reports a real
        /// change. AddPhotographToItemSourceAsync reads this flag to decide whether a new image
        /// belongs to the finding or to the section photographs.
        /// </summary>
        bool _IsFindingsTabselected = true;
        public bool IsFindingsTabselected
        {
            get => _IsFindingsTabselected;
            set
            {
                if (SetProperty(ref _IsFindingsTabselected, value))
                    MessagingCenter.Send(this, MessagingTokens.ManageFindingsToggleTabToken, value);
            }
        }

        bool _IsAttachmentsTabselected;
        public bool IsAttachmentsTabselected
        {
            get => _IsAttachmentsTabselected;
            set
            {
                try
                {
                    SetProperty(ref _IsAttachmentsTabselected, value);

                }
                catch (Exception)
                {
                }
            }
        }

        bool _CanEditInspection;
        public bool CanEditInspection

        {
            get => _CanEditInspection;
            set => SetProperty(ref _CanEditInspection, value);
        }

        /// <summary>
        /// Cleared while picked or dropped images are processed, so that
        /// ExecuteSectionTappedCommand ignores taps; otherwise a tap could change
        /// _SectionEquipmentNode and VESInspectionSection while images are being saved against
        /// them.
        /// </summary>
        bool _CantappedSection = true;
        public bool CantappedSection
        {
            get => _CantappedSection;
            set => SetProperty(ref _CantappedSection, value);
        }
        ObservableCollection<RiskManDeficWrapper> _InspectionFindingList;
        public ObservableCollection<RiskManDeficWrapper> InspectionFindingList
        {
            get => _InspectionFindingList;
            set => SetProperty(ref _InspectionFindingList, value);
        }

        /// <summary>
        /// Finding attachments, already linked to a finding, that the user deleted. They are
        /// flagged IsDeleted but not written until ExecuteSaveCommand saves an existing finding,
        /// after which the list is cleared.
        /// </summary>
        List<PhotographDetailsWrapper> _RemovedItems = new List<PhotographDetailsWrapper>();
        public List<PhotographDetailsWrapper> RemovedItems {
            get => _RemovedItems;
            set => SetProperty(ref _RemovedItems, value); }

        ExecuteSummaryViewModel _ExecuteSummaryViewModel;
        public ExecuteSummaryViewModel ExecuteSummaryViewModel
        {
            get => _ExecuteSummaryViewModel;
            set => SetProperty(ref _ExecuteSummaryViewModel, value);
        }



        CommentsPopupViewModel _CommentsPopupViewModel;
        public CommentsPopupViewModel CommentsPopupViewModel
        {
            get => _CommentsPopupViewModel;
            set => SetProperty(ref _CommentsPopupViewModel, value);
        }

        private ObservableCollection<GroupDescriptorBase> _GroupDescriptorBases;
        /// <summary>
        /// Grouping descriptors for the photographs list. When the view assigns a collection, the
        /// setter clears it and installs the grouping key through
        /// OnGroupDescriptorBasesInitialized.
        /// </summary>
        public ObservableCollection<GroupDescriptorBase> GroupDescriptors
        {
            get => _GroupDescriptorBases;
            set
            {
                SetProperty(ref _GroupDescriptorBases, value);
                if (_GroupDescriptorBases != null)
                {
                    OnGroupDescriptorBasesInitialized();
                }
            }
        }




        bool isclosing = false;

        private DelegateCommand<object> _NavigateDataEntryCommand;
        private DelegateCommand<object> _ItemTapCommand;
        private DelegateCommand _AddResizingCommand;
        private DelegateCommand<string> _ToggleTabsCommand;
        private DelegateCommand _SwitchGridViewCommand;
        private DelegateCommand _SwitchGotooverviewCommand;
        private DelegateCommand<object> _LoadOnDemandCommand;
        private DelegateCommand<object> _SectionTappedCommand;
        private DelegateCommand _AddFindingsCommand;
        private DelegateCommand _ManageFindingsPopupCloseCommand;
        private DelegateCommand _SaveFindingsPopupCommand;
        private DelegateCommand<object> _EditFindingsCommand;
        private DelegateCommand<object> _EditFindingsPhotosCommand;
        private DelegateCommand<object> _DownloadFindingImgCommand;
        private DelegateCommand _AddfindingscrossCommand;
        private DelegateCommand<object> _DragandDropCommand;

        /// <summary>
        /// Navigate DataEntry Command
        /// </summary>
        public DelegateCommand<object> NavigateDataEntryCommand => _NavigateDataEntryCommand ?? (_NavigateDataEntryCommand = new DelegateCommand<object>(ExecuteNavigateDataEntryCommand));

        /// <summary>
        /// Item tapped command
        /// </summary>
        public DelegateCommand<object> ItemTapCommand => _ItemTapCommand ?? (_ItemTapCommand = new DelegateCommand<object>(ExecuteItemTapCommand));

        /// <summary>
        /// Add resizing command
        /// </summary>
        public DelegateCommand AddResizingCommand => _AddResizingCommand ?? (_AddResizingCommand = new DelegateCommand(ExecuteAddResizingCommand));

        /// <summary>
        /// Toggle findings tab command
        /// </summary>
        public DelegateCommand<string> ToggleTabsCommand => _ToggleTabsCommand ?? (_ToggleTabsCommand = new DelegateCommand<string>(ExecuteToggleTabCommand));

        /// <summary>
        /// Switch grid view tab command
        /// </summary>
        public DelegateCommand SwitchGridViewCommand => _SwitchGridViewCommand ?? (_SwitchGridViewCommand = new DelegateCommand(ExecuteSwitchGridViewCommand));


        /// <summary>
        /// Switch to overview command
        /// </summary>
        public DelegateCommand SwitchGotooverviewCommand => _SwitchGotooverviewCommand ?? (_SwitchGotooverviewCommand = new DelegateCommand(ExecuteSwitchGotooverviewCommand));


        /// <summary>
        /// Load on demand command
        /// </summary>
        public DelegateCommand<object> LoadOnDemandCommand =>
            _LoadOnDemandCommand ?? (_LoadOnDemandCommand = new DelegateCommand<object>(ExecuteLoadOnDemandCommand, IsLoadOnDemandEnabled));

        /// <summary>
        /// Section tapped command
        /// </summary>
        public DelegateCommand<object> SectionTappedCommand =>
            _SectionTappedCommand ?? (_SectionTappedCommand = new DelegateCommand<object>(ExecuteSectionTappedCommand));

        /// <summary>
        /// Add findings command
        /// </summary>
        public DelegateCommand AddFindingsCommand =>
            _AddFindingsCommand ?? (_AddFindingsCommand = new DelegateCommand(ExecuteAddFindingsCommand));

        /// <summary>
        /// Manage Findings popup close command
        /// </summary>
        public DelegateCommand ManageFindingsPopupCloseCommand =>
            _ManageFindingsPopupCloseCommand ?? (_ManageFindingsPopupCloseCommand = new DelegateCommand(ExecuteManageFindingsPopupCloseCommand));
        /// <summary>
        /// Save findings popup command
        /// </summary>
        public DelegateCommand SaveFindingsPopupCommand =>
            _SaveFindingsPopupCommand ?? (_SaveFindingsPopupCommand = new DelegateCommand(ExecuteSaveCommand));
        public DelegateCommand<object> EditFindingsCommand =>
            _EditFindingsCommand ?? (_EditFindingsCommand = new DelegateCommand<object>(ExecuteEditFindingsCommand));
        public DelegateCommand<object> EditFindingsPhotosCommand =>
            _EditFindingsPhotosCommand ?? (_EditFindingsPhotosCommand = new DelegateCommand<object>(ExecuteEditFindingsPhotosCommand));

        public DelegateCommand<object> DownloadFindingImgCommand =>
            _DownloadFindingImgCommand ?? (_DownloadFindingImgCommand = new DelegateCommand<object>(ExecuteDownloadFindingImgCommand));
        public DelegateCommand AddfindingscrossCommand => _AddfindingscrossCommand ?? (_AddfindingscrossCommand = new DelegateCommand(ExecuteAddfindingscrossCommand));

        public bool IsInspectionDone { get; private set; }

        /// <summary>
        /// Drag and Drop command
        /// </summary>
        /// 
        public DelegateCommand<object> DragandDropCommand => _DragandDropCommand ?? (_DragandDropCommand = new DelegateCommand<object>(ExecuteDragandDropCommand));

        /// <summary>
        /// Adds the current node's section, ptr and system area ids to the navigation parameters;
        /// with no node selected, all three values are null.
        /// </summary>
        private void setNavigationParameter(NavigationParameters parameter)
        {
            parameter.Add(NavigationParams.SectionId, _SectionEquipmentNode?.Entity.SecId);
            parameter.Add(NavigationParams.PtrId, _SectionEquipmentNode?.Entity.PtrId);
            parameter.Add(NavigationParams.PgrId, _SectionEquipmentNode?.Entity.SystemAreaId);
        }
        #endregion

        #region "   Event handlers  "

        /// <summary>
        /// Select date command execution event
        /// </summary>
        private async void ExecuteSelectDateCommand()
        {
            // Builds the due-date prompt: the earliest date is _StartDate, and the preselected
            // date is the finding's due date or, without one, today.
            DatePromptConfig config = new DatePromptConfig();
            tokenSource = new CancellationTokenSource();
            CancellationToken token = tokenSource.Token;
            config.MinimumDate = _StartDate.Date;
            if (FindingDetail.DueDate.HasValue)
            {
                config.SelectedDate = FindingDetail.DueDate.Value.Date;
            }
            else
            {
                config.SelectedDate = DateTime.Now.Date;
            }
            // Only UWP marks the prompt cancellable. The cancel button is labelled Clear because a
            // result that is not Ok removes the due date.
            if (Device.RuntimePlatform == Device.UWP)
            {
                config.IsCancellable = true;
            }
            config.CancelText = "Clear";
            config.OkText = "Done";
            config.iOSPickerStyle = iOSPickerStyle.Inline;
            try
            {
                // An exception from the prompt is swallowed and leaves the due date as it was.
                DatePromptResult result = await UserDialogs.Instance.DatePromptAsync(config, token);
                if (result.Ok)
                {
                    // Year 1 is the year of default(DateTime), so such a result is stored as no
                    // due date rather than as that minimum date.
                    if (result.SelectedDate.Year == 1)
                    {
                        FindingDetail.DueDate = null;
                    }
                    else
                    {
                        FindingDetail.DueDate = result.SelectedDate;
                    }
                }
                else
                {
                    FindingDetail.DueDate = null;
                }
            }
            catch (Exception)
            {
            }
        }

        private async void ExecuteSavePhotoFromViewCommand(PhotographDetailsWrapper item)
        {
            if (item != null && item.ImageDetails != null)
            {
                await _LocalInspectionService.SaveOrUpdateDocumentAttachment(item.ImageDetails);
            }
        }

        /// <summary>
        /// Handler for the viewer dialog's delete message, so no confirmation is asked here. An
        /// image without DatId was never stored and is just removed from the lists. A stored one is
        /// flagged IsDeleted and removed, then written at once if it belongs to no finding, or
        /// parked in RemovedItems until the finding is saved.
        /// </summary>
        private async void ExecuteDeletePhotoFromViewCommand(PhotographDetailsWrapper item)
        {
            if (item != null && item.ImageDetails != null)
            {
                if (string.IsNullOrWhiteSpace(item.ImageDetails.DatId))
                {
                    // Removing from both collections does no harm, because Remove on a collection
                    // that lacks the item changes nothing.
                    ItemSourcePhotographDetails.Remove(item);
                    ItemSourceFindingDetails.Remove(item);
                }
                else
                {
                    item.ImageDetails.IsDeleted = true;
                    ItemSourcePhotographDetails.Remove(item);
                    ItemSourceFindingDetails.Remove(item);
                    if (string.IsNullOrWhiteSpace(item.ImageDetails.Finding_Photo_ID))
                    {
                        await _LocalInspectionService.SaveOrUpdateDocumentAttachment(item.ImageDetails);
                    }
                    else
                    {
                        RemovedItems.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// Section tapped command execution event
        /// </summary>
        /// <param name="tappedItem"></param>
        private async void ExecuteSectionTappedCommand(object tappedItem)
        {
            // Taps are ignored while images are being processed. The previous node is deselected
            // and the tapped one becomes the current node. Its section record is loaded into
            // VESInspectionSection, which AddPhotographToItemSourceAsync later updates.
            if (tappedItem is SectionHierarchy currentItem)
            {
                if (!CantappedSection)
                {
                    return;
                }
                if (_previousItem != null)
                {
                    _previousItem.IsSelected = false;
                }
                _previousItem = _SectionEquipmentNode = currentItem;
                SelectedItemName = _SectionEquipmentNode?.ItemName;
                currentItem.IsSelected = true;
                if (_SectionEquipmentNode != null)
                {
                    VESInspectionSection = await _LocalInspectionService.GetVesInspectionSectionDetails(vstId, _SectionEquipmentNode?.Entity.SecId, _SectionEquipmentNode?.Entity.PtrId);
                }
                // The first tap on a node loads its children; later taps just toggle it open or
                // closed, because SetChildren marks the node loaded.
                if (!currentItem.IsLoaded)
                {
                    await SetChildren(currentItem, null);
                }
                else
                {
                    currentItem.IsCollapsed = !currentItem.IsCollapsed;
                }
                // The three loads run together through Task.WhenAll and all read
                // _SectionEquipmentNode, so the node must already be set here. GetPhotographsList
                // rebuilds both image collections for the new node.
                if (currentItem.IsSelected)
                {
                    currentItem.IsSelected = false;
                    await Task.WhenAll(SetSystemAreaId(), GetFindingsList(), GetPhotographsList());
                    currentItem.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Fills a node's children for a tap or a tree load-on-demand request. The query runs
        /// through Task.Run, the results are sorted by PtrCode and replace the old children, and
        /// the node is expanded. An empty result leaves Children as they were; on error the failure
        /// is logged and the node collapsed.
        /// </summary>
        async Task SetChildren(SectionHierarchy sectionHierarchy, TreeViewLoadOnDemandCommandContext context)
        {
            try
            {
                if (sectionHierarchy != null)
                {
                    sectionHierarchy.IsLoading = true;
                    List<SectionHierarchy> children = await Task.Run(() => LoadChildren(sectionHierarchy));
                    if (children != null && children.Any())
                    {
                        if (sectionHierarchy.Children == null)
                        {
                            sectionHierarchy.Children = new ObservableCollection<SectionHierarchy>();
                        }
                        sectionHierarchy.Children.Clear();
                        foreach (var item in children.OrderBy(x => x.PtrCode).ToList())
                        {
                            sectionHierarchy.Children.Add(item);
                        }

                        sectionHierarchy.IsCollapsed = false;
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionService.Error(GetType().Name, ex, true, null, "Error");
                sectionHierarchy.IsCollapsed = true;
            }
            finally
            {
                // The node is marked loaded even after an error, so a later tap toggles it instead
                // of retrying. Finish tells the tree control that the on-demand load is over.
                if (sectionHierarchy != null)
                {
                    sectionHierarchy.IsLoading = false;
                    sectionHierarchy.IsLoaded = true;
                }
                if (context != null)
                {
                    context.Finish();
                }
            }
        }


        SectionHierarchy _previousItem = null;

        /// <summary>
        /// Builds child nodes for a node's VisID. For each child a second query looks for
        /// grandchildren to set HasChild and, when there are some, the mandatory and completed
        /// flags shown in the tree. A node with three children therefore costs four subsection
        /// queries, and each child sits one Level below its parent.
        /// </summary>
        async Task<List<SectionHierarchy>> LoadChildren(SectionHierarchy sectionsTree)
        {
            Task.Delay(1000).Wait();
            List<VESInspectionSection> res = await _LocalInspectionService.GetSubSectionWithEquipmentsByParentId(sectionsTree.Entity?.VisID, vstId);
            List<SectionHierarchy> children = new List<SectionHierarchy>();
            foreach (VESInspectionSection item in res)
            {
                SectionHierarchy SectionInfo = new SectionHierarchy(item);
                List<VESInspectionSection> section = await _LocalInspectionService.GetSubSectionWithEquipmentsByParentId(item.VisID, vstId);
                if (section != null && section.Any())
                {
                    SectionInfo.HasChild = section.Any();
                    SectionInfo.IsChildMandatory = await _LocalInspectionService.IsAnyChildMandatory(item.VisID);
                    SectionInfo.IsRootChildsCompleted = await _LocalInspectionService.IsChildCompleted(item.VisID);
                }
                SectionInfo.Level = sectionsTree.Level + 1;
                children.Add(SectionInfo);
            }

            return children;
        }

        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            base.OnNavigatedFrom(parameters);
        }
        /// <summary>
        /// Reopens the findings popup when it was hidden to show an image from inside it, as
        /// flagged by ItemSelected.
        /// </summary>
        public override async void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            if (IsnavigatefromManagingPopup)
            {
                IsManageFindingsPopup = true;
                IsnavigatefromManagingPopup = false;
            }
        }
        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);
        }

        public override async Task AutoRefresh()
        {

        }

        #endregion

        #region    "   Command Methods     "
        /// <summary>
        /// Is Load On Demand Enabled
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        bool IsLoadOnDemandEnabled(object parameter)
        {
            // Lets the tree request children only for SectionHierarchy items with HasChild set;
            // other items report the command as not executable.
            var context = parameter as TreeViewLoadOnDemandCommandContext;
            return context != null &&
                   context.Item is SectionHierarchy item &&
                   item.HasChild;
        }

        /// <summary>
        /// Loads the section tree, findings and photographs of the visit
        /// </summary>
        public override async Task Initialize()
        {
            bool isfindingtab = false;
            bool isphototab = false;
            // Without navigation parameters, nothing is loaded.
            if (NavigationParameters != null && NavigationParameters.Any())
            {
                if (NavigationParameters.ContainsKey(NavigationParams.VstId))
                {
                    vstId = NavigationParameters.GetValue<string>(NavigationParams.VstId);
                }

                reportDetails = NavigationParameters.GetValue<VesVisitWrapper>(NavigationParams.VesVisitWrapper);
                try
                {
                    // Loads the visit. IsSynced becomes true when any of its sync, export or USB
                    // transfer flags is set, and it decides whether add tiles appear later.
                    VesVisitDetails = await _LocalInspectionService.GetVesVisitDetails(vstId, true, false);
                    IsSynced = VesVisitDetails.IsDataSynced || VesVisitDetails.IsExporteddata || VesVisitDetails.IsUsbdatatransfer || VesVisitDetails.IsUsbdatatransferuwptoios;

                    // A null parent id asks for the visit's top-level sections, which become
                    // collapsed root nodes sorted by PtrCode.
                    List<VESInspectionSection> sectionMappedEquipment = await _LocalInspectionService.GetSubSectionWithEquipmentsByParentId(null, vstId);
                    if (SectionHierarchies == null)
                    {
                        SectionHierarchies = new ObservableCollection<SectionHierarchy>();
                    }
                    SectionHierarchies.Clear();

                    if (sectionMappedEquipment != null && sectionMappedEquipment.Any())
                    {
                        var data = sectionMappedEquipment.Select(x => new SectionHierarchy(x));
                        foreach (var item in data.OrderBy(x => x.PtrCode))
                        {
                            item.IsCollapsed = true;
                            item.IsRoot = true;
                            SectionHierarchies.Add(item);
                        }
                    }

                    // For each root, a child query sets HasChild and the mandatory and completed
                    // flags. Inside the same loop the first root is made the current and previous
                    // node and its section record is loaded, so after the loop the first root is
                    // selected.
                    if (SectionHierarchies != null && SectionHierarchies.Any())
                    {
                        foreach (SectionHierarchy item in SectionHierarchies)
                        {
                            List<VESInspectionSection> section = await _LocalInspectionService.GetSubSectionWithEquipmentsByParentId(item.Entity?.VisID, vstId);
                            if (section != null && section.Any())
                            {
                                item.HasChild = section.Any();
                                item.IsChildMandatory = await _LocalInspectionService.IsAnyChildMandatory(item.Entity?.VisID);
                                item.IsRootChildsCompleted = await _LocalInspectionService.IsChildCompleted(item.Entity?.VisID);
                            }



                            _SectionEquipmentNode = SectionHierarchies.FirstOrDefault();
                            _SectionEquipmentNode.IsSelected = true;
                            _previousItem = _SectionEquipmentNode;
                            SelectedItemName = _SectionEquipmentNode?.ItemName;
                            if (_SectionEquipmentNode != null)
                            {
                                VESInspectionSection = await _LocalInspectionService.GetVesInspectionSectionDetails(vstId, _SectionEquipmentNode?.Entity.SecId, _SectionEquipmentNode?.Entity.PtrId);
                            }
                        }

                        // A visit with a single root opens it and loads its children here directly
                        // instead of through SetChildren. IsLoaded is therefore not set, and the
                        // first tap on that root loads its children again.
                        if (SectionHierarchies.Count() == 1)
                        {
                            SectionHierarchies.FirstOrDefault().IsCollapsed = false;
                            List<SectionHierarchy> children = await Task.Run(() => LoadChildren(SectionHierarchies.FirstOrDefault()));
                            if (children != null && children.Any())
                            {
                                SectionHierarchy singleRootNode = SectionHierarchies.FirstOrDefault();
                                if (singleRootNode.Children == null)
                                {
                                    singleRootNode.Children = new ObservableCollection<SectionHierarchy>();
                                }
                                singleRootNode.Children.Clear();

                                foreach (var item in children.OrderBy(x => x.PtrCode).ToList())
                                {
                                    singleRootNode.Children.Add(item);
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
                // Images are loaded here and again by GetPhotographsList in the parallel group;
                // each call clears and rebuilds both image collections.
                await GetAllImages();
                await Task.WhenAll(SetSystemAreaId(), GetFindingsList(), GetPhotographsList());

                // GenerateLookUpAttributesList is async void and not awaited, so Initialize can
                // finish before the picker lists and selected values are filled.
                GenerateLookUpAttributesList();
                if (isfindingtab)
                {
                    IsFindingsTabselected = isfindingtab;
                }
                else if (isphototab)
                {
                    IsAttachmentsTabselected = isphototab;
                }
            }
        }

        /// <summary>
        /// Fills the three picker lists from the local store: types sorted by name, assign-to
        /// categories sorted by name, and system areas for the visit's type and system area group
        /// in store order. Each entry becomes a LookUpAttribute of name and id, and
        /// SetSelectedValues then selects the entries matching the current finding.
        /// </summary>
        private async void GenerateLookUpAttributesList()
        {
            List<RskManItemType> typeList = await _LocalInspectionService.GetFindingsTypeList();
            if (typeList != null && typeList.Any())
            {
                TypeList = new List<LookUpAttribute>(typeList.OrderBy(x => x.Name).Select(x => new LookUpAttribute()
                {
                    AttributeName = x.Name,
                    AttributeId = x.DtpId
                }).ToList());
            }
            List<RiskManCateg> assignToList = await _LocalInspectionService.GetFindingsCorrectionActionAssingedToList();
            AssignToList = new List<LookUpAttribute>(assignToList.OrderBy(y => y.Name).Select(x => new LookUpAttribute()
            {
                AttributeName = x.Name,
                AttributeId = x.RmcId
            }).ToList());
            List<VesCritNoteCat> systemAreaList = await _LocalInspectionService.GetFindingsSystemAreaList(VesVisitDetails.VesGenType, VesVisitDetails.IalIdSystemAreaGroup);
            SystemAreaList = new List<LookUpAttribute>(systemAreaList.Select(x => new LookUpAttribute()
            {
                AttributeName = x.Description,
                AttributeId = x.NtyId
            }).ToList());

            SetSelectedValues();
        }

        /// <summary>
        /// Item source changed event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eventArgs"></param>
        private void ItemSource_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs eventArgs)
        {
        }

        /// <summary>
        /// To Check Data Entered Images Attched Or Not
        /// </summary>
        public bool CheckDataEnteredImagesAttched()
        {
            // Reports whether a section detail id occurs on more than one item of ItemSource; the
            // result is always false for a synced visit.
            if (IsSynced)
            {
                return false;
            }
            int count = 0;
            var Gitems = ItemSource
            .GroupBy(x => new
            {
                x.ImageViewFace,
                IsRequired = x.Entity.IsRequired,
                x.Entity.SectionDetailId
            })
            .ToList();

            // Each group adds one when more than one item in ItemSource shares its
            // SectionDetailId. Example: two photos with SectionDetailId "x" and the same face form
            // one group that adds 1, giving true; three photos with three different ids add 0 and
            // give false.
            foreach (var item in Gitems)
            {
                count = count + (ItemSource.Count(x => x.Entity.SectionDetailId == item.Key.SectionDetailId) > 1 ? 1 : 0);
            }

            if (count > 0)
            {
                return true;

            }
            else
            {
                return false;
            }
        }
        #endregion

        #region "   Methods     "

        /// <summary>
        /// Set Findings Type Ddl
        /// </summary>
        private void SetSelectedValues()
        {
            // Moves the pickers to the entries matching the finding's stored ids. Type is matched
            // only for a saved finding (DefId present); system area and assign-to are matched
            // whenever their ids are present. Clearing writes the backing field and raises the
            // change because the public setters ignore null. When no entry matches, FirstOrDefault
            // gives null, the setter ignores it and the previous selection stays.
            if (FindingDetail != null && !string.IsNullOrWhiteSpace(FindingDetail.DefId))
            {
                Type = !string.IsNullOrWhiteSpace(FindingDetail.DtpId) ? TypeList.FirstOrDefault(x => x.AttributeId == FindingDetail.DtpId) : null;
            }
            else
            {
                _Type = null;
                RaisePropertyChanged(nameof(Type));
            }
            if (FindingDetail != null && !string.IsNullOrWhiteSpace(FindingDetail.NtyId))
            {
                SystemArea = !string.IsNullOrWhiteSpace(FindingDetail.NtyId) ? SystemAreaList.FirstOrDefault(x => x.AttributeId == FindingDetail.NtyId) : null;
            }
            else
            {
                _SystemArea = null;
                RaisePropertyChanged(nameof(SystemArea));
            }

            if (FindingDetail != null && !string.IsNullOrWhiteSpace(FindingDetail.RmcId))
            {
                AssignTo = !string.IsNullOrWhiteSpace(FindingDetail.RmcId) ? AssignToList.FirstOrDefault(x => x.AttributeId == FindingDetail.RmcId) : null;
            }
            else
            {
                _AssignTo = null;
                RaisePropertyChanged(nameof(AssignTo));
            }
        }

        /// <summary>  
        /// Save Findings
        /// </summary>
        private async void ExecuteSaveCommand()
        {
            // Does nothing unless CheckValidforSave passes, and in that case the popup stays open.
            // A finding without DefId is new: it gets a GUID and the ids of the selected node, and
            // the node's section record is loaded. An existing finding loads its own section and
            // writes any deferred attachment deletions.
            VESInspectionSection section = null;
            bool isValid = CheckValidforSave();

            if (isValid)
            {

                if (FindingDetail != null && string.IsNullOrWhiteSpace(FindingDetail.DefId))
                {
                    FindingDetail.DefId = Guid.NewGuid().ToString();
                    // A new finding needs a selected node; ExecuteAddFindingsCommand opens the
                    // popup only when one is set.
                    FindingDetail.PtrId = _SectionEquipmentNode.Entity.PtrId;
                    FindingDetail.SecId = _SectionEquipmentNode.Entity.SecId;
                    FindingDetail.VstId = _SectionEquipmentNode.Entity.VstId;
                    FindingDetail.PgrId = _SectionEquipmentNode.Entity.SystemAreaId;
                    FindingDetail.VisId = _SectionEquipmentNode.Entity.VisID;

                    if (_SectionEquipmentNode != null)
                    {
                        section = await _LocalInspectionService.GetVesInspectionSectionDetails(vstId, _SectionEquipmentNode?.Entity.SecId, _SectionEquipmentNode?.Entity.PtrId);
                    }
                }
                else
                {
                    if (FindingDetail != null)
                    {
                        section = await _LocalInspectionService.GetVesInspectionSectionDetails(vstId, FindingDetail.SecId, FindingDetail.PtrId);
                    }

                    try
                    {
                        if(RemovedItems!=null && RemovedItems.Any())
                        {
                            foreach (var item in RemovedItems)
                            {
                                // Only items linked to a finding are written here; unlinked
                                // deletions were written when they happened.
                                if (!string.IsNullOrWhiteSpace(item.ImageDetails.Finding_Photo_ID))
                                {
                                    await _LocalInspectionService.SaveOrUpdateDocumentAttachment(item.ImageDetails);
                                }
                            }
                            RemovedItems?.Clear();
                        }
                       
                    }
                    catch (Exception ex)
                    {
                    }
                }

                // The finding is written before the section. response1 is then overwritten by the
                // section save, whose result decides whether parent sections are refreshed.
                int response1 = await _LocalInspectionService.SaveFinding(FindingDetail);
                if (section != null)
                {
                    // A section record without VisID gets a new GUID, so the child queries below
                    // have an id to work with.
                    if (string.IsNullOrWhiteSpace(section.VisID))
                    {
                        section.VisID = Guid.NewGuid().ToString();
                    }
                    section.IsFindingsFilled = true;
                    section.IsChildFindingsFilled = await _LocalInspectionService.AreChildFindingsFilled(section.VisID);

                    section.IsChildFindingRequired = await _LocalInspectionService.IsAnyChildFindingsRequired(section.VisID);
                    List<DocAttachment> findingsDocs = new List<DocAttachment>();
                    // The attachments in the finding popup, add tile excluded, are tied to this
                    // finding. A missing DatId gets a GUID, and the visit id, VisID and
                    // Finding_Photo_ID = DefId are set, together with a fixed SsmId, before the
                    // list is written in one call.
                    if (ItemSourceFindingDetails.Any(x => x.IsAddItem == false))
                    {
                        findingsDocs.AddRange(ItemSourceFindingDetails.Where(x => x.IsAddItem == false).ToList().Select(x => x.ImageDetails).ToList());
                        foreach (DocAttachment photoItem in findingsDocs)
                        {
                            if (string.IsNullOrWhiteSpace(photoItem.DatId))
                            {
                                photoItem.DatId = Guid.NewGuid().ToString();
                            }
                            photoItem.VstId = vstId;
                            photoItem.VisID = FindingDetail.VisId; // add visid also
                            photoItem.Finding_Photo_ID = FindingDetail.DefId;
                            photoItem.SsmId = "GLAS00000082";
                        }
                        int response = await _LocalInspectionService.SaveOrUpdateFindingDocumentAttachmentList(findingsDocs);
                    }




                    // A leaf section (no children) is complete unless some requirement is unmet:
                    // grading applicable without ratings, mandatory questions unanswered, or
                    // mandatory photographs not filled. Example: grading applicable with ratings
                    // filled, questions not mandatory, photos mandatory but not filled, gives
                    // false. Overall completion copies the result.
                    if (section.ChildsCount == 0)
                    {
                        section.VisIsInspectioncompleted = (section.IsGradingScaleApplicable == true && !section.IsRatingsFilled) || (section.IsQuestionManadatory == true && !section.IsQuestionsFilled) || (section.IsPhotographsMandatory && !section.IsPhotographsFilled) ? false : true;
                        section.VisIsOverAllInpsectionCompleted = section.VisIsInspectioncompleted;
                    }
                    // Parent sections are refreshed only when the section save reports at least
                    // one affected row; an error there is logged instead of stopping the save.
                    response1 = await _LocalInspectionService.SaveVesInspectionSectionDetails(section);
                    if (response1 > 0)
                    {

                        try
                        {
                            await CheckAndSetParentInspectionComplete(section);
                        }

                        catch (Exception ex)
                        {
                            ExceptionService.Error(GetType().Name, ex, true, null, "Error");
                        }
                    }
                    else
                    {

                    }
                }
                // After a valid save the popup closes and the findings list is rebuilt from the
                // store.
                IsManageFindingsPopup = false;

                await GetFindingsList();


            }
            else
            {
            }
        }
        /// <summary>
        /// Shared rule for enabling the save button and for saving: a due date, reference number,
        /// type, assign-to, system area and non-blank details must all be present.
        /// </summary>
        bool CheckValidforSave()
        {
            return (FindingDetail.DueDate != null && !string.IsNullOrWhiteSpace(FindingDetail.RefNumber.ToString())
                    && !string.IsNullOrWhiteSpace(FindingDetail.DtpId)
                    && !string.IsNullOrWhiteSpace(FindingDetail.RmcId)
                    && !string.IsNullOrWhiteSpace(FindingDetail.NtyId)
                    && !string.IsNullOrWhiteSpace(FindingDetail.Details)
                    );
        }

        /// <summary>
        /// Pushes completion upward. When the section names a parent that exists, the parent's
        /// child aggregates are recomputed and saved, and the method recurses on that parent. When
        /// the named parent is not found, the section itself is reloaded and its aggregates
        /// refreshed as a top level, and a section with no parent id ends the walk. Example: leaf L
        /// under P under G, G without a parent: P is updated, then G, then the call on G returns.
        /// Errors are swallowed, so earlier saves remain.
        /// </summary>
        async Task CheckAndSetParentInspectionComplete(VESInspectionSection vesSectionDetails)
        {
            try
            {

                if (vesSectionDetails != null && !string.IsNullOrWhiteSpace(vesSectionDetails.VisIdParent))
                {
                    VESInspectionSection parentInspectionSection = await _LocalInspectionService.GetVesInspectionSectionDetailsById(vesSectionDetails.VisIdParent);
                    if (parentInspectionSection != null)
                    {
                        var conductManadatoryInspectionTypeId = EnumHelper.GetKeyValue(InspectionConductType.Mandatory);
                        parentInspectionSection.IsChildMandatoryCompleted = await _LocalInspectionService.IsChildCompleted(parentInspectionSection.VisID);
                        // A parent counts as inspected when its mandatory children are complete;
                        // the overall flag combines two equal values and so matches it.
                        parentInspectionSection.VisIsInspectioncompleted = parentInspectionSection.IsChildMandatoryCompleted;
                        parentInspectionSection.VisIsOverAllInpsectionCompleted = (parentInspectionSection.VisIsInspectioncompleted && parentInspectionSection.IsChildMandatoryCompleted);

                        InspectionSectionCounts parentCompletionCounts = await _LocalInspectionService.GetSectionCompletionCounts(parentInspectionSection.VisID);
                        parentInspectionSection.TotalChildSectionsInspectionCompleted = parentCompletionCounts != null ? parentCompletionCounts.TotalChildSectionsInspectionCompleted : 0;
                        parentInspectionSection.IsChildRatingsFilled = await _LocalInspectionService.AreChildRatingsFilled(parentInspectionSection.VisID);
                        parentInspectionSection.IsChildPhotographsFilled = await _LocalInspectionService.AreChildPhotographsFilled(parentInspectionSection.VisID);
                        parentInspectionSection.IsChildFindingsFilled = await _LocalInspectionService.AreChildFindingsFilled(parentInspectionSection.VisID);
                        parentInspectionSection.IsChildFindingRequired = await _LocalInspectionService.IsAnyChildFindingsRequired(parentInspectionSection.VisID);
                        await _LocalInspectionService.SaveVesInspectionSectionDetails(parentInspectionSection);

                        await CheckAndSetParentInspectionComplete(parentInspectionSection);
                    }
                    else
                    {
                        VESInspectionSection topLevelParent = await _LocalInspectionService.GetVesInspectionSectionDetailsById(vesSectionDetails.VisID);
                        if (topLevelParent != null)
                        {
                            InspectionSectionCounts parentCompletionCounts = await _LocalInspectionService.GetSectionCompletionCounts(topLevelParent.VisID);
                            topLevelParent.TotalChildSectionsInspectionCompleted = parentCompletionCounts != null ? parentCompletionCounts.TotalChildSectionsInspectionCompleted : 0;
                            topLevelParent.IsChildMandatoryCompleted = await _LocalInspectionService.IsChildCompleted(topLevelParent.VisID);
                            topLevelParent.IsChildRatingsFilled = await _LocalInspectionService.AreChildRatingsFilled(topLevelParent.VisID);
                            topLevelParent.IsChildPhotographsFilled = await _LocalInspectionService.AreChildPhotographsFilled(topLevelParent.VisID);
                            topLevelParent.IsChildFindingsFilled = await _LocalInspectionService.AreChildFindingsFilled(topLevelParent.VisID);
                            topLevelParent.IsChildFindingRequired = await _LocalInspectionService.IsAnyChildFindingsRequired(topLevelParent.VisID);
                            await _LocalInspectionService.SaveVesInspectionSectionDetails(topLevelParent);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Rebuilds InspectionFindingList for the current node. A node without PtrId is queried
        /// through the drill-down call by section name, template id and edit flag; otherwise
        /// findings are fetched by section and ptr id. Each result is wrapped in a
        /// RiskManDeficWrapper, and VesVisitDetails must already be loaded.
        /// </summary>
        private async Task GetFindingsList()
        {
            if (InspectionFindingList == null)
            {
                InspectionFindingList = new ObservableCollection<RiskManDeficWrapper>();
            }
            InspectionFindingList.Clear();
            List<RiskManDefic> findingsList = null;
            if (string.IsNullOrWhiteSpace(_SectionEquipmentNode?.Entity.PtrId))
            {
                findingsList = await _LocalInspectionService.GetDrillDownFindingsList(VesVisitDetails.VstID, _SectionEquipmentNode?.Entity.SectionDetails.Name, _SectionEquipmentNode?.Entity.SectionDetails.TemplateId, CanEditInspection);
            }
            else
            {
                findingsList = await _LocalInspectionService.GetFindingsList(VesVisitDetails.VstID, _SectionEquipmentNode?.Entity.SecId, _SectionEquipmentNode?.Entity.PtrId);
            }
            if (findingsList != null && findingsList.Any())
            {
                foreach (RiskManDefic item in findingsList)
                {
                    InspectionFindingList.Add(new RiskManDeficWrapper(item));
                }
            }
        }
        /// <summary>
        /// Photographs are loaded by the same routine that loads finding images.
        /// </summary>
        private async Task GetPhotographsList()
        {
            await GetAllImages();
        }

        /// <summary>
        /// Clears and rebuilds both image collections for the current node. For an unsynced visit,
        /// each image type of the section template gets an add tile and the finding collection gets
        /// one blank add tile; every tile routes dropped files to AddDroppedImagesToItemsSource.
        /// Stored images are then split between the two collections by IsFindingImage.
        /// </summary>
        private async Task GetAllImages()
        {
            if (ItemSourcePhotographDetails == null)
            {
                ItemSourcePhotographDetails = new ObservableCollection<PhotographDetailsWrapper>();
            }
            if (ItemSourceFindingDetails == null)
            {
                ItemSourceFindingDetails = new ObservableCollection<PhotographDetailsWrapper>();
            }
            ItemSourcePhotographDetails.Clear();
            ItemSourceFindingDetails.Clear();
            List<InspectionTemplateSectionDetails> imageTypeList = await _LocalInspectionService.GetInspectionSectionImagesDetailsTypes(_SectionEquipmentNode?.Entity?.SecId, CanEditInspection);
            if (!IsSynced)
            {
                if (imageTypeList != null && imageTypeList.Any())
                {
                    foreach (InspectionTemplateSectionDetails item in imageTypeList)
                    {
                        ItemSourcePhotographDetails.Add(new PhotographDetailsWrapper(item, null, null, true)
                        {
                            IsAddItem = true,
                            Source = ImageSource.FromFile("Assets/ic_addimage.png"),
                            ImagesDropped = AddDroppedImagesToItemsSource
                        });
                    }
                }

                ItemSourceFindingDetails.Add(new PhotographDetailsWrapper(new InspectionTemplateSectionDetails(), null, null, true)
                {
                    IsAddItem = true,
                    Source = ImageSource.FromFile("Assets/ic_addimage.png"),
                    ImagesDropped = AddDroppedImagesToItemsSource
                });


            }
            List<VESInspectionSectionDetails> imageList = await _LocalInspectionService.GetVesInspectionSectionImagesList(_SectionEquipmentNode?.Entity?.VisID);

            if (imageList != null && imageList.Any())
            {
                foreach (VESInspectionSectionDetails item in imageList)
                {
                    if (item.IsFindingImage)
                    {
                        foreach (var imagedetail in item.ImageDetails)
                        {
                            // IsBusy is set and cleared around each item, so it ends false after
                            // the loop.
                            IsBusy = true;
                            ItemSourceFindingDetails.Add(new PhotographDetailsWrapper(new InspectionTemplateSectionDetails { Description = item.Description, Sequence = item.Sequence, SectionDetailId = item.SdlId, DetailType = item.Type, QuestionType = item.QuestionType, IsRequired = false }, item.VsdId, imageDetails: imagedetail));
                            IsBusy = false;
                        }
                    }
                    else
                    {
                        foreach (var imagedetail in item.ImageDetails)
                        {
                            IsBusy = true;
                            // A photograph's required flag comes from the template type with the
                            // same description and section detail id, and is false when no type
                            // matches.
                            ItemSourcePhotographDetails.Add(new PhotographDetailsWrapper(new InspectionTemplateSectionDetails { Description = item.Description, Sequence = item.Sequence, SectionDetailId = item.SdlId, DetailType = item.Type, QuestionType = item.QuestionType, IsRequired = imageTypeList?.FirstOrDefault(x => x.Description == item.Description && x.SectionDetailId == item.SdlId) != null ? imageTypeList.FirstOrDefault(x => x.Description == item.Description && x.SectionDetailId == item.SdlId).IsRequired : false }, item.VsdId, imageDetails: imagedetail));
                            IsBusy = false;
                        }
                    }
                }
            }
        }

        // While editng findings in findings tab , loading images into image add Frame
        private async Task GetAllFindingImages(string defFindingID)
        {
            // Rebuilds the finding collection for editing one finding: a blank add tile first,
            // then each stored attachment of that finding. AttachmentsCount gets the number of
            // attachments, "(0)" when there are none.
            if (ItemSourceFindingDetails == null)
            {
                ItemSourceFindingDetails = new ObservableCollection<PhotographDetailsWrapper>();
            }
            ItemSourceFindingDetails.Clear();
            ItemSourceFindingDetails.Add(new PhotographDetailsWrapper(new InspectionTemplateSectionDetails(), null, null, true)
            {
                IsAddItem = true,
                Source = ImageSource.FromFile("Assets/ic_addimage.png"),
                ImagesDropped = AddDroppedImagesToItemsSource
            });

            List<DocAttachment> findingsimageList = await _LocalInspectionService.FetchFindingImages(defFindingID);

            if (findingsimageList != null && findingsimageList.Any())
            {
                int nAttachmentsCount = findingsimageList.Count;
                AttachmentsCount = $"({nAttachmentsCount})";
                foreach (DocAttachment item in findingsimageList)
                {
                    if (findingsimageList != null)
                    {
                        ItemSourceFindingDetails.Add(new PhotographDetailsWrapper(new InspectionTemplateSectionDetails { }, item.VsdId, imageDetails: item));
                    }
                }
            }
            else
            {
                AttachmentsCount = "(0)";
            }
            IsBusy = false;
        }

        /// <summary>
        /// Writes each attachment of a finding to the images folder through the platform ISave
        /// service, decoding it from base64, with a short pause between files. fileFullPath keeps
        /// the last path returned, and the closing action sheet shows it and offers to copy it. A
        /// failure on one file is swallowed, so the rest still run.
        /// </summary>
        private async Task DownloadAllFindingImages(string defFindingID)
        {
            if (ItemSourceFindingDetails == null)
            {
                ItemSourceFindingDetails = new ObservableCollection<PhotographDetailsWrapper>();
            }
            ItemSourceFindingDetails.Clear();

            // The finding collection is reset to a lone add tile; the attachments are downloaded,
            // not shown.
            ItemSourceFindingDetails.Add(new PhotographDetailsWrapper(new InspectionTemplateSectionDetails(), null, null, true)
            {
                IsAddItem = true,
                Source = ImageSource.FromFile("Assets/ic_addimage.png"),
                ImagesDropped = AddDroppedImagesToItemsSource
            });

            List<DocAttachment> findingsimageList = await _LocalInspectionService.FetchFindingImages(defFindingID);
            if (findingsimageList != null && findingsimageList.Any())
            {
                int counter = 0;
                var fileFullPath = "";
                string newfileFullPath = "";
                foreach (DocAttachment item in findingsimageList)
                {

                    await Task.Delay(150);
                    counter = counter + 1;
                    byte[] byteArray = Convert.FromBase64String(item.DocInString);
                    MemoryStream stream = new MemoryStream(byteArray);

                    try
                    {
                        if (item.Finding_Photo_ID != null)
                        {
                            // Attachments linked to a finding pass true to the save helper, others
                            // pass false.
                            string get = await DependencyService.Get<ISave>().GetDownloadedImageDocFilePath(item.FileExtension, stream, "imagesFolder", "", true);
                            fileFullPath = get;
                        }
                        else
                        {
                            string gets = await DependencyService.Get<ISave>().GetDownloadedImageDocFilePath(item.FileExtension, stream, "imagesFolder", "", false);
                            fileFullPath = gets;
                        }

                    }
                    catch (Exception)
                    {

                    }
                }
                // The copy action puts the last written path on the clipboard through
                // Plugin.Clipboard.
                var selectAAction = Prism.Services.ActionSheetButton.CreateButton("Copy file path", new Action(() =>
                {
                    Plugin.Clipboard.CrossClipboard.Current.SetText(fileFullPath);
                }));
                await _pageDialogService.DisplayActionSheetAsync($"{"Attachments downloaded in " + fileFullPath + " successfully."}", selectAAction);


            }
            else
            {
                // With no attachments, a notice is shown instead of the action sheet.
                await _pageDialogService.DisplayAlertAsync("No Downloaded images Found", Constants.NoDetailsForDownload, "OK");
            }
            IsBusy = false;
        }

        /// <summary>
        /// Drop handler of an add tile. It runs the same steps as ShowImageChooserDialog on the
        /// dropped streams, with the tile as _SelectedItem. Section taps are blocked while the loop
        /// runs, and one validation alert sums up rejected files afterwards.
        /// </summary>
        private async void AddDroppedImagesToItemsSource(PhotographDetailsWrapper selectedPhotoAddItem, List<ImageDetails> imageStreamlist)
        {
            try
            {
                _SelectedItem = selectedPhotoAddItem;
                strstrems = imageStreamlist;

                if (strstrems != null && strstrems.Any())
                {
                    bool isInvalidFileType = false;
                    bool isInvalidFileSize = false;
                    if (strstrems != null)
                    {
                        CantappedSection = false;
                        foreach (var stream in strstrems)
                        {
                            if (stream != null)
                            {
                                long actualfilesize = 0;
                                byte[] b;
                                using (BinaryReader br = new BinaryReader(stream.ImageStream))
                                {
                                    // The whole stream is read into memory. actualfilesize starts
                                    // as the original length and is replaced by the resized length
                                    // for images.
                                    actualfilesize = stream.ImageStream.Length;
                                    b = br.ReadBytes((int)stream.ImageStream.Length);
                                }
                                PhotoDimensions photoDimensions = _mediaService.GetPhotoDimensions(b);
                                // The path from ISave supplies the attachment's file name and its
                                // extension in lower case; the content itself travels as base64 in
                                // DocInString.
                                string imgfileFullPath = await DependencyService.Get<ISave>().GetImageDocFilePath(stream.ImageExtension);
                                string filepathWithLowerExtension = ChangeToLowerExtension(imgfileFullPath);
                                string ext1 = Path.GetExtension(imgfileFullPath);

                                // Only these six image extensions are resized; other files keep
                                // their bytes and original size.
                                if (ext1.ToLower().Equals(".jpg") || ext1.ToLower().Equals(".bmp") || ext1.ToLower().Equals(".gif") || ext1.ToLower().Equals(".jpeg") || ext1.ToLower().Equals(".png") || ext1.ToLower().Equals(".tif"))
                                {
                                    var imageoption = await GetDefaultResizeOption();

                                    if (!string.IsNullOrWhiteSpace(imageoption))
                                    {
                                        b = await ResizeImageWindows(b, photoDimensions.Height, photoDimensions.Width, imageoption);
                                        actualfilesize = b.Length;
                                    }
                                    else
                                    {
                                        // With no stored option, "Actual Size" is saved as the
                                        // option and used here. strstrems is nulled first so that
                                        // ExecuteReSizeSelectionChangedCommand, which on UWP
                                        // processes pending streams, does not add these images
                                        // again; the running foreach keeps its own reference to
                                        // the list.
                                        var defaultsize = "Actual Size";
                                        if (defaultsize != null)
                                        {
                                            strstrems = null;
                                            ExecuteReSizeSelectionChangedCommand(defaultsize);
                                            b = await ResizeImageWindows(b, photoDimensions.Height, photoDimensions.Width, defaultsize);
                                            actualfilesize = b.Length;
                                        }


                                    }
                                }
                                var str = Convert.ToBase64String(b);

                                if (_SelectedItem != null)
                                {
                                    _DocAttachment = new DocAttachment()
                                    {
                                        LengthInBytes = actualfilesize,
                                        DocInString = str,
                                        FileNameWithoutExtension = Path.GetFileNameWithoutExtension(filepathWithLowerExtension),
                                        FileExtension = Path.GetExtension(filepathWithLowerExtension),
                                    };
                                    if (_DocAttachment != null && !string.IsNullOrEmpty(_DocAttachment.DocInString))
                                    {
                                        bool isvalidfiletype = false;
                                        // The extension must match a configured document type key,
                                        // compared in lower case. Type is checked before size, so
                                        // a wrong type that is also large is reported just as a
                                        // type error. The size cap is 2 * 1024 * 1024 = 2,097,152
                                        // bytes: a 2,500,000-byte result is rejected and a
                                        // 1,900,000-byte one is added.
                                        foreach (DocumentFileType item in AppConfiguration.ValidDocumentFileTypes)
                                        {
                                            if (item.GetEnumKeyValue().ToString().ToLower() == _DocAttachment.FileExtension.ToLower().ToString())
                                            {
                                                isvalidfiletype = true;
                                                break;
                                            }
                                        }
                                        if (!isvalidfiletype)
                                        {
                                            isInvalidFileType = true;
                                        }
                                        else if (_DocAttachment.LengthInBytes > (2 * 1024 * 1024))
                                        {
                                            isInvalidFileSize = true;
                                        }
                                        else
                                        {
                                            await AddPhotographToItemSourceAsync();
                                        }
                                    }
                                }
                            }
                        }
                        CantappedSection = true;
                        await ShowFileValidation(isInvalidFileType, isInvalidFileSize);
                    }
                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Load on demand command execution event
        /// </summary>
        private async void ExecuteLoadOnDemandCommand(object parameter)
        {
            // Tree load-on-demand handler; IsLoadOnDemandEnabled has already checked that the item
            // is a node with children.
            TreeViewLoadOnDemandCommandContext context = (TreeViewLoadOnDemandCommandContext)parameter;
            SectionHierarchy sectionHierarchy = context.Item as SectionHierarchy;
            await SetChildren(sectionHierarchy, context);
            if (context != null)
            {
                context.Finish();
            }
        }

        private void ExecuteOnCommentsExpanded()
        {

        }


        /// <summary>
        /// Add findings command execution event
        /// </summary>
        private async void ExecuteAddFindingsCommand()
        {

            // Opens an empty finding popup for the selected node, or alerts when no node is
            // selected. The handler is removed before being added, so it is attached once. Old
            // attachments are cleared but the add tile is kept, so with one tile the count shows
            // "(0)".
            if (_SectionEquipmentNode != null)
            {
                IsManageFindingsPopup = true;
                FindingDetail = new RiskManDefic();
                FindingDetail.PropertyChanged -= FindingDetail_PropertyChanged;
                FindingDetail.PropertyChanged += FindingDetail_PropertyChanged;


                if (ItemSourceFindingDetails != null)
                {
                    var deletesd = ItemSourceFindingDetails.Where(x => !x.IsAddItem).ToList();
                    foreach (var item in deletesd)
                    {
                        ItemSourceFindingDetails.Remove(item);
                    }
                    int nAttachmentsCount = ItemSourceFindingDetails.Count - 1;
                    AttachmentsCount = $"({nAttachmentsCount})";
                }



                // A finding without DefId gets the next reference number from the visit's counter,
                // stored both as text and as an integer.
                if (string.IsNullOrWhiteSpace(FindingDetail.DefId))
                {
                    var counter = await _LocalInspectionService.GetFindingCounter(_SectionEquipmentNode.Entity.VstId);
                    FindingDetail.RefNumber = counter.ToString();
                    FindingDetail.RefNumberInteger = counter;
                }

                // Type is cleared because the new finding has no DefId; system area and assign-to
                // follow the finding's own ids.
                SetSelectedValues();

            }
            else
            {
                await _pageDialogService.DisplayAlertAsync("Failed", Constants.SelectNodeMessage, "OK");
            }
        }

        /// <summary>
        /// Re-evaluates the save button each time the bound finding raises PropertyChanged;
        /// ExecuteEditFindingsCommand calls it directly with nulls to set the initial state.
        /// </summary>
        private void FindingDetail_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {

            IsFindingsSaveEnable = CheckValidforSave();
        }

        /// <summary>
        /// Manage Findings popup close command execution event
        /// </summary>
        private async void ExecuteManageFindingsPopupCloseCommand()
        {
            // Closing without saving hides the popup and undoes the entries through ResetPopup;
            // the cross command below does the same.
            IsManageFindingsPopup = false;
            ResetPopup();
        }

        /// <summary>
        /// Manage Findings popup close command execution event
        /// </summary>
        private async void ExecuteAddfindingscrossCommand()
        {
            IsManageFindingsPopup = false;
            ResetPopup();
        }

        /// <summary>
        /// For an unsaved finding (no DefId) the entered fields are cleared; for a saved one the
        /// snapshot in previousFindingDetails is written back. In both cases the three pickers are
        /// emptied through their backing fields, because the setters ignore null.
        /// </summary>
        private void ResetPopup()
        {
            if (FindingDetail != null && string.IsNullOrWhiteSpace(FindingDetail.DefId))
            {
                FindingDetail.DueDate = null;
                FindingDetail.Details = null;
                FindingDetail.IsRaiseTechnicalDefect = false;
                _Type = null;
                RaisePropertyChanged(nameof(Type));
                _AssignTo = null;
                RaisePropertyChanged(nameof(AssignTo));
                _SystemArea = null;
                RaisePropertyChanged(nameof(SystemArea));

            }
            else
            {

                FindingDetail.DueDate = previousFindingDetails.DueDate;
                FindingDetail.DtpId = previousFindingDetails.DtpId;
                FindingDetail.RmcId = previousFindingDetails.RmcId;
                FindingDetail.NtyId = previousFindingDetails.NtyId;
                FindingDetail.Details = previousFindingDetails.Details;
                FindingDetail.IsRaiseTechnicalDefect = previousFindingDetails.IsRaiseTechnicalDefect;
                _Type = null;
                RaisePropertyChanged(nameof(Type));
                _AssignTo = null;
                RaisePropertyChanged(nameof(AssignTo));
                _SystemArea = null;
                RaisePropertyChanged(nameof(SystemArea));
            }
        }
        /// <summary>
        /// Sets PgrId from the node's system area id. When that is blank, it takes the RefKey of
        /// the first system-area-type detail in the section template, and PgrId stays blank when
        /// there is no such detail.
        /// </summary>
        private async Task SetSystemAreaId()
        {
            PgrId = _SectionEquipmentNode?.Entity?.SystemAreaId;
            if (string.IsNullOrWhiteSpace(PgrId))
            {
                var systemAreaTypeDetailId = EnumHelper.GetKeyValue(VesInspectionDetailType.SystemArea).ToString();
                List<InspectionTemplateSectionDetails> attributesList = await _LocalInspectionService.GetInspectionSectionTypeDetailsList(_SectionEquipmentNode?.Entity?.SecId, new List<string>() { systemAreaTypeDetailId }, CanEditInspection);
                if (attributesList != null)
                {
                    if (attributesList.Any(x => x.DetailType == systemAreaTypeDetailId))
                    {
                        PgrId = attributesList.FirstOrDefault(x => x.DetailType == systemAreaTypeDetailId).RefKey;
                    }
                }
            }
        }

        /// <summary>
        /// Navigates back from the screen; navigation errors are swallowed.
        /// </summary>
        private async void ExecuteNavigateDataEntryCommand(object tappedItem)
        {            
            isclosing = true;
            try
            {
               await NavigateBack();
            }
            catch (Exception)
            {
            }
        }

        private void ExecuteItemTapCommand(object item)
        {
            if (item != null && item is ItemTapCommandContext context)
            {
                // The tapped item is taken as a PhotographDetailsWrapper from one of the image
                // lists.
                PhotographDetailsWrapper selectedItem = context.Item as PhotographDetailsWrapper;

                ItemSelected(selectedItem);
            }
        }

        /// <summary>
        /// An add tile is remembered as _SelectedItem and opens the picker. Otherwise an image
        /// extension opens the viewer dialog, and any other file is written out and opened.
        /// </summary>
        private async void ItemSelected(PhotographDetailsWrapper item)
        {
            if (item != null && item.IsAddItem)
            {
                _SelectedItem = item;

                await ShowImageChooserDialog();
            }
            else
            {
                string ext = item.ImageDetails.FileExtension;
                if (!string.IsNullOrWhiteSpace(ext))
                {
                    if (ext.ToLower().Equals(".jpg") || ext.ToLower().Equals(".bmp") || ext.ToLower().Equals(".gif") || ext.ToLower().Equals(".jpeg") || ext.ToLower().Equals(".png") || ext.ToLower().Equals(".tif"))
                    {
                        // The popup is hidden while the viewer shows. For items with no
                        // DetailType, such as attachments built from an empty template,
                        // IsnavigatefromManagingPopup is set so the popup reopens when the viewer
                        // closes.
                        IsManageFindingsPopup = false;
                        if (string.IsNullOrWhiteSpace(item.Entity.DetailType))
                        {
                            IsnavigatefromManagingPopup = true;
                        }
                        await Task.Delay(50);
                        _viewImage = item;
                        _viewImage.IsFromManageFindings = true;
                        NavigationParameters parameter = new NavigationParameters();
                        parameter.Add(NavigationParams.ImageData, item);
                        DialogParameters param = new DialogParameters();
                        param.Add(NavigationParams.ImageData, item);
                        _DialogService.ShowDialog(PageLibrary.ViewImageDialogView, param, ViewImageDialogResult);
                    }
                    else
                    {
                        ExecuteDownloadDocAttachment(item.ImageDetails);
                    }
                }
            }
        }

        /// <summary>
        /// Viewer dialog callback; reopens the popup if ItemSelected hid it.
        /// </summary>
        private void ViewImageDialogResult(IDialogResult result)
        {
            if (IsnavigatefromManagingPopup)
            {
                IsManageFindingsPopup = true;
                IsnavigatefromManagingPopup = false;
            }
        }

        PhotographDetailsWrapper _viewImage;
        /// <summary>
        /// Writes a non-image attachment to a new file whose path ISave builds from a fixed prefix
        /// and the extension, decoding DocInString from base64. A decoding error is written to the
        /// console and leaves the file without that content. On UWP the file is then opened with
        /// the system's default app.
        /// </summary>
        private async void ExecuteDownloadDocAttachment(DocAttachment docAttachment)
        {
            string fileFullPath = await DependencyService.Get<ISave>().GetFilePath("IM_Doc_Attachment_", docAttachment.FileExtension);
            try
            {
                using (Stream output = File.OpenWrite(fileFullPath))
                {
                    try
                    {
                        byte[] byteArray = Convert.FromBase64String(docAttachment.DocInString);
                        await output.WriteAsync(byteArray, 0, byteArray.Count());
                    }
                    catch (Exception exp)
                    {
                        System.Console.Write(exp.Message);
                    }
                    if (output != null)
                    {
                        output.Flush();
                        output.Close();
                    }
                }

            }
            catch (Exception ex)
            {
            }

            if (Device.RuntimePlatform == Device.UWP)
            {
                await Launcher.OpenAsync(new OpenFileRequest
                {
                    File = new ReadOnlyFile(fileFullPath)
                });
            }
        }

        /// <summary>
        /// Lets the user pick images and attaches them to the selected item
        /// </summary>
        private async Task ShowImageChooserDialog()
        {
            // Lets the user pick images and processes each one: read the stream, get its
            // dimensions, resize image types by the stored option (saving "Actual Size" when none
            // is stored), encode to base64, check type and the 2 MB limit, and add accepted ones
            // through AddPhotographToItemSourceAsync. An exception restores section tapping and is
            // logged.
            try
            {
                strstrems = await _mediaService.GetImageStreamAsync();

                if (strstrems != null && strstrems.Any())
                {
                    bool isInvalidFileType = false;
                    bool isInvalidFileSize = false;
                    CantappedSection = false;
                    foreach (var stream in strstrems)
                    {
                        if (stream == null)
                        {
                            continue;
                        }
                        long actualfilesize = 0;
                        byte[] b;
                        using (BinaryReader br = new BinaryReader(stream.ImageStream))
                        {
                            actualfilesize = stream.ImageStream.Length;
                            b = br.ReadBytes((int)stream.ImageStream.Length);
                        }
                        PhotoDimensions photoDimensions = _mediaService.GetPhotoDimensions(b);
                        string imgfileFullPath = await DependencyService.Get<ISave>().GetImageDocFilePath(stream.ImageExtension);
                        string filepathWithLowerExtension = ChangeToLowerExtension(imgfileFullPath);
                        string ext = Path.GetExtension(imgfileFullPath).ToLower();

                        if (ext.Equals(".jpg") || ext.Equals(".bmp") || ext.Equals(".gif") || ext.Equals(".jpeg") || ext.Equals(".png") || ext.Equals(".tif"))
                        {
                            var imageoption = await GetDefaultResizeOption();

                            if (!string.IsNullOrWhiteSpace(imageoption))
                            {
                                b = await ResizeImageWindows(b, photoDimensions.Height, photoDimensions.Width, imageoption);
                                actualfilesize = b.Length;
                            }
                            else
                            {
                                // strstrems is nulled before the default is stored, so
                                // ExecuteReSizeSelectionChangedCommand on UWP finds no pending
                                // streams; the loop continues over the list it already holds.
                                var defaultsize = "Actual Size";
                                strstrems = null;
                                ExecuteReSizeSelectionChangedCommand(defaultsize);
                                b = await ResizeImageWindows(b, photoDimensions.Height, photoDimensions.Width, defaultsize);
                                actualfilesize = b.Length;
                            }
                        }
                        var str = Convert.ToBase64String(b);

                        // Without a target tile, the image is encoded but not added.
                        if (_SelectedItem == null)
                        {
                            continue;
                        }
                        _DocAttachment = new DocAttachment()
                        {
                            LengthInBytes = actualfilesize,
                            DocInString = str,
                            FileNameWithoutExtension = Path.GetFileNameWithoutExtension(filepathWithLowerExtension),
                            FileExtension = Path.GetExtension(filepathWithLowerExtension),
                        };
                        if (_DocAttachment != null && !string.IsNullOrEmpty(_DocAttachment.DocInString))
                        {
                            bool isvalidfiletype = AppConfiguration.ValidDocumentFileTypes
                                .Any(doctype => doctype.GetEnumKeyValue().ToString().ToLower() == _DocAttachment.FileExtension.ToLower().ToString());
                            if (!isvalidfiletype)
                            {
                                isInvalidFileType = true;
                            }
                            else if (_DocAttachment.LengthInBytes > (2 * 1024 * 1024))
                            {
                                isInvalidFileSize = true;
                            }
                            else
                            {
                                await AddPhotographToItemSourceAsync();
                            }
                        }
                    }
                    CantappedSection = true;
                    await ShowFileValidation(isInvalidFileType, isInvalidFileSize);
                }
            }
            catch (Exception ex)
            {
                CantappedSection = true;
                ExceptionService.Error(GetType().Name, ex, true, null, "Error");
            }
        }

        /// <summary>
        /// Asks for confirmation, then soft-deletes the finding by setting IsDeleted and saving it.
        /// The flag is set before counting, so the tapped finding is not counted when its wrapper
        /// is the one in InspectionFindingList. Example: with two findings in a section, deleting
        /// one leaves 1 and the section is untouched; deleting the last gives 0, so the section's
        /// findings flags are cleared, leaf completion is recomputed and parents are refreshed.
        /// </summary>
        private async void ExecuteDeleteFindingsCommand(object selectedItem)
        {


            bool confirm = await _pageDialogService.DisplayAlertAsync("Confirm", "Are you sure you want to delete selected finding?", "Yes", "No");
            if (confirm)
                if (selectedItem is RiskManDeficWrapper item)
                {
                    item.Entity.IsDeleted = true;
                    int response = await _LocalInspectionService.SaveFinding(item.Entity);

                    int _itemsCount = InspectionFindingList.Count(x => x.Entity.SecId == item.Entity.SecId && !x.Entity.IsDeleted);


                    if (_itemsCount == 0)
                    {
                        VESInspectionSection section = null;
                        if (item != null)
                        {
                            section = await _LocalInspectionService.GetVesInspectionSectionDetails(vstId, item.Entity.SecId, item.Entity.PtrId);
                        }
                        // With no findings left, the section no longer counts as having findings
                        // or child findings.
                        section.IsFindingsFilled = false;
                        section.IsChildFindingsFilled = false;

                        if (section.ChildsCount == 0)
                        {
                            section.VisIsInspectioncompleted = (section.IsGradingScaleApplicable == true && !section.IsRatingsFilled) || (section.IsQuestionManadatory == true && !section.IsQuestionsFilled) || (section.IsPhotographsMandatory && !section.IsPhotographsFilled) ? false : true;
                            section.VisIsOverAllInpsectionCompleted = section.VisIsInspectioncompleted;
                        }

                        int responseSectionUpdate = await _LocalInspectionService.SaveVesInspectionSectionDetails(section);
                        if (responseSectionUpdate > 0)
                        {

                            try
                            {
                                await CheckAndSetParentInspectionComplete(section);
                            }

                            catch (Exception ex)
                            {
                                ExceptionService.Error(GetType().Name, ex, true, null, "Error");
                            }
                        }
                        else
                        {

                        }
                    }

                    // The result alert and the list reload depend on the finding save, not on the
                    // section update.
                    if (response > 0)
                    {
                        await _pageDialogService.DisplayAlertAsync("Success", "Finding Deleted Successfully", "Ok");
                        await GetFindingsList();
                    }
                    else
                    {
                        await _pageDialogService.DisplayAlertAsync("Failed", "No changes saved.", "OK");
                    }
                }
        }

        private void ExecuteDragandDropCommand(object SelectedItem)
        {
        }

        /// <summary>
        /// Opens the popup for an existing finding: binds it, attaches the change handler once, and
        /// snapshots the six editable fields for ResetPopup. It then selects its pickers, primes
        /// the save button and loads its attachments into the finding collection.
        /// </summary>
        private async void ExecuteEditFindingsCommand(object SelectedItem)
        {
            IsManageFindingsPopup = true;
            if (SelectedItem is RiskManDeficWrapper item)

            {
                FindingDetail = item.Entity;
                FindingDetail.PropertyChanged -= FindingDetail_PropertyChanged;
                FindingDetail.PropertyChanged += FindingDetail_PropertyChanged;

                previousFindingDetails.DueDate = FindingDetail.DueDate;
                previousFindingDetails.DtpId = FindingDetail.DtpId;
                previousFindingDetails.RmcId = FindingDetail.RmcId;
                previousFindingDetails.NtyId = FindingDetail.NtyId;
                previousFindingDetails.Details = FindingDetail.Details;
                previousFindingDetails.IsRaiseTechnicalDefect = FindingDetail.IsRaiseTechnicalDefect;

                SetSelectedValues();
                FindingDetail_PropertyChanged(null, null);

                await GetAllFindingImages(FindingDetail.DefId);
            }
        }

        /// <summary>
        /// Opens the popup with the finding images stored for the given section detail's VisId.
        /// Non-add items are removed first so the add tile stays, and images not flagged as finding
        /// images are skipped.
        /// </summary>
        private async void ExecuteEditFindingsPhotosCommand(object SelectedItem)
        {

            IsManageFindingsPopup = true;
            if (SelectedItem is VESInspectionSectionDetails item)

            {
                if (FindingDetail != null)
                {
                    SetSelectedValues();
                }
                List<VESInspectionSectionDetails> imageList = await _LocalInspectionService.GetVesInspectionSectionImagesList(item.VisId);
                foreach (var existing in ItemSourceFindingDetails.Where(x => !x.IsAddItem).ToList())
                {
                    ItemSourceFindingDetails.Remove(existing);
                }

                if (imageList != null && imageList.Any())
                {
                    foreach (VESInspectionSectionDetails item1 in imageList)
                    {
                        if (item1.IsFindingImage)
                        {
                            foreach (var imagedetail in item1.ImageDetails)
                            {
                                IsBusy = true;
                                ItemSourceFindingDetails.Add(new PhotographDetailsWrapper(new InspectionTemplateSectionDetails { Description = item1.Description, Sequence = item1.Sequence, SectionDetailId = item1.SdlId, DetailType = item1.Type, QuestionType = item1.QuestionType, IsRequired = false }, item1.VsdId, imageDetails: imagedetail));
                                IsBusy = false;
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Binds the finding and snapshots it as for editing, then, after confirmation, downloads
        /// its attachments to files without opening the popup.
        /// </summary>
        private async void ExecuteDownloadFindingImgCommand(object SelectedItem)
        {
            if (SelectedItem is RiskManDeficWrapper item)
            {
                FindingDetail = item.Entity;
                FindingDetail.PropertyChanged -= FindingDetail_PropertyChanged;
                FindingDetail.PropertyChanged += FindingDetail_PropertyChanged;

                previousFindingDetails.DueDate = FindingDetail.DueDate;
                previousFindingDetails.DtpId = FindingDetail.DtpId;
                previousFindingDetails.RmcId = FindingDetail.RmcId;
                previousFindingDetails.NtyId = FindingDetail.NtyId;
                previousFindingDetails.Details = FindingDetail.Details;
                previousFindingDetails.IsRaiseTechnicalDefect = FindingDetail.IsRaiseTechnicalDefect;
                bool confirm = await _pageDialogService.DisplayAlertAsync(Constants.ConfirmTitle, Constants.DownloadImageConfirmMessage, Constants.Yes, Constants.No);
                if (confirm)
                {
                        await DownloadAllFindingImages(FindingDetail.DefId);
                }
            }
        }

        #endregion


        /// <summary>
        /// Installs one grouping key built from face, required flag and section detail id.
        /// Anonymous-type instances compare by value, so items sharing all three values fall into
        /// one group; items that are not photograph wrappers get a null key.
        /// </summary>
        private void OnGroupDescriptorBasesInitialized()
        {
            GroupDescriptors.Clear();

            // add grouping in the ListView
            GroupDescriptors.Add(new DelegateGroupDescriptor
            {
                KeyExtractor = item =>
                {
                    if (item is PhotographDetailsWrapper pd)
                    {
                        var iKey = new { pd.ImageViewFace, IsRequired = pd.Entity.IsRequired, pd.Entity.SectionDetailId };
                        return iKey;
                    }

                    return null;
                },
            });
        }

        /// <summary>
        /// "F" selects the findings tab, any other non-blank value clears that flag, and blank
        /// input is ignored.
        /// </summary>
        private void ExecuteToggleTabCommand(string param)
        {
            if (!string.IsNullOrWhiteSpace(param))
            {
                IsFindingsTabselected = param.Equals("F");
            }
        }

        /// <summary>
        /// Opens the grid page for the visit, the rating grid when grading applies and otherwise
        /// the question grid, passing the visit id and the wrapper received in Initialize.
        /// </summary>
        private async void ExecuteSwitchGridViewCommand()
        {
            NavigationParameters parameter = new NavigationParameters();
            parameter.Add(NavigationParams.VstId, VesVisitDetails.VstID);
            parameter.Add(NavigationParams.VesVisitWrapper, reportDetails);
            if (VesVisitDetails.IsGradingScaleApplicable == true)
            {
                await NavigateAsync(PageLibrary.MainSectionGridviewPage, parameter);
            }
            else
            {
                await NavigateAsync(PageLibrary.MainSectionQuestionGridviewPage, parameter);
            }
        }

        /// <summary>
        /// Opens the overview page with the same two parameters as the grid switch.
        /// </summary>
        private async void ExecuteSwitchGotooverviewCommand()
        {
            NavigationParameters parameter = new NavigationParameters();
            parameter.Add(NavigationParams.VstId, VesVisitDetails.VstID);
            parameter.Add(NavigationParams.VesVisitWrapper, reportDetails);
            await NavigateAsync(PageLibrary.MainSectionUWPPage, parameter);
        }

        /// <summary>
        /// Delete from a photo tile. Unsaved images are removed without asking. Saved ones need
        /// confirmation; they are then flagged and removed, written at once when not linked to a
        /// finding or parked in RemovedItems, and the attachment count is refreshed.
        /// </summary>
        private async void ExecuteDeletePhotoCommand(PhotographDetailsWrapper item)
        {
            if (item != null && item.ImageDetails != null)
            {
                if (string.IsNullOrWhiteSpace(item.ImageDetails.DatId))
                {
                    ItemSourcePhotographDetails.Remove(item);
                    ItemSourceFindingDetails.Remove(item);
                }
                else
                {
                    bool confirm = await _pageDialogService.DisplayAlertAsync(Constants.ConfirmTitle, Constants.DeleteImageConfirmMessage, Constants.Yes, Constants.No);

                    if (confirm)
                    {
                        item.ImageDetails.IsDeleted = true;
                        ItemSourcePhotographDetails.Remove(item);
                        ItemSourceFindingDetails.Remove(item);
                        if (string.IsNullOrWhiteSpace(item.ImageDetails.Finding_Photo_ID))
                        {
                            await _LocalInspectionService.SaveOrUpdateDocumentAttachment(item.ImageDetails);
                        }
                        else 
                        { 
                            RemovedItems.Add(item);
                        }

                        int nAttachmentsCount = ItemSourceFindingDetails.Count - 1;
                        AttachmentsCount = $"({nAttachmentsCount})";
                    }
                }
            }
        }

        /// <summary>
        /// Add resizing command execution event
        /// </summary>
        private async void ExecuteAddResizingCommand()
        {
            await OpenFileSizePopup();
        }

        /// <summary>
        /// Waits 150 ms on Android and 100 ms elsewhere before opening the resize dialog, and
        /// passes the stored option, when there is one, as DefaultImageOption.
        /// </summary>
        private async Task OpenFileSizePopup()
        {
            if (Device.RuntimePlatform == Device.Android)
            {
                await Task.Delay(150);
            }
            else
            {
                await Task.Delay(100);
            }
            try
            {
                string defaultImageOption = await GetDefaultResizeOption();

                DialogParameters param = new DialogParameters();

                if (!string.IsNullOrWhiteSpace(defaultImageOption))
                {
                    param.Add(NavigationParams.DefaultImageOption, defaultImageOption);
                }
                _DialogService.ShowDialog(PageLibrary.ImageResizeOptionPopupView, param, ImageResizeOptionPopupResult);

            }
            catch (Exception)
            {


            }
        }

        /// <summary>
        /// Applies the choice only when the dialog returns the option key; a dialog closed without
        /// it leaves the setting and any pending images untouched.
        /// </summary>
        private void ImageResizeOptionPopupResult(IDialogResult result)
        {
            if (result != null && result.Parameters != null)
            {
                string imgSize = null;
                if (result.Parameters != null && result.Parameters.Any())
                {
                    if (result.Parameters.ContainsKey(NavigationParams.DefaultImageOption))
                    {
                        imgSize = result.Parameters.GetValue<string>(NavigationParams.DefaultImageOption);
                        ExecuteReSizeSelectionChangedCommand(imgSize);
                    }
                }
            }
        }

        /// <summary>
        /// Saves the chosen option and updates the label. It then handles images waiting for the
        /// choice: on UWP the streams in strstrems, and on any platform the images in imageobj.
        /// </summary>
        private async void ExecuteReSizeSelectionChangedCommand(string imageoption)
        {

            // The setting row is read first; a row with a SettingId is updated and otherwise a new
            // one is added, so one row holds the option.
            AppSetting DocumentSetting = await _settingService.GetSetting("DocumentResizeimageCode");
            if (DocumentSetting == null)
            {
                DocumentSetting = new AppSetting();
            }

            DocumentSetting.Settingname = "DocumentResizeimageCode";
            DocumentSetting.SettingValue = imageoption;
            if (DocumentSetting.SettingId != null)
            {
                await _settingService.UpdateSetting(DocumentSetting);
            }
            else
            {
                await _settingService.AddSetting(DocumentSetting);
            }
            DefaultResizeOption = "Image Resizing ( " + imageoption + " ) ";


            // Pending streams are resized with the new option, checked and added as in the picker.
            // Afterwards they are closed and the field cleared, so they cannot be processed twice.
            if (imageoption != null && Device.RuntimePlatform == Device.UWP)
            {
                if (strstrems != null)
                {
                    bool isInvalidFileType = false;
                    bool isInvalidFileSize = false;

                    if (strstrems != null)
                    {
                        foreach (ImageDetails stream in strstrems)
                        {
                            try
                            {
                                if (stream != null)
                                {
                                    long actualfilesize = 0;
                                    byte[] bstream;
                                    using (BinaryReader br = new BinaryReader(stream.ImageStream))
                                    {
                                        actualfilesize = stream.ImageStream.Length;
                                        bstream = br.ReadBytes((int)stream.ImageStream.Length);
                                    }

                                    PhotoDimensions photodimensions1 = _mediaService.GetPhotoDimensions(bstream);
                                    if (imageoption != null)
                                    {
                                        bstream = await ResizeImageWindows(bstream, photodimensions1.Height, photodimensions1.Width, imageoption);
                                        actualfilesize = bstream.Length;
                                    }
                                    else
                                    {

                                    }

                                    var str = Convert.ToBase64String(bstream);
                                    if (_SelectedItem != null)
                                    {
                                        var imgfileFullPath = await DependencyService.Get<ISave>().GetImageFilePath(stream.ImageExtension);
                                        var filepathWithLowerExtension = ChangeToLowerExtension(imgfileFullPath);

                                        _DocAttachment = new DocAttachment()
                                        {
                                            LengthInBytes = actualfilesize,
                                            DocInString = str,
                                            FileNameWithoutExtension = Path.GetFileNameWithoutExtension(filepathWithLowerExtension),
                                            FileExtension = Path.GetExtension(filepathWithLowerExtension),
                                        };
                                        if (_DocAttachment != null && !string.IsNullOrEmpty(_DocAttachment.DocInString))
                                        {
                                            bool isvalidfiletype = false;
                                            foreach (DocumentFileType doctype in AppConfiguration.ValidDocumentFileTypes)
                                            {
                                                if (doctype.GetEnumKeyValue().ToString().ToLower() == _DocAttachment.FileExtension.ToLower().ToString())
                                                {
                                                    isvalidfiletype = true;
                                                    break;
                                                }
                                            }
                                            if (!isvalidfiletype)
                                            {
                                                isInvalidFileType = true;
                                            }
                                            else if (_DocAttachment.LengthInBytes > (2 * 1024 * 1024))
                                            {
                                                isInvalidFileSize = true;
                                            }
                                            else
                                            {
                                                await AddPhotographToItemSourceAsync();
                                            }

                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {

                            }
                        }

                        // dispose stream resourses.
                        if (strstrems != null)
                        {
                            foreach (ImageDetails item in strstrems)
                            {
                                try
                                {
                                    item.ImageStream.Close();
                                }
                                catch (Exception ex)
                                {

                                }
                            }
                            strstrems.Clear();
                            strstrems = null;
                        }
                        await ShowFileValidation(isInvalidFileType, isInvalidFileSize);

                    }
                }


            }
            // Images of a pending media result are read from their files, and processing stops at
            // 30. Example: 45 images gives 30 processed and count 31 at the break, so count > 30
            // triggers the limit alert unless a type or size error is shown instead; exactly 30
            // images ends with count 30 and no alert.
            if (imageoption != null)
            {
                if (imageobj != null)
                {
                    bool isInvalidFileType = false;
                    bool isInvalidFileSize = false;
                    PhotoDimensions photodimensions=null;
                    int count = 0;
                    if(imageobj.Images.Count>30)
                    {
                    }
                    foreach (ImageData item in imageobj.Images)
                    {
                        count++;
                        if(count>30)
                        {
                            break;
                        }
                        // Each image is read from its file path and resized with ResizeImage; this
                        // loop has no extension check before resizing.
                        byte[] bytes = File.ReadAllBytes(item.FilePath);
                        photodimensions = _mediaService.GetPhotoDimensions(bytes);
                        bytes = ResizeImage(bytes,photodimensions.Height, photodimensions.Width, imageoption);
                        var str = Convert.ToBase64String(bytes);
                        var actualfilesize = bytes.Length;
                        if (_SelectedItem != null)
                        {
                            var filepathWithLowerExtension = ChangeToLowerExtension(item.FileName);
                            _DocAttachment = new DocAttachment()
                            {
                                LengthInBytes = actualfilesize,
                                DocInString = str,
                                FileNameWithoutExtension = Path.GetFileNameWithoutExtension(filepathWithLowerExtension),
                                FileExtension = Path.GetExtension(filepathWithLowerExtension),
                            };
                            if (_DocAttachment != null && !string.IsNullOrEmpty(_DocAttachment.DocInString))
                            {
                                bool isvalidfiletype = false;

                                foreach (DocumentFileType doctype in AppConfiguration.ValidDocumentFileTypes)
                                {
                                    if(doctype.GetEnumKeyValue().ToString().ToLower() == _DocAttachment.FileExtension.ToLower().ToString())
                                    {
                                        isvalidfiletype = true;
                                        break;
                                    }
                                }

                                if (!isvalidfiletype)
                                {
                                    isInvalidFileType = true;
                                }
                                else if (_DocAttachment.LengthInBytes > (2 * 1024 * 1024))
                                {
                                    isInvalidFileSize = true;
                                }
                                else
                                {
                                    // Not awaited. The call adds this iteration's _DocAttachment
                                    // to the collection before its first await, which happens
                                    // before the next iteration replaces the field.
                                    AddPhotographToItemSourceAsync();
                                }

                            }
                        }
                    }
                    imageobj = null;
                    await ShowFileValidation(isInvalidFileType, isInvalidFileSize,count>30);
                }
            }
        }

        private async void OnImageSelected(MediaResult obj)
        {
            if (obj != null && obj.Images != null && obj.Images.Any())
            {
                string imageoption = await GetDefaultResizeOption();
                if (string.IsNullOrWhiteSpace(imageoption))
                {
                    imageobj = obj;
                    await OpenFileSizePopup();
                }
                if (imageoption != null)
                {
                    PhotoDimensions photoDimensions = new PhotoDimensions();


                    bool isInvalidFileType = false;
                    bool isInvalidFileSize = false;
                    int count = 0;
                    if(obj.Images.Count>30)
                    {
                    }
                    foreach (ImageData item in obj.Images)
                    {
                        count++;
                        if (count > 30)
                        {
                            break;
                        }
                        byte[] bytes = File.ReadAllBytes(item.FilePath);
                        photoDimensions = _mediaService.GetPhotoDimensions(bytes);
                        bytes = ResizeImage(bytes, photoDimensions.Height, photoDimensions.Width, imageoption);
                        var str = Convert.ToBase64String(bytes);
                        var actualfilesize = bytes.Length;
                        if (_SelectedItem != null)
                        {
                            var filepathWithLowerExtension = ChangeToLowerExtension(item.FileName);
                            _DocAttachment = new DocAttachment()
                            {
                                LengthInBytes = actualfilesize,
                                DocInString = str,
                                FileNameWithoutExtension = Path.GetFileNameWithoutExtension(filepathWithLowerExtension),
                                FileExtension = Path.GetExtension(filepathWithLowerExtension),
                            };
                            if (_DocAttachment != null && !string.IsNullOrEmpty(_DocAttachment.DocInString))
                            {
                                bool isvalidfiletype = false;

                                foreach (DocumentFileType doctype in AppConfiguration.ValidDocumentFileTypes)
                                {
                                    if (doctype.GetEnumKeyValue().ToString().ToLower() == _DocAttachment.FileExtension.ToLower().ToString())
                                    {
                                        isvalidfiletype = true;
                                        break;
                                    }
                                }

                                if (!isvalidfiletype)
                                {
                                    isInvalidFileType = true;
                                }
                                else if (_DocAttachment.LengthInBytes > (2 * 1024 * 1024))
                                {
                                    isInvalidFileSize = true;
                                }
                                else
                                {
                                    AddPhotographToItemSourceAsync();
                                }
                            }
                        }
                    }
                    await ShowFileValidation(isInvalidFileType, isInvalidFileSize,count>30);
                }
            }
        }

        /// <summary>
        /// Shows one alert: a combined message when both type and size errors occurred, otherwise
        /// the one that did. The 30-item limit alert appears only when there were no such errors.
        /// </summary>
        private async Task ShowFileValidation(bool isInvalidFileType,bool isInvalidFileSize,bool isMaxImgages=false)
        {
            if (isInvalidFileType || isInvalidFileSize)
            {
                string message = ((isInvalidFileType && isInvalidFileSize) ? Constants.FileTypeValidationMessage + " " + Constants.FileSizeInvalidMessage : (isInvalidFileType ? Constants.FileTypeValidationMessage : Constants.FileSizeInvalidMessage));
                await _pageDialogService.DisplayAlertAsync("", message, "Ok");
            }
            else if(isMaxImgages)
            {
                await _pageDialogService.DisplayAlertAsync("Alert", "Max 30 media items can be uploaded at one time.", Constants.PopupOkButtonText);
            }
        }

        /// <summary>
        /// Adds _DocAttachment as a new item to the findings or photographs collection, depending
        /// on the selected tab, then saves that whole collection. Non-add items are grouped by
        /// SectionDetailId and each group becomes one section-detail record; the records are
        /// written in one call, after which the section is marked as having photographs.
        /// _VESInspectionSection must have been loaded first.
        /// </summary>
        private async Task AddPhotographToItemSourceAsync()
        {
            // The description is the tile's face text and IsNew is false; the new item copies the
            // tile's template fields so it groups with that tile's images.
            _DocAttachment.DatDescription = _SelectedItem.ImageViewFace;
            _DocAttachment.IsNew = false;
            if (IsFindingsTabselected)
            {
                ItemSourceFindingDetails.Add(new PhotographDetailsWrapper(new InspectionTemplateSectionDetails
                {
                    Description = _SelectedItem.ImageViewFace,
                    QuestionType = _SelectedItem.Entity.QuestionType,
                    Sequence = _SelectedItem.Entity.Sequence,
                    SectionDetailId = _SelectedItem.Entity.SectionDetailId,
                    DetailType = _SelectedItem.Entity.DetailType,
                    IsRequired = _SelectedItem.Entity.IsRequired
                }, null, imageDetails: _DocAttachment));

                // Count minus the add tile; with two attachments and the tile, the label reads
                // "(2)".
                int nAttachmentsCount = ItemSourceFindingDetails.Count - 1;
                AttachmentsCount = $"({nAttachmentsCount})";
            }

            else
            {
                ItemSourcePhotographDetails.Add(new PhotographDetailsWrapper(new InspectionTemplateSectionDetails
                {
                    Description = _SelectedItem.ImageViewFace,
                    QuestionType = _SelectedItem.Entity.QuestionType,
                    Sequence = _SelectedItem.Entity.Sequence,
                    SectionDetailId = _SelectedItem.Entity.SectionDetailId,
                    DetailType = _SelectedItem.Entity.DetailType,
                    IsRequired = _SelectedItem.Entity.IsRequired
                }, null, imageDetails: _DocAttachment));
            }
            List<PhotographDetailsWrapper> photoGraphsList = new List<PhotographDetailsWrapper>();
            List<VESInspectionSectionDetails> imageDetails = new List<VESInspectionSectionDetails>();

            if (IsFindingsTabselected)
            {
                if (ItemSourceFindingDetails.Any())
                {
                    photoGraphsList.AddRange(ItemSourceFindingDetails.ToList());

                }
            }
            else
            {
                if (ItemSourcePhotographDetails.Any())
                {
                    photoGraphsList.AddRange(ItemSourcePhotographDetails.ToList());

                }
            }

            // Grouping example: two stored photos with section detail id "x" and VsdId "v1", plus
            // a new one with "x", form one group that reuses "v1"; a new photo with id "y" and no
            // VsdId gets a fresh GUID shared by its group. Finding attachments built from an empty
            // template share the null key and fall into a single group.
            var photoGraphsGroupedList = photoGraphsList.Where(x => !x.IsAddItem).ToList().GroupBy(x => x.Entity?.SectionDetailId).ToList();

            if (photoGraphsGroupedList != null && photoGraphsGroupedList.Any())
            {
                foreach (var faceGroupedItems in photoGraphsGroupedList)
                {
                    VESInspectionSectionDetails SectionPhotoGraphDetails = new VESInspectionSectionDetails();
                    if (faceGroupedItems.ToList().Any(x => !string.IsNullOrWhiteSpace(x.VsdId)))
                    {
                        SectionPhotoGraphDetails.VsdId = faceGroupedItems.ToList().FirstOrDefault(x => !string.IsNullOrWhiteSpace(x.VsdId)).VsdId;
                    }
                    else
                    {
                        SectionPhotoGraphDetails.VsdId = Guid.NewGuid().ToString();
                        faceGroupedItems.ToList().ForEach(x => x.VsdId = SectionPhotoGraphDetails.VsdId);
                    }
                    SectionPhotoGraphDetails.VisId = _VESInspectionSection.VisID;
                    // A record is flagged deleted only when all of its images are.
                    SectionPhotoGraphDetails.IsDeleted = faceGroupedItems.ToList().All(x => x.ImageDetails.IsDeleted);
                    if (IsFindingsTabselected)
                    {
                        SectionPhotoGraphDetails.IsFindingImage = true;

                    }
                    else
                    {
                        SectionPhotoGraphDetails.IsFindingImage = false;
                    }
                    var item = faceGroupedItems.FirstOrDefault();
                    SectionPhotoGraphDetails.Description = item.Entity.Description;
                    SectionPhotoGraphDetails.Sequence = item.Entity.Sequence;
                    SectionPhotoGraphDetails.SdlId = item.Entity.SectionDetailId;
                    SectionPhotoGraphDetails.Type = item.Entity.DetailType;

                    // QuestionType is set to the question detail type key for every record,
                    // whatever the tile's own value.
                    string questionDetailType = EnumHelper.GetKeyValue(VesInspectionDetailType.Question).ToString();
                    SectionPhotoGraphDetails.QuestionType = questionDetailType;
                    if (SectionPhotoGraphDetails.ImageDetails == null)
                    {
                        SectionPhotoGraphDetails.ImageDetails = new List<DocAttachment>();
                    }
                    // Each image gets a DatId if it has none and is tied to the record and the
                    // visit.
                    foreach (PhotographDetailsWrapper photoItem in faceGroupedItems.ToList())
                    {
                        if (string.IsNullOrWhiteSpace(photoItem.ImageDetails.DatId))
                        {
                            photoItem.ImageDetails.DatId = Guid.NewGuid().ToString();
                        }
                        photoItem.ImageDetails.VsdId = SectionPhotoGraphDetails.VsdId;
                        photoItem.ImageDetails.VstId = vstId;
                        SectionPhotoGraphDetails.ImageDetails.Add(photoItem.ImageDetails);
                    }



                    imageDetails.Add(SectionPhotoGraphDetails);

                }
                int response = await _LocalInspectionService.SaveVesInspectionSectionQuestionsDetails(imageDetails, true);
                _VESInspectionSection.IsPhotographsFilled = true;
                response = await _LocalInspectionService.SaveVesInspectionSectionDetails(_VESInspectionSection);
            }
        }
        /// <summary>
        /// Returns the stored resize option, or null when none is stored, and sets the button label
        /// from its first letter. Example: stored "Actual Size" gives "A" and the label "Image
        /// Resizing ( Actual Size )"; a value starting with another letter leaves the name part
        /// blank.
        /// </summary>
        async Task<string> GetDefaultResizeOption()
        {
            string imageoption = null;
            AppSetting DocumentSetting = await _settingService.GetSetting("DocumentResizeimageCode");
            if (DocumentSetting != null && !string.IsNullOrWhiteSpace(DocumentSetting.SettingValue))
            {
                imageoption = DocumentSetting.SettingValue;
                var imShortCode = DocumentSetting.SettingValue.Substring(0, 1);
                string strdefaultName = "";
                if (imShortCode.Equals("A"))
                {
                    strdefaultName = "Actual Size";
                }
                else if (imShortCode.Equals("S"))
                {
                    strdefaultName = "Small"; ;
                }
                else if (imShortCode.Equals("M"))
                {
                    strdefaultName = "Medium";
                }
                else if (imShortCode.Equals("L"))
                {
                    strdefaultName = "Large";
                }
                DefaultResizeOption = "Image Resizing ( " + strdefaultName + " )";


            }
            else
            {
                DefaultResizeOption = "Image Resizing";
            }

            return imageoption;
        }
        /// <summary>
        /// Maps the option's first letter and the image orientation to a target box and resizes
        /// through the media service, passing width before height. Example: a photo 4000 wide and
        /// 3000 high with "Small" is landscape, so h = 200 and w = 250; the same photo with "Actual
        /// Size" or "Large" gets 300 by 350. An unrecognised letter keeps the original dimensions.
        /// </summary>
        Task<byte[]> ResizeImageWindows(byte[] bytes, int height, int width, string imageoption)
        {
            var shortc = imageoption.Substring(0, 1);
            int h = height;
            int w = width;

            if (shortc.Equals("A"))
            {
                if (height == width)
                {
                    h = 300;
                    w = 300;
                }
                else if (height > width)
                {
                    h = 300;
                    w = 250;
                }
                else if (height < width)
                {
                    h = 300;
                    w = 350;
                }
            }
            else if (shortc.Equals("S"))
            {
                if (height == width)
                {
                    h = 200;
                    w = 200;
                }
                else if (height > width)
                {
                    h = 200;
                    w = 150;
                }
                else if (height < width)
                {
                    h = 200;
                    w = 250;
                }
            }
            else if (shortc.Equals("M"))
            {
                if (height == width)
                {
                    h = 250;
                    w = 250;
                }
                else if (height > width)
                {
                    h = 250;
                    w = 200;
                }
                else if (height < width)
                {
                    h = 250;
                    w = 300;
                }
            }
            // The "L" check stands apart from the chain above, but the letters exclude each other,
            // so the result is the same.
            if (shortc.Equals("L"))
            {
                if (height == width)
                {
                    h = 300;
                    w = 300;
                }
                else if (height > width)
                {
                    h = 300;
                    w = 250;
                }
                else if (height < width)
                {
                    h = 300;
                    w = 350;
                }
            }
            return _mediaService.ResizeImageWindows(bytes, w, h, true);
        }
        /// <summary>
        /// Same size table as ResizeImageWindows, using the media service's synchronous resize.
        /// Example: a 1000 by 1000 square with "Medium" becomes 250 by 250; a portrait 2000 high
        /// and 1500 wide gets h = 250 and w = 200.
        /// </summary>
        byte[] ResizeImage(byte[] bytes, int height, int width, string imageoption)
        {
            var shortc = imageoption.Substring(0, 1);
            int h = height;
            int w = width;

            if (shortc.Equals("A"))
            {
                if (height == width)
                {
                    h = 300;
                    w = 300;
                }
                else if (height > width)
                {
                    h = 300;
                    w = 250;
                }
                else if (height < width)
                {
                    h = 300;
                    w = 350;
                }
            }
            else if (shortc.Equals("S"))
            {
                if (height == width)
                {
                    h = 200;
                    w = 200;
                }
                else if (height > width)
                {
                    h = 200;
                    w = 150;
                }
                else if (height < width)
                {
                    h = 200;
                    w = 250;
                }
            }
            else if (shortc.Equals("M"))
            {
                if (height == width)
                {
                    h = 250;
                    w = 250;
                }
                else if (height > width)
                {
                    h = 250;
                    w = 200;
                }
                else if (height < width)
                {
                    h = 250;
                    w = 300;
                }
            }
            if (shortc.Equals("L"))
            {
                if (height == width)
                {
                    h = 300;
                    w = 300;
                }
                else if (height > width)
                {
                    h = 300;
                    w = 250;
                }
                else if (height < width)
                {
                    h = 300;
                    w = 350;
                }
            }
            return _mediaService.ResizeImage(bytes, w, h, true);
        }
        /// <summary>
        /// Lower-cases only the extension: "IMG_01.JPG" becomes "IMG_01.jpg".
        /// </summary>
        private string ChangeToLowerExtension(string path)
        {
            var extension = Path.GetExtension(path);
            var filepath = Path.ChangeExtension(path, extension.ToLower());
            return filepath;
        }
        private async void ExecuteNavigateSummaryCommandd(object tappedContent)
        {
            this.ExecuteSummaryViewModel.IsPopupOpen = true;
            this.ExecuteSummaryViewModel.CanEditInspection = CanEditInspection;
            this.ExecuteSummaryViewModel.SelectedVesVisit = tappedContent as VesVisit;

            await this.ExecuteSummaryViewModel.Initialize();




        }



        private async void ExecuteEditCommand()
        {
            if (!CommonFunctions.IsInternetAvailable())
            {
                await _pageDialogService.DisplayAlertAsync("No Internet", Constants.NoNetworkAccess, "OK");
                return;
            }
            if (VesVisitDetails != null)
            {
                NavigationParameters parameter = new NavigationParameters();
                parameter.Add(NavigationParams.VstId, VesVisitDetails.VstID);
                parameter.Add(NavigationParams.IsFromMasterSectionPage, true);
                var res = await NavigateAsync(PageLibrary.AddEditPlanInspectionPage, parameter);
            }
        }


    }
}
