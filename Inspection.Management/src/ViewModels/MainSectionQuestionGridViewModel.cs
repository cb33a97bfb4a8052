/*
 * Drives an inspection report screen that shows one visit's sections as a grid of questions, with
 * condition ratings, user-defined answers, risk-rating totals and pending-item filters. Initialize
 * loads the visit, its two scale lists and every section with its questions and saved answers into
 * SectionList and a private full question list. It also loads the previous visit's answers for
 * comparison. It then selects the first top-level section, whose setter runs FilterList to fill
 * QuestionsList for the grid. Answer edits come back through SaveInspectionDetailsCommand or the
 * per-question change callback and are written to the local inspection service. The isclosing
 * flag, set by every navigation override and cleared by AutoRefresh, makes the save and rating
 * handlers ignore input until the next refresh.
 */
using Inspection.Management.Common;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Model.Entities.Shared;
using Inspection.Management.Model.Entities.Wrappers;
using Inspection.Management.Model.Enums;
using Inspection.Management.Models.Entities.Dbo;
using Inspection.Management.Models.Entities.Wrappers;
using Inspection.Management.Models.Helper;
using Inspection.Management.Services;
using Inspection.Management.Services.DependencyService;
using Inspection.Management.ViewModels.Base;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Telerik.XamarinForms.DataControls;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Inspection.Management.ViewModels
{
    /// <summary>
    /// IsBusy, NavigationParameters, NavigateAsync, NavigateBack, Title and ExceptionService are
    /// used here but not declared, so they come from BaseViewModel. Properties go through
    /// SetProperty, so a new value replaces the field and notifies bound views.
    /// </summary>
    public class MainSectionQuestionGridViewModel : BaseViewModel
    {
        private readonly ILocalInspectionService _LocalInspectionService;
        private readonly IPageDialogService _pageDialogService;
        private readonly INavigationService _navigationService;
        /// <summary>
        /// Score bands loaded by SetRiskRatingRangeList. Initialize picks the band that contains
        /// OverallRiskRating, and a null or empty list hides the rating through
        /// IsRiskRatingVisible.
        /// </summary>
        private List<InspectionTemplateScale> _InspectionRiskRatingScaleList;

        #region Private Properties

        /// <summary>
        /// Every section of the visit in Sequence order, rebuilt in place by Initialize. FilterList
        /// reads it to find the child sections of the selected group.
        /// </summary>
        private ObservableCollection<SectionHierarchy> _SectionList = new ObservableCollection<SectionHierarchy>();
        private bool _IsPopupOpen;
        private bool _IsEditable = false;
        private DelegateCommand _ManageFindingsCommand;
        /// <summary>
        /// Level-0 sections offered as group filters. Initialize replaces the whole collection, so
        /// views must bind to the property and not keep an old instance.
        /// </summary>
        private ObservableCollection<SectionHierarchy> _GroupFilterList = new ObservableCollection<SectionHierarchy>();
        private decimal _OverallRiskRating;
        private InspectionTemplateScale _RiskRatingDetails;
        /// <summary>
        /// Condition scale used to turn stored ScaleId values back into display items and to match
        /// typed rating text. It must be loaded before sections are processed.
        /// </summary>
        private List<InspectionTemplateScale> _InspectionScaleList;
        /// <summary>
        /// Grid rows for the selected group, filled only by FilterList. The save handler also reads
        /// it to recompute a section's findings-required flag, so only rows currently listed here
        /// are counted.
        /// </summary>
        private ObservableCollection<InspectionTemplateSectionDetailsWrapper> _QuestionsList;
        /// <summary>
        /// Every question wrapper of the visit, ordered by section name and then question Sequence.
        /// FilterList draws its rows from it, and string-based navigation looks sections up in it
        /// by name.
        /// </summary>
        private List<InspectionTemplateSectionDetailsWrapper> _localQuestionList;
        /// <summary>
        /// Collects every question wrapper while Initialize runs, so each section's risk-rating sum
        /// can be recomputed and written back to all rows of that section.
        /// </summary>
        private ObservableCollection<InspectionTemplateSectionDetailsWrapper> _UserDefinedRiskratingQuestList;
        /// <summary>
        /// Copied into each question wrapper's StartDate when Initialize builds the wrapper.
        /// </summary>
        private DateTime? _StartDate;
        bool _IsHierarchyView;
        bool _IsCopyingPrevInspection;
        private int _CompletionPercentage = default;
        private bool _IsFilterPopup;
        private bool _IsCopyPrevInspectionPopup;
        private bool _IsPendingratings;
        private bool _IsPendingfindings;
        private bool _IsPendingphotographs;
        private PendingFilters _SelectedPendingFilter;
        private int _TotalPendingratingCount;
        private int _TotalPendingPhotographCount;
        private int _TotalPendingQuestionCount;
        /// <summary>
        /// Both popup view models are built in the constructor with the same service instances as
        /// this one.
        /// </summary>
        private ExecuteSummaryViewModel _ExecuteSummaryViewModel;
        private CommentsPopupViewModel _CommentsPopupViewModel;
        bool _CanEditInspection;
        #endregion Private Properties
        #region Public Properties
        public bool IsEditable
        {
            get
            {
                return _IsEditable;
            }
            set
            {
                SetProperty(ref _IsEditable, value);
            }
        }
        /// <summary>
        /// Created on first read and cached, like every command property below, so all bindings
        /// share one command instance.
        /// </summary>
        public DelegateCommand ManageFindingsCommand => _ManageFindingsCommand ?? (_ManageFindingsCommand = new DelegateCommand(ExecuteManageFindingsCommand));
        public decimal OverallRiskRating
        {
            get
            {
                return _OverallRiskRating;
            }
            set
            {
                SetProperty(ref _OverallRiskRating, value);

            }
        }
        public InspectionTemplateScale RiskRatingDetails
        {
            get
            {
                return _RiskRatingDetails;
            }
            set
            {
                SetProperty(ref _RiskRatingDetails, value);

            }
        }
        public List<InspectionTemplateScale> InspectionScaleList
        {
            get => _InspectionScaleList;
            set => SetProperty(ref _InspectionScaleList, value);
        }
        public ObservableCollection<SectionHierarchy> SectionList
        {
            get => _SectionList;
            set => SetProperty(ref _SectionList, value);
        }
        public ObservableCollection<SectionHierarchy> GroupFilterList
        {
            get => _GroupFilterList;
            set => SetProperty(ref _GroupFilterList, value);
        }
        public ObservableCollection<InspectionTemplateSectionDetailsWrapper> QuestionsList
        {
            get => _QuestionsList;
            set => SetProperty(ref _QuestionsList, value);
        }
        public ObservableCollection<InspectionTemplateSectionDetailsWrapper> UserDefinedRiskratingQuestList
        {
            get => _UserDefinedRiskratingQuestList;
            set => SetProperty(ref _UserDefinedRiskratingQuestList, value);
        }
        /// <summary>
        /// Flipped by SwitchViewCommand, and by nothing else in this class.
        /// </summary>
        public bool IsHierarchyView
        {
            get => _IsHierarchyView;
            set => SetProperty(ref _IsHierarchyView, value);
        }
        /// <summary>
        /// Guard for ExecuteCopyPrevInspCommand: while true, further copy requests return at once.
        /// </summary>
        public bool IsCopyingPrevInspection
        {
            get => _IsCopyingPrevInspection;
            set => SetProperty(ref _IsCopyingPrevInspection, value);
        }
        public int CompletionPercentage
        {
            get => _CompletionPercentage;
            set => SetProperty(ref _CompletionPercentage, value);
        }
        public bool IsFilterPopup
        {
            get => _IsFilterPopup;
            set => SetProperty(ref _IsFilterPopup, value);
        }
        public bool IsCopyPrevInspectionPopup
        {
            get => _IsCopyPrevInspectionPopup;
            set => SetProperty(ref _IsCopyPrevInspectionPopup, value);
        }
        public bool IsPendingratings
        {
            get => _IsPendingratings;
            set => SetProperty(ref _IsPendingratings, value);
        }
        public bool IsPendingfindings
        {
            get => _IsPendingfindings;
            set => SetProperty(ref _IsPendingfindings, value);
        }
        public bool IsPendingphotographs
        {
            get => _IsPendingphotographs;
            set => SetProperty(ref _IsPendingphotographs, value);
        }
        public PendingFilters SelectedPendingFilter
        {
            get => _SelectedPendingFilter;
            set => SetProperty(ref _SelectedPendingFilter, value);
        }
        public int TotalPendingratingCount
        {
            get => _TotalPendingratingCount;
            set => SetProperty(ref _TotalPendingratingCount, value);
        }
        public int TotalPendingPhotographCount
        {
            get => _TotalPendingPhotographCount;
            set => SetProperty(ref _TotalPendingPhotographCount, value);
        }
        public int TotalPendingQuestionCount
        {
            get => _TotalPendingQuestionCount;
            set => SetProperty(ref _TotalPendingQuestionCount, value);
        }
        private int _TotalPendingFindingsCount;
        public int TotalPendingFindingsCount
        {
            get => _TotalPendingFindingsCount;
            set => SetProperty(ref _TotalPendingFindingsCount, value);
        }
        private bool _IsSynced;
        /// <summary>
        /// Set in Initialize by combining the navigation parameter with the visit's sync, export
        /// and transfer flags. Its negation is passed to each service load.
        /// </summary>
        public bool IsSynced
        {
            get => _IsSynced;
            set => SetProperty(ref _IsSynced, value);
        }
        private bool _IsRiskRatingVisible;
        public bool IsRiskRatingVisible
        {
            get => _IsRiskRatingVisible;
            set => SetProperty(ref _IsRiskRatingVisible, value);
        }
        private VesVisit _VesVisitDetails;

        public VesVisit VesVisitDetails
        {
            get => _VesVisitDetails;
            set => SetProperty(ref _VesVisitDetails, value);
        }
        public ExecuteSummaryViewModel ExecuteSummaryViewModel
        {
            get => _ExecuteSummaryViewModel;
            set => SetProperty(ref _ExecuteSummaryViewModel, value);
        }
        public CommentsPopupViewModel CommentsPopupViewModel
        {
            get => _CommentsPopupViewModel;
            set => SetProperty(ref _CommentsPopupViewModel, value);
        }
        public bool IsPopupOpen
        {
            get
            {
                return _IsPopupOpen;
            }

            set
            {
                SetProperty(ref _IsPopupOpen, value);
            }
        }
        public bool CanEditInspection
        {
            get
            {
                return _CanEditInspection;
            }
            set
            {
                SetProperty(ref _CanEditInspection, value);
            }
        }
        /// <summary>
        /// Clears isclosing before going back, so this view model accepts edits again if it is
        /// shown after the back navigation.
        /// </summary>
        public DelegateCommand SwitchHierarchyCommand => _SwitchHierarchyCommand ?? (_SwitchHierarchyCommand = new DelegateCommand(ExecuteSwitchHierarchyCommand));
        public DelegateCommand<object> NavigateDataEntryCommand => _NavigateDataEntryCommand ?? (_NavigateDataEntryCommand = new DelegateCommand<object>(ExecuteNavigateDataEntryCommand));
        public DelegateCommand<object> SaveInspectionDetailsCommand => _SaveInspectionDetailsCommand ?? (_SaveInspectionDetailsCommand = new DelegateCommand<object>(ExecuteSaveInspectionDetailsCommand));
        /// <summary>
        /// Saves one question's answer row and refreshes the findings flag of its section. The
        /// argument must be an InspectionTemplateSectionDetailsWrapper; any other value, including
        /// null, is ignored.
        /// </summary>
        private async void ExecuteSaveInspectionDetailsCommand(object obj)
        {
            if (obj is InspectionTemplateSectionDetailsWrapper)
            {
                var selectedDetails = obj as InspectionTemplateSectionDetailsWrapper;
                // Input is dropped while isclosing is true (from any navigation until AutoRefresh)
                // or while IsBusy is true (for the whole of Initialize).
                if (selectedDetails != null && !isclosing && !IsBusy)
                {
                    // Links the answer row to its template question before it is written.
                    selectedDetails.Details.SdlId = selectedDetails.Entity.SectionDetailId;
                    // A blank id marks a row that has never been saved, so a new GUID is created.
                    // Later saves keep that id, so the same row is updated.
                    if (string.IsNullOrWhiteSpace(selectedDetails.Details.VsdId))
                    {
                        selectedDetails.Details.VsdId = Guid.NewGuid().ToString();
                    }
                    // True when any row in QuestionsList with the same section VisID has a
                    // selected user-defined answer whose QalIsFindingRequired is true. Example:
                    // answers A (not required) and B (required) in one section give true. Clearing
                    // B and saving again gives false.
                    selectedDetails.SectionHierarchyQuesGrid.Entity.IsFindingsRequired = QuestionsList.Where(x => x.SectionHierarchyQuesGrid.Entity.VisID == selectedDetails.SectionHierarchyQuesGrid.Entity.VisID).Any(y => y.SelectedUserDefinedAns?.QalIsFindingRequired == true);
                    // The section row with the recomputed flag is written first, then the single
                    // answer row, wrapped in a one-item list.
                    var sectionsaveresult = await _LocalInspectionService.SaveVesInspectionSectionDetails(selectedDetails.SectionHierarchyQuesGrid.Entity);
                    var result = await _LocalInspectionService.SaveVesInspectionSectionQuestionsDetails(new List<VESInspectionSectionDetails> { (obj as InspectionTemplateSectionDetailsWrapper).Details }, false);
                }
            }
        }
        public DelegateCommand EditInspectionCommand => _EditInspectionCommand ?? (_EditInspectionCommand = new DelegateCommand(ExecuteEditCommand));
        public DelegateCommand RefreshInspectionCommand => _RefreshInspectionCommand ?? (_RefreshInspectionCommand = new DelegateCommand(ExecuteRefreshCommand));
        private DelegateCommand _SwitchHierarchyCommand;
        private DelegateCommand<object> _NavigateDataEntryCommand;
        private DelegateCommand<object> _SaveInspectionDetailsCommand;
        private DelegateCommand _EditInspectionCommand;
        private DelegateCommand _RefreshInspectionCommand;
        /// <summary>
        /// Receives a dictionary from the view, holding the tapped section node and the text typed
        /// into its rating field.
        /// </summary>
        public DelegateCommand<object> SetSelectedRatingCommand => _SetSelectedRatingCommand ?? (_SetSelectedRatingCommand = new DelegateCommand<object>(ExecuteSetSelectedRatingCommand));
        private DelegateCommand<object> _SetSelectedRatingCommand;
        /// <summary>
        /// Maps typed rating text to a scale item on a section node. Only the in-memory node and
        /// its entity change; nothing is written to the service here.
        /// </summary>
        private async void ExecuteSetSelectedRatingCommand(object parameters)
        {
            var paramDic = parameters as Dictionary<string, object>;
            if (paramDic != null && !isclosing && !IsBusy)
            {
                if (paramDic.ContainsKey(NavigationParams.SelectedNodeBindingContext))
                {
                    var selectedNode = paramDic[NavigationParams.SelectedNodeBindingContext] as SectionHierarchy;
                    if (selectedNode != null)
                    {
                        // Without a SelectedRatingText key the node keeps its current rating.
                        if (paramDic.ContainsKey(NavigationParams.SelectedRatingText))
                        {
                            string autoCompletetext = paramDic[NavigationParams.SelectedRatingText] as string;
                            if (!string.IsNullOrWhiteSpace(autoCompletetext))
                            {
                                // A case-sensitive, culture-sensitive prefix match, where the
                                // first hit in InspectionScaleList order wins. If two descriptions
                                // both start with the typed text, the one listed earlier is
                                // chosen.
                                var selectedrating = InspectionScaleList.FirstOrDefault(x => x.ItemFullDescription.StartsWith(autoCompletetext));
                                if (selectedrating != null)
                                {
                                    selectedNode.SelectedItem = selectedrating;
                                    selectedNode.Entity.ConditionalRating = selectedrating.ScaleId;
                                }
                                else
                                {
                                    // Text that matches no scale item clears both the displayed
                                    // item and the stored ScaleId, so the two never disagree.
                                    selectedNode.SelectedItem = null;
                                    selectedNode.Entity.ConditionalRating = null;
                                }
                            }
                            else
                            {
                                // Empty or whitespace text clears the rating in the same way.
                                selectedNode.SelectedItem = null;
                                selectedNode.Entity.ConditionalRating = null;
                            }
                        }
                    }
                }
            }
        }
        public DelegateCommand<object> NavigateFindingsCommand => _NavigateFindingsCommand ?? (_NavigateFindingsCommand = new DelegateCommand<object>(ExecuteNavigateFindingsCommand));
        public DelegateCommand DeleteReportCommand => _deleteReportCommand ?? (_deleteReportCommand = new DelegateCommand(ConfirmDeleteReport));
        private DelegateCommand<object> _NavigateFindingsCommand;
        private DelegateCommand _deleteReportCommand;
        /// <summary>
        /// Opens the summary popup for the tapped visit.
        /// </summary>
        public DelegateCommand<object> NavigateSummaryCommand => _NavigateSummaryCommand ?? (_NavigateSummaryCommand = new DelegateCommand<object>(ExecuteNavigateSummaryCommandd));
        private DelegateCommand<object> _NavigateSummaryCommand;
        public DelegateCommand<object> OpenCommentsPopupCommand => _OpenCommentsPopupCommand ?? (_OpenCommentsPopupCommand = new DelegateCommand<object>(ExecuteOpenCommentsPopupCommand));
        private DelegateCommand<object> _OpenCommentsPopupCommand;
        public DelegateCommand SearchSectionCommand => _SearchSectionCommand ?? (_SearchSectionCommand = new DelegateCommand(ExecuteSearchSectionCommand));
        private DelegateCommand _SearchSectionCommand;
        /// <summary>
        /// The three Pending*Command handlers toggle their filter flags; the *cross handlers only
        /// switch them off.
        /// </summary>
        public DelegateCommand PendingRatingsCommand => _PendingRatingsCommand ?? (_PendingRatingsCommand = new DelegateCommand(ExecutePendingRatingsCommandAsync));
        public DelegateCommand PendingratingcrossCommand => _PendingratingcrossCommand ?? (_PendingratingcrossCommand = new DelegateCommand(ExecutePendingratingcrossCommand));
        public DelegateCommand PendingfindingcrossCommand => _PendingfindingcrossCommand ?? (_PendingfindingcrossCommand = new DelegateCommand(ExecutePendingfindingcrossCommand));
        public DelegateCommand PendingphotoscrossCommand => _PendingphotoscrossCommand ?? (_PendingphotoscrossCommand = new DelegateCommand(ExecutePendingphotoscrossCommand));
        public DelegateCommand PendingFindingsCommand => _PendingFindingsCommand ?? (_PendingFindingsCommand = new DelegateCommand(ExecutePendingFindingsCommandAsync));
        public DelegateCommand PendingPhotographsCommand => _PendingPhotographsCommand ?? (_PendingPhotographsCommand = new DelegateCommand(ExecutePendingPhotographsCommandAsync));
        public DelegateCommand FilterPopupCommand => _FilterPopupCommand ?? (_FilterPopupCommand = new DelegateCommand(ExecuteFilterPopupCommand));
        public DelegateCommand FilterPopupCloseCommand => _FilterPopupCloseCommand ?? (_FilterPopupCloseCommand = new DelegateCommand(ExecuteFilterPopupCloseCommand));
        private DelegateCommand _PendingRatingsCommand;
        private DelegateCommand _PendingratingcrossCommand;
        private DelegateCommand _PendingfindingcrossCommand;
        private DelegateCommand _PendingphotoscrossCommand;
        private DelegateCommand _PendingFindingsCommand;
        private DelegateCommand _PendingPhotographsCommand;
        private DelegateCommand _FilterPopupCommand;
        private DelegateCommand _FilterPopupCloseCommand;
        /// <summary>
        /// Popup text built by ExecuteCopyPrevinspectionCommand from the two visits' dates.
        /// </summary>
        public string CopyPrevinsptext
        {
            get
            {
                return _CopyPrevinsptext;
            }
            set
            {
                SetProperty(ref _CopyPrevinsptext, value);
            }
        }
        /// <summary>
        /// Progress text written from the background copy through the callback passed to
        /// CopyInspectionData.
        /// </summary>
        public string CopiedDataCompletionsDetails
        {
            get
            {
                return _CopiedDataCompletionsDetails;
            }
            set
            {
                SetProperty(ref _CopiedDataCompletionsDetails, value);
            }
        }
        public DelegateCommand CopyPrevInspPopupCloseCommand => _CopyPrevInspPopupCloseCommand ?? (_CopyPrevInspPopupCloseCommand = new DelegateCommand(ExecuteCopyPrevInspPopupCloseCommand));
        public DelegateCommand<object> CopyPrevInspCommand => _CopyPrevInspCommand ?? (_CopyPrevInspCommand = new DelegateCommand<object>(ExecuteCopyPrevInspCommand));
        public DelegateCommand<object> NavigateInspectionPageCommand => _NavigateInspectionPageCommand ?? (_NavigateInspectionPageCommand = new DelegateCommand<object>(ExecuteNavigateInspectionPageCommand));
        public DelegateCommand<object> NavigateAttachmentsCommand => _NavigateAttachmentsCommand ?? (_NavigateAttachmentsCommand = new DelegateCommand<object>(ExecuteNavigateAttachmentsCommand));
        public DelegateCommand<object> NavigateViewQuestionsCommand => _NavigateViewQuestionsCommand ?? (_NavigateViewQuestionsCommand = new DelegateCommand<object>(ExecuteNavigateViewQuestionsPageCommand));
        public DelegateCommand CopyPrevinspectionCommand => _CopyPrevinspectionCommand ?? (_CopyPrevinspectionCommand = new DelegateCommand(ExecuteCopyPrevinspectionCommand));
        public DelegateCommand SwitchViewCommand => _SwitchViewCommand ?? (_SwitchViewCommand = new DelegateCommand(ExecuteSwitchViewCommand));
        /// <summary>
        /// Toggles between hierarchy and flat layout; no data is reloaded.
        /// </summary>
        private void ExecuteSwitchViewCommand()
        {
            IsHierarchyView = !IsHierarchyView;
        }
        public bool IsGridView
        {
            get => _IsGridView;
            set => SetProperty(ref _IsGridView, value);
        }
        

        private DelegateCommand _SwitchViewCommand;

        private DelegateCommand<Models.Entities.Wrappers.InspectionTemplateSectionWrapper> _NavigateInspectionPageUWPCommand;
        /// <summary>
        /// Items with child sections are ignored, so only leaf sections open the tab page. The rest
        /// go through the same handler as NavigateInspectionPageCommand.
        /// </summary>
        public DelegateCommand<Models.Entities.Wrappers.InspectionTemplateSectionWrapper> NavigateInspectionPageUWPCommand => _NavigateInspectionPageUWPCommand ?? (_NavigateInspectionPageUWPCommand = new DelegateCommand<Models.Entities.Wrappers.InspectionTemplateSectionWrapper>(Obj => { if (Obj.IsChildPresent) return; ExecuteNavigateInspectionPageCommand(Obj); }));
        public DelegateCommand CloseCommand => _CloseCommand ?? (_CloseCommand = new DelegateCommand(ExecuteCloseInspectionDetails));
        /// <summary>
        /// Set true by OnNavigatingTo, OnNavigatedTo, OnNavigatedFrom and data-entry navigation,
        /// and set false by AutoRefresh and SwitchHierarchyCommand. While it is true, the save and
        /// rating handlers do nothing.
        /// </summary>
        private bool isclosing = false;

        /// <summary>
        /// serverConnectionService is not kept here; it is only handed on to the two popup view
        /// models.
        /// </summary>
        public MainSectionQuestionGridViewModel(ILocalInspectionService localInspectionService,
            IPageDialogService pageDialogService,
            IServerConnectionService serverConnectionService,
            ISecurityService securityService,
            INavigationService navigationService,
            IExceptionService exceptionService,
            IConnectivityService connectivityService) : base(securityService, navigationService, exceptionService, connectivityService)
        {
            Title = "Inspection Report";
            _LocalInspectionService = localInspectionService;
            _pageDialogService = pageDialogService;
            _navigationService = navigationService;
            ExecuteSummaryViewModel = new ExecuteSummaryViewModel(localInspectionService, pageDialogService,serverConnectionService, securityService,navigationService, exceptionService, connectivityService);
            this.CommentsPopupViewModel = new CommentsPopupViewModel(localInspectionService, pageDialogService,serverConnectionService, securityService, navigationService, exceptionService, connectivityService);
            IsAutoRefreshingRequired = true;
        }
        /// <summary>
        /// Sends the refresh message, reloads everything through Initialize, and only then clears
        /// isclosing. If Initialize throws, isclosing keeps its previous value.
        /// </summary>
        public override async Task AutoRefresh()
        {
            // Subscribers are told to refresh before reloading starts; Initialize sends the same
            // message again when it ends.
            MessagingCenter.Send(this, MessagingTokens.RefreshDetailsToken, true);
            await Initialize();
            isclosing = false;
        }
        private bool _IsViewQuestion;

        /// <summary>
        /// Set by Initialize from the visit's IsGradingScaleApplicable flag.
        /// </summary>
        public bool IsViewQuestions
        {
            get
            {
                return _IsViewQuestion;
            }
            set
            {
                SetProperty(ref _IsViewQuestion, value);
            }
        }
        /// <summary>
        /// Wrapper received through navigation and handed on unchanged when the data-entry page is
        /// opened.
        /// </summary>
        VesVisitWrapper reportDetails;

        /// <summary>
        /// Rebuilds all screen state for the visit named by the VstId navigation parameter. The
        /// order matters. Visit details load first, because both scale loads use its TemplateId and
        /// CanEditInspection. The scales load before the sections, whose ratings are resolved
        /// against InspectionScaleList. Without a VstId parameter, the vstId and VesVisitDetails
        /// from an earlier run are reused.
        /// </summary>
        public override async Task Initialize()
        {
            // Stays true until the last line. If any await throws, it stays true, which is why
            // ExecuteRefreshCommand clears it in its catch.
            IsBusy = true;
            if (NavigationParameters != null && NavigationParameters.Any())
            {
                if (NavigationParameters.ContainsKey(NavigationParams.VstId))
                {
                   vstId = NavigationParameters.GetValue<string>(NavigationParams.VstId);
                    if(NavigationParameters.ContainsKey(NavigationParams.VesVisitWrapper))
                    {
                        reportDetails = NavigationParameters.GetValue<VesVisitWrapper>(NavigationParams.VesVisitWrapper);
                    }
                    VesVisitDetails = await _LocalInspectionService.GetVesVisitDetails(vstId, true, false);
                    // True only when the flag is explicitly false. Both null and true give false.
                    IsViewQuestions = VesVisitDetails.IsGradingScaleApplicable==false&& VesVisitDetails.IsGradingScaleApplicable.HasValue;

                    // Editing requires the visit to be neither data-synced, nor exported, nor
                    // flagged IsUsbdatatransferuwptoios.
                    CanEditInspection = !VesVisitDetails.IsDataSynced && !VesVisitDetails.IsUsbdatatransferuwptoios && !VesVisitDetails.IsExporteddata;
                    CompletionPercentage = await _LocalInspectionService.GetVeselInspectioncompletionlevel(vstId);
                    if (NavigationParameters.ContainsKey(NavigationParams.IsSynced))
                    {
                        IsSynced = NavigationParameters.GetValue<bool>(NavigationParams.IsSynced);
                    }
                    // A second load with different arguments; only its sync, export and transfer
                    // flags are read.
                    VesVisit vesVisit = await _LocalInspectionService.GetVesVisitDetails(vstId, false, false);
                    // By De Morgan this equals IsSynced (from navigation) OR IsUsbdatatransfer OR
                    // IsUsbdatatransferuwptoios OR IsExporteddata OR IsDataSynced. Example: not
                    // synced by navigation but exported gives true. Each load below then receives
                    // false as its last argument.
                    this.IsSynced = !(!this.IsSynced && !vesVisit.IsUsbdatatransfer && !vesVisit.IsUsbdatatransferuwptoios && !vesVisit.IsExporteddata) || vesVisit.IsDataSynced;
                }

            }
            await SetGeneralDropDown();
            await SetRiskRatingRangeList();
            // Collections are cleared in place rather than replaced, so bound views keep the same
            // instances and see them emptied.
            if (SectionList == null)
            {
                SectionList = new ObservableCollection<SectionHierarchy>();
            }
            SectionList.Clear();
            if (_localQuestionList == null)
            {
                _localQuestionList = new List<InspectionTemplateSectionDetailsWrapper>();
            }
            _localQuestionList.Clear();
            if (UserDefinedRiskratingQuestList == null)
            {
                UserDefinedRiskratingQuestList = new ObservableCollection<InspectionTemplateSectionDetailsWrapper>();
            }
            UserDefinedRiskratingQuestList.Clear();
            // The negated sync flag passed here is the same value passed for questions and
            // user-defined answers below.
            var sectionlist = await _LocalInspectionService.GetSectionListDataForGrid(vstId, !IsSynced);
            // Sections of the previous visit, used only to find earlier answers for comparison. A
            // null result just means no previous answers are shown.
            var pervsectionlist = await _LocalInspectionService.GetSyncDataDetails(VesVisitDetails.VstIdPrevious);
            if (sectionlist != null && sectionlist.Any())
            {
                List<InspectionTemplateSectionDetailsWrapper> questionsTemplateList = new List<InspectionTemplateSectionDetailsWrapper>();
                // Running total of the risk ratings of the selected user-defined answers, across
                // all sections where risk rating applies.
                decimal overallRiskRating = default(decimal);
                // Processing by section Sequence fixes the order of SectionList and of
                // UserDefinedRiskratingQuestList.
                foreach (var item in sectionlist.OrderBy(x=>x.Entity.SectionDetails.Sequence))
                {
                    // The previous visit's matching section must agree on both SecId and PtrId.
                    VESInspectionSection previousSectionItem = pervsectionlist?.FirstOrDefault(x => x.SecId == item.Entity.SecId && x.PtrId == item.Entity.PtrId);
                    string riskRatingApplicableID = EnumHelper.GetKeyValue(SubSectionAttributeType.RiskRatingApply).ToString();
                    // Only the RiskRatingApply attribute is requested for the section.
                    var attributesList = await _LocalInspectionService.GetInspectionSectionTypeDetailsList(item?.Entity?.SecId, new List<string> { riskRatingApplicableID }, CanEditInspection);
                    if (attributesList != null)
                    {
                        if (attributesList.Any(x => x.DetailType == riskRatingApplicableID))
                        {
                            // RiskRatingApplicable takes the IsRequired value of that attribute.
                            // With no such attribute it keeps whatever the service returned.
                            item.RiskRatingApplicable = attributesList.FirstOrDefault(x => x.DetailType == riskRatingApplicableID).IsRequired;
                        }
                    }
                    // A stored ConditionalRating id is turned back into display text and a scale
                    // item. An id that is not in InspectionScaleList gives null for both.
                    if (!string.IsNullOrWhiteSpace(item.Entity.ConditionalRating))
                    {
                        item.SelectedRatingText = InspectionScaleList.FirstOrDefault(x => x.ScaleId == item.Entity.ConditionalRating)?.ItemFullDescription;
                        item.SelectedGeneralCondition = InspectionScaleList.FirstOrDefault(x => x.ScaleId == item.Entity.ConditionalRating);
                    }
                    if (!string.IsNullOrWhiteSpace(item.PrevCondID))
                    {
                        item.SelectedPrevGeneralCondition = InspectionScaleList.FirstOrDefault(x => x.ScaleId == item.PrevCondID);
                    }
                    // Same value for every section, and assigned only inside this loop, so a visit
                    // with no sections keeps IsEditable from before. Unlike CanEditInspection, it
                    // also requires IsUsbdatatransfer to be false.
                    IsEditable = VesVisitDetails != null && !VesVisitDetails.IsDataSynced && !VesVisitDetails.IsUsbdatatransfer && !VesVisitDetails.IsExporteddata && !VesVisitDetails.IsUsbdatatransferuwptoios;
                    item.IsEditable = IsEditable;
                    SectionList.Add(item);
                    var quesList = await _LocalInspectionService.GetInspectionSectionQuestionsGridList(item.Entity?.SectionDetails?.SectionId, !IsSynced);
                    List<VESInspectionSectionDetails> quesAnswerList = null;
                    List<VESInspectionSectionDetails> prevquesAnswerList = null;
                    // Saved answers exist only for sections that already have a VisID; otherwise
                    // every question starts unanswered.
                    if (!string.IsNullOrWhiteSpace(item.Entity?.VisID))
                    {
                        quesAnswerList = await _LocalInspectionService.GetInspectionSectionQuestionAnswerList(item.Entity?.VisID);
                    }
                    if (!string.IsNullOrWhiteSpace(previousSectionItem?.VisID))
                    {
                        prevquesAnswerList = await _LocalInspectionService.GetInspectionSectionQuestionAnswerList(previousSectionItem.VisID);
                    }
                    if (quesList != null && quesList.ToList().Any())
                    {
                        // Numbering follows question Sequence, and a ReferenceNo replaces the
                        // number without pausing the counter. Example: three questions where the
                        // second has reference "A" are numbered "1", "A", "3".
                        int counter = 1;
                        foreach (var item1 in quesList.ToList().OrderBy(x => x.Sequence).ToList())
                        {
                            item1.QuestionNumber = Convert.ToString(counter);
                            if (!string.IsNullOrWhiteSpace(item1.ReferenceNo))
                            {
                                item1.QuestionNumber = item1.ReferenceNo;
                            }
                            VESInspectionSectionDetails answerDetails = null;
                            VESInspectionSectionDetails prevanswerDetails = null;
                            if (quesAnswerList != null && quesAnswerList.Any())
                            {
                                // Answers are matched to questions by SdlId equal to the
                                // question's SectionDetailId, first match.
                                answerDetails = quesAnswerList.FirstOrDefault(x => x.SdlId == item1.SectionDetailId);
                            }
                            if (prevquesAnswerList != null && prevquesAnswerList.Any())
                            {
                                prevanswerDetails = prevquesAnswerList.FirstOrDefault(x => x.SdlId == item1.SectionDetailId);
                            }
                            InspectionTemplateScale selectedCondition = null;
                            if (answerDetails != null)
                            {
                                // A blank ScaleAnswer, or an id not in the scale, leaves
                                // selectedCondition null.
                                if (!string.IsNullOrWhiteSpace(answerDetails.ScaleAnswer))
                                {
                                    selectedCondition = InspectionScaleList.Where(x => x.ScaleId == answerDetails.ScaleAnswer).FirstOrDefault();
                                }
                            }
                            List<QuestionAnswerListLibraryDbo> userDefinedAnsList = null;
                            QuestionAnswerListLibraryDbo selectedUserAns = null;
                            QuestionAnswerListLibraryDbo selectedPrevUserAns = null;
                            // Only questions with a QAL_ID have a user-defined answer list. On the
                            // question, QAL_ID names the list; on each list entry it is compared
                            // with the saved UserDefAnsId.
                            if (!string.IsNullOrWhiteSpace(item1.QAL_ID))
                            {
                                userDefinedAnsList = await _LocalInspectionService.GetUserDefinedQuestionAnswerList(item1.QAL_ID, !IsSynced);
                                if (userDefinedAnsList != null && userDefinedAnsList.Any())
                                {
                                    if (answerDetails != null && !string.IsNullOrWhiteSpace(answerDetails.UserDefAnsId))
                                    {
                                        selectedUserAns = userDefinedAnsList.FirstOrDefault(x => x.QAL_ID == answerDetails.UserDefAnsId);
                                        // Only answers in risk-rating sections add to the total,
                                        // and an answer id not found in the list adds 0. Example:
                                        // two such sections with selected ratings 3 and 4 give 7.
                                        if (item.RiskRatingApplicable)
                                            overallRiskRating = overallRiskRating + (selectedUserAns?.QALRiskRating).GetValueOrDefault();
                                    }
                                }
                            }
                            if (prevanswerDetails != null && userDefinedAnsList != null)
                            {
                                // The earlier answer is resolved against the current question's
                                // list, so it shows only if that answer id still exists there.
                                selectedPrevUserAns = userDefinedAnsList.FirstOrDefault(x => x.QAL_ID == prevanswerDetails.UserDefAnsId);
                            }
                            var QuestionTemplateobj = new InspectionTemplateSectionDetailsWrapper(item1, answerDetails, selectedCondition, userDefinedAnsList, selectedUserAns)
                            {
                                StartDate = _StartDate
                            };
                            QuestionTemplateobj.Details.Type = item1.DetailType;
                            QuestionTemplateobj.Details.QuestionType = item1.QuestionType;
                            QuestionTemplateobj.Details.VisId = item.Entity.VisID;
                            QuestionTemplateobj.SectionName = item.ItemName;
                            QuestionTemplateobj.HierarchyBreadCrumbQuesGrid = item.HierarchyBreadCrumb;
                            QuestionTemplateobj.AttchmentsCountQuesGrid = item.AttchmentsCount;
                            QuestionTemplateobj.TotalAttchmentsCount = item.AttchmentsCount;
                            QuestionTemplateobj.FindingsCountQuesGrid = item.FindingsCount;
                            QuestionTemplateobj.TotalFindingsCount = item.FindingsCount;
                            QuestionTemplateobj.RemarkQuesGrid = item.Entity.Remark;
                            QuestionTemplateobj.PreviousUserDefinedAns = selectedPrevUserAns;
                            QuestionTemplateobj.ParentSequence = item.Entity.Sequence.GetValueOrDefault();
                            // Hooks the wrapper to SetSelectedUserdefinedChanged, which saves
                            // through the same handler as SaveInspectionDetailsCommand.
                            QuestionTemplateobj.SelectedUserdefinedChanged = SetSelectedUserdefinedChanged;
                            QuestionTemplateobj.IsEditable = IsEditable;
                            QuestionTemplateobj.SectionHierarchyQuesGrid = item;
                            UserDefinedRiskratingQuestList.Add(QuestionTemplateobj);
                            // All rows added so far are regrouped by SectionName after each
                            // addition, so the last pass leaves every section's total complete.
                            // Sections that share a name are totalled together.
                            var results = UserDefinedRiskratingQuestList.GroupBy(p => p.SectionName, (key, g) => new { SectionName = key, groupItems = g.ToList() });
                            if (results != null)
                            {
                                foreach (var item2 in results)
                                {
                                    var SectionName = item2.SectionName;
                                    var TotalCurrRatings = item2.groupItems;
                                    // Sums only rows with a selected answer in a risk-rating
                                    // section. Example: ratings 2 and 5 plus one unanswered row
                                    // give 7, which is written to every row of that group.
                                    var sumriskrating = TotalCurrRatings.Where(x => x.SelectedUserDefinedAns != null && x.SectionHierarchyQuesGrid.RiskRatingApplicable).Sum(x => x.SelectedUserDefinedAns.QALRiskRating.GetValueOrDefault());
                                    var sumfindingcounts = TotalCurrRatings.FirstOrDefault().SectionHierarchyQuesGrid.FindingsCount;
                                    var sumattchmentscounts = TotalCurrRatings.FirstOrDefault().SectionHierarchyQuesGrid.AttchmentsCount;
                                    foreach (var section in TotalCurrRatings)
                                    {
                                        section.TotalRiskratingCount = sumriskrating;
                                    }
                                }
                            }
                            questionsTemplateList.Add(QuestionTemplateobj);
                            counter++;
                            selectedCondition = null;
                            userDefinedAnsList = null;
                            selectedUserAns = null;
                            selectedPrevUserAns = null;
                        }
                    }
                    quesAnswerList = null;
                    prevquesAnswerList = null;
                }
                if (questionsTemplateList != null && questionsTemplateList.Any())
                {
                    // Stored by section name, then question Sequence, rather than by section
                    // Sequence; FilterList keeps this order for its question rows.
                    foreach (var ques in questionsTemplateList.OrderBy(x => x.SectionName).ThenBy(x => x.Entity.Sequence))
                    {
                        _localQuestionList.Add(ques);
                    }
                }
                // The total is published before the band lookup, which reads it back through the
                // property.
                OverallRiskRating = overallRiskRating;
                // The assignment sets IsRiskRatingVisible to whether any risk bands exist, and its
                // result is also the condition.
                if (IsRiskRatingVisible = (_InspectionRiskRatingScaleList != null && _InspectionRiskRatingScaleList.Any()))
                {
                    // Picks the first band whose inclusive range contains the total; a missing
                    // bound counts as 0. Example: bands 0–10 and 11–20 with a total of 15 select
                    // the second. A total outside every band gives null.
                    RiskRatingDetails = _InspectionRiskRatingScaleList.FirstOrDefault(x => this.OverallRiskRating >= x.FromScore.GetValueOrDefault() && this.OverallRiskRating <= x.ToScore.GetValueOrDefault());
                }
            }
            if (GroupFilterList != null)
            {
                // The old collection is emptied before it is replaced, so any view still holding
                // it shows no stale groups.
                this.GroupFilterList.Clear();
            }
            if (SectionList != null && SectionList.Any())
            {
                // Top-level sections (SectionLevel 0) become the group filter choices, in Sequence
                // order.
                if (SectionList.Any(x => x.SectionLevel == 0))
                {
                    GroupFilterList = new ObservableCollection<SectionHierarchy>(SectionList.Where(x => x.SectionLevel == 0).OrderBy(x => x.Entity.SectionDetails.Sequence).ToList());

                    if (GroupFilterList != null)
                    {
                        // Setting the first group runs FilterList through the setter, but only
                        // when it differs from the current selection. An equal value leaves
                        // QuestionsList as it was.
                        this.SelectedFilterGroup = GroupFilterList.FirstOrDefault();
                    }
                }
            }
            // Sent even when the visit had no sections, so listeners refresh after every load.
            MessagingCenter.Send(this, MessagingTokens.RefreshDetailsToken, true);
            IsBusy = false;
        }
        /// <summary>
        /// Builds the grid rows for SelectedFilterGroup. First comes a placeholder row for each
        /// child section (VisIdParent equal to the group's VisID) that has no questions, in
        /// Sequence order. Then come all questions of the child sections, in _localQuestionList
        /// order. Questions of the group section itself are not included. Example: a group with
        /// child B (two questions) and child C (none) gives C's placeholder, then B's two
        /// questions.
        /// </summary>
        private void FilterList()
        {
            if (QuestionsList == null)
            {
                QuestionsList = new ObservableCollection<InspectionTemplateSectionDetailsWrapper>();
            }
            // Emptied before rebuilding, so the later Clear calls on the no-data paths act on an
            // already empty list.
            QuestionsList.Clear();
            var Questionvisids = new List<string>();
            var TotalFiltereditemList = new List<InspectionTemplateSectionDetailsWrapper>();
            var SublevelVisId = new List<SectionHierarchy>();
            if (_localQuestionList != null)
            {
                if (SelectedFilterGroup != null)
                {
                    // Child sections of the group, used below to add placeholders for those
                    // without questions.
                    SublevelVisId = SectionList.Where(x => x.Entity.VisIdParent == SelectedFilterGroup.Entity.VisID).ToList();
                    if (_localQuestionList.Any(x => x.SectionHierarchyQuesGrid.Entity.VisIdParent == SelectedFilterGroup.Entity.VisID))
                    {
                        var filteredquestionlist = _localQuestionList.Where(x => x.SectionHierarchyQuesGrid.Entity.VisIdParent == SelectedFilterGroup.Entity.VisID).ToList();
                        if (filteredquestionlist != null && filteredquestionlist.Any())
                        {
                            foreach (var item in filteredquestionlist)
                            {
                                // Remembers which child sections have at least one question, so
                                // they get no placeholder.
                                if (!Questionvisids.Any(x => x == item.SectionHierarchyQuesGrid.Entity.VisID))
                                {
                                    Questionvisids.Add(item.SectionHierarchyQuesGrid.Entity.VisID);
                                }
                                TotalFiltereditemList.Add(item);
                            }
                        }
                    }
                    else
                    {
                        QuestionsList.Clear();
                    }


                   
                }
                else
                {
                    QuestionsList.Clear();
                }
            }
            else
            {
                QuestionsList.Clear();
            }
            if (SublevelVisId != null && SublevelVisId.Any())
            {
                foreach (var item in SublevelVisId.OrderBy(x => x.Entity.Sequence))
                {
                    if (Questionvisids != null && Questionvisids.Any(x => x == item.Entity.VisID))
                    {
                        continue;
                    }
                    else
                    {
                        // The placeholder has an empty template and answer and cannot expand. It
                        // carries the section's attachment and findings counts so that the row
                        // still shows them.
                        var QuestionTemplateobj = new InspectionTemplateSectionDetailsWrapper(new InspectionTemplateSectionDetails(), new VESInspectionSectionDetails(), null, null, null);
                        QuestionTemplateobj.SectionHierarchyQuesGrid = item;
                        QuestionTemplateobj.Details = new VESInspectionSectionDetails();
                        QuestionTemplateobj.Details.VisId = item.Entity.VisID;
                        QuestionTemplateobj.SectionName = item.ItemName;
                        QuestionTemplateobj.TotalAttchmentsCount = item.AttchmentsCount;
                        QuestionTemplateobj.TotalFindingsCount = item.FindingsCount;
                        QuestionTemplateobj.CanExpand = false;
                        QuestionsList.Add(QuestionTemplateobj);
                    }
                }
            }
            if (TotalFiltereditemList != null && TotalFiltereditemList.Any())
            {
                foreach (var item in TotalFiltereditemList)
                {
                    QuestionsList.Add(item);
                }
            }

            MessagingCenter.Send(this, MessagingTokens.RefreshDetailsToken, true);
        }
        /// <summary>
        /// Forwards to the save handler, which is async void, so this returns before the save
        /// completes.
        /// </summary>
        private async void SetSelectedUserdefinedChanged(InspectionTemplateSectionDetailsWrapper obj)
        {
            ExecuteSaveInspectionDetailsCommand(obj);
        }

        /// <summary>
        /// Needs VesVisitDetails to be set; CanEditInspection is passed through to the service.
        /// </summary>
        private async Task SetGeneralDropDown()
        {
            InspectionScaleList = await _LocalInspectionService.GetInspectionTemplateScales(VesVisitDetails.TemplateId, Model.Enums.InspectionTemplateScaleTypes.PURTemplateScale, CanEditInspection);
        }
        /// <summary>
        /// Loads the risk bands with the same template and CanEditInspection.
        /// </summary>
        private async Task SetRiskRatingRangeList()
        {
            _InspectionRiskRatingScaleList = await _LocalInspectionService.GetInspectionTemplateScales(VesVisitDetails.TemplateId, Model.Enums.InspectionTemplateScaleTypes.PURTemplateRiskRatingRange, CanEditInspection);
        }

        GroupHeaderContext _PreviousHeaderContext;
        public GroupHeaderContext PreviousHeaderContext
        {
            get
            {
                return _PreviousHeaderContext;
            }
            set
            {
                SetProperty(ref _PreviousHeaderContext, value);
            }
        }

        SectionHierarchy _SelectedGroup;

        /// <summary>
        /// Every navigation event sets isclosing, so saves and rating edits stop until AutoRefresh
        /// clears it again.
        /// </summary>
        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            isclosing = true;
            base.OnNavigatedFrom(parameters);
        }

        /// <summary>
        /// Arriving at the page also sets isclosing; editing resumes only after AutoRefresh.
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            isclosing = true;
            base.OnNavigatedTo(parameters);
        }

        /// <summary>
        /// Same as the other navigation overrides: the flag is raised before the base class runs.
        /// </summary>
        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            isclosing = true;
            base.OnNavigatingTo(parameters);
        }
        /// <summary>
        /// The popup opens before its data loads. A tapped item that is not a VesVisit sets
        /// SelectedVesVisit to null.
        /// </summary>
        private async void ExecuteNavigateSummaryCommandd(object tappedContent)
        {
            this.ExecuteSummaryViewModel.IsPopupOpen = true;
            this.ExecuteSummaryViewModel.CanEditInspection = CanEditInspection;
            this.ExecuteSummaryViewModel.SelectedVesVisit = tappedContent as VesVisit;
            await this.ExecuteSummaryViewModel.Initialize();
        }
        /// <summary>
        /// Opens the comments popup for a section given either as its entity or as a
        /// SectionHierarchy node.
        /// </summary>
        private async void ExecuteOpenCommentsPopupCommand(object tappedContent)
        {
            this.CommentsPopupViewModel.IsPopupOpen = true;
            this.CommentsPopupViewModel.CanEditInspection = CanEditInspection;
            // A string sets nothing, so the popup keeps the VisId and details from its last use.
            if (tappedContent is String)
            {
            }
            else if (tappedContent is VESInspectionSection)
            {
                var entity = tappedContent as VESInspectionSection;
                this.CommentsPopupViewModel.VisId = entity.VisID;
                this.CommentsPopupViewModel.InspectionDetails = entity;
            }
            else if (tappedContent is SectionHierarchy)
            {
                var entity = tappedContent as SectionHierarchy;
                this.CommentsPopupViewModel.VisId = entity.Entity.VisID;
                this.CommentsPopupViewModel.InspectionDetails = entity.Entity;
            }
            await this.CommentsPopupViewModel.Initialize();
        }
        /// <summary>
        /// Selecting a group rebuilds QuestionsList.
        /// </summary>
        public SectionHierarchy SelectedFilterGroup
        {
            get
            {
                return _SelectedGroup;
            }
            set
            {
                // FilterList runs only when the value actually changes and is not null; setting
                // null keeps the old rows.
                if (SetProperty(ref _SelectedGroup, value))
                {
                    if (value != null)
                    {
                        FilterList();
                    }
                }
            }
        }
        /// <summary>
        /// Opens the manage-findings page. VstId is added even when it is null; the wrapper is
        /// added only when details exist.
        /// </summary>
        private async void ExecuteManageFindingsCommand()
        {
            var parameter = new NavigationParameters();
            parameter.Add(NavigationParams.VstId, VesVisitDetails?.VstID);
            parameter.Add(NavigationParams.IsFromMasterSectionPage, true);
            if (VesVisitDetails != null)
            {
                parameter.Add(NavigationParams.VesVisitWrapper, new VesVisitWrapper(VesVisitDetails));
            }
            var res = await NavigateAsync(PageLibrary.ManageFindingsPage, parameter, null, true);
        }
        /// <summary>
        /// Asks for confirmation, deletes the local report, and on success returns to the
        /// dashboard.
        /// </summary>
        private async void ConfirmDeleteReport()
        {
            IsBusy = true;
            try
            {
                if (VesVisitDetails != null)
                {
                    // Synced data with unsynced documents gets the pending-attachments warning;
                    // every other case warns that saved data will be lost.
                    string confirmMessage = (VesVisitDetails.IsDataSynced == true && VesVisitDetails.IsDocumentSynced == false) ? "Attachment sync is pending. Are you sure you want to delete this inspection?" : "Saved data would be lost. Are you sure you want to delete this inspection?";
                    var confirm = await _pageDialogService.DisplayAlertAsync("Confirm", confirmMessage, "Yes", "No");
                    if (confirm)
                    {
                        var Success = await _LocalInspectionService.DeleteInspectionReportById(VesVisitDetails.VstID);
                        if (Success)
                        {
                            await _pageDialogService.DisplayAlertAsync("Success", Constants.InspectionReportDeletedSuccessMessage, "OK");
                            // Busy is cleared and a refresh message is sent before navigating to
                            // the dashboard.
                            IsBusy = false;
                            MessagingCenter.Send(this, MessagingTokens.RefreshDetailsToken, true);
                            var parameter = new NavigationParameters();
                            var res = await NavigateAsync(PageLibrary.DashboardUwpPage, parameter, null, true);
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
                ExceptionService.Error(GetType().Name, ex);
            }


            // Reached on every path, including cancel, failure and exception.
            IsBusy = false;
        }
        /// <summary>
        /// Opening the plan editor requires an internet connection; without one, an alert is shown
        /// and nothing else happens.
        /// </summary>
        private async void ExecuteEditCommand()
        {
            if (!CommonFunctions.IsInternetAvailable())
            {
                await _pageDialogService.DisplayAlertAsync("No Internet", Constants.NoNetworkAccess, "OK");
                return;
            }
            if (VesVisitDetails != null)
            {
                var parameter = new NavigationParameters();
                parameter.Add(NavigationParams.VstId, VesVisitDetails.VstID);
                parameter.Add(NavigationParams.IsFromMasterSectionPage, true);
                var res = await NavigateAsync(PageLibrary.AddEditPlanInspectionPage, parameter, null, true);
            }
        }
        /// <summary>
        /// Runs AutoRefresh and logs any failure.
        /// </summary>
        private async void ExecuteRefreshCommand()
        {
            try
            {
                await AutoRefresh();
            }
            catch (Exception ex)
            {
                ExceptionService.Error(GetType().Name, ex);
                // Initialize leaves IsBusy true when it throws, so it is reset here.
                IsBusy = false;
            }
        }
        /// <summary>
        /// Last wrapper tapped in any navigation handler; it is kept between calls.
        /// </summary>
        InspectionTemplateSectionWrapper selectedSection;
        /// <summary>
        /// All three accepted argument types end at InspectionTabPage with the same parameter set.
        /// They differ in where the section node and TemplateId come from.
        /// </summary>
        private async void ExecuteNavigateInspectionPageCommand(object tappedItem)
        {
            if (tappedItem != null && tappedItem is InspectionTemplateSectionWrapper)
            {
                selectedSection = tappedItem as InspectionTemplateSectionWrapper;

                var sectionsTree = selectedSection.InspectionDetail;
                var parameter = new NavigationParameters();
                parameter.Add(NavigationParams.SectionEquipment, sectionsTree);
                // A wrapper supplies its own TemplateId; the other branches use the visit's.
                parameter.Add(NavigationParams.TemplateId, selectedSection.Entity.TemplateId);
                parameter.Add(NavigationParams.VstId, _VesVisitDetails.VstID);
                parameter.Add(NavigationParams.HasChilds, sectionsTree.HasChild);
                parameter.Add(NavigationParams.IsFromMasterSectionPage, true);
                parameter.Add(NavigationParams.IsSynced, _VesVisitDetails?.IsDataSynced);

                var res = await NavigateAsync(PageLibrary.InspectionTabPage, parameter, null, true);
            }
            else if (tappedItem != null && tappedItem is SectionHierarchy)
            {
                var sectionsTree = tappedItem as SectionHierarchy;
                // Sections that cannot be inspected are ignored.
                if (sectionsTree == null || !sectionsTree.CanInspect) return;

                var parameter = new NavigationParameters();
                parameter.Add(NavigationParams.SectionEquipment, sectionsTree);
                parameter.Add(NavigationParams.TemplateId, _VesVisitDetails.TemplateId);
                parameter.Add(NavigationParams.VstId, _VesVisitDetails.VstID);
                parameter.Add(NavigationParams.HasChilds, sectionsTree.HasChild);
                parameter.Add(NavigationParams.IsFromMasterSectionPage, true);
                parameter.Add(NavigationParams.IsSynced, _VesVisitDetails?.IsDataSynced);

                var res = await NavigateAsync(PageLibrary.InspectionTabPage, parameter, null, true);
            }
            else if (tappedItem != null && tappedItem is String)
            {
                string sectionName = tappedItem as String;
                // A name is resolved through the loaded question list, taking the first match. A
                // section without questions cannot be found this way, and sections that share a
                // name always resolve to the first one.
                var sectionsTree = _localQuestionList.FirstOrDefault(x => x.SectionName == sectionName)?.SectionHierarchyQuesGrid;
                if (sectionsTree == null || !sectionsTree.CanInspect)
                {
                    return;

                }
                var parameter = new NavigationParameters();
                parameter.Add(NavigationParams.SectionEquipment, sectionsTree);
                parameter.Add(NavigationParams.TemplateId, _VesVisitDetails.TemplateId);
                parameter.Add(NavigationParams.VstId, _VesVisitDetails.VstID);
                parameter.Add(NavigationParams.HasChilds, sectionsTree.HasChild);
                parameter.Add(NavigationParams.IsFromMasterSectionPage, true);
                parameter.Add(NavigationParams.IsSynced, _VesVisitDetails?.IsDataSynced);

                var res = await NavigateAsync(PageLibrary.InspectionTabPage, parameter, null, true);
            }
        }
        /// <summary>
        /// Only a section wrapper opens the read-only question list; any other argument does
        /// nothing.
        /// </summary>
        private async void ExecuteNavigateViewQuestionsPageCommand(object tappedItem)
        {
            if (tappedItem != null && tappedItem is InspectionTemplateSectionWrapper)
            {
                selectedSection = tappedItem as InspectionTemplateSectionWrapper;
                var sectionsTree = selectedSection.InspectionDetail;
                var parameter = new NavigationParameters();
                parameter.Add(NavigationParams.SectionEquipment, sectionsTree);
                parameter.Add(NavigationParams.VstId, _VesVisitDetails.VstID);
                var res = await NavigateAsync(PageLibrary.ViewQuestionListPage, parameter, null, true);
            }
        }
        /// <summary>
        /// Only opens the filter popup; the pending flags are changed by their own commands.
        /// </summary>
        private void ExecuteFilterPopupCommand()
        {
            IsFilterPopup = true;
        }
        private async void ExecutePendingRatingsCommandAsync()
        {
            IsPendingratings = !IsPendingratings;
        }
        private async void ExecutePendingratingcrossCommand()
        {
            IsPendingratings = false;
        }
        private async void ExecutePendingfindingcrossCommand()
        {
            IsPendingfindings = false;
        }
        private async void ExecutePendingphotoscrossCommand()
        {
            IsPendingphotographs = false;
        }
        private async void ExecutePendingFindingsCommandAsync()
        {
            IsPendingfindings = !IsPendingfindings;
        }
        private async void ExecutePendingPhotographsCommandAsync()
        {
            IsPendingphotographs = !IsPendingphotographs;
        }
        /// <summary>
        /// The close runs on the main thread, so the popup flag can be cleared from any thread.
        /// </summary>
        private void ExecuteFilterPopupCloseCommand()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                IsFilterPopup = false;
            });
        }
        private void ExecuteCopyPrevInspPopupCloseCommand()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                IsCopyPrevInspectionPopup = false;
            });
        }
        /// <summary>
        /// Set from the VstId navigation parameter in Initialize and reused by later loads and by
        /// SearchSectionCommand.
        /// </summary>
        private string vstId;
        private async void ExecuteSearchSectionCommand()
        {
            var parameter = new NavigationParameters();
            parameter.Add(NavigationParams.VstId, vstId);
            var res = await NavigateAsync(PageLibrary.SearchSectionsPage, parameter, null, true);
        }
        /// <summary>
        /// Copies the previous visit's data into the current one, then saves, closes the popups and
        /// reloads.
        /// </summary>
        private async void ExecuteCopyPrevInspCommand(object obj)
        {
            // Ignores a second request while a copy is running; the finally block always clears
            // the flag.
            if (IsCopyingPrevInspection)
                return;
            IsCopyingPrevInspection = true;
            // A short pause so that the flag change is published before the copy work begins.
            await Task.Delay(50);
            try
            {
                if (VesVisitDetails != null)
                {
                    ExportInspectionDetails CurrentInspection = await _LocalInspectionService.GetExportInspectionDetails(VesVisitDetails?.VstID);
                    if (VesVisitDetails?.VstIdPrevious != null)
                    {
                        ExportInspectionDetails PreviousInspection = await _LocalInspectionService.GetExportInspectionDetails(VesVisitDetails?.VstIdPrevious);
                        // Data is copied only when the previous visit has section details. Even
                        // with none, the current visit is still marked as copied below.
                        if (PreviousInspection.VESInspSectionDetails.Count > 0)
                        {
                            // Runs on a thread-pool thread; its progress callback sets
                            // CopiedDataCompletionsDetails from that thread.
                            await Task.Run(() => CopyInspectionDetails.CopyInspectionData(_LocalInspectionService, CurrentInspection, PreviousInspection, VesVisitDetails, CanEditInspection, CompletionCount => this.CopiedDataCompletionsDetails = CompletionCount));
                        }
                        IsCopyingPrevInspection = false;
                        // The current visit is flagged as copied, and its section details list is
                        // set to null before SavePrevInsepctionData, so that save receives the
                        // visit without section rows.
                        CurrentInspection.VesVisitDetails.IsPrevinspectionCopied = true;
                        CurrentInspection.VESInspSectionDetails = null;
                        await _LocalInspectionService.SavePrevInsepctionData(CurrentInspection);
                        IsFilterPopup = false;
                        IsCopyPrevInspectionPopup = false;
                        await _pageDialogService.DisplayAlertAsync("Success", "Previous inspection is copied successfully", "OK");
                        // Reloading through AutoRefresh also clears isclosing.
                        await AutoRefresh();
                    }
                    else
                    {
                        IsCopyPrevInspectionPopup = false;
                        IsFilterPopup = false;
                        await _pageDialogService.DisplayAlertAsync("Failed", "Previous report is not available to copy details in current report.", "OK");
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged together with a message about the failed copy.
                ExceptionService.Error(GetType().Name, ex, false, "Previous inspection could not be copied.");
            }
            finally
            {
                IsCopyingPrevInspection = false;
                IsBusy = false;
            }
        }

        /// <summary>
        /// Recomputes completion and "child filled" flags for the parent of the given section,
        /// saves it, then repeats for that parent's parent. Nothing happens when VisIdParent is
        /// blank. When a parent id is set but no parent loads, the section itself is reloaded as
        /// the top level and its counts refreshed.
        /// </summary>
        private async Task CheckAndSetParentInspectionComplete(VESInspectionSection vesSectionDetails)
        {
            try
            {
                if (vesSectionDetails != null && !string.IsNullOrWhiteSpace(vesSectionDetails.VisIdParent))
                {
                    var parentInspectionSection = await _LocalInspectionService.GetVesInspectionSectionDetailsById(vesSectionDetails.VisIdParent, false, false);
                    if (parentInspectionSection != null)
                    {
                        string conductManadatoryInspectionTypeId = EnumHelper.GetKeyValue(InspectionConductType.Mandatory);
                        parentInspectionSection.IsChildMandatoryCompleted = await _LocalInspectionService.IsChildCompleted(parentInspectionSection.VisID);
                        parentInspectionSection.VisIsInspectioncompleted = parentInspectionSection.IsChildMandatoryCompleted;
                        // Both operands hold IsChildMandatoryCompleted at this point, so the
                        // overall flag ends up equal to it.
                        parentInspectionSection.VisIsOverAllInpsectionCompleted = parentInspectionSection.VisIsInspectioncompleted && parentInspectionSection.IsChildMandatoryCompleted;
                        var parentCompletionCounts = await _LocalInspectionService.GetSectionCompletionCounts(parentInspectionSection.VisID);
                        parentInspectionSection.TotalChildSectionsInspectionCompleted = parentCompletionCounts != null ? parentCompletionCounts.TotalChildSectionsInspectionCompleted : 0;
                        parentInspectionSection.IsChildRatingsFilled = await _LocalInspectionService.AreChildRatingsFilled(parentInspectionSection.VisID);
                        parentInspectionSection.IsChildPhotographsFilled = await _LocalInspectionService.AreChildPhotographsFilled(parentInspectionSection.VisID);
                        parentInspectionSection.IsChildQuestionsFilled = await _LocalInspectionService.AreChildQuestionsFilled(parentInspectionSection.VisID);
                        parentInspectionSection.IsChildFindingsFilled = await _LocalInspectionService.AreChildFindingsFilled(parentInspectionSection.VisID);
                        parentInspectionSection.IsChildFindingRequired = await _LocalInspectionService.IsAnyChildFindingsRequired(parentInspectionSection.VisID);
                        await _LocalInspectionService.SaveVesInspectionSectionDetails(parentInspectionSection);
                        // Recurses with the parent, climbing one level per call until a parent
                        // cannot be loaded.
                        await CheckAndSetParentInspectionComplete(parentInspectionSection);
                    }
                    else
                    {
                        // The top section is reloaded by its own VisID so that its counts and
                        // flags reflect its children.
                        var topLevelParent = await _LocalInspectionService.GetVesInspectionSectionDetailsById(vesSectionDetails.VisID, false, false);
                        if (topLevelParent != null)
                        {
                            var parentCompletionCounts = await _LocalInspectionService.GetSectionCompletionCounts(topLevelParent.VisID);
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
                //ignored
            }
        }
        private string _CopyPrevinsptext;
        private string _CopiedDataCompletionsDetails;

        /// <summary>
        /// Prepares the copy-previous popup; the copy itself runs in ExecuteCopyPrevInspCommand.
        /// </summary>
        private async void ExecuteCopyPrevinspectionCommand()
        {
            if (VesVisitDetails != null)
            {
                // A visit can be copied into only once; IsPrevinspectionCopied blocks later
                // attempts.
                if (VesVisitDetails.IsPrevinspectionCopied)
                {
                    await _pageDialogService.DisplayAlertAsync("Failed", "The inspection report details already copied.", "OK");
                    return;
                }
                ExportInspectionDetails Currentinpsectiondetails = await _LocalInspectionService.GetExportInspectionDetails(VesVisitDetails?.VstID);
                if (VesVisitDetails?.VstIdPrevious != null)
                {
                    // The popup opens before the previous visit loads. If either visit lacks
                    // details, CopyPrevinsptext keeps whatever it held before.
                    IsCopyPrevInspectionPopup = true;
                    ExportInspectionDetails Prevoiusinpsectiondetails = await _LocalInspectionService.GetExportInspectionDetails(VesVisitDetails?.VstIdPrevious);
                    // The previous report's date is its VstTodate, falling back to VstFromDate,
                    // and the current one uses VstFromDate. The trailing ":" in the second format
                    // is .NET's time-separator specifier, so the culture's separator ends the
                    // text.
                    if (Prevoiusinpsectiondetails.VesVisitDetails != null && Currentinpsectiondetails.VesVisitDetails != null)
                        CopyPrevinsptext = "The following will be copied from the Previous Vessel Inspection Report dated " + ((Prevoiusinpsectiondetails.VesVisitDetails.VstTodate.HasValue ? Prevoiusinpsectiondetails.VesVisitDetails.VstTodate : Prevoiusinpsectiondetails.VesVisitDetails.VstFromDate)).GetValueOrDefault().ToString("dd-MMM-yyyy") + " to this current report dated " + Currentinpsectiondetails.VesVisitDetails.VstFromDate.GetValueOrDefault().ToString("dd-MMM-yyyy:");
                }
                else
                {
                    IsCopyPrevInspectionPopup = false;
                    IsFilterPopup = false;
                    await _pageDialogService.DisplayAlertAsync("Failed", "Previous report is not available to copy details in current report.", "OK");
                    return;
                }
            }
        }
        /// <summary>
        /// Opens a section's tab page with the findings tab selected. A string is treated as a
        /// VisID and loaded from the service.
        /// </summary>
        private async void ExecuteNavigateFindingsCommand(object tappedItem)
        {
            if (tappedItem is String)
            {
                var entity = await _LocalInspectionService.GetVesInspectionSectionDetailsById(tappedItem.ToString(), true, true);
                if (entity != null)
                {
                    var sectionsTree = new SectionHierarchy(entity);
                    var parameter = new NavigationParameters();
                    parameter.Add(NavigationParams.SectionEquipment, sectionsTree);
                    parameter.Add(NavigationParams.TemplateId, _VesVisitDetails.TemplateId);
                    parameter.Add(NavigationParams.VstId, _VesVisitDetails.VstID);
                    parameter.Add(NavigationParams.HasChilds, sectionsTree.HasChild);
                    parameter.Add(NavigationParams.IsFromMasterSectionPage, true);
                    parameter.Add(NavigationParams.IsSynced, _VesVisitDetails?.IsDataSynced);
                    parameter.Add(NavigationParams.IsFindingsTabselected, true);
                    var res = await NavigateAsync(PageLibrary.InspectionTabPage, parameter, null, true);
                }
            }
            // This is a separate if, not an else, but a string cannot also match these types, so
            // at most one branch navigates.
            if (tappedItem != null && tappedItem is InspectionTemplateSectionWrapper)
            {
                selectedSection = tappedItem as InspectionTemplateSectionWrapper;

                var sectionsTree = selectedSection.InspectionDetail;
                var parameter = new NavigationParameters();
                parameter.Add(NavigationParams.SectionEquipment, sectionsTree);
                parameter.Add(NavigationParams.TemplateId, selectedSection.Entity.TemplateId);
                parameter.Add(NavigationParams.VstId, _VesVisitDetails.VstID);
                parameter.Add(NavigationParams.HasChilds, sectionsTree.HasChild);
                parameter.Add(NavigationParams.IsFromMasterSectionPage, true);
                parameter.Add(NavigationParams.IsSynced, _VesVisitDetails?.IsDataSynced);
                parameter.Add(NavigationParams.IsFindingsTabselected, true);
                var res = await NavigateAsync(PageLibrary.InspectionTabPage, parameter, null, true);
            }
            else if (tappedItem != null && tappedItem is SectionHierarchy)
            {
                var sectionsTree = tappedItem as SectionHierarchy;
                // Sections that cannot be inspected are ignored.
                if (sectionsTree == null || !sectionsTree.CanInspect) return;
                var parameter = new NavigationParameters();
                parameter.Add(NavigationParams.SectionEquipment, sectionsTree);
                parameter.Add(NavigationParams.TemplateId, _VesVisitDetails.TemplateId);
                parameter.Add(NavigationParams.VstId, _VesVisitDetails.VstID);
                parameter.Add(NavigationParams.HasChilds, sectionsTree.HasChild);
                parameter.Add(NavigationParams.IsFromMasterSectionPage, true);
                parameter.Add(NavigationParams.IsSynced, _VesVisitDetails?.IsDataSynced);
                parameter.Add(NavigationParams.IsFindingsTabselected, true);
                var res = await NavigateAsync(PageLibrary.InspectionTabPage, parameter, null, true);
            }
        }

        /// <summary>
        /// Returns to the previous page and re-enables editing handlers on this view model.
        /// </summary>
        private async void ExecuteSwitchHierarchyCommand()
        {
            isclosing = false;
            await NavigateBack();
        }
        /// <summary>
        /// Marks the page as closing before opening the data-entry page with the visit id and the
        /// wrapper received in Initialize.
        /// </summary>
        private async void ExecuteNavigateDataEntryCommand(object tappedItem)
        {
            isclosing = true;
            var parameter = new NavigationParameters();
            parameter.Add(NavigationParams.VstId, VesVisitDetails.VstID);
            parameter.Add(NavigationParams.VesVisitWrapper, reportDetails);
            var res = await NavigateAsync(PageLibrary.MainSectionUWPPage, parameter, null, true);
        }
        /// <summary>
        /// Same as the findings navigation, but selects the attachments tab.
        /// </summary>
        private async void ExecuteNavigateAttachmentsCommand(object tappedItem)
        {
            if (tappedItem is String)
            {
                var entity = await _LocalInspectionService.GetVesInspectionSectionDetailsById(tappedItem.ToString(), true, true);
                if (entity != null)
                {
                    var sectionsTree = new SectionHierarchy(entity);
                    var parameter = new NavigationParameters();
                    parameter.Add(NavigationParams.SectionEquipment, sectionsTree);
                    parameter.Add(NavigationParams.TemplateId, _VesVisitDetails.TemplateId);
                    parameter.Add(NavigationParams.VstId, _VesVisitDetails.VstID);
                    parameter.Add(NavigationParams.HasChilds, sectionsTree.HasChild);
                    parameter.Add(NavigationParams.IsFromMasterSectionPage, true);
                    parameter.Add(NavigationParams.IsSynced, _VesVisitDetails?.IsDataSynced);
                    parameter.Add(NavigationParams.IsAttachmentsTabselected, true);
                    var res = await NavigateAsync(PageLibrary.InspectionTabPage, parameter, null, true);
                }
            }
            // This is a separate if, not an else, but a string cannot also match these types, so
            // at most one branch navigates.
            if (tappedItem != null && tappedItem is InspectionTemplateSectionWrapper)
            {
                selectedSection = tappedItem as InspectionTemplateSectionWrapper;

                var sectionsTree = selectedSection.InspectionDetail;

                var parameter = new NavigationParameters();
                parameter.Add(NavigationParams.SectionEquipment, sectionsTree);
                parameter.Add(NavigationParams.TemplateId, selectedSection.Entity.TemplateId);
                parameter.Add(NavigationParams.VstId, _VesVisitDetails.VstID);
                parameter.Add(NavigationParams.HasChilds, sectionsTree.HasChild);
                parameter.Add(NavigationParams.IsFromMasterSectionPage, true);
                parameter.Add(NavigationParams.IsSynced, _VesVisitDetails?.IsDataSynced);
                parameter.Add(NavigationParams.IsAttachmentsTabselected, true);
                var res = await NavigateAsync(PageLibrary.InspectionTabPage, parameter, null, true);
            }
            else if (tappedItem != null && tappedItem is SectionHierarchy)
            {
                var sectionsTree = tappedItem as SectionHierarchy;
                // Sections that cannot be inspected are ignored.
                if (sectionsTree == null || !sectionsTree.CanInspect)
                {
                    return;
                }
                var parameter = new NavigationParameters();
                parameter.Add(NavigationParams.SectionEquipment, sectionsTree);
                parameter.Add(NavigationParams.TemplateId, _VesVisitDetails.TemplateId);
                parameter.Add(NavigationParams.VstId, _VesVisitDetails.VstID);
                parameter.Add(NavigationParams.HasChilds, sectionsTree.HasChild);
                parameter.Add(NavigationParams.IsFromMasterSectionPage, true);
                parameter.Add(NavigationParams.IsSynced, _VesVisitDetails?.IsDataSynced);
                parameter.Add(NavigationParams.IsAttachmentsTabselected, true);
                var res = await NavigateAsync(PageLibrary.InspectionTabPage, parameter, null, true);
            }
        }

        private bool _IsGridView;
        private DelegateCommand _CloseCommand;
        private DelegateCommand _CopyPrevInspPopupCloseCommand;
        private DelegateCommand<object> _CopyPrevInspCommand;
        private DelegateCommand<object> _NavigateInspectionPageCommand;
        private DelegateCommand<object> _NavigateAttachmentsCommand;
        private DelegateCommand<object> _NavigateViewQuestionsCommand;
        private DelegateCommand _CopyPrevinspectionCommand;
        /// <summary>
        /// The back navigation is not awaited, and with no navigation service nothing happens.
        /// </summary>
        private void ExecuteCloseInspectionDetails()
        {
            _navigationService?.GoBackAsync();
        }
        #endregion
    }
}
