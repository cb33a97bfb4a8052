/*
 * Backs the page that lists an inspection visit's second-level template sections, grouped under
 * their top-level parents, with pending-work filters, risk-rating totals and the actions on the
 * report. Initialize reads the visit id from the navigation parameters, loads the visit, works out
 * whether it may be edited, and loads the risk-rating scales and the filter options with their
 * pending counts. The base list model then calls LoadItemsAsync, which pairs template sections
 * with the visit's recorded sections, drops rows that the applied filters exclude, and fills
 * completion, count and risk fields on each wrapper. AutoRefresh and the filter commands rebuild
 * the list through InitializeListSource, and the remaining commands open popups, copy the previous
 * inspection, delete the report or navigate to detail pages.
 */
using Inspection.Management.Common;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Model.Entities.Shared;
using Inspection.Management.Models.Entities.Dbo;
using Inspection.Management.Models.Entities.Wrappers;
using Inspection.Management.Models.Helper;
using Inspection.Management.Services;
using Inspection.Management.Services.DependencyService;
using Inspection.Management.ViewModels.Base;
using Inspection.Management.Views;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;

namespace Inspection.Management.ViewModels
{
    /// <summary>
    /// Items are InspectionTemplateSectionWrapper rows, one for each child section that has a
    /// recorded inspection section in this visit; the shared state is vstId, VesVisitDetails,
    /// CanEditInspection and the applied filter list.
    /// </summary>
    public class MainSectionAndroidViewModel : BaseListViewModel<InspectionTemplateSectionWrapper>
    {
        ILocalInspectionService _LocalInspectionService;
        IPageDialogService _pageDialogService;
        /// <summary>
        /// Risk-rating scale rows for the visit's template, filled by SetRiskRatingRangeList during
        /// Initialize; when null or empty the risk rating stays hidden, otherwise OverallRiskRating
        /// is matched against each row's FromScore..ToScore range.
        /// </summary>
        List<InspectionTemplateScale> _InspectionRiskRatingScaleList;

        /// <summary>
        /// Sum of every parent group's SumGroupRiskRating, set at the end of LoadItemsAsync; it
        /// only grows past zero when the grading scale is not applicable, since only then are
        /// per-section sums collected.
        /// </summary>
        public decimal OverallRiskRating
        {
            get => _OverallRiskRating;
            set => SetProperty(ref _OverallRiskRating, value);
        }

        /// <summary>
        /// The first scale row whose range contains OverallRiskRating, or null when no row contains
        /// it or the scale list is empty.
        /// </summary>
        public InspectionTemplateScale RiskRatingDetails
        {
            get => _RiskRatingDetails;
            set => SetProperty(ref _RiskRatingDetails, value);
        }

        /// <summary>
        /// Guard against running the copy twice: ExecuteCopyPrevInspCommand returns at once while
        /// it is true and clears it in its finally block.
        /// </summary>
        public bool IsCopyingPrevInspection
        {
            get => _IsCopyingPrevInspection;
            set => SetProperty(ref _IsCopyingPrevInspection, value);
        }

        public string CopyPrevinsptext
        {
            get => _CopyPrevinsptext;
            set => SetProperty(ref _CopyPrevinsptext, value);
        }

        /// <summary>
        /// Progress text written by the callback passed to
        /// CopyInspectionDetails.CopyInspectionData, which runs inside Task.Run, so this setter can
        /// fire off the UI thread.
        /// </summary>
        public string CopiedDataCompletionsDetails
        {
            get => _CopiedDataCompletionsDetails;
            set => SetProperty(ref _CopiedDataCompletionsDetails, value);
        }

        /// <summary>
        /// Shows the copy-previous-inspection popup; it is set together with IsFilterPopup wherever
        /// either popup flag changes.
        /// </summary>
        public bool IsCopyPrevInspectionPopup
        {
            get => _IsCopyPrevInspectionPopup;
            set => SetProperty(ref _IsCopyPrevInspectionPopup, value);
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
        /// <summary>
        /// This and the three counts below are read from the local service by
        /// GetPendingFilterCounts and copied into the matching Filterlist entry, keyed by position.
        /// </summary>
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
        public int TotalPendingFindingsCount
        {
            get => _TotalPendingFindingsCount;
            set => SetProperty(ref _TotalPendingFindingsCount, value);
        }
        /// <summary>
        /// Pending flags exposed for binding; nothing in this class sets them.
        /// </summary>
        public bool IsPendingrating
        {
            get => _IsPendingrating;
            set => SetProperty(ref _IsPendingrating, value);
        }
        public bool IsPendingPhotographs
        {
            get => _IsPendingPhotographs;
            set => SetProperty(ref _IsPendingPhotographs, value);
        }
        public bool IsPendingFindings
        {
            get => _IsPendingFindings;
            set => SetProperty(ref _IsPendingFindings, value);
        }
        public bool IsRiskRatingVisible
        {
            get => _IsRiskRatingVisible;
            set => SetProperty(ref _IsRiskRatingVisible, value);
        }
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
        /// <summary>
        /// The options shown in the filter popup, built by CreatePendingFilterlist in a fixed order
        /// (ratings only when the grading scale applies, then findings, photographs, questions);
        /// GetPendingFilterCounts writes counts by index, so both must agree on that order.
        /// </summary>
        public ObservableCollection<PendingFilters> Filterlist
        {
            get => _Filterlist;
            set => SetProperty(ref _Filterlist, value);
        }
        /// <summary>
        /// Number of filters applied by the last submit; ClearSearch resets it to zero.
        /// </summary>
        public int AppliedFilterCount
        {
            get => _AppliedFilterCount;
            set => SetProperty(ref _AppliedFilterCount, value);
        }

        /// <summary>
        /// Filters currently applied; LoadItemsAsync tests it by FilterName, and it is handed on to
        /// the sub-section page in navigation parameters. Null or empty means no filtering.
        /// </summary>
        public List<PendingFilters> PendingFilterlist
        {
            get => _PendingFilterlist;
            set
            {
                if (SetProperty(ref _PendingFilterlist, value))
                {
                }
            }
        }

        public bool IsExpandedheader
        {
            get => _IsExpandedheader;
            set => SetProperty(ref _IsExpandedheader, value);
        }
        public bool IsPopupOpen
        {
            get => _IsPopupOpen;
            set => SetProperty(ref _IsPopupOpen, value);
        }

        public InfoDescriptionPopupViewModel InfoDescriptionPopupViewModel
        {
            get => _InfoDescriptionPopupViewModel;
            set => SetProperty(ref _InfoDescriptionPopupViewModel, value);
        }
        public bool IsInfoPopupOpen
        {
            get => _IsInfoPopupOpen;
            set => SetProperty(ref _IsInfoPopupOpen, value);
        }
        /// <summary>
        /// True only when the visit is neither data-synced, USB-transferred nor exported; passed to
        /// every template and scale query and to each popup view model.
        /// </summary>
        public bool CanEditInspection
        {
            get => _CanEditInspection;
            set => SetProperty(ref _CanEditInspection, value);
        }
        /// <summary>
        /// Commands below are created on first access and cached in their backing fields, so
        /// bindings always get the same instance.
        /// </summary>
        public DelegateCommand CopyPrevInspCommand => _CopyPrevInspCommand ?? (_CopyPrevInspCommand = new DelegateCommand(ExecuteCopyPrevInspCommand));
        public DelegateCommand CopyPrevInspPopupCloseCommand => _CopyPrevInspPopupCloseCommand ?? (_CopyPrevInspPopupCloseCommand = new DelegateCommand(ExecuteCopyPrevInspPopupCloseCommand));
        public DelegateCommand CopyPrevinspectionCommand => _CopyPrevinspectionCommand ?? (_CopyPrevinspectionCommand = new DelegateCommand(ExecuteCopyPrevinspectionCommand));
        public DelegateCommand EditInspectionCommand => _EditInspectionCommand ?? (_EditInspectionCommand = new DelegateCommand(ExecuteEditCommand));
        public DelegateCommand DeleteReportCommand => _deleteReportCommand ?? (_deleteReportCommand = new DelegateCommand(ConfirmDeleteReport));
        public DelegateCommand ExpandLocationCommand => _ExpandLocationCommand ?? (_ExpandLocationCommand = new DelegateCommand(ExecuteExpandLocationCommand));
        /// <summary>
        /// Flips the header between expanded and collapsed on each tap.
        /// </summary>
        void ExecuteExpandLocationCommand()
        {
            IsExpandedheader = !IsExpandedheader;
        }

        /// <summary>
        /// Opens the executive summary popup for the visit passed as the command parameter.
        /// </summary>
        public DelegateCommand<object> NavigateSummaryCommand => _NavigateSummaryCommand ?? (_NavigateSummaryCommand = new DelegateCommand<object>(ExecuteNavigateSummaryCommandd));
        public DelegateCommand<object> OpenCommentsPopupCommand => _OpenCommentsPopupCommand ?? (_OpenCommentsPopupCommand = new DelegateCommand<object>(ExecuteOpenCommentsPopupCommand));
        public DelegateCommand<object> OpenInfoPopupCommand => _OpenInfoPopupCommand ?? (_OpenInfoPopupCommand = new DelegateCommand<object>(ExecuteOpenInfoPopupCommand));

        public bool IsMandatoryCommnetsFilled
        {
            get => _IsMandatoryCommnetsFilled;
            set => SetProperty(ref _IsMandatoryCommnetsFilled, value);
        }
        /// <summary>
        /// The can-execute delegates read isNodeSelectedOnce, so these commands report disabled
        /// once a node has been tapped until OnNavigatedTo clears the flag.
        /// </summary>
        public DelegateCommand<object> NavigateInspectionPageCommand => _NavigateInspectionPageCommand ?? (_NavigateInspectionPageCommand = new DelegateCommand<object>(ExecuteNavigateInspectionPageCommand, val => !isNodeSelectedOnce));
        public DelegateCommand<string> NavigateInspectionParentPageCommand => _NavigateInspectionParentPageCommand ?? (_NavigateInspectionParentPageCommand = new DelegateCommand<string>(ExecuteNavigateInspectionParentPageCommand, val => !isNodeSelectedOnce));
        public DelegateCommand FilterPopupCommand => _FilterPopupCommand ?? (_FilterPopupCommand = new DelegateCommand(ExecuteFilterPopupCommand));
        public DelegateCommand FilterPopupCloseCommand => _FilterPopupCloseCommand ?? (_FilterPopupCloseCommand = new DelegateCommand(ExecuteFilterPopupCloseCommand));
        public DelegateCommand FilterPopupSubmitCommand => _FilterPopupSubmitCommand ?? (_FilterPopupSubmitCommand = new DelegateCommand(ExecuteFilterPopupSubmitCommand));
        public DelegateCommand<object> NavigateViewQuestionsCommand => _NavigateViewQuestionsCommand ?? (_NavigateViewQuestionsCommand = new DelegateCommand<object>(ExecuteNavigateViewQuestionsPageCommand));
        public DelegateCommand ClearSearchCommand => _ClearSearchCommand ?? (_ClearSearchCommand = new DelegateCommand(ExecuteClearSearchCommand));

        /// <summary>
        /// Does nothing unless filters are applied; otherwise it unticks every option, empties the
        /// applied list, zeroes the count and reloads the list unfiltered.
        /// </summary>
        private async void ExecuteClearSearchCommand()
        {
            if (PendingFilterlist != null && PendingFilterlist.Any())
            {
                Filterlist?.ToList().ForEach(x => x.IsFilterSelected = false);
                PendingFilterlist?.Clear();
                AppliedFilterCount = 0;
                await InitializeListSource();
            }
        }

        /// <summary>
        /// Taps on rows whose section has children are ignored here; only leaf rows go on to the
        /// inspection page.
        /// </summary>
        public DelegateCommand<InspectionTemplateSectionWrapper> NavigateInspectionPageUWPCommand => _NavigateInspectionPageUWPCommand ?? (_NavigateInspectionPageUWPCommand = new DelegateCommand<InspectionTemplateSectionWrapper>((InspectionTemplateSectionWrapper Obj) =>
          {
              if (Obj.IsChildPresent)
                  return;
              ExecuteNavigateInspectionPageCommand(Obj);
          }, val => !isNodeSelectedOnce));
        /// <summary>
        /// Opens the section search page for the current visit.
        /// </summary>
        public DelegateCommand SearchSectionCommand
        {
            get
            {
                return _SearchSectionCommand ?? (_SearchSectionCommand = new DelegateCommand(ExecuteSearchSectionCommand));
            }
        }

        /// <summary>
        /// Set by ExecuteNavigateInspectionPageCommand to stop a second tap navigating again before
        /// the first navigation finishes; OnNavigatedTo resets it when the page is shown again.
        /// </summary>
        bool isNodeSelectedOnce = false;
        /// <summary>
        /// Visit id taken from the navigation parameters in Initialize; every pending-count and
        /// completion query uses it.
        /// </summary>
        string vstId;
        /// <summary>
        /// One SectionHierarchy for each top-level recorded section of the visit, rebuilt at the
        /// start of every LoadItemsAsync; rows of the same parent share one instance as their
        /// ParentInspectionDetail.
        /// </summary>
        List<SectionHierarchy> _ParentSectionDistinctDetailList = new List<SectionHierarchy>();
        private decimal _OverallRiskRating;
        private InspectionTemplateScale _RiskRatingDetails;
        private bool _IsCopyingPrevInspection;
        private string _CopyPrevinsptext;
        private string _CopiedDataCompletionsDetails;
        private bool _IsCopyPrevInspectionPopup;
        private int _CompletionPercentage;
        private bool _IsFilterPopup;
        private int _TotalPendingratingCount;
        private int _TotalPendingPhotographCount;
        private int _TotalPendingQuestionCount;
        private int _TotalPendingFindingsCount;
        private bool _IsPendingrating;
        private bool _IsPendingPhotographs;
        bool _IsPendingFindings;
        private bool _IsRiskRatingVisible;
        private VesVisit _VesVisitDetails;
        private ExecuteSummaryViewModel _ExecuteSummaryViewModel;
        private CommentsPopupViewModel _CommentsPopupViewModel;
        private ObservableCollection<PendingFilters> _Filterlist;
        private int _AppliedFilterCount;
        private List<PendingFilters> _PendingFilterlist;
        private bool _IsExpandedheader;
        private bool _IsPopupOpen;
        private InfoDescriptionPopupViewModel _InfoDescriptionPopupViewModel;
        private bool _IsInfoPopupOpen;
        private bool _CanEditInspection;
        private DelegateCommand _CopyPrevInspCommand;
        private DelegateCommand _CopyPrevInspPopupCloseCommand;
        private DelegateCommand _CopyPrevinspectionCommand;
        private DelegateCommand _EditInspectionCommand;
        private DelegateCommand _deleteReportCommand;
        private DelegateCommand _ExpandLocationCommand;
        private DelegateCommand<object> _NavigateSummaryCommand;
        private DelegateCommand<object> _OpenCommentsPopupCommand;
        private DelegateCommand<object> _OpenInfoPopupCommand;
        private bool _IsMandatoryCommnetsFilled;
        private DelegateCommand<object> _NavigateInspectionPageCommand;
        private DelegateCommand<string> _NavigateInspectionParentPageCommand;
        private DelegateCommand _FilterPopupCommand;
        private DelegateCommand _FilterPopupCloseCommand;
        private DelegateCommand _FilterPopupSubmitCommand;
        private DelegateCommand<object> _NavigateViewQuestionsCommand;
        private DelegateCommand _ClearSearchCommand;
        private DelegateCommand<InspectionTemplateSectionWrapper> _NavigateInspectionPageUWPCommand;
        private DelegateCommand _SearchSectionCommand;

        /// <summary>
        /// Popup view models are created here with the same services, so they share the local
        /// inspection store with this page; the page starts busy until the first load finishes.
        /// </summary>
        public MainSectionAndroidViewModel(
                                            ILocalInspectionService localInspectionService,
                                            IPageDialogService pageDialogService,
                                            IServerConnectionService serverConnectionService,
                                            ISecurityService securityService,
                                            INavigationService navigationService,
                                            IExceptionService exceptionService,
                                            IConnectivityService connectivityService)
            : base(securityService, navigationService, exceptionService, connectivityService, false, -1)
        {
            Title = "Inspection Report";
            _LocalInspectionService = localInspectionService;
            _pageDialogService = pageDialogService;
            this.ExecuteSummaryViewModel = new ExecuteSummaryViewModel(localInspectionService, pageDialogService, serverConnectionService, securityService, navigationService, exceptionService, connectivityService);
            this.CommentsPopupViewModel = new CommentsPopupViewModel(localInspectionService, pageDialogService, serverConnectionService, securityService, navigationService, exceptionService, connectivityService);
            // The info popup is bound through InfoDescriptionPopupViewModel and opened by
            // ExecuteOpenInfoPopupCommand.
            this.InfoDescriptionPopupViewModel = new InfoDescriptionPopupViewModel(
              localInspectionService, pageDialogService, serverConnectionService, securityService, navigationService, exceptionService, connectivityService);

            // Lets the base list model refresh through AutoRefresh; IsBusy stays true until
            // LoadItemsAsync clears it.
            IsAutoRefreshingRequired = true;
            IsBusy = true;
        }

        public DelegateCommand<object> GroupHeaderTapCommand
        {
            get => _GroupHeaderTapCommand ?? (_GroupHeaderTapCommand = new DelegateCommand<object>(ExecuteGroupHeaderTapCommand));
        }

        /// <summary>
        /// Clears the double-tap guard before the base handling so returning to the page re-enables
        /// the navigation commands.
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            isNodeSelectedOnce = false;
            base.OnNavigatedTo(parameters);
        }

        /// <summary>
        /// Reloads the visit first because LoadItemsAsync reads VesVisitDetails.TemplateId and
        /// IsUpdated, then refreshes counts before rebuilding the list so the filter popup and rows
        /// match; the message lets other pages listening on RefreshDetailsToken reload too.
        /// </summary>
        public override async Task AutoRefresh()
        {
            VesVisitDetails = await _LocalInspectionService.GetVesVisitDetails(vstId, true);
            CompletionPercentage = await _LocalInspectionService.GetVeselInspectioncompletionlevel(vstId);
            await GetPendingFilterCounts();
            await InitializeListSource();
            RaiseRefreshView?.Invoke();
            MessagingCenter.Send(this, MessagingTokens.RefreshDetailsToken, true);
        }

        /// <summary>
        /// Builds the rows: for each top-level template section in Sequence order it loads the
        /// child template sections, keeps only those with a recorded inspection section, applies
        /// the pending filters, fills counts and risk data, then groups rows by parent to compute
        /// group and overall risk ratings. Returns an empty list when the visit is not marked as
        /// updated.
        /// </summary>
        protected override async Task<List<InspectionTemplateSectionWrapper>> LoadItemsAsync()
        {
            if (_ParentSectionDistinctDetailList == null)
            {
                _ParentSectionDistinctDetailList = new List<SectionHierarchy>();
            }
            // Cleared each time so repeated loads do not keep parent entries from an earlier run.
            _ParentSectionDistinctDetailList.Clear();

            IsBusy = true;

            #region [ Variable Declaration ]

            List<InspectionTemplateSection> sectionList = null;
            List<VESInspectionSection> visSectionList = null;

            // Both lists stay null when the visit or its template id is missing.
            if (VesVisitDetails != null && !string.IsNullOrWhiteSpace(VesVisitDetails.TemplateId))
            {
                sectionList = await _LocalInspectionService.GetInspectionTemplateMainSections(VesVisitDetails.TemplateId, true, false, CanEditInspection);

                visSectionList = await _LocalInspectionService.GetTopLevelSections(VesVisitDetails.VstID);
            }


            List<InspectionTemplateSectionWrapper> sectionWrapper = new List<InspectionTemplateSectionWrapper>();
            List<InspectionTemplateSectionWrapper> currentListWrapper = new List<InspectionTemplateSectionWrapper>();
            List<InspectionTemplateSection> childList = new List<InspectionTemplateSection>();
            List<VESInspectionSection> childinspectionList = new List<VESInspectionSection>();

            // Wraps every top-level recorded section once, so the parent lookup inside the loop
            // can reuse the same SectionHierarchy for all of a parent's children.
            if (visSectionList != null && visSectionList.Any())
            {
                foreach (VESInspectionSection item in visSectionList)
                {
                    _ParentSectionDistinctDetailList.Add(new SectionHierarchy(item));
                }

            }

            #endregion


            // Rows are only built for visits whose details are flagged as updated; otherwise the
            // grouping below runs over an empty list and OverallRiskRating becomes zero.
            if (VesVisitDetails.IsUpdated)
            {
                foreach (InspectionTemplateSection section in sectionList.OrderBy(x => x.Sequence))
                {

                    #region [ Parent Inspection Section ]

                    string parentVisId = null;
                    SectionHierarchy parentSectionDetail = null;

                    if (visSectionList != null && visSectionList.Any())
                    {
                        // Matches the template section to its recorded section by SecId; when none
                        // matches, parentVisId stays null and the child recorded sections are not
                        // reloaded for this parent.
                        VESInspectionSection parentInspectionSection = visSectionList.FirstOrDefault(x => x.SecId == section.SectionId);
                        parentVisId = parentInspectionSection?.VisID;
                        parentSectionDetail = _ParentSectionDistinctDetailList.FirstOrDefault(x => x.Entity.SecId == section.SectionId);
                    }
                    #endregion

                    // Child template sections of this parent, queried with the edit flag like the
                    // main sections.
                    childList = await _LocalInspectionService.GetInspectionTemplateChildSections(VesVisitDetails.TemplateId, section.SectionId, true, false, CanEditInspection);

                    if (!string.IsNullOrWhiteSpace(parentVisId))
                    {
                        // Recorded child sections of this parent in the visit; each child template
                        // section below is matched against this list.
                        childinspectionList = await _LocalInspectionService.GetTopLevelSections(VesVisitDetails.VstID, parentVisId);
                    }

                    if (childList != null && childList.Any())
                    {
                        // A fresh list per parent, so the parent-level fields set after the loop
                        // only touch this parent's children.
                        currentListWrapper = new List<InspectionTemplateSectionWrapper>();

                        foreach (InspectionTemplateSection item in childList.OrderBy(x => x.Sequence))
                        {
                            #region [ Child Inspection Section ]
                            VESInspectionSection childSection = null;

                            if (childinspectionList != null && childinspectionList.Any())
                            {
                                childSection = childinspectionList?.Where(x => x.SecId == item.SectionId).FirstOrDefault();
                            }

                            // Template sections with no recorded counterpart in this visit produce
                            // no row.
                            if (childSection == null)
                                continue;

                            #endregion

                            #region [ Filter Application ]

                            // A row is dropped (continue) only when, for every selected filter, it
                            // has nothing pending; a row pending on any one selected filter is
                            // kept.
                            if (PendingFilterlist != null && PendingFilterlist.Any())
                            {
                                string conductManadatoryInspectionTypeId = EnumHelper.GetKeyValue(Management.Model.Enums.InspectionConductType.Mandatory);


                                // Ratings are pending when mandatory children lack ratings, or the
                                // section is a leaf of the mandatory conduct type without its own
                                // ratings. Example with only Required Photographs selected:
                                // ChildPhotoMandatoryCount 3 and completed 2 fails the photo test,
                                // so the row is kept; with completed 3 every test passes and the
                                // row is dropped.
                                if ((!PendingFilterlist.Any(x => x.FilterName == "Incomplete Ratings")) ||
                                      !((childSection.ChildMandatoryCount > 0 && !childSection.IsChildRatingsFilled) || (childSection.ChildsCount == 0 && childSection.ConductInspection == conductManadatoryInspectionTypeId && !childSection.IsRatingsFilled)))
                                    if ((!PendingFilterlist.Any(x => x.FilterName == "Required Photographs")) ||
                                        childSection.ChildPhotoMandatoryCount <= 0 || (childSection.ChildPhotoMandatoryCount == childSection.ChildPhotoMandatoryCompletedCount))
                                        if ((!PendingFilterlist.Any(x => x.FilterName == "Incomplete Findings")) ||
                                            ((childSection.IsChildFindingRequired && !childSection.IsChildFindingsFilled) || (childSection.IsFindingsRequired && !childSection.IsFindingsFilled)) == false)
                                            if (PendingFilterlist.Any(x => x.FilterName == "Required Questions") && childSection.ChildQuestionMandatoryCount > 0 ?
                                                                                        childSection.ChildQuestionMandatoryFilled == childSection.ChildQuestionMandatoryCount : true == true)
                                                continue;
                            }

                            #endregion

                            // Each row gets its own SectionHierarchy over its recorded section,
                            // while the parent detail object is shared.
                            SectionHierarchy inspectionDetail = new SectionHierarchy(childSection);
                            List<VESInspectionSectionDetails> quesAnswerList = null;
                            // ChildLevelCount pads both numbers to two digits: 3 completed of 12
                            // children gives "03/12".
                            var sectionwrapper = new InspectionTemplateSectionWrapper(item)
                            {
                                ParentIcon = section?.ProfileDetails.VectorImage,
                                ParentNameWithCode = section.Code + "-" + section.Name,
                                ParentVisId = parentVisId,
                                HasChild = true,
                                InspectionDetail = inspectionDetail,
                                ParentInspectionDetail = parentSectionDetail,
                                IsChildMandatoryCompleted = inspectionDetail.Entity.IsChildMandatoryCompleted,
                                IsChildMandatory = inspectionDetail.Entity.ChildMandatoryCount > 0,
                                IsChildPresent = inspectionDetail.Entity.ChildsCount > 0,
                                ChildLevelCount = $"{inspectionDetail.Entity.TotalChildSectionsInspectionCompleted:00}/{inspectionDetail.Entity.ChildsCount:00}"
                            };
                            // Risk data is only gathered when the grading scale does not apply;
                            // with grading, IsRiskRatingApplicable and SumRiskRating keep their
                            // defaults.
                            if (!CheckIsGradingScaleApplicable())
                            {
                                var riskRatingApplicableID = EnumHelper.GetKeyValue(Management.Model.Enums.SubSectionAttributeType.RiskRatingApplicable).ToString();
                                // Reads the section's RiskRatingApplicable attribute; the row is
                                // risk-applicable only when that attribute is present and marked
                                // required.
                                var attributesList = await _LocalInspectionService.GetInspectionSectionTypeDetailsList(item.SectionId, new List<string>() { riskRatingApplicableID }, CanEditInspection);
                                if (attributesList != null)
                                {
                                    if (attributesList.Any(x => x.DetailType == riskRatingApplicableID))
                                    {
                                        sectionwrapper.IsRiskRatingApplicable = attributesList.FirstOrDefault(x => x.DetailType == riskRatingApplicableID).IsRequired;
                                    }
                                }
                                // SumRiskRating is the total of the answers' risk ratings with
                                // missing ratings counted as 0: answers rated 2, null and 5 give
                                // 7.
                                quesAnswerList = await _LocalInspectionService.GetInspectionSectionQuestionAnswerList(inspectionDetail?.Entity?.VisID);

                                if (quesAnswerList != null && quesAnswerList.Any())
                                {
                                    sectionwrapper.SumRiskRating = quesAnswerList.Sum(x => x.RiskRating.GetValueOrDefault());
                                }

                            }

                            // A row is complete only if it is mandatory or has children, its own
                            // inspection is done when mandatory, and its mandatory children are
                            // done. Example: not mandatory, has children, children done gives
                            // true; mandatory but not yet inspected gives false; neither mandatory
                            // nor with children gives false.
                            sectionwrapper.IsCompleted = (inspectionDetail.IsMandatoryToFill || sectionwrapper.IsChildPresent) && (!inspectionDetail.IsMandatoryToFill || inspectionDetail.Entity.VisIsInspectioncompleted) && sectionwrapper.IsChildMandatoryCompleted;
                            currentListWrapper.Add(sectionwrapper);
                            #region [ Free Memory ]

                            childSection = null;
                            quesAnswerList = null;

                            #endregion
                        }

                        if (currentListWrapper != null && currentListWrapper.Any())
                        {
                            // All rows in this list share one parent, so the completion check is
                            // made once from the first row's VisIdParent.
                            bool isParentCompleted = await _LocalInspectionService.IsChildCompleted(currentListWrapper.FirstOrDefault().InspectionDetail.Entity.VisIdParent);
                            // Sets the shared parent detail's completion flag and its
                            // "completed/children" text, padded like the row counts (e.g.
                            // "02/05").
                            currentListWrapper.ForEach(x =>
                            {
                                x.ParentInspectionDetail.IsParentCompleted = isParentCompleted;
                                x.ParentInspectionDetail.ParentLevelCount = $"{parentSectionDetail.Entity.TotalChildSectionsInspectionCompleted:00}/{parentSectionDetail.Entity.ChildsCount:00}";
                            });
                            sectionWrapper.AddRange(currentListWrapper);
                        }
                    }
                }
            }

            // Rows of one parent share ParentVisId, so each group is one parent section.
            var groupedSection = sectionWrapper.GroupBy(x => x.ParentVisId);
            var overallriskrating = 0.0m;
            foreach (var group in groupedSection)
            {
                // A group is risk-applicable if any of its rows is; every row gets the group flag
                // and group sum so the group header can show them.
                bool isGroupRiskRatingApplicable = group.ToList().Any(x => x.IsRiskRatingApplicable);
                group.ToList().ForEach(x => x.IsGroupRiskRatingApplicable = isGroupRiskRatingApplicable);
                decimal sumGroupRiskRating = group.ToList().Sum(x => x.SumRiskRating);
                group.ToList().ForEach(x => x.SumGroupRiskRating = sumGroupRiskRating);
                // Overall rating is the sum of group sums: groups summing 10 and 5 give 15.
                overallriskrating = overallriskrating + sumGroupRiskRating;
            }
            this.OverallRiskRating = overallriskrating;

            // The assignment sets IsRiskRatingVisible and tests it in one step, so the rating is
            // shown only when scale rows exist.
            if (IsRiskRatingVisible = _InspectionRiskRatingScaleList != null && _InspectionRiskRatingScaleList.Any())
            {
                // Picks the first row whose bounds contain the total, with missing bounds read as
                // 0; with rows 0–10 and 11–20, a total of 15 selects the second.
                this.RiskRatingDetails = _InspectionRiskRatingScaleList.FirstOrDefault(x => this.OverallRiskRating >= x.FromScore.GetValueOrDefault() && this.OverallRiskRating <= x.ToScore.GetValueOrDefault());
            }

            IsBusy = false;
            return sectionWrapper;
        }
        /// <summary>
        /// A visit with no grading-scale value counts as grading-applicable.
        /// </summary>
        private bool CheckIsGradingScaleApplicable()
        {
            return VesVisitDetails.IsGradingScaleApplicable.HasValue ? VesVisitDetails.IsGradingScaleApplicable.Value : true;
        }
        /// <summary>
        /// Must run before GetPendingFilterCounts can work: the visit loaded here decides the
        /// grading flag and template, and CreatePendingFilterlist must build Filterlist before the
        /// counts are written into it by index.
        /// </summary>
        public override async Task Initialize()
        {
            if (NavigationParameters != null && NavigationParameters.Any())
            {
                if (NavigationParameters.ContainsKey(NavigationParams.VstId))
                {
                    vstId = NavigationParameters.GetValue<string>(NavigationParams.VstId);
                    VesVisitDetails = await _LocalInspectionService.GetVesVisitDetails(vstId, true);
                    // Editing is allowed only while the visit has not been data-synced,
                    // transferred by USB or exported.
                    CanEditInspection = !VesVisitDetails.IsDataSynced && !VesVisitDetails.IsUsbdatatransfer && !VesVisitDetails.IsExporteddata;
                    CompletionPercentage = await _LocalInspectionService.GetVeselInspectioncompletionlevel(vstId);
                }
            }
            await SetRiskRatingRangeList();
            // The list is built with whatever counts are held now, then GetPendingFilterCounts
            // overwrites them with fresh values.
            CreatePendingFilterlist();
            await GetPendingFilterCounts();
        }
        /// <summary>
        /// Reads the four pending totals for the visit and writes them into Filterlist by position,
        /// assuming the order set by CreatePendingFilterlist for the same grading flag.
        /// </summary>
        private async Task GetPendingFilterCounts()
        {
            TotalPendingratingCount = await _LocalInspectionService.GetVeselInspectionPendingRating(vstId);
            TotalPendingPhotographCount = await _LocalInspectionService.GetVeselInspectionPendingPhotographs(vstId);
            TotalPendingFindingsCount = await _LocalInspectionService.GetVeselInspectionPendingFindings(vstId);
            TotalPendingQuestionCount = await _LocalInspectionService.GetVeselInspectionPendingQuestions(vstId);
            // With grading there are four entries starting with ratings; without it the ratings
            // entry is absent and findings moves to index 0.
            if (CheckIsGradingScaleApplicable())
            {
                Filterlist[0].PendingRatingCount = TotalPendingratingCount;
                Filterlist[1].PendingRatingCount = TotalPendingFindingsCount;
                Filterlist[2].PendingRatingCount = TotalPendingPhotographCount;
                Filterlist[3].PendingRatingCount = TotalPendingQuestionCount;
            }
            else
            {
                Filterlist[0].PendingRatingCount = TotalPendingFindingsCount;
                Filterlist[1].PendingRatingCount = TotalPendingPhotographCount;
                Filterlist[2].PendingRatingCount = TotalPendingQuestionCount;
            }
        }
        /// <summary>
        /// Rebuilds the filter options in place so the bound collection instance is kept; the
        /// "Incomplete Ratings" option exists only when the grading scale applies. The names must
        /// match the strings LoadItemsAsync tests.
        /// </summary>
        private void CreatePendingFilterlist()
        {
            if (Filterlist == null)
            {
                Filterlist = new ObservableCollection<PendingFilters>();
            }
            Filterlist.Clear();
            if (CheckIsGradingScaleApplicable())
            {
                Filterlist.Add(new PendingFilters
                {
                    FilterName = "Incomplete Ratings",
                    PendingRatingCount = TotalPendingratingCount
                });
            }
            Filterlist.Add(new PendingFilters
            {
                FilterName = "Incomplete Findings",
                PendingRatingCount = TotalPendingFindingsCount

            });
            Filterlist.Add(new PendingFilters
            {
                FilterName = "Required Photographs",
                PendingRatingCount = TotalPendingPhotographCount
            });
            Filterlist.Add(new PendingFilters
            {
                FilterName = "Required Questions",
                PendingRatingCount = TotalPendingQuestionCount
            });
        }
        /// <summary>
        /// Groups rows under their parent section with one header per group; the key carries the
        /// header's display data.
        /// </summary>
        protected override void OnGroupDescriptorBasesInitialized()
        {
            GroupDescriptors.Clear();
            GroupDescriptors.Add(new DelegateGroupDescriptor
            {
                KeyExtractor = (item) =>
                {
                    if (item is InspectionTemplateSectionWrapper)
                    {
                        InspectionTemplateSectionWrapper EqptSection = (InspectionTemplateSectionWrapper)item;

                        // An anonymous type compares by the values of all its properties, so rows
                        // fall in one group only when every parent field matches; rows of one
                        // parent share these values, which keeps them together.
                        var key = new
                        {
                            ParentNameWithCode = EqptSection.ParentNameWithCode,
                            ParentIcon = EqptSection.ParentIcon,
                            HasChild = EqptSection.HasChild,
                            ParentLevelCount = EqptSection.ParentLevelCount,
                            IsParentCompleted = EqptSection.IsParentCompleted,
                            ParentVisId = EqptSection.ParentVisId,
                            ParentInspectionDetail = EqptSection.ParentInspectionDetail,
                            SumGroupRiskRating = EqptSection.SumGroupRiskRating,
                            IsGroupRiskRatingApplicable = EqptSection.IsGroupRiskRatingApplicable,
                            ParentSectionDetail = EqptSection.ParentInspectionDetail
                        };

                        return key;
                    }
                    else
                    {
                        // Items that are not section wrappers get a null key.
                        return null;
                    }
                }
            });
        }

        public GroupHeaderContext PreviousHeaderContext
        {
            get => _PreviousHeaderContext;
            set => SetProperty(ref _PreviousHeaderContext, value);
        }

        public GroupHeaderContext CurrentHeaderContext
        {
            get => _CurrentHeaderContext;
            set => SetProperty(ref _CurrentHeaderContext, value);
        }

        /// <summary>
        /// Records the previous and current header, then for a header whose key says it has no
        /// children opens the sub-section page for the first row of the group.
        /// </summary>
        async void ExecuteGroupHeaderTapCommand(object tappedContent)
        {

            // On the first tap both previous and current become the tapped header; after that
            // previous holds the last tapped header.
            PreviousHeaderContext = CurrentHeaderContext;

            if (PreviousHeaderContext == null)
            {
                PreviousHeaderContext = tappedContent as GroupHeaderContext;
                CurrentHeaderContext = tappedContent as GroupHeaderContext;
            }
            else
            {
                CurrentHeaderContext = tappedContent as GroupHeaderContext;
            }
            // The key is an anonymous type, so HasChild is read through reflection by property
            // name; renaming the key property would break this lookup.
            object HasChild = CurrentHeaderContext.Key.GetType().GetProperty("HasChild").GetValue(CurrentHeaderContext.Key, null);

            if (!(bool)HasChild)
            {
                // The first row of the group supplies the section, visit and recorded-section ids
                // for the target page.
                InspectionTemplateSectionWrapper wrapper = CurrentHeaderContext.Items.FirstOrDefault() as InspectionTemplateSectionWrapper;

                var parameter = new NavigationParameters();
                parameter.Add(NavigationParams.SectionId, wrapper.Entity.SectionId);
                parameter.Add(NavigationParams.SectionName, wrapper.DisplayName);
                parameter.Add(NavigationParams.TemplateId, VesVisitDetails.TemplateId);
                parameter.Add(NavigationParams.VstId, VesVisitDetails.VstID);
                parameter.Add(NavigationParams.VesInpsectionSectionId, wrapper.InspectionDetail.Entity.VisID);
                parameter.Add(NavigationParams.RootSecName, wrapper.ParentNameWithCode);

                // The applied filters travel with the navigation so the sub-section page can use
                // the same selection.
                parameter.Add(NavigationParams.PendingFilterlist, PendingFilterlist);
                var res = await NavigateAsync(PageLibrary.SubSectionEquipmentPage, parameter);
            }
        }

        GroupHeaderContext _PreviousHeaderContext;
        GroupHeaderContext _CurrentHeaderContext;
        private DelegateCommand<object> _GroupHeaderTapCommand;

        /// <summary>
        /// Opens the summary popup before its Initialize runs; a parameter that is not a VesVisit
        /// sets SelectedVesVisit to null.
        /// </summary>
        async void ExecuteNavigateSummaryCommandd(object tappedContent)
        {
            this.ExecuteSummaryViewModel.IsPopupOpen = true;

            this.ExecuteSummaryViewModel.CanEditInspection = this.CanEditInspection;

            this.ExecuteSummaryViewModel.SelectedVesVisit = tappedContent as VesVisit;

            await this.ExecuteSummaryViewModel.Initialize();
        }
        /// <summary>
        /// A string parameter leaves the popup's VisId and details as they were; a recorded section
        /// sets both before Initialize.
        /// </summary>
        async void ExecuteOpenCommentsPopupCommand(object tappedContent)
        {
            this.CommentsPopupViewModel.IsPopupOpen = true;

            this.CommentsPopupViewModel.CanEditInspection = this.CanEditInspection;

            if (tappedContent is string)
            {
            }
            else if (tappedContent is VESInspectionSection)
            {
                VESInspectionSection entity = tappedContent as VESInspectionSection;
                this.CommentsPopupViewModel.VisId = entity.VisID;
                this.CommentsPopupViewModel.InspectionDetails = entity;
            }

            await this.CommentsPopupViewModel.Initialize();
        }
        /// <summary>
        /// Same pattern as the comments popup, with a SectionHierarchy parameter also accepted and
        /// unwrapped to its recorded section.
        /// </summary>
        async void ExecuteOpenInfoPopupCommand(object tappedContent)
        {
            this.InfoDescriptionPopupViewModel.IsInfoPopupOpen = true;

            this.InfoDescriptionPopupViewModel.CanEditInspection = this.CanEditInspection;

            if (tappedContent is string)
            {
            }
            else if (tappedContent is VESInspectionSection)
            {
                VESInspectionSection entity = tappedContent as VESInspectionSection;
                this.InfoDescriptionPopupViewModel.VisId = entity.VisID;
                this.InfoDescriptionPopupViewModel.InspectionDetails = entity;
            }
            else if (tappedContent is SectionHierarchy)
            {
                SectionHierarchy entity = tappedContent as SectionHierarchy;
                this.InfoDescriptionPopupViewModel.VisId = entity.Entity.VisID;
                this.InfoDescriptionPopupViewModel.InspectionDetails = entity.Entity;
            }

            await this.InfoDescriptionPopupViewModel.Initialize();
        }

        /// <summary>
        /// Selecting a row navigates only when its section has children; leaf rows only go through
        /// the base selection handling.
        /// </summary>
        protected override async void ItemSelected(InspectionTemplateSectionWrapper item)
        {
            base.ItemSelected(item);

            selectedSection = item;

            if (selectedSection.IsChildPresent)
            {
                var parameter = new NavigationParameters();
                parameter.Add(NavigationParams.SectionId, item.Entity.SectionId);
                parameter.Add(NavigationParams.SectionName, item.DisplayName);
                parameter.Add(NavigationParams.TemplateId, VesVisitDetails.TemplateId);
                parameter.Add(NavigationParams.VstId, VesVisitDetails.VstID);
                parameter.Add(NavigationParams.VesInpsectionSectionId, item.InspectionDetail.Entity.VisID);
                // Unlike the group-header path, this navigation also passes the vessel id.
                parameter.Add(NavigationParams.vesid, VesVisitDetails.VesId);
                parameter.Add(NavigationParams.PendingFilterlist, PendingFilterlist);
                var res = await NavigateAsync(PageLibrary.SubSectionEquipmentPage, parameter);
            }
        }

        /// <summary>
        /// Copies the previous visit's inspection data into the current visit on a pool thread,
        /// marks the current visit as copied, saves it and refreshes the page; when no previous
        /// visit exists it shows a failure alert instead.
        /// </summary>
        async void ExecuteCopyPrevInspCommand()
        {
            if (IsCopyingPrevInspection == true)
            {
                return;
            }
            IsCopyingPrevInspection = true;
            // Yields briefly after the busy flag is raised and before the copy work starts.
            await Task.Delay(50);
            try
            {
                if (VesVisitDetails != null)
                {


                    ExportInspectionDetails CurrentInspection = await _LocalInspectionService.GetExportInspectionDetails(VesVisitDetails?.VstID);
                    // A null previous-visit id means there is nothing to copy, which takes the
                    // failure branch below.
                    if (VesVisitDetails?.VstIdPrevious != null)
                    {
                        ExportInspectionDetails PreviousInspection = await _LocalInspectionService.GetExportInspectionDetails(VesVisitDetails?.VstIdPrevious);
                        // Data is copied only when the previous visit has section details, but the
                        // visit is still marked as copied and saved when it has none.
                        if (PreviousInspection.VESInspSectionDetails.Count > 0)
                        {
                            // The progress callback reports each completion text into
                            // CopiedDataCompletionsDetails.
                            await Task.Run(() => CopyInspectionDetails.CopyInspectionData(_LocalInspectionService, CurrentInspection, PreviousInspection, VesVisitDetails, CanEditInspection, (CompletionCount) =>
                             {
                                 CopiedDataCompletionsDetails = CompletionCount;
                             }));
                        }
                        IsCopyingPrevInspection = false;
                        // Section details are set to null on the object before it is passed to the
                        // save, after the copy has used them.
                        CurrentInspection.VesVisitDetails.IsPrevinspectionCopied = true;
                        CurrentInspection.VESInspSectionDetails = null;
                        await _LocalInspectionService.SavePrevInsepctionData(CurrentInspection);
                        IsFilterPopup = false;
                        IsCopyPrevInspectionPopup = false;
                        await _pageDialogService.DisplayAlertAsync("Success", "Previous inspection is copied successfully", "OK");
                        // Reloads visit, counts and rows so the copied data shows at once.
                        await AutoRefresh();
                    }
                    else
                    {
                        IsCopyPrevInspectionPopup = false;
                        IsFilterPopup = false;
                        await _pageDialogService.DisplayAlertAsync("Failed", "Previous report is not available to copy details in current report.", "OK");
                    }

                }
            }
            catch (Exception ex)
            {
                // On failure both popups close and the error goes to the exception service; the
                // finally block still clears the copy and busy flags.
                IsCopyPrevInspectionPopup = false;
                IsFilterPopup = false;
                ExceptionService.Error(this.GetType().Name, ex, true, null, "Error");
            }
            finally
            {
                IsCopyingPrevInspection = false;
                IsBusy = false;
            }
        }
        /// <summary>
        /// Requires VesVisitDetails to be loaded, since the template id comes from it.
        /// </summary>
        private async Task SetRiskRatingRangeList()
        {
            _InspectionRiskRatingScaleList = await _LocalInspectionService.GetInspectionTemplateScales(VesVisitDetails.TemplateId, Management.Model.Enums.InspectionTemplateScaleTypes.RiskRating, this.CanEditInspection);
        }
        /// <summary>
        /// Walks up from a recorded section, recomputing each parent's completion flags and counts
        /// from its children and saving it, then repeats for that parent. When a section has a
        /// parent id but the parent is not found, the section itself is treated as top level and
        /// only its counts and child flags are refreshed. Any exception ends the walk with nothing
        /// reported.
        /// </summary>
        async void CheckAndSetParentInspectionComplete(VESInspectionSection vesSectionDetails)
        {
            try
            {
                if (vesSectionDetails != null && !string.IsNullOrWhiteSpace(vesSectionDetails.VisIdParent))
                {
                    VESInspectionSection parentInspectionSection = await _LocalInspectionService.GetVesInspectionSectionDetailsById(vesSectionDetails.VisIdParent, false);

                    if (parentInspectionSection != null)
                    {
                        string conductManadatoryInspectionTypeId = EnumHelper.GetKeyValue(Management.Model.Enums.InspectionConductType.Mandatory);

                        // After these lines VisIsOverAllInpsectionCompleted equals
                        // IsChildMandatoryCompleted, since both inputs hold the same value.
                        parentInspectionSection.IsChildMandatoryCompleted = await _LocalInspectionService.IsChildCompleted(parentInspectionSection.VisID);
                        parentInspectionSection.VisIsInspectioncompleted = parentInspectionSection.IsChildMandatoryCompleted;
                        parentInspectionSection.VisIsOverAllInpsectionCompleted = parentInspectionSection.VisIsInspectioncompleted && parentInspectionSection.IsChildMandatoryCompleted;
                        InspectionSectionCounts parentCompletionCounts = await _LocalInspectionService.GetSectionCompletionCounts(parentInspectionSection.VisID);
                        // A missing counts result is stored as 0 completed children.
                        parentInspectionSection.TotalChildSectionsInspectionCompleted = parentCompletionCounts != null ? parentCompletionCounts.TotalChildSectionsInspectionCompleted : 0;

                        parentInspectionSection.IsChildRatingsFilled = await _LocalInspectionService.AreChildRatingsFilled(parentInspectionSection.VisID);
                        parentInspectionSection.IsChildPhotographsFilled = await _LocalInspectionService.AreChildPhotographsFilled(parentInspectionSection.VisID);
                        parentInspectionSection.IsChildQuestionsFilled = await _LocalInspectionService.AreChildQuestionsFilled(parentInspectionSection.VisID);
                        parentInspectionSection.IsChildFindingsFilled = await _LocalInspectionService.AreChildFindingsFilled(parentInspectionSection.VisID);
                        parentInspectionSection.IsChildFindingRequired = await _LocalInspectionService.IsAnyChildFindingsRequired(parentInspectionSection.VisID);

                        await _LocalInspectionService.SaveVesInspectionSectionDetails(parentInspectionSection);

                        // Continues with the parent as the next section to check, so the chain
                        // ends when a parent id is blank or the parent lookup fails.
                        Task t3 = new Task(() => CheckAndSetParentInspectionComplete(parentInspectionSection));
                        t3.RunSynchronously();
                        t3.Wait();
                    }
                    else
                    {
                        // Top Level Parent
                        VESInspectionSection topLevelParent = await _LocalInspectionService.GetVesInspectionSectionDetailsById(vesSectionDetails.VisID, false);

                        if (topLevelParent != null)
                        {
                            // Same count and child-flag refresh as for a parent, without changing
                            // the section's own completion flags.
                            InspectionSectionCounts parentCompletionCounts = await _LocalInspectionService.GetSectionCompletionCounts(topLevelParent.VisID);
                            topLevelParent.TotalChildSectionsInspectionCompleted = parentCompletionCounts != null ? parentCompletionCounts.TotalChildSectionsInspectionCompleted : 0;
                            topLevelParent.IsChildMandatoryCompleted = await _LocalInspectionService.IsChildCompleted(topLevelParent.VisID);
                            topLevelParent.IsChildRatingsFilled = await _LocalInspectionService.AreChildRatingsFilled(topLevelParent.VisID);
                            topLevelParent.IsChildPhotographsFilled = await _LocalInspectionService.AreChildPhotographsFilled(topLevelParent.VisID);
                            topLevelParent.IsChildQuestionsFilled = await _LocalInspectionService.AreChildQuestionsFilled(topLevelParent.VisID);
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
        /// Closes both popups on the main thread.
        /// </summary>
        void ExecuteCopyPrevInspPopupCloseCommand()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                IsCopyPrevInspectionPopup = false;
                IsFilterPopup = false;
            });
        }
        /// <summary>
        /// Refuses when the visit is already marked copied; otherwise opens the copy popup and sets
        /// its text from the previous visit's end date, or start date when there is no end date,
        /// and the current visit's start date.
        /// </summary>
        async void ExecuteCopyPrevinspectionCommand()
        {
            if (VesVisitDetails != null)
            {
                if (VesVisitDetails.IsPrevinspectionCopied)
                {
                    await _pageDialogService.DisplayAlertAsync("Previous inspection Copied", "The inspection report details already copied.", "OK");
                    return;
                }
                IsCopyPrevInspectionPopup = true;
                IsFilterPopup = true;
                ExportInspectionDetails Currentinpsectiondetails = await _LocalInspectionService.GetExportInspectionDetails(VesVisitDetails?.VstID);

                // Without a previous-visit id the popup just opened is closed again and a failure
                // alert is shown.
                if (VesVisitDetails?.VstIdPrevious != null)
                {
                    ExportInspectionDetails Prevoiusinpsectiondetails = await _LocalInspectionService.GetExportInspectionDetails(VesVisitDetails?.VstIdPrevious);
                    // The popup text is left unchanged when either visit's details are missing.
                    if (Prevoiusinpsectiondetails.VesVisitDetails != null && Currentinpsectiondetails.VesVisitDetails != null)
                    {
                        CopyPrevinsptext = $"The following will be copied from the Previous Vessel Inspection Report dated " + $"{(Prevoiusinpsectiondetails.VesVisitDetails.VstTodate.HasValue ? Prevoiusinpsectiondetails.VesVisitDetails.VstTodate : Prevoiusinpsectiondetails.VesVisitDetails.VstFromDate).GetValueOrDefault().ToString("dd-MMM-yyyy")} to this current report dated {Currentinpsectiondetails.VesVisitDetails.VstFromDate.GetValueOrDefault().ToString("dd-MMM-yyyy:")}";
                    }
                }
                else
                {
                    IsCopyPrevInspectionPopup = false;
                    IsFilterPopup = false;
                    await _pageDialogService.DisplayAlertAsync("Failed", "Previous report is not available to copy details in current report.", "OK");
                }
            }
        }

        /// <summary>
        /// Asks for confirmation, deletes the report from the local store and, on success, notifies
        /// listeners and navigates back; IsBusy is cleared at the end on every path.
        /// </summary>
        async void ConfirmDeleteReport()
        {
            IsBusy = true;

            try
            {
                if (VesVisitDetails != null)
                {
                    // The double negation reads as data synced and attachments not synced.
                    // Example: data synced, documents not synced gives the attachment warning;
                    // data not synced gives the lost-data warning.
                    bool confirm = await _pageDialogService.DisplayAlertAsync("Confirm", !(!VesVisitDetails.IsDataSynced || VesVisitDetails.IsDocumentSynced) ? "Attachment sync is pending. Are you sure you want to delete this inspection?" :  "Saved data would be lost. Are you sure you want to delete this inspection?", "Yes", "No");

                    if (confirm)
                    {
                        bool Success = await _LocalInspectionService.DeleteInspectionReportById(VesVisitDetails.VstID);

                        if (Success)
                        {
                            await _pageDialogService.DisplayAlertAsync("Success", Constants.InspectionReportDeletedSuccessMessage, "OK");
                            IsBusy = false;
                            // Listeners on RefreshDetailsToken reload before this page leaves.
                            MessagingCenter.Send(this, MessagingTokens.RefreshDetailsToken, true);
                            await NavigateBack();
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
                ExceptionService.Error(this.GetType().Name, ex, true, null, "Error");
            }

            IsBusy = false;
        }

        /// <summary>
        /// Editing the plan needs network access, so the check runs before anything else.
        /// </summary>
        async void ExecuteEditCommand()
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

                var res = await NavigateAsync(PageLibrary.AddEditPlanInspectionPage, parameter);
            }
        }

        InspectionTemplateSectionWrapper selectedSection;
        /// <summary>
        /// Opens the inspection tab page for a tapped row or a tapped parent hierarchy; the guard
        /// flag is set before the type checks, so any tap blocks further taps until OnNavigatedTo
        /// resets it.
        /// </summary>
        async void ExecuteNavigateInspectionPageCommand(object tappedItem)
        {
            if (isNodeSelectedOnce == true)
                return;
            isNodeSelectedOnce = true;

            if (tappedItem != null && tappedItem is InspectionTemplateSectionWrapper)
            {
                selectedSection = tappedItem as InspectionTemplateSectionWrapper;
                SectionHierarchy sectionsTree = selectedSection.InspectionDetail;
                var parameter = new NavigationParameters();
                // A section that cannot be inspected itself is opened as a parent node.
                if (!selectedSection.InspectionDetail.CanInspect)
                {
                    parameter.Add(NavigationParams.IsParentnodeInspect, true);
                }
                else
                {
                    parameter.Add(NavigationParams.IsParentnodeInspect, false);
                }

                // The hierarchy object itself is passed, so the target page works on the same
                // instance held by the row.
                parameter.Add(NavigationParams.SectionEquipment, sectionsTree);
                parameter.Add(NavigationParams.TemplateId, selectedSection.Entity.TemplateId);
                parameter.Add(NavigationParams.VstId, _VesVisitDetails.VstID);
                parameter.Add(NavigationParams.HasChilds, sectionsTree.HasChild);
                parameter.Add(NavigationParams.IsFromMasterSectionPage, true);
                parameter.Add(NavigationParams.IsSynced, _VesVisitDetails?.IsDataSynced);
                var res = await NavigateAsync(PageLibrary.InspectionTabPage, parameter);

            }
            else if (tappedItem != null && tappedItem is SectionHierarchy)
            {
                // A tapped parent hierarchy is always opened as a parent node, with an empty
                // template id when its section details carry none.
                SectionHierarchy sectionsTree = tappedItem as SectionHierarchy;
                var parameter = new NavigationParameters();
                parameter.Add(NavigationParams.IsParentnodeInspect, true);
                var tplid = sectionsTree.Entity.SectionDetails?.TemplateId;
                parameter.Add(NavigationParams.SectionEquipment, sectionsTree);
                parameter.Add(NavigationParams.TemplateId, tplid ?? "");
                parameter.Add(NavigationParams.VstId, _VesVisitDetails.VstID);
                parameter.Add(NavigationParams.HasChilds, sectionsTree.HasChild);
                parameter.Add(NavigationParams.IsFromMasterSectionPage, true);
                parameter.Add(NavigationParams.IsSynced, _VesVisitDetails?.IsDataSynced);
                var res = await NavigateAsync(PageLibrary.InspectionTabPage, parameter);

            }
        }

        async void ExecuteNavigateInspectionParentPageCommand(string tappedItem)
        {

        }
        /// <summary>
        /// Ignored while loading; otherwise ticks exactly the options that are currently applied
        /// before showing the popup, so unsubmitted ticks from an earlier opening are discarded.
        /// </summary>
        void ExecuteFilterPopupCommand()
        {
            if (IsBusy) return;

            if (Filterlist != null)
            {
                foreach (var item in Filterlist)
                {
                    item.IsFilterSelected = PendingFilterlist != null && PendingFilterlist.Any(x => x.FilterName == item.FilterName);
                }
            }
            IsFilterPopup = true;
        }
        void ExecuteFilterPopupCloseCommand()
        {
            IsFilterPopup = false;
        }
        /// <summary>
        /// Replaces the applied list with the ticked options, closes the popup and reloads; when
        /// Filterlist is null or empty the previous selection stays.
        /// </summary>
        async void ExecuteFilterPopupSubmitCommand()
        {
            if (Filterlist != null && Filterlist.Any())
            {
                PendingFilterlist = new List<PendingFilters>();
                foreach (var item in Filterlist)
                {
                    if (item.IsFilterSelected)
                    {
                        // The applied list holds the same PendingFilters objects as Filterlist,
                        // not copies.
                        PendingFilterlist.Add(item);
                    }
                }
                AppliedFilterCount = PendingFilterlist.Count();
            }
            IsFilterPopup = false;
            // Rebuilding the list runs LoadItemsAsync with the new filters; RaiseRefreshView then
            // lets the view redraw.
            await InitializeListSource();
            RaiseRefreshView?.Invoke();

        }
        /// <summary>
        /// Opens the question list for a tapped row; other parameter types are ignored.
        /// </summary>
        async void ExecuteNavigateViewQuestionsPageCommand(object tappedItem)
        {
            if (tappedItem != null && tappedItem is InspectionTemplateSectionWrapper)
            {
                selectedSection = tappedItem as InspectionTemplateSectionWrapper;
                SectionHierarchy sectionsTree = selectedSection.InspectionDetail;
                var parameter = new NavigationParameters();
                parameter.Add(NavigationParams.SectionEquipment, sectionsTree);
                parameter.Add(NavigationParams.VstId, _VesVisitDetails.VstID);
                var res = await NavigateAsync(PageLibrary.ViewQuestionListPage, parameter);
            }
        }

        /// <summary>
        /// Passes only the visit id stored by Initialize.
        /// </summary>
        async void ExecuteSearchSectionCommand()
        {
            var parameter = new NavigationParameters();
            parameter.Add(NavigationParams.VstId, vstId);
            await NavigateAsync(PageLibrary.SearchSectionPage, parameter);
        }


    }
}
