/*
 * Edits one inspection section of a visit through a tabbed page. Initialize reads the navigation
 * parameters, loads the section and visit records from the local inspection service, and builds
 * the general, findings, questions and photographs tab view models. Every tab receives the same
 * VESInspectionSection object and the SetInitialCompleteFlag callback. Saving writes the section
 * first, then the question and photo detail rows, then works out completion flags from each tab's
 * IsCompleted and IsMandatory and writes the section again. On success it walks up the chain of
 * parent sections, refreshing their child-completion flags, and finally navigates back.
 */
using Inspection.Management.Common;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Model.Entities.Shared;
using Inspection.Management.Models.BaseModels;
using Inspection.Management.Models.Entities.Dbo;
using Inspection.Management.Models.Helper;
using Inspection.Management.Services;
using Inspection.Management.Services.DependencyService;
using Inspection.Management.ViewModels.Base;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Inspection.Management.Data.LocalDBOEntities;
using Inspection.Management.Model.Entities.Wrappers;
using Inspection.Management.Model.Enums;

namespace Inspection.Management.ViewModels
{
    /// <summary>
    /// View model for the section tab page. The base class receives the security, navigation,
    /// exception and connectivity services, and this class keeps its own copies of them as well.
    /// </summary>
    public class InspectionTabViewModel : BaseViewModel
    {
        #region Declarations
        /// <summary>
        /// Services supplied by the constructor. The fields that are not readonly are still only
        /// assigned in the constructor within this class.
        /// </summary>
        private IDialogService _DialogService;
        private readonly ILocalInspectionService _localInspectionService;
        private readonly ISettingService _settingService;
        private readonly IPageDialogService _pageDialogService;
        private readonly INavigationService _navigationService;
        private readonly IExceptionService _exceptionService;
        private readonly IConnectivityService _connectivityService;
        private readonly ISecurityService _securityService;
        private IEventAggregator _EventAggregrator;
        private IMediaService _MediaService;
        //Grading Scale
        private bool _IsGradingScaleApplicable;

        //Findings
        private bool _IsManageFindingsPhotosApplicable;
        /// <summary>
        /// The three tab-selection flags are set at the end of Initialize, at most one of them, to
        /// record which tab the caller asked for. Their setters swallow exceptions thrown from
        /// SetProperty.
        /// </summary>
        private bool _IsFindingsTabselected;
        private bool _IsAttachmentsTabselected;
        private bool _IsQuestionsTabselected;
        /// <summary>
        /// Recomputed by SetInitialCompleteFlag whenever a tab invokes that callback.
        /// </summary>
        private bool _IsAllTabCompletedExecptFindings;
        /// <summary>
        /// Working copy of the section record. The same instance is passed to every tab view model,
        /// so their edits land on this object and are what the save persists.
        /// </summary>
        private VESInspectionSection _VESInspectionSection;
        /// <summary>
        /// Filled in Initialize by a second, separate call with the same arguments as
        /// VESInspectionSection. The tabs never receive it, and nothing in this class writes to it
        /// after Initialize.
        /// </summary>
        private VESInspectionSection _UnModifiedVesInspection;
        /// <summary>
        /// Loaded with the extra true argument. The tabs are built from a separate vesVisit local
        /// that is fetched without it.
        /// </summary>
        private VesVisit _VesVisitDetails;
        /// <summary>
        /// Created empty in Initialize. This class adds no items to it.
        /// </summary>
        private ObservableCollection<BaseTabItemViewModel> _TabItems;
        private GeneralTabItemViewModel _GeneralTabViewModel;
        private FindingsTabItemViewModel _FindingsTabItemViewModel;
        private QuestionsTabItemViewModel _QuestionsTabItemViewModel;
        /// <summary>
        /// Two photograph view models exist. Both are constructed, but only the one matching
        /// Device.RuntimePlatform is initialized, checked for completion and saved: this one on
        /// iOS, the other on every other platform.
        /// </summary>
        private PhotographsTabItemiOSViewModel _PhotographsTabItemViewModel;
        private PhotographsTabItemViewModel _PhotographsTabItemAndroidViewModel;
        private DelegateCommand _SaveCommand;
        private DelegateCommand _CancelCommand;
        #endregion

        #region Properties

        #region GeneralTab Properties

        public bool IsGradingScaleApplicable { get { return _IsGradingScaleApplicable; } set { SetProperty(ref _IsGradingScaleApplicable, value); } }

        public bool IsManageFindingsPhotosApplicable { get { return _IsManageFindingsPhotosApplicable; } set { SetProperty(ref _IsManageFindingsPhotosApplicable, value); } }

        public bool IsFindingsTabselected { get { return _IsFindingsTabselected; } set { try { SetProperty(ref _IsFindingsTabselected, value); } catch (Exception ex) { } } }

        public bool IsAttachmentsTabselected { get { return _IsAttachmentsTabselected; } set { try { SetProperty(ref _IsAttachmentsTabselected, value); } catch (Exception ex) { } } }

        public bool IsQuestionsTabselected { get { return _IsQuestionsTabselected; } set { try { SetProperty(ref _IsQuestionsTabselected, value); } catch (Exception ex) { } } }

        public bool IsAllTabCompletedExecptFindings { get { return _IsAllTabCompletedExecptFindings; } set { SetProperty(ref _IsAllTabCompletedExecptFindings, value); } }

        public VESInspectionSection VESInspectionSection { get { return _VESInspectionSection; } set { SetProperty(ref _VESInspectionSection, value); } }
        
        public VESInspectionSection UnModifiedVesInspection { get { return _UnModifiedVesInspection; } set { SetProperty(ref _UnModifiedVesInspection, value); } }

        public VesVisit VesVisitDetails { get { return _VesVisitDetails; } set { SetProperty(ref _VesVisitDetails, value); } }

        public ObservableCollection<BaseTabItemViewModel> TabItems { get { return _TabItems; } set { SetProperty(ref _TabItems, value); } }

        public GeneralTabItemViewModel GeneralTabViewModel { get { return _GeneralTabViewModel; } set { SetProperty(ref _GeneralTabViewModel, value); } }

        public FindingsTabItemViewModel FindingsTabItemViewModel { get { return _FindingsTabItemViewModel; } set { SetProperty(ref _FindingsTabItemViewModel, value); } }

        public QuestionsTabItemViewModel QuestionsTabItemViewModel { get { return _QuestionsTabItemViewModel; } set { SetProperty(ref _QuestionsTabItemViewModel, value); } }
        
        public PhotographsTabItemiOSViewModel PhotographsTabItemViewModel { get { return _PhotographsTabItemViewModel; } set { SetProperty(ref _PhotographsTabItemViewModel, value); } }

        public PhotographsTabItemViewModel PhotographsTabItemAndroidViewModel { get { return _PhotographsTabItemAndroidViewModel; } set { SetProperty(ref _PhotographsTabItemAndroidViewModel, value); } }

        #endregion

        /// <summary>
        /// Created lazily on first access. CanExecute is !IsBusy, and ObservesProperty re-raises
        /// CanExecuteChanged whenever IsBusy changes. Because the save sets IsBusy true at its
        /// start and false at its end, the button is disabled for the whole save.
        /// </summary>
        public DelegateCommand SaveCommand => _SaveCommand ?? (_SaveCommand = new DelegateCommand(ExecuteSaveInspectionDetails, () => !IsBusy).ObservesProperty(() => IsBusy));

        /// <summary>
        /// Navigates back without writing anything. Edits already made to the shared section object
        /// are simply not persisted.
        /// </summary>
        public DelegateCommand CancelCommand => _CancelCommand ?? (_CancelCommand = new DelegateCommand(ExecuteCancelInspectionDetails));

        /// <summary>
        /// Captured from navigation parameters in Initialize and reused by the save. vstId is
        /// stamped on each photo, HasChilds decides whether child completion is queried,
        /// IsFromMasterSectionPage suppresses the ShouldRefresh flag on return, and
        /// sectionEquipmentNode supplies the SecId, PtrId and SystemAreaId keys.
        /// </summary>
        private string templateId = null;
        private string vstId = null;
        private string vesId = null;
        private bool HasChilds = false;
        private bool IsFromMasterSectionPage = false;
        private SectionHierarchy sectionEquipmentNode = null;
        #endregion

        #region ViewModel Constructor and Initialize
        /// <summary>
        /// Passes four services to BaseViewModel and stores all ten for use by this class and for
        /// handing to the tab view models.
        /// </summary>
        public InspectionTabViewModel(IEventAggregator eventAggregrator, IPageDialogService pageDialogService, IMediaService mediaService, ILocalInspectionService localInspectionService, ISecurityService securityService, INavigationService navigationService, ISettingService settingService, IExceptionService exceptionService, IConnectivityService connectivityService, IDialogService dialogService) : base(securityService, navigationService, exceptionService, connectivityService)
        {
            _localInspectionService = localInspectionService;
            _settingService = settingService;
            _pageDialogService = pageDialogService;
            _navigationService = navigationService;
            _exceptionService = exceptionService;
            _connectivityService = connectivityService;
            _securityService = securityService;
            _EventAggregrator = eventAggregrator;
            _MediaService = mediaService;
            _DialogService = dialogService;
        }
        private bool _IsSynced;

        /// <summary>
        /// Starts from the navigation parameter and is then widened in Initialize by the visit's
        /// transfer and sync flags. Each tab receives the bool by value at construction, so a later
        /// change here does not reach the tabs.
        /// </summary>
        public bool IsSynced
        {
            get { return _IsSynced; }
            set { SetProperty(ref _IsSynced, value); }
        }
        /// <summary>
        /// Records are loaded only when the parameters contain VstId. Without it, only the title
        /// and template id are read, the tab view models stay null and no tab-selection flag is
        /// set, because those flags are read inside the VstId block.
        /// </summary>
        public override async Task Initialize()
        {
            bool isfindingtab = false;
            bool isquestiontab = false;
            bool isphototab = false;
            if (NavigationParameters != null && NavigationParameters.Any())
            {


                // SectionEquipment is optional here. When it is missing, Title becomes null, and
                // the SecId and PtrId lookups below pass null.
                if (NavigationParameters.ContainsKey(NavigationParams.SectionEquipment))
                {
                    sectionEquipmentNode = NavigationParameters.GetValue<SectionHierarchy>(NavigationParams.SectionEquipment);
                                       
                    Title = sectionEquipmentNode?.ItemName;
                }

                if (NavigationParameters.ContainsKey(NavigationParams.TemplateId))
                {
                    templateId = NavigationParameters.GetValue<string>(NavigationParams.TemplateId);                 
                }

                if (NavigationParameters.ContainsKey(NavigationParams.VstId))
                {
                    vstId = NavigationParameters.GetValue<string>(NavigationParams.VstId);
                    // Unlike the keys around them, vesid and HasChilds are read without a
                    // ContainsKey check.
                    vesId = NavigationParameters.GetValue<string>(NavigationParams.vesid);
                    HasChilds = NavigationParameters.GetValue<bool>(NavigationParams.HasChilds);

                    if (NavigationParameters.ContainsKey(NavigationParams.IsSynced))
                    {
                        IsSynced = NavigationParameters.GetValue<bool>(NavigationParams.IsSynced);
                    }
                    if (NavigationParameters.ContainsKey(NavigationParams.IsFindingsTabselected))
                    {
                        isfindingtab = NavigationParameters.GetValue<bool>(NavigationParams.IsFindingsTabselected);
                    }
                    if (NavigationParameters.ContainsKey(NavigationParams.IsAttachmentsTabselected))
                    {
                        isphototab = NavigationParameters.GetValue<bool>(NavigationParams.IsAttachmentsTabselected);
                    }
                    if (NavigationParameters.ContainsKey(NavigationParams.IsQuestionsTabselected))
                    {
                        isquestiontab = NavigationParameters.GetValue<bool>(NavigationParams.IsQuestionsTabselected);
                    }
                    if (NavigationParameters.ContainsKey(NavigationParams.IsFromMasterSectionPage))
                    {
                        IsFromMasterSectionPage = NavigationParameters.GetValue<bool>(NavigationParams.IsFromMasterSectionPage);
                    }

                    // The working copy and the unmodified copy come from two separate calls with
                    // identical arguments.
                    VESInspectionSection = await _localInspectionService.GetVesInspectionSectionDetails(vstId, sectionEquipmentNode?.Entity.SecId, sectionEquipmentNode?.Entity.PtrId);
                    
                    UnModifiedVesInspection = await _localInspectionService.GetVesInspectionSectionDetails(vstId, sectionEquipmentNode?.Entity.SecId, sectionEquipmentNode?.Entity.PtrId);
                    
                    VesVisit vesVisit = await _localInspectionService.GetVesVisitDetails(vstId);

                    VesVisitDetails = await _localInspectionService.GetVesVisitDetails(vstId, true);

                    // Grading applies unless the section's conduct type equals the NotRequired
                    // key. The check runs before the null replacement below, so a missing section
                    // or missing SectionDetails compares null against the key. Unless that key is
                    // itself null, this yields true, and a section with no stored record counts as
                    // grading-applicable.
                    string conductNotRequiredInspectionTypeId = EnumHelper.GetKeyValue(InspectionConductType.NotRequired);
                    IsGradingScaleApplicable = VESInspectionSection?.SectionDetails?.ConductInspectionId != conductNotRequiredInspectionTypeId;

                    // True only when the node has children and cannot itself be inspected. For
                    // example, ChildsCount 3 with CanInspect false gives true, while ChildsCount 0
                    // gives false whatever CanInspect is.
                    IsManageFindingsPhotosApplicable = sectionEquipmentNode.Entity.ChildsCount > 0 ? !sectionEquipmentNode.CanInspect : false;
                               
                    // Replaces missing records with empty objects so the tabs and the save always
                    // have an instance to write into.
                    if (VESInspectionSection == null)
                    {
                        VESInspectionSection = new VESInspectionSection();
                    }

                    if (UnModifiedVesInspection == null)
                    {
                        UnModifiedVesInspection = new VESInspectionSection();
                    }

                    // Stamps the identifying keys on the working copy, so a record that did not
                    // exist before carries its visit, section, parent and system-area ids when it
                    // is first saved.
                    VESInspectionSection.VstId = vstId;
                    VESInspectionSection.SecId = sectionEquipmentNode?.Entity.SecId;
                    VESInspectionSection.PtrId = sectionEquipmentNode?.Entity.PtrId;
                    VESInspectionSection.SystemAreaId = sectionEquipmentNode?.Entity.SystemAreaId;
                    // True if the caller passed IsSynced or any one of the five visit flags is
                    // set. For example, IsSynced false from navigation with IsDataSynced true on
                    // the visit gives true.
                    IsSynced = IsSynced || vesVisit.IsUsbdatatransfer || vesVisit.IsUsbdatatransferuwptoios 
                        || vesVisit.IsExporteddata || vesVisit.IsDataSynced || vesVisit.IsDocumentSynced ? true : false;
                    TabItems = new ObservableCollection<BaseTabItemViewModel>();
                    // Each tab gets the shared section, its own slice of context, and
                    // SetInitialCompleteFlag as a callback it can invoke to refresh
                    // IsAllTabCompletedExecptFindings.
                    GeneralTabViewModel = new GeneralTabItemViewModel(_localInspectionService, _pageDialogService, _securityService, _navigationService, _exceptionService, _connectivityService, VESInspectionSection, sectionEquipmentNode, templateId, vesVisit,IsSynced, SetInitialCompleteFlag);
                    FindingsTabItemViewModel = new FindingsTabItemViewModel(_localInspectionService, _securityService, _navigationService, _MediaService, _exceptionService, _connectivityService, _pageDialogService, _settingService, _DialogService, VESInspectionSection, _EventAggregrator,sectionEquipmentNode,IsSynced, SetInitialCompleteFlag);
                    // Set after construction but before the tab's Initialize runs.
                    // GetValueOrDefault turns a missing visit start date into DateTime.MinValue.
                    FindingsTabItemViewModel.VesselId = vesId;
                    FindingsTabItemViewModel.StartDate = vesVisit.VstFromDate.GetValueOrDefault();
                    QuestionsTabItemViewModel = new QuestionsTabItemViewModel(_localInspectionService, _pageDialogService, _securityService, _navigationService, _exceptionService, _connectivityService, VESInspectionSection, sectionEquipmentNode, templateId, vesVisit.VstFromDate, IsSynced, SetInitialCompleteFlag);
                    PhotographsTabItemViewModel = new PhotographsTabItemiOSViewModel(_localInspectionService, _EventAggregrator, _pageDialogService, _settingService, _MediaService, _securityService, _navigationService, _exceptionService, _connectivityService, VESInspectionSection, _DialogService, this.IsSynced, SetInitialCompleteFlag);
                    PhotographsTabItemAndroidViewModel = new PhotographsTabItemViewModel(_localInspectionService, _EventAggregrator, _pageDialogService, _settingService, _MediaService, _securityService, _navigationService, _exceptionService, _connectivityService, VESInspectionSection, _DialogService, this.IsSynced, SetInitialCompleteFlag);
                    // The four tab initializations run concurrently. Task.WhenAll completes only
                    // after all of them finish and rethrows a failure from any of them here.
                    if (Device.RuntimePlatform == "iOS")
                    {
                        await Task.WhenAll(GeneralTabViewModel.Initialize(), FindingsTabItemViewModel.Initialize(), QuestionsTabItemViewModel.Initialize(), PhotographsTabItemViewModel.Initialize());
                    }
                    else
                    {
                        await Task.WhenAll(GeneralTabViewModel.Initialize(), FindingsTabItemViewModel.Initialize(), QuestionsTabItemViewModel.Initialize(), PhotographsTabItemAndroidViewModel.Initialize());
                    }
                    // Called only after every tab has finished initializing.
                    GeneralTabViewModel.SetFindingsRequired();                  
                }
              
            }
            // The first true flag in the order findings, attachments, questions wins. For example,
            // if both findings and questions were requested, only IsFindingsTabselected is set.
            if (isfindingtab)
            {
                IsFindingsTabselected = isfindingtab;
            }
            else if (isphototab)
            {
                IsAttachmentsTabselected = isphototab;
            }
            else if (isquestiontab)
            {
                IsQuestionsTabselected = isquestiontab;
            }
        }
        /// <summary>
        /// Yields true only when the general tab, the questions tab and the photo tab for this
        /// platform all exist and report IsCompleted. A tab that has not been assigned yet, such as
        /// during construction when an earlier tab invokes the callback, makes the result false
        /// instead of throwing.
        /// </summary>
        private void SetInitialCompleteFlag()
        {
            if (Device.RuntimePlatform == "iOS")
            {
                IsAllTabCompletedExecptFindings = GeneralTabViewModel != null && GeneralTabViewModel.IsCompleted && QuestionsTabItemViewModel != null && QuestionsTabItemViewModel.IsCompleted && PhotographsTabItemViewModel != null && PhotographsTabItemViewModel.IsCompleted;
            }
            else
            {
                IsAllTabCompletedExecptFindings = GeneralTabViewModel != null && GeneralTabViewModel.IsCompleted && QuestionsTabItemViewModel != null && QuestionsTabItemViewModel.IsCompleted && PhotographsTabItemAndroidViewModel != null && PhotographsTabItemAndroidViewModel.IsCompleted;
            }
        }
        #endregion

        #region Commands Execution
        /// <summary>
        /// Runs as async void from SaveCommand, so every failure after the busy flag is set has to
        /// be handled by the outer try. The response counter sums the integers returned by each
        /// service save, and any total above zero is treated as success. Save depends on the tab
        /// view models built in Initialize; if they are missing, the first dereference throws and
        /// the method ends in the "No changes saved." alert.
        /// </summary>
        private async void ExecuteSaveInspectionDetails()
        {
            var response = 0;
            IsBusy = true;

            try
            {
                // The three completion flags start true and are only ever narrowed by ANDing in
                // each tab's result.
                bool isNonGradingInspectionCompleted = true, IsInspectionDone = true, IsChildInspectionDone = true;
                
                // When findings are required, findings completion gates both the grading and the
                // non-grading outcome.
                if (VESInspectionSection.IsFindingsRequired)
                {
                    isNonGradingInspectionCompleted = IsInspectionDone = FindingsTabItemViewModel.IsCompleted;
                }

                // Recorded on every save, whether or not findings are required.
                _VESInspectionSection.IsFindingsFilled = FindingsTabItemViewModel.IsCompleted;
                if (QuestionsTabItemViewModel != null)
                {
                    // Checked before any write, so a missing mandatory comment leaves the database
                    // untouched. IsBusy is reset here because the early return skips the reset at
                    // the end of the method.
                    if (!QuestionsTabItemViewModel.IsMandatoryCommnetsFilled)
                    {
                        await _pageDialogService?.DisplayAlertAsync("Add Comments", "Comments must be added for answered mandatory questions.\r\nThe entry cannot be saved when there is a response to a question but supporting comment(s) have not been provided.", "OK");
                        IsBusy = false;
                        return;
                    }
                }

                if (_VESInspectionSection != null)
                {
                    // A section that has never been saved gets a new GUID first, so the question
                    // and photo rows built below can reference its VisID.
                    if (string.IsNullOrWhiteSpace(_VESInspectionSection.VisID))
                    {
                        _VESInspectionSection.VisID = Guid.NewGuid().ToString();
                    }

                    // The section is written twice: here so that it exists with its VisID, and
                    // again near the end once the completion flags have been worked out.
                    response = await _localInspectionService.SaveVesInspectionSectionDetails(_VESInspectionSection);

                    // SetSave runs before IsCompleted is read, and the general tab's completion
                    // becomes both part of IsInspectionDone and the section's ratings-filled flag.
                    GeneralTabViewModel.SetSave();
                    IsInspectionDone = GeneralTabViewModel.IsCompleted & IsInspectionDone;
                    _VESInspectionSection.IsRatingsFilled = GeneralTabViewModel.IsCompleted;
                    if (QuestionsTabItemViewModel != null)
                    {
                        if (QuestionsTabItemViewModel.QuestionsList != null && QuestionsTabItemViewModel.QuestionsList.Any())
                        {
                            // Each question's Details row is filled from its template Entity and
                            // linked to the section's VisID. Rows without a VsdId get a new GUID
                            // and are saved as new rows; the rest keep their existing id. If
                            // QuestionsList is null or empty, no question rows are saved and
                            // IsQuestionsFilled keeps its previous value.
                            List<VESInspectionSectionDetails> questionDetails = new List<VESInspectionSectionDetails>();
                            foreach (var item in QuestionsTabItemViewModel.QuestionsList)
                            {
                                if (string.IsNullOrWhiteSpace(item.Details.VsdId))
                                {
                                    item.Details.VsdId = Guid.NewGuid().ToString();
                                }
                                item.Details.VisId = _VESInspectionSection.VisID;
                                item.Details.Description = item.Entity.Description;
                                item.Details.Sequence = item.Entity.Sequence;
                                item.Details.SdlId = item.Entity.SectionDetailId;
                                item.Details.Type = item.Entity.DetailType;
                                item.Details.QuestionType = item.Entity.QuestionType;
                                // True for any non-null answer, including an answer of false.
                                item.Details.IsBooleanFilled = item.Details.BooleanAnswer != null;
                               
                                if (item.IsRiskRatingApplicable)
                                {
                                    // Copied only where risk rating applies. When no user-defined
                                    // answer is selected, the rating becomes null.
                                    item.Details.RiskRating = item.SelectedUserDefinedAns?.QALRiskRating;
                                }

                                questionDetails.Add(item.Details);
                            }
                            // For a section marked could-not-inspect, question completion does not
                            // affect either flag. Otherwise, with grading applicable, only
                            // IsInspectionDone is narrowed. For example, if IsMandatory is false
                            // and IsCompleted is false, then IsInspectionDone is ANDed with true
                            // and stays as it was.
                            if (!_VESInspectionSection.VisCouldNotInspect)
                            {
                                isNonGradingInspectionCompleted = IsGradingScaleApplicable ? isNonGradingInspectionCompleted : QuestionsTabItemViewModel.IsCompleted & isNonGradingInspectionCompleted;
                                IsInspectionDone = (QuestionsTabItemViewModel.IsMandatory ? QuestionsTabItemViewModel.IsCompleted : true) & IsInspectionDone;
                            }
                            // The false argument marks these as question rows. The photo rows
                            // below pass true.
                            response += await _localInspectionService.SaveVesInspectionSectionQuestionsDetails(questionDetails, false);
                            _VESInspectionSection.IsQuestionsFilled = QuestionsTabItemViewModel.IsMandatory ? QuestionsTabItemViewModel.IsCompleted : true;
                        }
                    }
                    if (Device.RuntimePlatform == "iOS")
                    {
                        if (PhotographsTabItemViewModel != null)
                        {
                            if (!_VESInspectionSection.VisCouldNotInspect)
                            {
                                // Photo completion narrows the flags only when the photo tab is
                                // mandatory and the section is not marked could-not-inspect.
                                if (PhotographsTabItemViewModel.IsMandatory)
                                {
                                    IsInspectionDone = PhotographsTabItemViewModel.IsCompleted & IsInspectionDone;
                                    isNonGradingInspectionCompleted = IsGradingScaleApplicable ? isNonGradingInspectionCompleted : PhotographsTabItemViewModel.IsCompleted & isNonGradingInspectionCompleted;
                                }
                            }
                            
                            // Proceeds when there is at least one real photo, meaning one that is
                            // not the add placeholder, or at least one removed photo. A tab
                            // holding only the add placeholder but with deletions therefore still
                            // saves those deletions. A null ItemSource skips photo saving
                            // entirely.
                            if (PhotographsTabItemViewModel.ItemSource != null && (PhotographsTabItemViewModel.ItemSource.Any(x => !x.IsAddItem) || PhotographsTabItemViewModel.RemovedItems.Any()))
                            {
                                List<VESInspectionSectionDetails> imageDetails = new List<VESInspectionSectionDetails>();
                                List<PhotographDetailsWrapper> photoGraphsList = new List<PhotographDetailsWrapper>();
                                if (PhotographsTabItemViewModel.ItemSource.Any())
                                {
                                    photoGraphsList.AddRange(PhotographsTabItemViewModel.ItemSource.Where(x => !x.IsAddItem).ToList());
                                }

                                if (PhotographsTabItemViewModel.RemovedItems.Any())
                                {
                                    photoGraphsList.AddRange(PhotographsTabItemViewModel.RemovedItems);
                                }

                                // Photos are grouped by the template detail they belong to, and
                                // each group becomes one detail row. Photos with a null Entity all
                                // fall into a single null-key group.
                                List<IGrouping<string, PhotographDetailsWrapper>> photoGraphsGroupedList = photoGraphsList.Where(x => !x.IsAddItem).ToList().GroupBy(x => x.Entity?.SectionDetailId).ToList();

                                if (photoGraphsGroupedList != null && photoGraphsGroupedList.Any())
                                {
                                    foreach (var faceGroupedItems in photoGraphsGroupedList)
                                    {
                                        VESInspectionSectionDetails SectionPhotoGraphDetails = new VESInspectionSectionDetails();
                                        // Reuses the first non-blank VsdId found in the group so
                                        // the group maps back to its existing detail row. Only a
                                        // group with no id at all gets a new GUID. For example, in
                                        // a group of three photos where only the second has a
                                        // VsdId, that id is used.
                                        if (faceGroupedItems.ToList().Any(x => !string.IsNullOrWhiteSpace(x.VsdId)))
                                        {
                                            SectionPhotoGraphDetails.VsdId = faceGroupedItems.ToList().FirstOrDefault(x => !string.IsNullOrWhiteSpace(x.VsdId)).VsdId;
                                        }
                                        else
                                        {
                                            SectionPhotoGraphDetails.VsdId = Guid.NewGuid().ToString();
                                        }
                                        SectionPhotoGraphDetails.VisId = _VESInspectionSection.VisID;
                                        // The group row is deleted only when every photo in it is
                                        // deleted. If two of three photos are deleted, the row
                                        // stays, and the deleted photos are still carried in it
                                        // with their own IsDeleted set.
                                        SectionPhotoGraphDetails.IsDeleted = faceGroupedItems.ToList().All(x => x.ImageDetails.IsDeleted);
                                        // Template fields come from the first photo in the group.
                                        // If that photo has no Entity, the fields keep their
                                        // defaults.
                                        var item = faceGroupedItems.FirstOrDefault();
                                        if (item.Entity != null)
                                        {
                                            SectionPhotoGraphDetails.Description = item.Entity.Description;
                                            SectionPhotoGraphDetails.Sequence = item.Entity.Sequence;
                                            SectionPhotoGraphDetails.SdlId = item.Entity.SectionDetailId;
                                            SectionPhotoGraphDetails.Type = item.Entity.DetailType;
                                            SectionPhotoGraphDetails.QuestionType = item.Entity.QuestionType;
                                        }
                                        if (SectionPhotoGraphDetails.ImageDetails == null)
                                        {
                                            SectionPhotoGraphDetails.ImageDetails = new List<DocAttachment>();
                                        }
                                        foreach (var photoItem in faceGroupedItems.ToList())
                                        {
                                            string fileFullPath = "";
                                            // Waits 150 ms before each photo, so a group of ten
                                            // photos adds at least 1.5 seconds to the save.
                                            await Task.Delay(150);

                                            // Only photos without a DatId, meaning ones not stored
                                            // before, are decoded and written to the images folder
                                            // through the platform ISave service. The final bool
                                            // argument is true when the photo has a
                                            // Finding_Photo_ID.
                                            if (string.IsNullOrWhiteSpace(photoItem.ImageDetails.DatId))
                                            {
                                                // Invalid base64 throws here, outside the inner try.
                                                // That reaches the outer catch and ends the save
                                                // with the failure alert, after the section and
                                                // question rows have already been written.
                                                var byteArray = Convert.FromBase64String(photoItem.ImageDetails.DocInString);
                                                var stream = new System.IO.MemoryStream(byteArray);
                                                try
                                                {
                                                    var isWriteAccess = await CheckAndRequestWriteStoragePermission();
                                                    if (Device.RuntimePlatform == "Android")
                                                    {
                                                        if (photoItem.ImageDetails.Finding_Photo_ID != null)
                                                        {
                                                            fileFullPath = await DependencyService.Get<ISave>().GetDownloadedImagesFilePath(photoItem.ImageDetails.FileExtension, stream, "imagesFolder", "", true);
                                                        }
                                                        else
                                                        {
                                                            fileFullPath = await DependencyService.Get<ISave>().GetDownloadedImagesFilePath(photoItem.ImageDetails.FileExtension, stream, "imagesFolder", "", false);
                                                        }
                                                    }
                                                    else if (Device.RuntimePlatform == "iOS")
                                                    {
                                                        if (photoItem.ImageDetails.Finding_Photo_ID != null)
                                                        {
                                                            fileFullPath = await DependencyService.Get<ISave>().GetDownloadedImagesPath(photoItem.ImageDetails.FileExtension, stream, "imagesFolder", "", true);
                                                        }
                                                        else
                                                        {
                                                            fileFullPath = await DependencyService.Get<ISave>().GetDownloadedImagesPath(photoItem.ImageDetails.FileExtension, stream, "imagesFolder", "", false);
                                                        }
                                                    }
                                                }
                                                catch (System.Exception ex)
                                                { }
                                            }
                                            // The DatId is assigned after the write, so a later
                                            // save of the same photo finds it set and skips
                                            // decoding and writing the file again.
                                            if (string.IsNullOrWhiteSpace(photoItem.ImageDetails.DatId))
                                            {
                                                photoItem.ImageDetails.DatId = Guid.NewGuid().ToString();
                                            }

                                            // Links each photo to its group's detail row and to
                                            // the visit before adding it to the row.
                                            photoItem.ImageDetails.VsdId = SectionPhotoGraphDetails.VsdId;
                                            photoItem.ImageDetails.VstId = vstId;
                                            SectionPhotoGraphDetails.ImageDetails.Add(photoItem.ImageDetails);
                                        }
                                        imageDetails.Add(SectionPhotoGraphDetails);
                                        //Empty temporary directories after getting document path
                                        if (Device.RuntimePlatform == "iOS")
                                        {
                                            // Runs once per photo group, after that group's files
                                            // have been written.
                                            DependencyService.Get<ISave>().DeleteDirectory();
                                        }

                                    }
                                    // All group rows go to the service in one call, with true
                                    // marking them as image rows.
                                    response += await _localInspectionService.SaveVesInspectionSectionQuestionsDetails(imageDetails, true);
                                    // Updated only when photo rows were actually saved. Otherwise
                                    // the flag keeps its previous value.
                                    _VESInspectionSection.IsPhotographsFilled = PhotographsTabItemViewModel.IsMandatory ? PhotographsTabItemViewModel.IsCompleted : true;
                                }
                            }
                        }
                    }
                    else if (Device.RuntimePlatform != "iOS")
                    {
                        if (PhotographsTabItemAndroidViewModel != null)
                        {
                            if (!_VESInspectionSection.VisCouldNotInspect)
                            {
                                if (PhotographsTabItemAndroidViewModel.IsMandatory)
                                {
                                    // Same rule as the iOS branch: a mandatory photo tab narrows
                                    // both flags unless the section is marked could-not-inspect.
                                    IsInspectionDone = PhotographsTabItemAndroidViewModel.IsCompleted & IsInspectionDone;
                                    isNonGradingInspectionCompleted = IsGradingScaleApplicable ? isNonGradingInspectionCompleted : PhotographsTabItemAndroidViewModel.IsCompleted & isNonGradingInspectionCompleted;
                                }
                            }

                            if (PhotographsTabItemAndroidViewModel.ItemSource != null && (PhotographsTabItemAndroidViewModel.ItemSource.Any(x => !x.IsAddItem) || PhotographsTabItemAndroidViewModel.RemovedItems.Any()))
                            {
                                List<VESInspectionSectionDetails> imageDetails = new List<VESInspectionSectionDetails>();
                                List<PhotographDetailsWrapper> photoGraphsList = new List<PhotographDetailsWrapper>();
                                if (PhotographsTabItemAndroidViewModel.ItemSource.Any())
                                {
                                    // Unlike the iOS branch, the whole ItemSource is copied, add
                                    // placeholder included. The filter on the grouping line
                                    // removes the placeholder, so the groups end up the same.
                                    photoGraphsList.AddRange(PhotographsTabItemAndroidViewModel.ItemSource.ToList());
                                }

                                if (PhotographsTabItemAndroidViewModel.RemovedItems.Any())
                                {
                                    photoGraphsList.AddRange(PhotographsTabItemAndroidViewModel.RemovedItems);
                                }

                                List<IGrouping<string, PhotographDetailsWrapper>> photoGraphsGroupedList = photoGraphsList.Where(x => !x.IsAddItem).ToList().GroupBy(x => x.Entity?.SectionDetailId).ToList();

                                if (photoGraphsGroupedList != null && photoGraphsGroupedList.Any())
                                {
                                    foreach (var faceGroupedItems in photoGraphsGroupedList)
                                    {
                                        VESInspectionSectionDetails SectionPhotoGraphDetails = new VESInspectionSectionDetails();
                                        // Same grouping, id reuse and deletion rules as the iOS
                                        // branch: the first non-blank VsdId in a group is kept,
                                        // and the row is deleted only when every photo in it is
                                        // deleted.
                                        if (faceGroupedItems.ToList().Any(x => !string.IsNullOrWhiteSpace(x.VsdId)))
                                        {
                                            SectionPhotoGraphDetails.VsdId = faceGroupedItems.ToList().FirstOrDefault(x => !string.IsNullOrWhiteSpace(x.VsdId)).VsdId;
                                        }
                                        else
                                        {
                                            SectionPhotoGraphDetails.VsdId = Guid.NewGuid().ToString();
                                        }
                                        SectionPhotoGraphDetails.VisId = _VESInspectionSection.VisID;
                                        SectionPhotoGraphDetails.IsDeleted = faceGroupedItems.ToList().All(x => x.ImageDetails.IsDeleted);
                                        var item = faceGroupedItems.FirstOrDefault();
                                        if (item.Entity != null)
                                        {
                                            SectionPhotoGraphDetails.Description = item.Entity.Description;
                                            SectionPhotoGraphDetails.Sequence = item.Entity.Sequence;
                                            SectionPhotoGraphDetails.SdlId = item.Entity.SectionDetailId;
                                            SectionPhotoGraphDetails.Type = item.Entity.DetailType;
                                            SectionPhotoGraphDetails.QuestionType = item.Entity.QuestionType;
                                        }
                                        if (SectionPhotoGraphDetails.ImageDetails == null)
                                        {
                                            SectionPhotoGraphDetails.ImageDetails = new List<DocAttachment>();
                                        }
                                        foreach (var photoItem in faceGroupedItems.ToList())
                                        {
                                            string fileFullPath = "";
                                            await Task.Delay(150);

                                            // As on iOS, only photos without a DatId are decoded
                                            // and written, and the DatId is assigned afterwards so
                                            // the file is written only once per photo.
                                            if (string.IsNullOrWhiteSpace(photoItem.ImageDetails.DatId))
                                            {
                                                var byteArray = Convert.FromBase64String(photoItem.ImageDetails.DocInString);
                                                var stream = new System.IO.MemoryStream(byteArray);
                                                try
                                                {
                                                    var isWriteAccess = await CheckAndRequestWriteStoragePermission();
                                                    if (Device.RuntimePlatform == "Android")
                                                    {
                                                        if (photoItem.ImageDetails.Finding_Photo_ID != null)
                                                        {
                                                            fileFullPath = await DependencyService.Get<ISave>().GetDownloadedImagesFilePath(photoItem.ImageDetails.FileExtension, stream, "imagesFolder", "", true);
                                                        }
                                                        else
                                                        {
                                                            fileFullPath = await DependencyService.Get<ISave>().GetDownloadedImagesFilePath(photoItem.ImageDetails.FileExtension, stream, "imagesFolder", "", false);
                                                        }
                                                    }
                                                    else if (Device.RuntimePlatform == "iOS")
                                                    {
                                                        if (photoItem.ImageDetails.Finding_Photo_ID != null)
                                                        {
                                                            fileFullPath = await DependencyService.Get<ISave>().GetDownloadedImagesPath(photoItem.ImageDetails.FileExtension, stream, "imagesFolder", "", true);
                                                        }
                                                        else
                                                        {
                                                            fileFullPath = await DependencyService.Get<ISave>().GetDownloadedImagesPath(photoItem.ImageDetails.FileExtension, stream, "imagesFolder", "", false);
                                                        }
                                                    }
                                                }
                                                catch (System.Exception ex)
                                                { }
                                            }
                                            if (string.IsNullOrWhiteSpace(photoItem.ImageDetails.DatId))
                                            {
                                                photoItem.ImageDetails.DatId = Guid.NewGuid().ToString();
                                            }

                                            photoItem.ImageDetails.VsdId = SectionPhotoGraphDetails.VsdId;
                                            photoItem.ImageDetails.VstId = vstId;
                                            SectionPhotoGraphDetails.ImageDetails.Add(photoItem.ImageDetails);
                                        }
                                        imageDetails.Add(SectionPhotoGraphDetails);
                                        //Empty temporary directories after getting document path
                                        if (Device.RuntimePlatform == "iOS")
                                        {
                                            DependencyService.Get<ISave>().DeleteDirectory();
                                        }

                                    }
                                    // Saves all photo group rows in one call, flagged as image
                                    // rows.
                                    response += await _localInspectionService.SaveVesInspectionSectionQuestionsDetails(imageDetails, true);
                                    if (Device.RuntimePlatform == "iOS")
                                    {
                                        _VESInspectionSection.IsPhotographsFilled = PhotographsTabItemAndroidViewModel.IsMandatory ? PhotographsTabItemAndroidViewModel.IsCompleted : true;
                                    }
                                    else
                                    {
                                        _VESInspectionSection.IsPhotographsFilled = PhotographsTabItemAndroidViewModel.IsMandatory ? PhotographsTabItemAndroidViewModel.IsCompleted : true;
                                    }
            
                                }
                            }
                        }
                    }
                    
                    // With grading applicable, the section is complete when IsInspectionDone
                    // holds; otherwise the non-grading flag decides. For example, with grading not
                    // applicable, findings not required, questions complete and a mandatory photo
                    // tab incomplete, the non-grading flag becomes false and the section is not
                    // complete.
                    _VESInspectionSection.VisIsInspectioncompleted = IsGradingScaleApplicable ? IsInspectionDone : isNonGradingInspectionCompleted;
                    
                    // Child completion is queried only for sections with children. For any other
                    // section IsChildInspectionDone stays true, so overall completion equals the
                    // section's own completion.
                    if (HasChilds)
                    {
                        IsChildInspectionDone = await _localInspectionService.IsAllChildInsepctionCompleted(_VESInspectionSection.VisID);
                    }
                    _VESInspectionSection.VisIsOverAllInpsectionCompleted = _VESInspectionSection.VisIsInspectioncompleted &IsChildInspectionDone;

                    // Second write of the section, now carrying the completion and filled flags
                    // worked out above.
                    response += await _localInspectionService.SaveVesInspectionSectionDetails(_VESInspectionSection);
                }

                // Any positive total counts as success, even if only the first section write
                // returned a positive value. On success, the parent chain is updated and a refresh
                // message is sent with this view model as sender.
                if (response > 0)
                {
                    try
                    {
                        await CheckAndSetParentInspectionComplete(_VESInspectionSection);
                        MessagingCenter.Send(this, MessagingTokens.RefreshDetailsToken, true);
                    }

                    catch (Exception ex)
                    {
                        ExceptionService.Error(GetType().Name, ex);

                        await _pageDialogService?.DisplayAlertAsync("Failed", "No changes saved.", "OK");
                    }
                }
                else
                    await _pageDialogService?.DisplayAlertAsync("Failed", "No changes saved.", "OK");

                // The page navigates back whether or not the save succeeded. The section is passed
                // along, and ShouldRefresh is added only when the page was not opened from the
                // master section page.
                NavigationParameters parameter = new NavigationParameters();
                parameter.Add(NavigationParams.SectionDetails, VESInspectionSection);
                if(!IsFromMasterSectionPage)
                {
                    parameter.Add(NavigationParams.ShouldRefresh, true);
                }
                await NavigateBack(parameter);
            }
            catch (Exception ex)
            {
                ExceptionService.Error(GetType().Name, ex);

                await _pageDialogService?.DisplayAlertAsync("Failed", "No changes saved.", "OK");
            }
            // Re-enables SaveCommand through its observed IsBusy property. This also runs after
            // the catch, so the command is usable again after a failed save.
            IsBusy = false;
        }
        /// <summary>
        /// method for Check permission request
        /// </summary>
        /// <returns></returns>
        public async Task<bool> CheckAndRequestWriteStoragePermission()
        {
            // Reads the current storage-write permission status without prompting.
            var status = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();

            // If we already have it, just continue
            if (status == PermissionStatus.Granted)
                return status == PermissionStatus.Granted;

            //if you are in iOS and the status is denied it should go directly to settings
            // because in ios the popup appears only once per app install so if you denied
            // then the popup wont show anymore
            if (status == PermissionStatus.Denied && DeviceInfo.Platform == DevicePlatform.iOS)
            {
                return status == PermissionStatus.Granted;
            }

            // Check if we should show an explanation
            if (Permissions.ShouldShowRationale<Permissions.StorageWrite>())
            {
            }

            // Reached for every status other than granted, and other than denied on iOS. It shows
            // the system prompt and returns whether the user granted the permission.
            status = await Permissions.RequestAsync<Permissions.StorageWrite>();

            return status == PermissionStatus.Granted;
        }

        /// <summary>
        /// Walks up the VisIdParent chain. Each parent is reloaded by id, its child-derived flags
        /// and counts are recomputed through the service and saved, and the method then recurses
        /// with that parent. The walk ends at a section whose VisIdParent is blank. Exceptions stop
        /// the walk and are not passed on to the save.
        /// </summary>
        private async Task CheckAndSetParentInspectionComplete(VESInspectionSection vesSectionDetails)
        {
            try
            {
                // A section with no parent id, such as a top-level section, changes nothing here.
                if (vesSectionDetails != null && !string.IsNullOrWhiteSpace(vesSectionDetails.VisIdParent))
                {
                    VESInspectionSection parentInspectionSection = await _localInspectionService.GetVesInspectionSectionDetailsById(vesSectionDetails.VisIdParent, false);
                    if (parentInspectionSection != null)
                    {
                        parentInspectionSection.IsChildMandatoryCompleted = await _localInspectionService.IsChildCompleted(parentInspectionSection.VisID);
                        // Both completion flags end up equal to IsChildMandatoryCompleted, because
                        // the overall flag ANDs that value with itself.
                        parentInspectionSection.VisIsInspectioncompleted = parentInspectionSection.IsChildMandatoryCompleted;
                        parentInspectionSection.VisIsOverAllInpsectionCompleted = parentInspectionSection.VisIsInspectioncompleted && parentInspectionSection.IsChildMandatoryCompleted;
                        var parentCompletionCounts = await _localInspectionService.GetSectionCompletionCounts(parentInspectionSection.VisID);
                        // A null counts result is stored as zero.
                        parentInspectionSection.TotalChildSectionsInspectionCompleted = parentCompletionCounts != null ? parentCompletionCounts.TotalChildSectionsInspectionCompleted : 0;
                        parentInspectionSection.IsChildRatingsFilled = await _localInspectionService.AreChildRatingsFilled(parentInspectionSection.VisID);
                        parentInspectionSection.IsChildPhotographsFilled = await _localInspectionService.AreChildPhotographsFilled(parentInspectionSection.VisID);
                        parentInspectionSection.IsChildQuestionsFilled = await _localInspectionService.AreChildQuestionsFilled(parentInspectionSection.VisID);
                        parentInspectionSection.IsChildFindingsFilled = await _localInspectionService.AreChildFindingsFilled(parentInspectionSection.VisID);
                        parentInspectionSection.IsChildFindingRequired = await _localInspectionService.IsAnyChildFindingsRequired(parentInspectionSection.VisID);

                        await _localInspectionService.SaveVesInspectionSectionDetails(parentInspectionSection);

                        // Recursion depth equals the number of ancestors. Each level is saved
                        // before the next one up is read, so a grandparent's child queries see its
                        // child's updated flags.
                        await CheckAndSetParentInspectionComplete(parentInspectionSection);
                    }
                    else
                    {
                        // When the parent id is set but no parent record is found, the current
                        // section itself is reloaded by its own VisID and refreshed as the top
                        // level. Unlike the parent branch, this does not change its completion
                        // flags.
                        VESInspectionSection topLevelParent = await _localInspectionService.GetVesInspectionSectionDetailsById(vesSectionDetails.VisID, false);
                        if (topLevelParent != null)
                        {
                            var parentCompletionCounts = await _localInspectionService.GetSectionCompletionCounts(topLevelParent.VisID);
                            topLevelParent.TotalChildSectionsInspectionCompleted = parentCompletionCounts != null ? parentCompletionCounts.TotalChildSectionsInspectionCompleted : 0;
                            topLevelParent.IsChildMandatoryCompleted = await _localInspectionService.IsChildCompleted(topLevelParent.VisID);
                            topLevelParent.IsChildRatingsFilled = await _localInspectionService.AreChildRatingsFilled(topLevelParent.VisID);
                            topLevelParent.IsChildPhotographsFilled = await _localInspectionService.AreChildPhotographsFilled(topLevelParent.VisID);
                            topLevelParent.IsChildQuestionsFilled = await _localInspectionService.AreChildQuestionsFilled(topLevelParent.VisID);
                            topLevelParent.IsChildFindingsFilled = await _localInspectionService.AreChildFindingsFilled(topLevelParent.VisID);
                            topLevelParent.IsChildFindingRequired = await _localInspectionService.IsAnyChildFindingsRequired(topLevelParent.VisID);

                            await _localInspectionService.SaveVesInspectionSectionDetails(topLevelParent);
                        }
                    }
                }
            }
            catch (Exception)
            { }
        }

        private void ExecuteCancelInspectionDetails()
        {
            // Goes back without navigation parameters, so the previous page receives no section
            // and no refresh flag. The returned task is not awaited, so the method returns before
            // navigation finishes.
            _navigationService?.GoBackAsync();
        } 
        #endregion
    }
}
