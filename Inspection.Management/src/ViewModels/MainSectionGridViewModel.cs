/*
 * Drives a grid of inspection sections for one vessel visit, built on Prism and Xamarin.Forms.
 * InitializeAfterLoad reads the visit id from the navigation parameters and loads the visit, its
 * general rating scales and its sections through ILocalInspectionService. It builds a depth-first
 * list of breadcrumb lookups for picking a section and keeps every section in the static
 * _localSectionList. The SelectedSection setter and the go-to-parent and load-child commands then
 * fill SectionList with one section and its direct children. Row edits arrive through callbacks
 * wired onto each SectionHierarchy; they save the row, recompute completion flags and walk up the
 * parent chain updating each ancestor. The remaining members open the summary, comments and info
 * popups, copy a previous inspection, count pending items and navigate to related pages.
 */
using Inspection.Management.Common;
using Inspection.Management.Data.LocalDBOEntities;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Model.Entities.Shared;
using Inspection.Management.Model.Enums;
using Inspection.Management.Models.Entities.Dbo;
using Inspection.Management.Models.Entities.Wrappers;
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
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Inspection.Management.ViewModels
{
    public class MainSectionGridViewModel : BaseViewModel
    {
        /// <summary>
        /// Breadcrumb lookups, one per group of sibling sections, added only while IsInitialized is
        /// false. InitializeAfterLoad later sets their LookupCode and pads their LongDescription,
        /// then sorts the ones that have an identifier into SectionHierarchyList.
        /// </summary>
        private List<Lookup> _LocalSectionHierarchyList = new List<Lookup>();

        #region Properties

        private readonly ILocalInspectionService _LocalInspectionService;
        private readonly IPageDialogService _pageDialogService;
        private readonly INavigationService _navigationService;
        private readonly IExceptionService _exceptionService;
        private readonly IConnectivityService _connectivityService;
        private readonly ISecurityService _securityService;
        private readonly ISettingService _settingService;
        private readonly IDialogService _DialogService;
        private bool _IsPopupOpen;
        /// <summary>
        /// Visit id read from the VstId navigation parameter. The count, scale and section queries
        /// all use it, and the search command forwards it.
        /// </summary>
        private string vstId;
        /// <summary>
        /// Id of the section whose children the grid shows. On the first load it comes from the
        /// section-id navigation parameter, and after that from the SelectedSection setter. When it
        /// is empty, InitializeAfterLoad falls back to the first lookup in SectionHierarchyList.
        /// </summary>
        private string visID;
        /// <summary>
        /// Gate for AutoRefresh, which reloads only while this is false and clears it afterwards.
        /// Initialize and the end of InitializeAfterLoad set it. The copy command clears it before
        /// refreshing so that the refresh does reload.
        /// </summary>
        private bool _isLoaded;
        private IEventAggregator _EventAggregrator;
        private readonly IMediaService _MediaService;

        /// <summary>
        /// Pushed to every row in InitializeAfterLoad. Unlike CanEditInspection, it also turns
        /// false when the visit has IsUsbdatatransfer set.
        /// </summary>
        private bool _IsEditable;
        public bool IsEditable { get { return _IsEditable; } set { SetProperty(ref _IsEditable, value); } }

        /// <summary>
        /// True only when the visit's IsGradingScaleApplicable is explicitly false; a null value
        /// leaves it false.
        /// </summary>
        private bool _IsViewQuestion;
        public bool IsViewQuestions { get { return _IsViewQuestion; } set { SetProperty(ref _IsViewQuestion, value); } }

        /// <summary>
        /// Every section of the visit, ordered by VisIdCompleteSequence and replaced on each load.
        /// Because it is static, all instances of this view model share it, so the most recent load
        /// wins. The SelectedSection setter, the go-to-parent command and both average calculations
        /// read it.
        /// </summary>
        private static List<SectionHierarchy> _localSectionList;

        private ObservableCollection<SectionHierarchy> _SectionList = new ObservableCollection<SectionHierarchy>();
        private List<Lookup> _SectionHierarchyList;

        /// <summary>
        /// Section picker entries in depth-first order, each root (LookupCode "0") followed by its
        /// descendants. An entry's Identifier is the parent id of a group of sections, so only
        /// sections that have children can be chosen through it.
        /// </summary>
        public List<Lookup> SectionHierarchyList
        {
            get { return _SectionHierarchyList; }
            set { SetProperty(ref _SectionHierarchyList, value); }
        }


        /// <summary>
        /// True while a save runs or while the page is being left. While it is set,
        /// ExecuteSetSelectedRatingCommand does not arm a row and SaveScaleDetails does nothing.
        /// </summary>
        private bool isclosing = false;
        /// <summary>
        /// Row armed by SetSelectedRatingCommand. SaveScaleDetails proceeds only when the row whose
        /// scale changed is this same instance, and it clears the field afterwards, so a scale
        /// change that was not preceded by the command is not saved.
        /// </summary>
        SectionHierarchy _currentSectionHieForScale = null;

        private bool _IsNavigateToParentVisible;

        public bool IsNavigateToParentVisible
        {
            get { return _IsNavigateToParentVisible; }
            set { SetProperty(ref _IsNavigateToParentVisible, value); }
        }

        private DelegateCommand<Lookup> _NavigateGoToParentCommand;

        /// <summary>
        /// This command is created on first read and cached in its backing field, a pattern every
        /// command property in this class follows.
        /// </summary>
        public DelegateCommand<Lookup> NavigateGoToParentCommand
        {
            get => _NavigateGoToParentCommand ?? (_NavigateGoToParentCommand = new DelegateCommand<Lookup>(ExecuteNavigateGoToParentCommand));
        }

        /// <summary>
        /// Moves the view up one level. parentItem is the parent link currently shown above the
        /// grid. Example with A &gt; B &gt; C while C is shown and B is the link: tapping B sets
        /// the link to A and selects B, so the grid then lists B and its children.
        /// </summary>
        private async void ExecuteNavigateGoToParentCommand(Lookup parentItem)
        {
            if (parentItem != null)
            {
                var parentSection = _localSectionList.FirstOrDefault(x => x.Entity.VisID == parentItem.Identifier);
                if (parentSection != null && !string.IsNullOrWhiteSpace(parentSection.Entity.VisIdParent)) // has parent
                {
                    var grandParent = _localSectionList.FirstOrDefault(x => x.Entity.VisID == parentSection.Entity.VisIdParent);
                    if (grandParent != null)
                    {
                        // The grandparent becomes the new parent link. The SelectedSection
                        // assignment below also recomputes the link in its setter, and arrives at
                        // the same section.
                        SelectedParentSection = new Lookup()
                        {
                            Identifier = grandParent.Entity.VisID,
                           Description = grandParent.ItemName
                        };
                        // The section can be selected only if it has a picker entry, which exists
                        // only for sections that have children. When none is found, the grid keeps
                        // its current rows.
                        var parentItemSection= SectionHierarchyList.FirstOrDefault(x => x.Identifier == parentItem.Identifier);
                        if (parentItemSection != null)
                        {
                            SelectedSection = parentItemSection;
                        }
                    }
                    else
                    {
                        SelectedParentSection = null;
                    }
                }
                else
                {
                    // For a top-level section, the section itself is shown and the parent link is
                    // removed, which also hides the go-to-parent button through the
                    // SelectedParentSection setter.
                    if(parentSection != null && string.IsNullOrWhiteSpace(parentSection.Entity.VisIdParent)) // top level section
                    {
                        var parentItemSection = SectionHierarchyList.FirstOrDefault(x => x.Identifier == parentItem.Identifier);
                        if (parentItemSection != null)
                        {
                            SelectedSection = parentItemSection;
                        }
                    }
                    SelectedParentSection = null;
                }
            }
        }

        private Lookup _SelectedParentSection;

        /// <summary>
        /// The visibility flag follows the value only when SetProperty reports a change, so
        /// assigning the same lookup again leaves it untouched.
        /// </summary>
        public Lookup SelectedParentSection
        {
            get { return _SelectedParentSection; }
            set   {
                if (SetProperty(ref _SelectedParentSection, value))
                {
                    IsNavigateToParentVisible = value != null;
                }
            }
        }

        private Lookup _SelectedSection;

        public Lookup SelectedSection
        {
            get { return _SelectedSection; }
            set
            {
                // The grid is rebuilt only on a real change to a non-null value. Assigning null
                // stores null but leaves the current rows in place.
                if (SetProperty(ref _SelectedSection, value))
                {
                    if (value != null)
                    {
                        visID = value?.Identifier;
                        SectionList.Clear();
                        // If no section matches visID, either as itself or as a parent,
                        // SectionList stays empty after the Clear above.
                        if (_localSectionList.Any(x => x.Entity.VisIdParent == visID || x.Entity.VisID == visID))
                        {
                            var parentSection = _localSectionList.FirstOrDefault(x => x.Entity.VisID == visID);
                            // When the parent id is set but no section with that id is loaded, the
                            // parent link keeps its previous value. Only a missing section or a
                            // blank parent id clears it.
                            if (parentSection != null && !string.IsNullOrWhiteSpace(parentSection.Entity.VisIdParent))
                            {
                                var l = _localSectionList.FirstOrDefault(x => x.Entity.VisID == parentSection.Entity.VisIdParent);
                                if (l != null)
                                {
                                    SelectedParentSection = new Lookup()
                                    {
                                        Identifier = l.Entity.VisID,
                                        Description = l.ItemName
                                    };
                                }
                            }
                            else
                            {
                                SelectedParentSection = null;
                            }
                            // The selected section and its direct children are sorted by
                            // Entity.Sequence. Only children that have children of their own get
                            // CanNavigateNext, and the selected section itself is excluded by the
                            // VisID comparison.
                            foreach (var item in _localSectionList.Where(x => x.Entity.VisIdParent == visID || x.Entity.VisID == visID).OrderBy(x => x.Entity.Sequence))
                            {
                                item.CanNavigateNext = (item.Entity.VisID != visID && item.Entity.ChildsCount > 0);
                                SectionList.Add(item);
                            }
                            // The averages are recomputed across the whole of _localSectionList,
                            // not only the rows now shown.
                            CalculateAverageGeneralRating();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// General-type scales of the visit's template, sorted by Sequence. InitializeAfterLoad
        /// resolves each row's stored scale ids against this list, so the list must be filled
        /// before the rows are processed.
        /// </summary>
        private ObservableCollection<InspectionTemplateScale> _InspectionScaleList;

        public ObservableCollection<InspectionTemplateScale> InspectionScaleList
        {
            get { return _InspectionScaleList; }
            set { SetProperty(ref _InspectionScaleList, value); }
        }

        /// <summary>
        /// What the grid shows: the selected section followed by its direct children. The
        /// collection is cleared and refilled in place, which keeps the same instance bound to the
        /// grid.
        /// </summary>
        public ObservableCollection<SectionHierarchy> SectionList
        {
            get { return _SectionList; }
            set { SetProperty(ref _SectionList, value); }
        }

        private bool _IsHierarchyView;

        public bool IsHierarchyView
        {
            get { return _IsHierarchyView; }
            set { SetProperty(ref _IsHierarchyView, value); }
        }

        private bool _IsCopyingPrevInspection;

        public bool IsCopyingPrevInspection
        {
            get { return _IsCopyingPrevInspection; }
            set { SetProperty(ref _IsCopyingPrevInspection, value); }
        }

        /// <summary>
        /// Completion level of the visit as reported by the service, read once per load.
        /// </summary>
        private int _CompletionPercentage;

        public int CompletionPercentage
        {
            get { return _CompletionPercentage; }
            set { SetProperty(ref _CompletionPercentage, value); }
        }

        private bool _IsFilterPopup;

        public bool IsFilterPopup
        {
            get { return _IsFilterPopup; }
            set { SetProperty(ref _IsFilterPopup, value); }
        }


        private bool _IsCopyPrevInspectionPopup;

        public bool IsCopyPrevInspectionPopup
        {
            get { return _IsCopyPrevInspectionPopup; }
            set { SetProperty(ref _IsCopyPrevInspectionPopup, value); }
        }

        /// <summary>
        /// Show flags for the pending-ratings, pending-findings and pending-photographs panels. The
        /// pending commands toggle them and the cross commands turn them off.
        /// </summary>
        private bool _IsPendingratings;

        public bool IsPendingratings
        {
            get { return _IsPendingratings; }
            set { SetProperty(ref _IsPendingratings, value); }
        }
        private bool? _IsGradingScaleApplicableDataGrid;

        public bool? IsGradingScaleApplicableDataGrid
        {
            get { return _IsGradingScaleApplicableDataGrid; }
            set { SetProperty(ref _IsGradingScaleApplicableDataGrid, value); }
        }

        private bool _IsCommentFilledDataGrid;

        public bool IsCommentFilledDataGrid
        {
            get { return _IsCommentFilledDataGrid; }
            set { SetProperty(ref _IsCommentFilledDataGrid, value); }
        }

        private bool _IsPendingfindings;

        public bool IsPendingfindings
        {
            get { return _IsPendingfindings; }
            set { SetProperty(ref _IsPendingfindings, value); }
        }
        private bool _IsPendingphotographs;

        public bool IsPendingphotographs
        {
            get { return _IsPendingphotographs; }
            set { SetProperty(ref _IsPendingphotographs, value); }
        }

        private PendingFilters _SelectedPendingFilter;

        public PendingFilters SelectedPendingFilter
        {
            get { return _SelectedPendingFilter; }
            set { SetProperty(ref _SelectedPendingFilter, value); }
        }

        /// <summary>
        /// Pending totals come from the service in GetPendingFilterCounts and are copied into the
        /// matching Filterlist entries.
        /// </summary>
        private int _TotalPendingratingCount;

        public int TotalPendingratingCount
        {
            get { return _TotalPendingratingCount; }
            set { SetProperty(ref _TotalPendingratingCount, value); }
        }
        private int _TotalratingFilledCount;

        public int TotalratingFilledCount
        {
            get { return _TotalratingFilledCount; }
            set { SetProperty(ref _TotalratingFilledCount, value); }
        }


        private bool _ShowMoreDetails;

        public bool ShowMoreDetails
        {
            get { return _ShowMoreDetails; }
            set { SetProperty(ref _ShowMoreDetails, value); }
        }

        private int _TotalratingCount;

        public int TotalratingCount
        {
            get { return _TotalratingCount; }
            set { SetProperty(ref _TotalratingCount, value); }
        }


        private int _TotalPendingPhotographCount;

        public int TotalPendingPhotographCount
        {
            get { return _TotalPendingPhotographCount; }
            set { SetProperty(ref _TotalPendingPhotographCount, value); }
        }


        private int _TotalPendingQuestionCount;

        public int TotalPendingQuestionCount
        {
            get { return _TotalPendingQuestionCount; }
            set { SetProperty(ref _TotalPendingQuestionCount, value); }
        }

        private int _TotalPendingFindingsCount;

        public int TotalPendingFindingsCount
        {
            get { return _TotalPendingFindingsCount; }
            set { SetProperty(ref _TotalPendingFindingsCount, value); }
        }

        /// <summary>
        /// Four entries in the fixed order ratings, findings, photographs, questions.
        /// GetPendingFilterCounts writes the counts by index, so this order must match
        /// CreatePendingFilterlist.
        /// </summary>
        private ObservableCollection<PendingFilters> _Filterlist;

        public ObservableCollection<PendingFilters> Filterlist
        {
            get { return _Filterlist; }
            set { SetProperty(ref _Filterlist, value); }
        }


        /// <summary>
        /// The entries ticked in the filter popup, rebuilt on every submit.
        /// </summary>
        private List<PendingFilters> _PendingFilterlist;

        public List<PendingFilters> PendingFilterlist
        {
            get { return _PendingFilterlist; }
            set { SetProperty(ref _PendingFilterlist, value); }
        }


        private VesVisit _VesVisitDetails;

        public VesVisit VesVisitDetails
        {
            get { return _VesVisitDetails; }
            set { SetProperty(ref _VesVisitDetails, value); }
        }


        /// <summary>
        /// Child popup view models are created once in the constructor and reconfigured each time
        /// their popup opens.
        /// </summary>
        private ExecuteSummaryViewModel _ExecuteSummaryViewModel;

        public ExecuteSummaryViewModel ExecuteSummaryViewModel
        {
            get { return _ExecuteSummaryViewModel; }
            set { SetProperty(ref _ExecuteSummaryViewModel, value); }
        }


        private CommentsPopupViewModel _CommentsPopupViewModel;

        public CommentsPopupViewModel CommentsPopupViewModel
        {
            get { return _CommentsPopupViewModel; }
            set { SetProperty(ref _CommentsPopupViewModel, value); }
        }


        private PhotographsTabItemViewModel _PhotographsTabItemViewModel;

        public PhotographsTabItemViewModel PhotographsTabItemViewModel
        {
            get { return _PhotographsTabItemViewModel; }
            set { SetProperty(ref _PhotographsTabItemViewModel, value); }
        }

        public bool IsPopupOpen
        {
            get
            {
                return _IsPopupOpen;
            }
            set { SetProperty(ref _IsPopupOpen, value); }
        }

        private InfoDescriptionPopupViewModel _InfoDescriptionPopupViewModel;


        public InfoDescriptionPopupViewModel InfoDescriptionPopupViewModel
        {
            get { return _InfoDescriptionPopupViewModel; }
            set { SetProperty(ref _InfoDescriptionPopupViewModel, value); }
        }

        private bool _IsInfoPopupOpen;

        public bool IsInfoPopupOpen
        {
            get { return _IsInfoPopupOpen; }
            set { SetProperty(ref _IsInfoPopupOpen, value); }
        }


        private bool _CanEditInspection;

        public bool CanEditInspection
        {
            get { return _CanEditInspection; }
            set { SetProperty(ref _CanEditInspection, value); }
        }


        VesVisitWrapper reportDetails;

        private InspectionTemplateSectionWrapper selectedSection;

        #endregion Properties

        #region Commands

        private DelegateCommand _ManageFindingsCommand;

        public DelegateCommand ManageFindingsCommand
        {
            get => _ManageFindingsCommand ?? (_ManageFindingsCommand = new DelegateCommand(ExecuteManageFindingsCommand));
        }

        private DelegateCommand _SwitchHierarchyCommand;

        public DelegateCommand SwitchHierarchyCommand
        {
            get => _SwitchHierarchyCommand ?? (_SwitchHierarchyCommand = new DelegateCommand(ExecuteSwitchHierarchyCommand));
        }

        /// <summary>
        /// Clears the closing flag before navigating back. OnNavigatedFrom sets it again when the
        /// page is actually left.
        /// </summary>
        private async void ExecuteSwitchHierarchyCommand()
        {
            isclosing = false;
            await NavigateBack();
        }

        private DelegateCommand<object> _SetSelectedItemCommand;

        public DelegateCommand<object> SetSelectedItemCommand
        {
            get => _SetSelectedItemCommand ?? (_SetSelectedItemCommand = new DelegateCommand<object>(Execute_SetSelectedItemCommand));
        }

        /// <summary>
        /// The row whose details are waiting to be saved. CniCheckChanged sets it, OnNavigatedFrom
        /// saves it, and CommentsPopupSaved consumes it after the comments popup closes.
        /// </summary>
        private SectionHierarchy _selectedItem;

        private void Execute_SetSelectedItemCommand(object obj)
        {
            if (obj is SectionHierarchy)
            {
                _selectedItem = obj as SectionHierarchy;
            }
        }
        private DelegateCommand<object> _SaveInspectionDetailsCommand;

        public DelegateCommand<object> SaveInspectionDetailsCommand
        {
            get => _SaveInspectionDetailsCommand ?? (_SaveInspectionDetailsCommand = new DelegateCommand<object>(ExecuteSaveInspectionDetailsCommand));
        }

        /// <summary>
        /// While the save runs, the closing flag blocks rating selection and scale saves.
        /// Afterwards the flag is reset and the pending row is dropped. An argument that is not a
        /// SectionHierarchy only toggles the flag and clears the pending row.
        /// </summary>
        private async void ExecuteSaveInspectionDetailsCommand(object obj)
        {
            isclosing = true;
            if (obj is SectionHierarchy)
            {
                var result = await _LocalInspectionService.SaveVesInspectionSectionDetails((obj as SectionHierarchy).Entity);
            }
            isclosing = false;
            _selectedItem = null;
        }

        private DelegateCommand _ToggleShowMoreDetailsCommand;

        public DelegateCommand ToggleShowMoreDetailsCommand
        {
            get => _ToggleShowMoreDetailsCommand ?? (_ToggleShowMoreDetailsCommand = new DelegateCommand(ToggleShowMoreDetails));
        }

        private DelegateCommand<object> _OpenInfoPopupCommand;

        public DelegateCommand<object> OpenInfoPopupCommand
        {
            get => _OpenInfoPopupCommand ?? (_OpenInfoPopupCommand = new DelegateCommand<object>(ExecuteOpenInfoPopupCommand));
        }

        private DelegateCommand<object> _LoadChildSectionCommand;

        public DelegateCommand<object> LoadChildSectionCommand
        {
            get => _LoadChildSectionCommand ?? (_LoadChildSectionCommand = new DelegateCommand<object>(ExecuteLoadChildSectionCommand));
        }
        private DelegateCommand _EditInspectionCommand;

        public DelegateCommand EditInspectionCommand
        {
            get => _EditInspectionCommand ?? (_EditInspectionCommand = new DelegateCommand(ExecuteEditCommand));
        }

        private DelegateCommand<object> _SetSelectedRatingCommand;

        public DelegateCommand<object> SetSelectedRatingCommand
        {
            get => _SetSelectedRatingCommand ?? (_SetSelectedRatingCommand = new DelegateCommand<object>(ExecuteSetSelectedRatingCommand));
        }

        /// <summary>
        /// Arms the row for the next SaveScaleDetails call. The row is ignored while the page is
        /// closing or another save holds IsBusy.
        /// </summary>
        private async void ExecuteSetSelectedRatingCommand(object parameters)
        {
            var selectedNode = parameters as SectionHierarchy;
            if (selectedNode != null && !isclosing && !IsBusy)
            {
                _currentSectionHieForScale = selectedNode;
            }
        }

        /// <summary>
        /// Saves the rating picked for an armed row. IsBusy is set at once, so a second change
        /// arriving before this one finishes fails the guard and is skipped. Order matters: the
        /// rating and finding flags come first because the completion formula reads them, the scale
        /// and section rows are saved next, and the parent chain is updated last so that it sees
        /// the saved child.
        /// </summary>
        private async Task SaveScaleDetails(SectionHierarchy selectedNode)
        {
            if (_currentSectionHieForScale != null && _currentSectionHieForScale == selectedNode && !isclosing && !IsBusy)
            {
                IsBusy = true;
                if (selectedNode.Entity != null)
                {
                    if (selectedNode.Entity.VisCouldNotInspect)
                    {
                        selectedNode.Entity.ConditionalRating = null;
                        selectedNode.Entity.OperationalRating = null;
                    }
                    else
                    {
                        selectedNode.Entity.ConditionalRating = selectedNode.SelectedItem?.ScaleId;
                    }
                }
                // A mandatory row counts as rated only with a non-blank rating id; a row that is
                // not mandatory always counts as rated. Findings are required only when the chosen
                // scale says so, and they count as filled with at least one finding.
                selectedNode.Entity.IsRatingsFilled = selectedNode.IsMandatoryToFill ? !string.IsNullOrWhiteSpace(selectedNode.Entity.ConditionalRating) : true;
                selectedNode.Entity.IsFindingsRequired = selectedNode.SelectedItem != null ? selectedNode.SelectedItem.IsFindingRequired : false;
                selectedNode.Entity.IsFindingsFilled = selectedNode.FindingsCount > 0;

                // A fresh photographs view model is built for the row's entity only to learn
                // whether photographs are mandatory and complete. Because it replaces the
                // PhotographsTabItemViewModel property, anything bound to that property sees the
                // latest row.
                PhotographsTabItemViewModel = new PhotographsTabItemViewModel(_LocalInspectionService, _EventAggregrator, _pageDialogService, _settingService, _MediaService, _securityService,
          _navigationService, _exceptionService, _connectivityService, selectedNode.Entity, _DialogService, _VesVisitDetails.IsDataSynced, null);
                await PhotographsTabItemViewModel.Initialize();

                if (selectedNode.Entity.VisCouldNotInspect)
                {
                    selectedNode.Entity.VisIsOverAllInpsectionCompleted = true;
                    selectedNode.Entity.VisIsInspectioncompleted = true;
                }
                else
                {
                    // Example: a mandatory row, a scale requiring findings, no findings and
                    // photographs not mandatory gives rated true and findings filled false, so
                    // both completion flags are false. After one finding is added and the row is
                    // saved again, both flags become true.
                    selectedNode.Entity.VisIsOverAllInpsectionCompleted = selectedNode.Entity.VisIsInspectioncompleted = selectedNode.Entity.IsRatingsFilled && (selectedNode.Entity.IsFindingsRequired ? selectedNode.Entity.IsFindingsFilled : true) && (!PhotographsTabItemViewModel.IsMandatory ? true : PhotographsTabItemViewModel.IsCompleted);
                }

                // The scale id is stored first through its own call, and then the whole entity is
                // saved, including the completion flags set above.
                int result = await _LocalInspectionService.SaveVesInspectionSectionScaleDetails(selectedNode.Entity.VisID, selectedNode.SelectedItem?.ScaleId);
                var result1 = await _LocalInspectionService.SaveVesInspectionSectionDetails(selectedNode.Entity);

                try
                {
                    await CheckAndSetParentInspectionComplete(selectedNode.Entity);
                }
                catch (Exception ex)
                {
                }
                finally
                {
                    // Runs even after a failure in the parent update, so the page is never left
                    // busy and the row is disarmed.
                    IsBusy = false;
                    _currentSectionHieForScale = null;
                }
            }
        }

        /// <summary>
        /// Same steps as SaveScaleDetails, but without the arming, closing and busy guard. That
        /// lets it run while ExecuteSaveInspectionDetails_ForCNI holds isclosing true around it.
        /// </summary>
        private async Task SaveScaleDetails_ForCNI(SectionHierarchy selectedNode)
        {
            IsBusy = true;
            if (selectedNode.Entity != null)
            {
                if (selectedNode.Entity.VisCouldNotInspect)
                {
                    selectedNode.Entity.ConditionalRating = null;
                    selectedNode.Entity.OperationalRating = null;
                }
                else
                {
                    selectedNode.Entity.ConditionalRating = selectedNode.SelectedItem?.ScaleId;
                }
            }
            // Unlike SaveScaleDetails, a could-not-inspect row counts as rated even when it is
            // mandatory.
            selectedNode.Entity.IsRatingsFilled = selectedNode.Entity.VisCouldNotInspect ? true : (selectedNode.IsMandatoryToFill ? !string.IsNullOrWhiteSpace(selectedNode.Entity.ConditionalRating) : true);
            selectedNode.Entity.IsFindingsRequired = selectedNode.SelectedItem != null ? selectedNode.SelectedItem.IsFindingRequired : false;
            selectedNode.Entity.IsFindingsFilled = selectedNode.FindingsCount > 0;
            PhotographsTabItemViewModel = new PhotographsTabItemViewModel(_LocalInspectionService, _EventAggregrator, _pageDialogService, _settingService, _MediaService, _securityService,
                _navigationService, _exceptionService, _connectivityService, selectedNode.Entity, _DialogService, _VesVisitDetails.IsDataSynced, null);
            await PhotographsTabItemViewModel.Initialize();

            if (selectedNode.Entity.VisCouldNotInspect)
            {
                selectedNode.Entity.VisIsOverAllInpsectionCompleted = true;
                selectedNode.Entity.VisIsInspectioncompleted = true;
            }
            else
            {
                selectedNode.Entity.VisIsOverAllInpsectionCompleted = selectedNode.Entity.VisIsInspectioncompleted = selectedNode.Entity.IsRatingsFilled && (selectedNode.Entity.IsFindingsRequired ? selectedNode.Entity.IsFindingsFilled : true) && (!PhotographsTabItemViewModel.IsMandatory ? true : PhotographsTabItemViewModel.IsCompleted);
            }

            int result = await _LocalInspectionService.SaveVesInspectionSectionScaleDetails(selectedNode.Entity.VisID, selectedNode.SelectedItem?.ScaleId);
            var result1 = await _LocalInspectionService.SaveVesInspectionSectionDetails(selectedNode.Entity);

            try
            {
                await CheckAndSetParentInspectionComplete(selectedNode.Entity);
            }
            catch (Exception ex)
            {
            }
            finally
            {
                IsBusy = false;
            }
        }

        private DelegateCommand<object> _NavigateFindingsCommand;

        public DelegateCommand<object> NavigateFindingsCommand
        {
            get => _NavigateFindingsCommand ?? (_NavigateFindingsCommand = new DelegateCommand<object>(ExecuteNavigateFindingsCommand));
        }
        private DelegateCommand<object> _NavigateDataEntryCommand;

        public DelegateCommand<object> NavigateDataEntryCommand
        {
            get => _NavigateDataEntryCommand ?? (_NavigateDataEntryCommand = new DelegateCommand<object>(ExecuteNavigateDataEntryCommand));
        }

        private DelegateCommand _deleteReportCommand;

        public DelegateCommand DeleteReportCommand
        {
            get => _deleteReportCommand ?? (_deleteReportCommand = new DelegateCommand(ConfirmDeleteReport));
        }


        private DelegateCommand<object> _NavigateSummaryCommand;

        public DelegateCommand<object> NavigateSummaryCommand
        {
            get => _NavigateSummaryCommand ?? (_NavigateSummaryCommand = new DelegateCommand<object>(ExecuteNavigateSummaryCommandd));
        }

        private DelegateCommand<object> _OpenCommentsPopupCommand;

        public DelegateCommand<object> OpenCommentsPopupCommand
        {
            get => _OpenCommentsPopupCommand ?? (_OpenCommentsPopupCommand = new DelegateCommand<object>(ExecuteOpenCommentsPopupCommand));
        }

        private DelegateCommand _SearchSectionCommand;

        public DelegateCommand SearchSectionCommand
        {
            get { return _SearchSectionCommand ?? (_SearchSectionCommand = new DelegateCommand(ExecuteSearchSectionCommand)); }

        }
        private DelegateCommand _PendingRatingsCommand;

        public DelegateCommand PendingRatingsCommand
        {
            get { return _PendingRatingsCommand ?? (_PendingRatingsCommand = new DelegateCommand(ExecutePendingRatingsCommandAsync)); }

        }

        private DelegateCommand _PendingratingcrossCommand;

        public DelegateCommand PendingratingcrossCommand
        {
            get { return _PendingratingcrossCommand ?? (_PendingratingcrossCommand = new DelegateCommand(ExecutePendingratingcrossCommand)); }

        }
        private DelegateCommand _PendingfindingcrossCommand;

        public DelegateCommand PendingfindingcrossCommand
        {
            get { return _PendingfindingcrossCommand ?? (_PendingfindingcrossCommand = new DelegateCommand(ExecutePendingfindingcrossCommand)); }

        }
        private DelegateCommand _PendingphotoscrossCommand;

        public DelegateCommand PendingphotoscrossCommand
        {
            get { return _PendingphotoscrossCommand ?? (_PendingphotoscrossCommand = new DelegateCommand(ExecutePendingphotoscrossCommand)); }

        }

        private DelegateCommand _PendingFindingsCommand;

        public DelegateCommand PendingFindingsCommand
        {
            get { return _PendingFindingsCommand ?? (_PendingFindingsCommand = new DelegateCommand(ExecutePendingFindingsCommandAsync)); }

        }

        private DelegateCommand _PendingPhotographsCommand;

        public DelegateCommand PendingPhotographsCommand
        {
            get { return _PendingPhotographsCommand ?? (_PendingPhotographsCommand = new DelegateCommand(ExecutePendingPhotographsCommandAsync)); }

        }

        private DelegateCommand _FilterPopupCommand;

        public DelegateCommand FilterPopupCommand
        {
            get => _FilterPopupCommand ?? (_FilterPopupCommand = new DelegateCommand(ExecuteFilterPopupCommand));
        }

        private DelegateCommand _FilterPopupCloseCommand;

        public DelegateCommand FilterPopupCloseCommand
        {
            get => _FilterPopupCloseCommand ?? (_FilterPopupCloseCommand = new DelegateCommand(ExecuteFilterPopupCloseCommand));
        }

        private DelegateCommand _FilterPopupSubmitCommand;

        public DelegateCommand FilterPopupSubmitCommand
        {
            get => _FilterPopupSubmitCommand ?? (_FilterPopupSubmitCommand = new DelegateCommand(ExecuteFilterPopupSubmitCommand));
        }

        private string _CopyPrevinsptext;

        public string CopyPrevinsptext
        {
            get { return _CopyPrevinsptext; }
            set { SetProperty(ref _CopyPrevinsptext, value); }
        }

        private string _CopiedDataCompletionsDetails;

        public string CopiedDataCompletionsDetails
        {
            get { return _CopiedDataCompletionsDetails; }
            set { SetProperty(ref _CopiedDataCompletionsDetails, value); }
        }

        private DelegateCommand _CopyPrevInspPopupCloseCommand;

        public DelegateCommand CopyPrevInspPopupCloseCommand
        {
            get => _CopyPrevInspPopupCloseCommand ?? (_CopyPrevInspPopupCloseCommand = new DelegateCommand(ExecuteCopyPrevInspPopupCloseCommand));
        }


        private DelegateCommand<object> _CopyPrevInspCommand;

        public DelegateCommand<object> CopyPrevInspCommand
        {
            get => _CopyPrevInspCommand ?? (_CopyPrevInspCommand = new DelegateCommand<object>(ExecuteCopyPrevInspCommand));
        }
        private DelegateCommand<object> _NavigateInspectionPageCommand;
        public DelegateCommand<object> NavigateInspectionPageCommand
        {
            get => _NavigateInspectionPageCommand ?? (_NavigateInspectionPageCommand = new DelegateCommand<object>(ExecuteNavigateInspectionPageCommand));
        }

        private DelegateCommand<object> _NavigateAttachmentsCommand;
        public DelegateCommand<object> NavigateAttachmentsCommand
        {
            get => _NavigateAttachmentsCommand ?? (_NavigateAttachmentsCommand = new DelegateCommand<object>(ExecuteNavigateAttachmentsCommand));
        }


        private DelegateCommand<object> _NavigateQuestionsCommand;

        public DelegateCommand<object> NavigateQuestionsCommand
        {
            get => _NavigateQuestionsCommand ?? (_NavigateQuestionsCommand = new DelegateCommand<object>(ExecuteNavigateQuestionsCommand));
        }

        private DelegateCommand<object> _NavigateViewQuestionsCommand;

        public DelegateCommand<object> NavigateViewQuestionsCommand
        {
            get => _NavigateViewQuestionsCommand ?? (_NavigateViewQuestionsCommand = new DelegateCommand<object>(ExecuteNavigateViewQuestionsPageCommand));
        }

        private DelegateCommand<object> _CopyPrevinspectionCommand;

        public DelegateCommand<object> CopyPrevinspectionCommand
        {
            get => _CopyPrevinspectionCommand ?? (_CopyPrevinspectionCommand = new DelegateCommand<object>(ExecuteCopyPrevinspectionCommand));
        }

        private DelegateCommand _SwitchViewCommand;

        public DelegateCommand SwitchViewCommand
        {
            get => _SwitchViewCommand ?? (_SwitchViewCommand = new DelegateCommand(ExecuteSwitchViewCommand));
        }

        private void ExecuteSwitchViewCommand()
        {
            IsHierarchyView = !IsHierarchyView;
        }
        private DelegateCommand _SwitchGridViewCommand;

        public DelegateCommand SwitchGridViewCommand
        {
            get => _SwitchGridViewCommand ?? (_SwitchGridViewCommand = new DelegateCommand(ExecuteSwitchGridViewCommand));
        }

        /// <summary>
        /// Chooses the target page by the visit's grading-scale flag. Only an explicit true leads
        /// to the scale grid; false or null opens the question grid.
        /// </summary>
        private async void ExecuteSwitchGridViewCommand()
        {

            var parameter = new NavigationParameters();
            parameter.Add(NavigationParams.VstId, VesVisitDetails.VstID);
            parameter.Add(NavigationParams.VesVisitWrapper, reportDetails);

            if (VesVisitDetails.IsGradingScaleApplicable == true)
            {
                await NavigateAsync(PageLibrary.MainSectionGridviewPage, parameter, null, true);
            }
            else
            {
                await NavigateAsync(PageLibrary.MainSectionQuestionGridviewPage, parameter, null, true);
            }
        }

        private DelegateCommand<InspectionTemplateSectionWrapper> _NavigateInspectionPageUWPCommand;

        public DelegateCommand<InspectionTemplateSectionWrapper> NavigateInspectionPageUWPCommand
        {
            // Group rows that have children are ignored, so only leaf sections open the inspection
            // page.
            get => _NavigateInspectionPageUWPCommand ?? (_NavigateInspectionPageUWPCommand = new DelegateCommand<InspectionTemplateSectionWrapper>((InspectionTemplateSectionWrapper Obj) =>
            {
                if (Obj.IsChildPresent)
                    return;
                else
                    ExecuteNavigateInspectionPageCommand(Obj);
            }));
        }

        #endregion Commands

        #region Constructor

        /// <summary>
        /// serverConnectionService is used only to build the three child popup view models; the
        /// remaining services are kept for saves, navigation and the photographs view model built
        /// during saves.
        /// </summary>
        public MainSectionGridViewModel(ILocalInspectionService localInspectionService, IPageDialogService pageDialogService
            , IServerConnectionService serverConnectionService
            , ISecurityService securityService
            , INavigationService navigationService, IExceptionService exceptionService, IEventAggregator eventAggregrator, IMediaService mediaService, ISettingService settingService
            , IDialogService dialogService, IConnectivityService connectivityService)
            : base(securityService, navigationService, exceptionService, connectivityService)
        {
            Title = "Inspection Report";
            _LocalInspectionService = localInspectionService;
            _pageDialogService = pageDialogService;
            _navigationService = navigationService;
            _exceptionService = exceptionService;
            _connectivityService = connectivityService;
            _securityService = securityService;
            _settingService = settingService;
            _MediaService = mediaService;
            _EventAggregrator = eventAggregrator;
            _DialogService = dialogService;

            this.ExecuteSummaryViewModel = new ExecuteSummaryViewModel(localInspectionService,
                pageDialogService, serverConnectionService, securityService, navigationService, exceptionService, connectivityService);
            this.CommentsPopupViewModel = new CommentsPopupViewModel(localInspectionService,
                pageDialogService, serverConnectionService, securityService, navigationService, exceptionService, connectivityService);
            this.InfoDescriptionPopupViewModel = new InfoDescriptionPopupViewModel(localInspectionService,
              pageDialogService, serverConnectionService, securityService, navigationService, exceptionService, connectivityService);
            IsAutoRefreshingRequired = true;
        }

        #endregion Constructor

        /// <summary>
        /// The closing flag is raised first so that scale callbacks fired while the page leaves are
        /// skipped. The pending row is then saved. The save runs as an async void call, so it can
        /// still be in progress when the base method runs.
        /// </summary>
        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            isclosing = true;
            if (_selectedItem != null)
            {
                ExecuteSaveInspectionDetailsCommand(_selectedItem);
            }
            base.OnNavigatedFrom(parameters);
        }

        /// <summary>
        /// The refresh message is sent and the filter list is ensured before any reload. A reload
        /// happens only while _isLoaded is false. Clearing _isLoaded afterwards means the following
        /// AutoRefresh reloads unless Initialize or InitializeAfterLoad sets the flag again in
        /// between.
        /// </summary>
        public async override Task AutoRefresh()
        {
            MessagingCenter.Send(this, MessagingTokens.RefreshDetailsToken, true);
            CreatePendingFilterlist();
            if (!_isLoaded)
            {
                await InitializeAfterLoad();
            }
            _isLoaded = false;
            isclosing = false;
        }

        /// <summary>
        /// Marks the data as loaded, so the next AutoRefresh skips its reload.
        /// </summary>
        public async override Task Initialize()
        {
            _isLoaded = true;
        }

        /// <summary>
        /// Loads the visit and its sections and shows the selected section. Steps run in order: the
        /// visit, then the filter counts, then the scales, then the rows, because each step reads
        /// what the previous one filled. The picker lookups are built only on the first load; later
        /// loads reuse them with freshly loaded rows.
        /// </summary>
        public async override Task InitializeAfterLoad()
        {
            _isLoaded = true;
            isclosing = false;
            IsBusy = true;
            if (NavigationParameters != null)
            {
                if (NavigationParameters.Any())
                {
                    if (NavigationParameters.ContainsKey(NavigationParams.VstId))
                    {
                        vstId = NavigationParameters.GetValue<string>(NavigationParams.VstId);
                        VesVisitDetails = await _LocalInspectionService.GetVesVisitDetails(vstId);
                        // A null grading-scale flag leaves IsViewQuestions false; only an explicit
                        // false sets it.
                        IsViewQuestions = (VesVisitDetails.IsGradingScaleApplicable != null && VesVisitDetails.IsGradingScaleApplicable == false);
                        // Editing is allowed only for a visit that has not been synced, moved from
                        // UWP to iOS or exported.
                        CanEditInspection = !VesVisitDetails.IsDataSynced && !VesVisitDetails.IsUsbdatatransferuwptoios && !VesVisitDetails.IsExporteddata;
                        CompletionPercentage = await _LocalInspectionService.GetVeselInspectioncompletionlevel(vstId);
                        if (VesVisitDetails != null)
                        {
                            IsGradingScaleApplicableDataGrid = VesVisitDetails.IsGradingScaleApplicable;
                        }
                    }
                    if (!IsInitialized)
                    {
                        // The section-id parameter is read only on the first load. Later loads
                        // keep whatever visID the SelectedSection setter left.
                        if (NavigationParameters.ContainsKey(NavigationParams.VesInpsectionSectionId))
                        {
                            visID = NavigationParameters.GetValue<string>(NavigationParams.VesInpsectionSectionId);
                        }
                    }
                }
            }

            // Filterlist must exist before GetPendingFilterCounts, which writes into it by index.
            CreatePendingFilterlist();
            await GetPendingFilterCounts();

            // The scales must be loaded before the loop below, which looks up each row's rating
            // ids in InspectionScaleList.
            await SetGeneralDropDown();

            if (SectionList == null)
            {
                SectionList = new ObservableCollection<SectionHierarchy>();
            }
            SectionList.Clear();
            var sectionlist = await _LocalInspectionService.GetSectionListDataForGrid(vstId, CanEditInspection);
            // A stored rating id is resolved into the scale object used for the rating text, the
            // picker's selected item and the general condition used in averages. An id with no
            // matching scale yields nulls.
            foreach (SectionHierarchy item in sectionlist.OrderBy(x => x.Entity.SectionDetails.Sequence).ThenBy(y => y.HierarchyBreadCrumb))
            {
                if (!string.IsNullOrWhiteSpace(item.Entity.ConditionalRating))
                {
                    item.SelectedRatingText = InspectionScaleList.FirstOrDefault(x => x.ScaleId == item.Entity.ConditionalRating)?.ItemFullDescription;
                    item.SelectedItem = InspectionScaleList.FirstOrDefault(x => x.ScaleId == item.Entity.ConditionalRating);
                    item.SelectedGeneralCondition = InspectionScaleList.FirstOrDefault(x => x.ScaleId == item.Entity.ConditionalRating);
                }

                if (!string.IsNullOrWhiteSpace(item.PrevCondID))
                {
                    item.SelectedPrevGeneralCondition = InspectionScaleList.FirstOrDefault(x => x.ScaleId == item.PrevCondID);
                }
            }

            if (sectionlist != null && sectionlist.Any())
            {
                // Groups rows by breadcrumb, so each group holds sections that share a breadcrumb.
                var results = sectionlist.GroupBy(p => p.HierarchyBreadCrumb, (key, g) => new { HierarchyBreadCrumb = key, ItemList = g.ToList() });
                if (_LocalSectionHierarchyList == null)
                {
                    _LocalSectionHierarchyList = new List<Lookup>();
                }
                if (results != null)
                {
                    foreach (var item in results.OrderBy(x => x.HierarchyBreadCrumb).ToList())
                    {
                        var BreadCrumb = item.HierarchyBreadCrumb;
                        var GroupedItemList = item.ItemList;
                        if (!IsInitialized)
                        {
                            // One lookup per group: Identifier is the parent id of the group's
                            // first row, Description is the breadcrumb, and LongDescription is
                            // that row's complete sequence, which is used for sorting later.
                            _LocalSectionHierarchyList.Add(new Lookup()
                            {
                                Identifier = GroupedItemList.FirstOrDefault().Entity.VisIdParent,
                                Description = BreadCrumb,
                                LongDescription = GroupedItemList.FirstOrDefault().Entity.VisIdCompleteSequence,
                            });
                        }

                        if (GroupedItemList != null && GroupedItemList.Any(x => x.Entity.ConditionalRating != null))
                        {
                            // Average of the group's current ratings. Example: rows rated with
                            // scale values 3 and 4 plus one unrated row give 7 / 2.0 = 3.5, and
                            // 3.5 is stored on all three rows, including the unrated one. A
                            // missing ScaleValue counts as 0.
                            var averageratingnumerator = GroupedItemList.Where(x => x.Entity.ConditionalRating != null).Sum(x => x.Entity.ConditionalRatingDetail.ScaleValue.GetValueOrDefault());
                            var averageratingdenominator = GroupedItemList.Where(x => x.Entity.ConditionalRating != null).Count() * 1.0;
                            var averagerating = (averageratingnumerator / averageratingdenominator);
                            foreach (var section in GroupedItemList)
                            {
                                section.CurrRatingAvg = Math.Round(averagerating, 2);
                            }
                        }
                        if (GroupedItemList != null && GroupedItemList.Any(x => x.PrevCondID != null && x.SelectedPrevGeneralCondition != null))
                        {
                            // Average of the previous ratings. The numerator needs both a previous
                            // id and a resolved previous scale, while the denominator counts rows
                            // with a resolved previous scale only. Rounded to two places like the
                            // current average.
                            var averageprevratingnumerator = GroupedItemList.Where(x => (x.PrevCondID != null && x.SelectedPrevGeneralCondition != null)).Sum(x => x.SelectedPrevGeneralCondition.ScaleValue.GetValueOrDefault());
                            var averageprevratingdenominator = GroupedItemList.Where(x => x.SelectedPrevGeneralCondition != null).Count() * 1.0;
                            var averageprevrating = (averageprevratingnumerator / averageprevratingdenominator);
                            foreach (var section in GroupedItemList)
                            {
                                section.PrevRatingAvg = Math.Round(averageprevrating, 2);
                            }
                        }
                    }

                }
                if (!IsInitialized)
                {
                    if (_LocalSectionHierarchyList != null)
                    {
                        foreach (var item in _LocalSectionHierarchyList)
                        {
                            if (item.Identifier != null)
                            {
                                var parent = sectionlist.FirstOrDefault(x => x.Entity.VisID == item.Identifier);
                                // LookupCode holds the level of the section whose children the
                                // group contains. A group under a level-0 section therefore gets
                                // "0" and becomes a root of the picker.
                                item.LookupCode = parent.SectionLevel.ToString();
                            }
                        }
                    }

                    // Lookups with no identifier, such as groups whose first row has a null parent
                    // id, are left out of the picker.
                    var hirarchyList = _LocalSectionHierarchyList.Where(x => x.Identifier != null).ToList();
                    if (hirarchyList != null && hirarchyList.Any())
                    {
                        // Left-padding with zeros makes string order match numeric order. Example:
                        // "9" and "12" become "09" and "12", so "09" sorts first.
                        int maxlength = hirarchyList.Max(x => x.LongDescription.Length);
                        foreach (var item in hirarchyList)
                        {
                            item.LongDescription = item.LongDescription.PadLeft(maxlength, '0');
                        }
                        List<Lookup> sortedhirarchyList = new List<Lookup>();
                        // Each root, taken in padded-sequence order, is followed at once by its
                        // sorted descendants, which gives a depth-first picker list.
                        foreach (Lookup item in hirarchyList.Where(x => Convert.ToInt32(x.LookupCode) == 0).OrderBy(x => x.LongDescription).ToList())
                        {
                            sortedhirarchyList.Add(item);
                            var sortedSublist = GetChildsSortedList(hirarchyList, item);
                            if (sortedSublist != null && sortedSublist.Any())
                            {
                                sortedhirarchyList.AddRange(sortedSublist);
                            }
                        }
                        SectionHierarchyList = sortedhirarchyList.ToList();
                    }
                }

                // Replaces the static list shared by all instances with this load's rows.
                _localSectionList = sectionlist.OrderBy(x => x.Entity.VisIdCompleteSequence).ToList();
                IsEditable = VesVisitDetails != null && !VesVisitDetails.IsDataSynced && !VesVisitDetails.IsUsbdatatransfer && !VesVisitDetails.IsExporteddata && !VesVisitDetails.IsUsbdatatransferuwptoios;
                _localSectionList?.ForEach(item =>
                {
                    // These callbacks are how edits in a grid row reach this view model: a scale
                    // change, a could-not-inspect toggle and a comments change.
                    item.SelectedScaleItemChanged = SelectedScaleItemChanged;
                    item.CNICheckChanged = CniCheckChanged;
                    item.CommnentsChanged = CommnentsChanged;
                    item.IsEditable = IsEditable;
                });
                if (string.IsNullOrWhiteSpace(visID))
                {
                    // The backing field is set and the change is raised by hand, so the setter's
                    // rebuild does not run; the grid is filled further below instead.
                    _SelectedSection = SectionHierarchyList?.FirstOrDefault();
                    RaisePropertyChanged("SelectedSection");
                    visID = _SelectedSection?.Identifier;
                }
                else
                {
                    _SelectedSection = SectionHierarchyList?.FirstOrDefault(x => x.Identifier == visID);
                    RaisePropertyChanged("SelectedSection");
                }

                if (visID != null)
                {
                    var parentSection = _localSectionList.FirstOrDefault(x => x.Entity.VisID == visID);
                    if (parentSection != null && !string.IsNullOrWhiteSpace(parentSection.Entity.VisIdParent))
                    {
                        var l = _localSectionList.FirstOrDefault(x => x.Entity.VisID == parentSection.Entity.VisIdParent);
                        if (l != null)
                        {
                            SelectedParentSection = new Lookup()
                            {
                                Identifier = l.Entity.VisID,
                                Description = l.ItemName
                            };
                        }
                        else
                        {
                            SelectedParentSection = null;
                        }
                    }
                    else
                    {
                        // For a top-level section the same lookup found above is assigned again.
                        // SetProperty sees no change, so the setter does not rebuild the grid, and
                        // the parent link is cleared.
                        if (parentSection != null && string.IsNullOrWhiteSpace(parentSection.Entity.VisIdParent))
                        {
                            var parentItemSection = SectionHierarchyList.FirstOrDefault(x => x.Identifier == visID);
                            if (parentItemSection != null)
                            {
                                SelectedSection = parentItemSection;
                            }
                        }
                        SelectedParentSection = null;
                    }
                }
                if (sectionlist.Any(x => x.Entity.VisIdParent == visID || x.Entity.VisID == visID))
                {
                    // Shows the selected section and its direct children, sorted by sequence and
                    // then by SortColumnData. Each shown row gets the comments-expanded callback.
                    foreach (var item in sectionlist.Where(x => x.Entity.VisIdParent == visID || x.Entity.VisID == visID).OrderBy(z => z.Entity.SectionDetails.Sequence).ThenBy(y => y.SortColumnData))
                    {
                        if (string.IsNullOrWhiteSpace(visID) || (!string.IsNullOrWhiteSpace(visID) && item.Entity.VisIdParent == visID) || item.Entity.VisID == visID)
                        {
                            item.OnCommentsExpanded = ExecuteOnCommentsExpanded;
                            item.CanNavigateNext = (item.Entity.VisID != visID && item.Entity.ChildsCount > 0);
                            SectionList.Add(item);
                        }
                    }
                    // Both averages are recomputed across all loaded sections, bottom-up through
                    // the levels.
                    CalculateAverageGeneralRating();
                    CalculatePrevAverageGeneralRating();
                }
            }

            MessagingCenter.Send(this, MessagingTokens.RefreshDetailsToken, true);
            IsBusy = false;
            // From here on, loads skip the navigation parameter and the picker rebuild.
            IsInitialized = true;
            _isLoaded = true;
        }

        /// <summary>
        /// Returns the descendants of item in depth-first order, with siblings sorted by padded
        /// sequence. level is the level of item's lookup, and a root is passed in with level 0.
        /// </summary>
        private List<Lookup> GetChildsSortedList(List<Lookup> hirarchyList, Lookup item, int level = 0)
        {
            List<Lookup> sortedSublist = new List<Lookup>();
            // A lookup is a child when its breadcrumb contains the parent's breadcrumb followed by
            // ">" and its LookupCode is one level deeper. Example: from root "Hull" at level 0,
            // "Hull>Deck" with code "1" matches. Recursing into it at level 1 then finds
            // "Hull>Deck>Rail" with code "2".
            var children = hirarchyList.Where(x => x.Description.Contains(item.Description + ">") && x.LookupCode == (level + 1).ToString()).ToList();
            if (children != null && children.Any())
            {
                foreach (var subitem in children.OrderBy(x => x.LongDescription).ToList())
                {
                    sortedSublist.Add(subitem);
                    var sortedChildList = GetChildsSortedList(hirarchyList, subitem, level + 1);
                    if (sortedChildList != null && sortedChildList.Any())
                    {
                        sortedSublist.AddRange(sortedChildList);
                    }
                }
            }
            return sortedSublist;
        }
        /// <summary>
        /// Rolls current ratings up the tree. Levels are processed from the deepest upward, so a
        /// child's own average is already updated when its parent reads it. The first pass, at the
        /// deepest level, finds no deeper rows and does nothing.
        /// </summary>
        public void CalculateAverageGeneralRating()
        {
            if (_localSectionList != null)
            {
                int maxLevel = _localSectionList.Select(x => x.SectionLevel).Distinct().Max();
                for (int i = maxLevel; i >= 0; i--)
                {
                    if (_localSectionList.Any(x => x.SectionLevel == i + 1))
                    {
                        foreach (var item in _localSectionList.Where(x => x.SectionLevel == i))
                        {
                            // Only children with a chosen condition or a positive average are
                            // counted. When none qualify, the parent keeps whatever average it
                            // held before.
                            int countofparent = _localSectionList.Count(x => x.Entity.VisIdParent == item.Entity.VisID && (x.SelectedGeneralCondition != null || x.AverageGeneralRating > 0));
                            if (countofparent > 0)
                            {
                                // A child contributes its own scale value when it has one,
                                // otherwise its average. Example: children rated 4, unrated with
                                // average 2.5, and unrated with average 0 give a count of 2, so (4
                                // + 2.5) / 2 = 3.25.
                                double averageGeneralRating = _localSectionList.Where(x => x.Entity.VisIdParent == item.Entity.VisID && (x.SelectedGeneralCondition != null || x.AverageGeneralRating > 0)).Sum(y => y.SelectedGeneralCondition == null ? y.AverageGeneralRating : y.SelectedGeneralCondition.ScaleValue.GetValueOrDefault()) / countofparent;
                                item.AverageGeneralRating = Math.Round(averageGeneralRating, 2);
                            }
                        }
                    }
                }
            }
        }        

        /// <summary>
        /// Same bottom-up roll-up as CalculateAverageGeneralRating, applied to previous ratings.
        /// </summary>
        public void CalculatePrevAverageGeneralRating()
        {
            if (_localSectionList != null)
            {
                int maxLevel = _localSectionList.Select(x => x.SectionLevel).Distinct().Max();
                for (int i = maxLevel; i >= 0; i--)
                {
                    if (_localSectionList.Any(x => x.SectionLevel == i + 1))
                    {
                        foreach (var item in _localSectionList.Where(x => x.SectionLevel == i))
                        {
                            int countofparent = _localSectionList.Count(x => x.Entity.VisIdParent == item.Entity.VisID && (x.SelectedPrevGeneralCondition != null || x.AveragePrevGeneralRating > 0));
                            if (countofparent > 0)
                            {
                                // A child uses its own previous scale only when it has one and
                                // CanInspect is true; otherwise its previous average is used.
                                // Example: a child with previous scale 3 but CanInspect false and
                                // an average of 0 is counted and adds 0.
                                double averagePrevGeneralRating = (_localSectionList.Where(x => x.Entity.VisIdParent == item.Entity.VisID && (x.SelectedPrevGeneralCondition != null || x.AveragePrevGeneralRating > 0)).Sum(y => (y.SelectedPrevGeneralCondition != null && y.CanInspect) ? y.SelectedPrevGeneralCondition.ScaleValue.GetValueOrDefault() : y.AveragePrevGeneralRating) / countofparent) * 1.0;
                                item.AveragePrevGeneralRating = Math.Round(averagePrevGeneralRating, 2);
                            }
                        }
                    }
                }
            }
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

        }

        public override void OnNavigatingTo(INavigationParameters parameters)
        {
            base.OnNavigatingTo(parameters);
        }

        /// <summary>
        /// Clearing the remark also unticks could-not-inspect on the row.
        /// </summary>
        private void CommnentsChanged(SectionHierarchy obj)
        {
            if (string.IsNullOrWhiteSpace(obj.Entity.Remark))
            {
                obj.CouldNotInspect = false;
            }
        }

        /// <summary>
        /// Ticking could-not-inspect opens the comments popup, and the popup's save callback
        /// finishes the change. Unticking it clears the rating, the remark and all completion flags
        /// and saves at once. In both cases the row is remembered as the pending one.
        /// </summary>
        private async void CniCheckChanged(SectionHierarchy obj)
        {
            _selectedItem = obj;
            if (obj.CouldNotInspect)
            {
                ExecuteOpenCommentsPopupCommand(obj);
            }
            else
            {
                obj.SelectedItem = null;
                obj.Entity.ConditionalRating = null;
                obj.Entity.OperationalRating = null;
                obj.Entity.Remark = null;
                obj.Entity.IsRatingsFilled = false;
                obj.Entity.VisIsInspectioncompleted = false;
                obj.Entity.VisCouldNotInspect = false;
                obj.Entity.VisIsOverAllInpsectionCompleted = false;
                ExecuteSaveInspectionDetails_ForCNI(obj);
            }
        }

        private void ExecuteOnCommentsExpanded()
        {
        }

        /// <summary>
        /// SaveScaleDetails errors are passed to the exception service, because this async void
        /// callback has no caller to receive them.
        /// </summary>
        private async void SelectedScaleItemChanged(SectionHierarchy obj)
        {
            try
            {
                await SaveScaleDetails(obj);
            }
            catch (Exception ex)
            {
                ExceptionService.Error(GetType().Name, ex, true, null, "Error");
            }
        }

        #region ExecuteMethods
        /// <summary>
        /// Loads the template's general scales in Sequence order into the existing collection,
        /// creating it only on the first call.
        /// </summary>
        private async Task SetGeneralDropDown()
        {
            var scaleList = await _LocalInspectionService.GetInspectionTemplateScales(VesVisitDetails.TemplateId, InspectionTemplateScaleTypes.General, CanEditInspection);
            if (InspectionScaleList == null)
            {
                InspectionScaleList = new ObservableCollection<InspectionTemplateScale>();
            }
            InspectionScaleList.Clear();
            if (scaleList != null && scaleList.Any())
            {
                foreach (var item in scaleList.OrderBy(x => x.Sequence))
                {
                    InspectionScaleList.Add(item);
                }
            }
        }

        /// <summary>
        /// Needs Filterlist to hold at least four entries in CreatePendingFilterlist order. Index 1
        /// receives the findings count and index 2 the photographs count.
        /// </summary>
        private async Task GetPendingFilterCounts()
        {
            TotalPendingratingCount = await _LocalInspectionService.GetVeselInspectionPendingRating(vstId);
            TotalPendingPhotographCount = await _LocalInspectionService.GetVeselInspectionPendingPhotographs(vstId);
            TotalPendingQuestionCount = await _LocalInspectionService.GetVeselInspectionPendingQuestions(vstId);
            TotalPendingFindingsCount = await _LocalInspectionService.GetVeselInspectionPendingFindings(vstId);

            Filterlist[0].PendingRatingCount = TotalPendingratingCount;
            Filterlist[1].PendingRatingCount = TotalPendingFindingsCount;
            Filterlist[2].PendingRatingCount = TotalPendingPhotographCount;
            Filterlist[3].PendingRatingCount = TotalPendingQuestionCount;

        }

        /// <summary>
        /// The list is built only once. Counts stored here are the totals at that moment (zero
        /// before the first load), and the findings entry starts without one.
        /// </summary>
        private void CreatePendingFilterlist()
        {
            if (Filterlist == null)
            {
                ObservableCollection<PendingFilters> pendingFilters = new ObservableCollection<PendingFilters>();
                pendingFilters.Add(new PendingFilters() { FilterName = "Incomplete Ratings", PendingRatingCount = TotalPendingratingCount });
                pendingFilters.Add(new PendingFilters() { FilterName = "Incomplete Findings" });
                pendingFilters.Add(new PendingFilters() { FilterName = "Incomplete Photographs", PendingRatingCount = TotalPendingPhotographCount });
                pendingFilters.Add(new PendingFilters() { FilterName = "Incomplete Questions", PendingRatingCount = TotalPendingQuestionCount });
                Filterlist = new ObservableCollection<PendingFilters>(pendingFilters);
            }
        }
        #endregion ExecuteMethods

        #region GroupHeaderProperties

        /// <summary>
        /// Telerik list view group headers used on the hierarchy view. The previous and current
        /// header contexts are tracked across taps.
        /// </summary>
        private Telerik.XamarinForms.DataControls.ListView.GroupHeaderContext _PreviousHeaderContext;
        public Telerik.XamarinForms.DataControls.ListView.GroupHeaderContext PreviousHeaderContext
        {
            get { return _PreviousHeaderContext; }
            set { SetProperty(ref _PreviousHeaderContext, value); }
        }

        private Telerik.XamarinForms.DataControls.ListView.GroupHeaderContext _CurrentHeaderContext;
        public Telerik.XamarinForms.DataControls.ListView.GroupHeaderContext CurrentHeaderContext
        {
            get { return _CurrentHeaderContext; }
            set { SetProperty(ref _CurrentHeaderContext, value); }
        }

        private DelegateCommand<object> _GroupHeaderTapCommand;
        public DelegateCommand<object> GroupHeaderTapCommand
        {
            get => _GroupHeaderTapCommand ?? (_GroupHeaderTapCommand = new DelegateCommand<object>(ExecuteGroupHeaderTapCommand));
        }

        /// <summary>
        /// On the first tap, both the previous and the current header take the tapped one; after
        /// that, the previous one keeps the last current one.
        /// </summary>
        private async void ExecuteGroupHeaderTapCommand(object tappedContent)
        {
            PreviousHeaderContext = CurrentHeaderContext;
            if (PreviousHeaderContext == null)
            {
                PreviousHeaderContext = tappedContent as Telerik.XamarinForms.DataControls.ListView.GroupHeaderContext;
                CurrentHeaderContext = tappedContent as Telerik.XamarinForms.DataControls.ListView.GroupHeaderContext;
            }
            else
            {
                CurrentHeaderContext = tappedContent as Telerik.XamarinForms.DataControls.ListView.GroupHeaderContext;
            }

            // HasChild is read by reflection from the group key, so the key type must expose a
            // public bool property with that name.
            var HasChild = CurrentHeaderContext.Key.GetType().GetProperty("HasChild").GetValue(CurrentHeaderContext.Key, null);

            if (!(bool)HasChild)
            {
                // For a leaf group, the first item of the group supplies the section, name and
                // inspection-section id passed to the equipment page.
                var wrapper = CurrentHeaderContext.Items.FirstOrDefault() as InspectionTemplateSectionWrapper;

                NavigationParameters parameter = new NavigationParameters();
                parameter.Add(NavigationParams.SectionId, wrapper.Entity.SectionId);
                parameter.Add(NavigationParams.SectionName, wrapper.DisplayName);
                parameter.Add(NavigationParams.TemplateId, VesVisitDetails.TemplateId);
                parameter.Add(NavigationParams.VstId, VesVisitDetails.VstID);
                parameter.Add(NavigationParams.VesInpsectionSectionId, wrapper.InspectionDetail.Entity.VisID);
                parameter.Add(NavigationParams.RootSecName, wrapper.ParentNameWithCode);
                var res = await NavigateAsync(PageLibrary.SubsectionEquipmentUWPPage, parameter, null, true);
            }
        }

        #endregion GroupHeaderProperties

        /// <summary>
        /// Configures the shared summary popup for the tapped visit and initializes it after
        /// opening it.
        /// </summary>
        private async void ExecuteNavigateSummaryCommandd(object tappedContent)
        {
            this.ExecuteSummaryViewModel.IsPopupOpen = true;
            this.ExecuteSummaryViewModel.CanEditInspection = CanEditInspection;
            this.ExecuteSummaryViewModel.SelectedVesVisit = tappedContent as VesVisit;
            await this.ExecuteSummaryViewModel.Initialize();
        }

        /// <summary>
        /// Accepts an inspection-section id (loaded from the service), a section entity or a grid
        /// row. Any other value leaves the popup's previous section in place.
        /// </summary>
        private async void ExecuteOpenCommentsPopupCommand(object tappedContent)
        {
            this.CommentsPopupViewModel.IsPopupOpen = true;
            this.CommentsPopupViewModel.CanEditInspection = CanEditInspection;
            if (tappedContent is string)
            {
                var entity = await _LocalInspectionService.GetVesInspectionSectionDetailsById(tappedContent.ToString());
                this.CommentsPopupViewModel.VisId = entity.VisID;
                this.CommentsPopupViewModel.InspectionDetails = entity;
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
            // The save callback is attached only while the delegate is empty, so opening the popup
            // repeatedly does not add duplicate handlers.
            if (this.CommentsPopupViewModel.PopupSaveSuccessExecuted == null)
            {
                this.CommentsPopupViewModel.PopupSaveSuccessExecuted += CommentsPopupSaved;
            }
        }

        /// <summary>
        /// Completes or undoes a could-not-inspect tick on the pending row. Without a pending row,
        /// as when the popup was opened from elsewhere, nothing happens.
        /// </summary>
        private void CommentsPopupSaved(bool isSuccess)
        {
            if (_selectedItem != null)
            {
                if (isSuccess)
                {
                    // On success the row becomes could-not-inspect with no ratings and takes the
                    // popup's comments as its remark. It counts as rated and complete only when
                    // that remark is not blank.
                    _selectedItem.Entity.ConditionalRating = null;
                    _selectedItem.Entity.OperationalRating = null;
                    _selectedItem.Entity.VisCouldNotInspect = true;
                    _selectedItem.Entity.Remark = this.CommentsPopupViewModel?.Comments;
                    if (!string.IsNullOrWhiteSpace(_selectedItem.Entity.Remark))
                    {
                        _selectedItem.Entity.IsRatingsFilled = true;
                        _selectedItem.Entity.VisIsInspectioncompleted = true;
                    }
                    _selectedItem.SelectedItem = null;
                    ExecuteSaveInspectionDetails_ForCNI(_selectedItem);
                }
                else
                {
                    // A cancelled or failed save unticks the row again.
                    _selectedItem.CouldNotInspect = false;
                }
               
            }
        }
        /// <summary>
        /// Saves the row's entity, then recomputes its flags and saves again through
        /// SaveScaleDetails_ForCNI. The closing flag stays raised throughout, which keeps
        /// SaveScaleDetails out.
        /// </summary>
        private async void ExecuteSaveInspectionDetails_ForCNI(object obj)
        {
            isclosing = true;
            if (obj is SectionHierarchy)
            {
                var result = await _LocalInspectionService.SaveVesInspectionSectionDetails((obj as SectionHierarchy).Entity);
                await SaveScaleDetails_ForCNI(obj as SectionHierarchy);
            }
            isclosing = false;
            _selectedItem = null;
        }

        /// <summary>
        /// The visit wrapper is passed only when one is held.
        /// </summary>
        private async void ExecuteManageFindingsCommand()
        {
            NavigationParameters parameter = new NavigationParameters();
            parameter.Add(NavigationParams.VstId, VesVisitDetails.VstID);
            parameter.Add(NavigationParams.IsFromMasterSectionPage, true);
            if (reportDetails != null)
            {
                parameter.Add(NavigationParams.VesVisitWrapper, reportDetails);
            }
            var res = await NavigateAsync(PageLibrary.ManageFindingsPage, parameter, null, true);
        }

        #region Pending Filter Methods
        #region Filter Popup
        private void ExecuteFilterPopupCommand()
        {
            IsFilterPopup = true;
        }

        #endregion Filter Popup
        /// <summary>
        /// These handlers toggle or clear the pending panels' show flags.
        /// </summary>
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
        /// Popup flags are changed on the main thread.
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
        /// Collects the ticked filters into a new PendingFilterlist and closes the popup, then
        /// refreshes the page.
        /// </summary>
        private async void ExecuteFilterPopupSubmitCommand()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (Filterlist != null && Filterlist.Any())
                {
                    PendingFilterlist = new List<PendingFilters>();
                    // Raised without a change so that bindings on SelectedPendingFilter re-read
                    // it.
                    RaisePropertyChanged("SelectedPendingFilter");
                    foreach (var item in Filterlist)
                    {
                        if (item.IsFilterSelected)
                        {
                            PendingFilterlist.Add(item);
                        }
                    }
                }
                IsFilterPopup = false;

                await AutoRefresh();
            });
        }


        private async void ExecuteSearchSectionCommand()
        {
            NavigationParameters parameter = new NavigationParameters();
            parameter.Add(NavigationParams.VstId, vstId);
            await NavigateAsync(PageLibrary.SearchSectionsPage, parameter, null, true);
        }

        /// <summary>
        /// Copies the previous visit's details into the current one. IsCopyingPrevInspection
        /// rejects a second tap while a copy runs, and it is reset in finally.
        /// </summary>
        private async void ExecuteCopyPrevInspCommand(object obj)
        {
            if (IsCopyingPrevInspection)
            {
                return;
            }
            IsCopyingPrevInspection = true;
            await Task.Delay(50);
            try
            {
                if (VesVisitDetails != null)
                {
                    var Currentinpsectiondetails = await _LocalInspectionService.GetExportInspectionDetails(VesVisitDetails?.VstID);
                    var CurrentInspection = Currentinpsectiondetails;
                    if (VesVisitDetails?.VstIdPrevious != null)
                    {
                        var Prevoiusinpsectiondetails = await _LocalInspectionService.GetExportInspectionDetails(VesVisitDetails?.VstIdPrevious);
                        var PreviousInspection = Prevoiusinpsectiondetails;
                        // The copy runs only when the previous visit has section details. Either
                        // way the current visit is then marked as copied.
                        if (PreviousInspection.VESInspSectionDetails.Count > 0)
                        {
                            // The copy runs off the UI thread, and the callback updates the
                            // progress text as it goes.
                            await Task.Run(() => CopyInspectionDetails.CopyInspectionData(_LocalInspectionService, CurrentInspection, PreviousInspection, VesVisitDetails, CanEditInspection, (CompletionCount) =>
                             {
                                 CopiedDataCompletionsDetails = CompletionCount;

                             }));
                        }
                        IsCopyingPrevInspection = false;
                        CurrentInspection.VesVisitDetails.IsPrevinspectionCopied = true;
                        // The section list is cleared on the object handed to
                        // SavePrevInsepctionData, so that save receives only the visit record with
                        // its copied flag.
                        CurrentInspection.VESInspSectionDetails = null;
                        await _LocalInspectionService.SavePrevInsepctionData(CurrentInspection);
                        IsFilterPopup = false;
                        IsCopyPrevInspectionPopup = false;
                        await _pageDialogService.DisplayAlertAsync("Success", "Previous inspection is copied successfully", "OK");
                        // Clearing the load flag makes AutoRefresh reload the sections with the
                        // copied data.
                        _isLoaded = false;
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
                ExceptionService.Error(GetType().Name, ex, true, null, "Error");
            }
            finally
            {
                IsCopyingPrevInspection = false;
                IsBusy = false;
            }
        }

        /// <summary>
        /// Walks up from a saved section, recomputing each ancestor from its children through the
        /// service and saving it. Example with A &gt; B &gt; C: a call for C updates B, recursing
        /// for B updates A, and recursing for A stops because A has no parent id.
        /// </summary>
        private async Task CheckAndSetParentInspectionComplete(VESInspectionSection vesSectionDetails)
        {
            try
            {
                if (vesSectionDetails != null && !string.IsNullOrWhiteSpace(vesSectionDetails.VisIdParent))
                {
                    var parentInspectionSection = await _LocalInspectionService.GetVesInspectionSectionDetailsById(vesSectionDetails.VisIdParent);
                    if (parentInspectionSection != null)
                    {
                        // A parent counts as inspected exactly when its mandatory children are
                        // complete, so both completion flags take that value.
                        parentInspectionSection.IsChildMandatoryCompleted = await _LocalInspectionService.IsChildCompleted(parentInspectionSection.VisID);
                        parentInspectionSection.VisIsInspectioncompleted = (parentInspectionSection.IsChildMandatoryCompleted);
                        parentInspectionSection.VisIsOverAllInpsectionCompleted = (parentInspectionSection.VisIsInspectioncompleted && parentInspectionSection.IsChildMandatoryCompleted);
                        var parentCompletionCounts = await _LocalInspectionService.GetSectionCompletionCounts(parentInspectionSection.VisID);
                        parentInspectionSection.TotalChildSectionsInspectionCompleted = parentCompletionCounts != null? parentCompletionCounts.TotalChildSectionsInspectionCompleted : 0;
                        parentInspectionSection.IsChildRatingsFilled = await _LocalInspectionService.AreChildRatingsFilled(parentInspectionSection.VisID);
                        parentInspectionSection.IsChildPhotographsFilled = await _LocalInspectionService.AreChildPhotographsFilled(parentInspectionSection.VisID);
                        parentInspectionSection.IsChildQuestionsFilled = await _LocalInspectionService.AreChildQuestionsFilled(parentInspectionSection.VisID);
                        parentInspectionSection.IsChildFindingsFilled = await _LocalInspectionService.AreChildFindingsFilled(parentInspectionSection.VisID);
                        parentInspectionSection.IsChildFindingRequired = await _LocalInspectionService.IsAnyChildFindingsRequired(parentInspectionSection.VisID);
                        await _LocalInspectionService.SaveVesInspectionSectionDetails(parentInspectionSection);
                        SetLocalParentIndication(parentInspectionSection);
                        // The visible row is mirrored before the recursion moves one level higher.
                        await CheckAndSetParentInspectionComplete(parentInspectionSection);
                    }
                    else
                    {
                        // When the parent id is set but no parent record is found, the section
                        // itself is recomputed as a top level. Its own inspection-completed flag
                        // is left as it was.
                        var topLevelParent = await _LocalInspectionService.GetVesInspectionSectionDetailsById(vesSectionDetails.VisID);
                        if (topLevelParent != null)
                        {
                            var parentCompletionCounts = await _LocalInspectionService.GetSectionCompletionCounts(topLevelParent.VisID);
                            topLevelParent.TotalChildSectionsInspectionCompleted = parentCompletionCounts != null ? parentCompletionCounts.TotalChildSectionsInspectionCompleted : 0;
                            topLevelParent.IsChildMandatoryCompleted = await _LocalInspectionService.IsChildCompleted(topLevelParent.VisID);
                            topLevelParent.IsChildRatingsFilled = await _LocalInspectionService.AreChildRatingsFilled(topLevelParent.VisID);
                            topLevelParent.IsChildPhotographsFilled = await _LocalInspectionService.AreChildPhotographsFilled(topLevelParent.VisID);
                            topLevelParent.IsChildQuestionsFilled = await _LocalInspectionService.AreChildQuestionsFilled(topLevelParent.VisID);
                            topLevelParent.IsChildFindingsFilled = await _LocalInspectionService.AreChildFindingsFilled(topLevelParent.VisID);
                            topLevelParent.IsChildFindingRequired = await _LocalInspectionService.IsAnyChildFindingsRequired(topLevelParent.VisID);
                            await _LocalInspectionService.SaveVesInspectionSectionDetails(topLevelParent);
                            SetLocalParentIndication(topLevelParent);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Copies the recomputed flags onto the matching row of SectionList. Rows not currently
        /// shown are untouched and pick the values up from storage on the next load.
        /// </summary>
        private void SetLocalParentIndication(VESInspectionSection parentInspectionSection)
        {
            if (SectionList != null && SectionList.Any(x => x.Entity.VisID == parentInspectionSection.VisID))
            {
                var l = SectionList.FirstOrDefault(x => x.Entity.VisID == parentInspectionSection.VisID);
                if (l != null)
                {
                    l.Entity.IsChildMandatoryCompleted = parentInspectionSection.IsChildMandatoryCompleted;
                    l.Entity.VisIsInspectioncompleted = parentInspectionSection.VisIsInspectioncompleted;
                    l.Entity.VisIsOverAllInpsectionCompleted = parentInspectionSection.VisIsOverAllInpsectionCompleted;
                    l.Entity.TotalChildSectionsInspectionCompleted = parentInspectionSection.TotalChildSectionsInspectionCompleted;
                    l.Entity.IsChildRatingsFilled = parentInspectionSection.IsChildRatingsFilled;
                    l.Entity.IsChildPhotographsFilled = parentInspectionSection.IsChildPhotographsFilled;
                    l.Entity.IsChildQuestionsFilled = parentInspectionSection.IsChildQuestionsFilled;
                    l.Entity.IsChildFindingsFilled = parentInspectionSection.IsChildFindingsFilled;
                    l.Entity.IsChildFindingRequired = parentInspectionSection.IsChildFindingRequired;
                }
            }
        }

        /// <summary>
        /// Prepares the copy confirmation popup; ExecuteCopyPrevInspCommand does the actual copy. A
        /// visit already marked as copied, or one without a previous visit id, gets an alert
        /// instead.
        /// </summary>
        private async void ExecuteCopyPrevinspectionCommand(object obj)
        {
            if (VesVisitDetails != null)
            {
                if (VesVisitDetails.IsPrevinspectionCopied)
                {
                    await _pageDialogService.DisplayAlertAsync("Failed", "The inspection report details already copied.", "OK");
                    return;
                }
                var Currentinpsectiondetails = await _LocalInspectionService.GetExportInspectionDetails(VesVisitDetails?.VstID);
                if (VesVisitDetails?.VstIdPrevious != null)
                {
                    IsCopyPrevInspectionPopup = true;
                    var Prevoiusinpsectiondetails = await _LocalInspectionService.GetExportInspectionDetails(VesVisitDetails?.VstIdPrevious);
                    if (Prevoiusinpsectiondetails.VesVisitDetails != null && Currentinpsectiondetails.VesVisitDetails != null)
                    {
                        // The text uses the previous report's end date when it has one, otherwise
                        // its start date, followed by the current report's start date.
                        CopyPrevinsptext = "The following will be copied from the Previous Vessel Inspection Report dated " + (Prevoiusinpsectiondetails.VesVisitDetails.VstTodate.HasValue ? Prevoiusinpsectiondetails.VesVisitDetails.VstTodate : Prevoiusinpsectiondetails.VesVisitDetails.VstFromDate).GetValueOrDefault().ToString("dd-MMM-yyyy") + " to this current report dated " + Currentinpsectiondetails.VesVisitDetails.VstFromDate.GetValueOrDefault().ToString("dd-MMM-yyyy:");
                    }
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
        /// A wrapper passes its InspectionDetail and its own template id; a grid row passes itself
        /// with the visit's template id. Either way the inspection tab page opens on the findings
        /// tab.
        /// </summary>
        private async void ExecuteNavigateFindingsCommand(object tappedItem)
        {
            try
            {
                if (tappedItem != null && tappedItem is InspectionTemplateSectionWrapper)
                {
                    selectedSection = tappedItem as InspectionTemplateSectionWrapper;
                    var sectionsTree = selectedSection.InspectionDetail;

                    NavigationParameters parameter = new NavigationParameters();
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
                    if (sectionsTree == null) { return; }
                    NavigationParameters parameter = new NavigationParameters();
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
            catch (Exception)
            {


            }
        }

        /// <summary>
        /// The closing flag is raised before leaving, so scale callbacks fired during navigation
        /// are skipped.
        /// </summary>
        private async void ExecuteNavigateDataEntryCommand(object tappedItem)
        {
            isclosing = true;
            NavigationParameters parameter = new NavigationParameters();
            parameter.Add(NavigationParams.VstId, VesVisitDetails.VstID);
            parameter.Add(NavigationParams.VesVisitWrapper, reportDetails);
            await NavigateAsync(PageLibrary.MainSectionUWPPage, parameter, null, true);
        }

        /// <summary>
        /// Same parameters as the findings navigation, but the attachments tab is selected.
        /// </summary>
        private async void ExecuteNavigateAttachmentsCommand(object tappedItem)
        {
            try
            {
                if (tappedItem != null && tappedItem is InspectionTemplateSectionWrapper)
                {
                    selectedSection = tappedItem as InspectionTemplateSectionWrapper;
                    var sectionsTree = selectedSection.InspectionDetail;

                    NavigationParameters parameter = new NavigationParameters();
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
                    if (sectionsTree == null) { return; }
                    NavigationParameters parameter = new NavigationParameters();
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
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same parameters as the findings navigation, but the questions tab is selected.
        /// </summary>
        private async void ExecuteNavigateQuestionsCommand(object tappedItem)
        {
            try
            {
                if (tappedItem != null && tappedItem is InspectionTemplateSectionWrapper)
                {
                    selectedSection = tappedItem as InspectionTemplateSectionWrapper;
                    var sectionsTree = selectedSection.InspectionDetail;

                    NavigationParameters parameter = new NavigationParameters();
                    parameter.Add(NavigationParams.SectionEquipment, sectionsTree);
                    parameter.Add(NavigationParams.TemplateId, selectedSection.Entity.TemplateId);
                    parameter.Add(NavigationParams.VstId, _VesVisitDetails.VstID);
                    parameter.Add(NavigationParams.HasChilds, sectionsTree.HasChild);
                    parameter.Add(NavigationParams.IsFromMasterSectionPage, true);
                    parameter.Add(NavigationParams.IsSynced, _VesVisitDetails?.IsDataSynced);
                    parameter.Add(NavigationParams.IsQuestionsTabselected, true);

                    var res = await NavigateAsync(PageLibrary.InspectionTabPage, parameter, null, true);
                }
                else if (tappedItem != null && tappedItem is SectionHierarchy)
                {
                    var sectionsTree = tappedItem as SectionHierarchy;
                    if (sectionsTree == null) { return; }
                    NavigationParameters parameter = new NavigationParameters();
                    parameter.Add(NavigationParams.SectionEquipment, sectionsTree);
                    parameter.Add(NavigationParams.TemplateId, _VesVisitDetails.TemplateId);
                    parameter.Add(NavigationParams.VstId, _VesVisitDetails.VstID);
                    parameter.Add(NavigationParams.HasChilds, sectionsTree.HasChild);
                    parameter.Add(NavigationParams.IsFromMasterSectionPage, true);
                    parameter.Add(NavigationParams.IsSynced, _VesVisitDetails?.IsDataSynced);
                    parameter.Add(NavigationParams.IsQuestionsTabselected, true);
                    var res = await NavigateAsync(PageLibrary.InspectionTabPage, parameter, null, true);
                }
            }
            catch (Exception)
            {
            }
        }

        #endregion Pending Filter Methods

        private void ToggleShowMoreDetails()
        {
            ShowMoreDetails = !ShowMoreDetails;
        }

        /// <summary>
        /// Executes the load child section command.
        /// </summary>
        /// <returns>The load child section command.</returns>
        /// <param name="tappedContent">Tapped content.</param>
        private void ExecuteLoadChildSectionCommand(object tappedContent)
        {
            // Drills down by selecting the picker entry whose Identifier is the tapped section's
            // id. A section without children has no entry, so null is assigned and the grid keeps
            // its rows.
            if (tappedContent is VESInspectionSection)
            {
                var entity = tappedContent as VESInspectionSection;
                SelectedSection = SectionHierarchyList.FirstOrDefault(x => x.Identifier == entity.VisID);
            }
            else if (tappedContent is SectionHierarchy)
            {
                var entity = tappedContent as SectionHierarchy;
                SelectedSection = SectionHierarchyList.FirstOrDefault(x => x.Identifier == entity.Entity.VisID);
            }
        }

        /// <summary>
        /// A string argument opens the popup without changing its section; only an entity or a grid
        /// row sets it.
        /// </summary>
        private async void ExecuteOpenInfoPopupCommand(object tappedContent)
        {
            this.InfoDescriptionPopupViewModel.IsInfoPopupOpen = true;
            this.InfoDescriptionPopupViewModel.CanEditInspection = CanEditInspection;
            if (tappedContent is string)
            {
            }
            else if (tappedContent is VESInspectionSection)
            {
                var entity = tappedContent as VESInspectionSection;
                this.InfoDescriptionPopupViewModel.VisId = entity.VisID;
                this.InfoDescriptionPopupViewModel.InspectionDetails = entity;
            }
            else if (tappedContent is SectionHierarchy)
            {
                var entity = tappedContent as SectionHierarchy;
                this.InfoDescriptionPopupViewModel.VisId = entity.Entity.VisID;
                this.InfoDescriptionPopupViewModel.InspectionDetails = entity.Entity;
            }
            await this.InfoDescriptionPopupViewModel.Initialize();
        }



        /// <summary>
        /// Asks for confirmation, deletes the visit and, on success, returns to the dashboard.
        /// IsBusy is cleared at the end whether the delete succeeded, was declined or threw.
        /// </summary>
        private async void ConfirmDeleteReport()
        {
            IsBusy = true;
            try
            {
                if (VesVisitDetails != null)
                {
                    var confirmMessage = "Saved data would be lost. Are you sure you want to delete this inspection?";
                    // A synced visit whose documents are not yet synced gets a warning about
                    // pending attachment sync instead.
                    if (VesVisitDetails.IsDataSynced && !VesVisitDetails.IsDocumentSynced)
                    {
                        confirmMessage = "Attachment sync is pending. Are you sure you want to delete this inspection?";
                    }
                    bool confirm = await _pageDialogService.DisplayAlertAsync("Confirm", confirmMessage, "Yes", "No");

                    if (confirm)
                    {
                        bool Success = await _LocalInspectionService.DeleteInspectionReportById(VesVisitDetails.VstID);
                        if (Success)
                        {
                            await _pageDialogService.DisplayAlertAsync("Success", Constants.InspectionReportDeletedSuccessMessage, "OK");
                            IsBusy = false;
                            MessagingCenter.Send(this, MessagingTokens.RefreshDetailsToken, true);
                            NavigationParameters parameter = new NavigationParameters();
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
                ExceptionService.Error(GetType().Name, ex, true, null, "Error");
            }
            IsBusy = false;
        }

        /// <summary>
        /// Editing the plan requires an internet connection; without one, an alert is shown and
        /// nothing else happens.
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
                NavigationParameters parameter = new NavigationParameters();
                parameter.Add(NavigationParams.VstId, VesVisitDetails.VstID);
                parameter.Add(NavigationParams.IsFromMasterSectionPage, true);
                var res = await NavigateAsync(PageLibrary.AddEditPlanInspectionPage, parameter, null, true);
            }
        }

        /// <summary>
        /// Opens the inspection tab page for a wrapper or a grid row. A section that cannot be
        /// inspected also gets the parent-node flag.
        /// </summary>
        private async void ExecuteNavigateInspectionPageCommand(object tappedItem)
        {
           
            if (tappedItem != null && tappedItem is InspectionTemplateSectionWrapper)
            {
                selectedSection = tappedItem as InspectionTemplateSectionWrapper;
                var sectionsTree = selectedSection.InspectionDetail;
                // The wrapper's section details are saved before navigating; the save happens only
                // when the detail is a SectionHierarchy.
                ExecuteSaveInspectionDetailsCommand(sectionsTree);
                NavigationParameters parameter = new NavigationParameters();
                parameter.Add(NavigationParams.SectionEquipment, sectionsTree);
                parameter.Add(NavigationParams.TemplateId, selectedSection.Entity.TemplateId);
                parameter.Add(NavigationParams.VstId, _VesVisitDetails.VstID);
                parameter.Add(NavigationParams.HasChilds, sectionsTree.HasChild);
                parameter.Add(NavigationParams.IsFromMasterSectionPage, true);
                parameter.Add(NavigationParams.IsSynced, _VesVisitDetails?.IsDataSynced);
                if (!sectionsTree.CanInspect)
                {
                    parameter.Add(NavigationParams.IsParentnodeInspect, true);
                }
                var res = await NavigateAsync(PageLibrary.InspectionTabPage, parameter, null, true);
            }
            else if (tappedItem != null && tappedItem is SectionHierarchy)
            {
                var sectionsTree = tappedItem as SectionHierarchy;
                if (sectionsTree == null) { return; }
                NavigationParameters parameter = new NavigationParameters();
                parameter.Add(NavigationParams.SectionEquipment, sectionsTree);
                parameter.Add(NavigationParams.TemplateId, _VesVisitDetails.TemplateId);
                parameter.Add(NavigationParams.VstId, _VesVisitDetails.VstID);
                parameter.Add(NavigationParams.HasChilds, sectionsTree.HasChild);
                parameter.Add(NavigationParams.IsFromMasterSectionPage, true);
                parameter.Add(NavigationParams.IsSynced, _VesVisitDetails?.IsDataSynced);
                if (!sectionsTree.CanInspect)
                {
                    parameter.Add(NavigationParams.IsParentnodeInspect, true);
                }
                var res = await NavigateAsync(PageLibrary.InspectionTabPage, parameter, null, true);
            }
        }

        /// <summary>
        /// Only wrappers are handled; any other argument does nothing.
        /// </summary>
        private async void ExecuteNavigateViewQuestionsPageCommand(object tappedItem)
        {
            if (tappedItem != null && tappedItem is InspectionTemplateSectionWrapper)
            {
                selectedSection = tappedItem as InspectionTemplateSectionWrapper;
                var sectionsTree = selectedSection.InspectionDetail;
                NavigationParameters parameter = new NavigationParameters();
                parameter.Add(NavigationParams.SectionEquipment, sectionsTree);
                parameter.Add(NavigationParams.VstId, _VesVisitDetails.VstID);
                var res = await NavigateAsync(PageLibrary.ViewQuestionListPage, parameter, null, true);
            }
        }
    }
}
