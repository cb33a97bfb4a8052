/*
 * Drives a screen that shows the inspection sections of one visit, grouped under their main
 * sections, along with pending-work counts, optional pending filters, an overall risk rating and
 * several popups. Initialize reads the visit from the navigation parameters and sets
 * CanEditInspection. It then loads the risk rating scale, builds Filterlist and fills its counts.
 * LoadItemsAsync uses that state to build one wrapper per matching child section, filter the
 * wrappers, sum their risk ratings and publish collapsed groups. Commands then expand groups,
 * navigate, copy a previous inspection, delete the report or apply filters. LoadItemsAsync and
 * GetPendingFilterCounts both dereference VesVisitDetails and Filterlist, so Initialize has to
 * have run first.
 */
using Acr.UserDialogs;
using Inspection.Management.Common;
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
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Inspection.Management.ViewModels
{
    /// <summary>
    /// Each list item is a child section wrapper. The group header is built from the parent fields
    /// stored on each wrapper, not from a separate parent object.
    /// </summary>
    public class MainSectionViewModel : BaseListViewModel<InspectionTemplateSectionWrapper>
    {
        #region private variables
        /// <summary>
        /// The single data source for every read and save in this view model. The same instance is
        /// also handed to the three popup view models.
        /// </summary>
        private ILocalInspectionService _LocalInspectionService;
        IPageDialogService _pageDialogService;
        /// <summary>
        /// Set on the first tap in ExecuteNavigateInspectionPageCommand and reset in OnNavigatedTo,
        /// so a second tap before the page is left again does nothing. Two command CanExecute
        /// predicates also read it.
        /// </summary>
        private bool isNodeSelectedOnce;
        /// <summary>
        /// Assigned only from the VstId navigation parameter in Initialize. AutoRefresh,
        /// GetPendingFilterCounts and the search navigation read it, so none of them has a key
        /// before Initialize has run.
        /// </summary>
        private string vstId;

        /// <summary>
        /// Sum of every group's SumGroupRiskRating, recomputed on each LoadItemsAsync.
        /// </summary>
        private decimal _OverallRiskRating;

        /// <summary>
        /// Risk rating bands loaded by SetRiskRatingRangeList. When it is null or empty,
        /// IsRiskRatingVisible becomes false and no band is looked up.
        /// </summary>
        private List<InspectionTemplateScale> _InspectionRiskRatingScaleList;

        /// <summary>
        /// Re-entry guard for ExecuteCopyPrevInspCommand. A second invocation returns at once while
        /// this is true.
        /// </summary>
        private bool _IsCopyingPrevInspection;
        private string _CopyPrevinsptext;
        /// <summary>
        /// Progress text written by the copy callback. That callback runs on the thread-pool thread
        /// started in CopyDataAsync.
        /// </summary>
        private string _CopiedDataCompletionsDetails;
        private bool _IsCopyPrevInspectionPopup;
        private int _CompletionPercentage;
        private bool _IsFilterPopup;

        private bool _IsPopupOpen;

        private int _TotalPendingratingCount;
        private int _TotalPendingPhotographCount;
        private int _TotalPendingQuestionCount;
        private int _TotalPendingFindingsCount;

        private bool _IsPendingrating;
        private bool _IsPendingPhotographs;
        private bool _IsPendingFindings;
        private bool _IsRiskRatingVisible;

        private VesVisit _VesVisitDetails;

        /// <summary>
        /// Last wrapper chosen through ItemSelected, the inspection-page command or the
        /// view-questions command.
        /// </summary>
        InspectionTemplateSectionWrapper selectedSection;

        ExecuteSummaryViewModel _ExecuteSummaryViewModel;
        CommentsPopupViewModel _CommentsPopupViewModel;

        /// <summary>
        /// One SectionHierarchy per top-level visit section, cleared and rebuilt at the start of
        /// each load. Each wrapper's ParentInspectionDetail points at an entry of this list, so
        /// writes to ParentInspectionDetail reach every wrapper of the same main section.
        /// </summary>
        List<SectionHierarchy> _ParentSectionDistinctDetailList = new List<SectionHierarchy>();
        /// <summary>
        /// Full copy of every group with its children. The groups in GroupedItemSource are emptied
        /// after building, and expanding a header refills one of them from the matching group here.
        /// </summary>
        List<Grouping<InspectionTemplateSectionWrapper, InspectionTemplateSectionWrapper>> sectionGroupedByParentLocal = new List<Grouping<InspectionTemplateSectionWrapper, InspectionTemplateSectionWrapper>>();
        /// <summary>
        /// The group currently expanded. Only one group stays open: opening another collapses and
        /// empties this one.
        /// </summary>
        Grouping<InspectionTemplateSectionWrapper, InspectionTemplateSectionWrapper> previousSelectedHeader = null;

        /// <summary>
        /// Filter entries shown in the popup. Their order is fixed by CreatePendingFilterlist, and
        /// GetPendingFilterCounts writes counts by position, so the two methods have to agree on
        /// that order.
        /// </summary>
        ObservableCollection<PendingFilters> _Filterlist;
        int _AppliedFilterCount;
        /// <summary>
        /// Filters applied to the list. Null or empty means every child section that has a visit
        /// section is shown.
        /// </summary>
        List<PendingFilters> _PendingFilterlist;
        private List<Grouping<InspectionTemplateSectionWrapper, InspectionTemplateSectionWrapper>> _GroupedItemSource;
        private bool _IsExpandedheader;

        InfoDescriptionPopupViewModel _InfoDescriptionPopupViewModel;
        private bool _IsInfoPopupOpen;
        private bool _CanEditInspection;
        private bool _IsMandatoryCommnetsFilled;
        #endregion

        #region Public Properties
        public decimal OverallRiskRating
        {
            get => _OverallRiskRating;
            set => SetProperty(ref _OverallRiskRating, value);
        }

        /// <summary>
        /// Groups bound to the list. Their child collections start empty and are filled only while
        /// a header is expanded.
        /// </summary>
        public List<Grouping<InspectionTemplateSectionWrapper, InspectionTemplateSectionWrapper>> GroupedItemSource
        {
            get => _GroupedItemSource;
            set => SetProperty(ref _GroupedItemSource, value);
        }
        private InspectionTemplateScale _RiskRatingDetails;
        /// <summary>
        /// The risk rating band whose score range contains OverallRiskRating, or null when no band
        /// matches.
        /// </summary>
        public InspectionTemplateScale RiskRatingDetails
        {
            get => _RiskRatingDetails;
            set => SetProperty(ref _RiskRatingDetails, value);
        }

        public bool IsCopyingPrevInspection
        {
            get { return _IsCopyingPrevInspection; }
            set { SetProperty(ref _IsCopyingPrevInspection, value); }
        }

        public string CopyPrevinsptext
        {
            get => _CopyPrevinsptext;
            set => SetProperty(ref _CopyPrevinsptext, value);
        }

        public string CopiedDataCompletionsDetails
        {
            get => _CopiedDataCompletionsDetails;
            set => SetProperty(ref _CopiedDataCompletionsDetails, value);
        }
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

        /// <summary>
        /// Set inside LoadItemsAsync from whether any risk rating bands were loaded.
        /// </summary>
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

        public ObservableCollection<PendingFilters> Filterlist
        {
            get => _Filterlist;
            set => SetProperty(ref _Filterlist, value);
        }
        /// <summary>
        /// To set count of filters applied
        /// </summary>
        public int AppliedFilterCount
        {
            get => _AppliedFilterCount;
            set => SetProperty(ref _AppliedFilterCount, value);
        }
        /// <summary>
        /// Filters which are selected =>>Set true for application of filters.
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
        /// Computed once in Initialize from the visit's sync and export flags. It is passed to the
        /// service queries and to every popup, and AutoRefresh does not recompute it.
        /// </summary>
        public bool CanEditInspection
        {
            get => _CanEditInspection;
            set => SetProperty(ref _CanEditInspection, value);
        }

        public bool IsMandatoryCommnetsFilled
        {
            get => _IsMandatoryCommnetsFilled;
            set => SetProperty(ref _IsMandatoryCommnetsFilled, value);
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Creates the three popup view models once, with the same services, and reuses them for
        /// every popup opening. The base constructor receives false and -1 along with the shared
        /// services.
        /// </summary>
        public MainSectionViewModel(ILocalInspectionService localInspectionService, IPageDialogService pageDialogService,
            IServerConnectionService serverConnectionService, ISecurityService securityService, INavigationService navigationService,
            IExceptionService exceptionService,
            IConnectivityService connectivityService)
            : base(securityService, navigationService, exceptionService, connectivityService, false, -1)
        {
            Title = "Inspection Report";
            _LocalInspectionService = localInspectionService;
            _pageDialogService = pageDialogService;
            this.ExecuteSummaryViewModel = new ExecuteSummaryViewModel(localInspectionService,
                 pageDialogService, serverConnectionService, securityService, navigationService, exceptionService, connectivityService);
            this.CommentsPopupViewModel = new CommentsPopupViewModel(localInspectionService,
                 pageDialogService, serverConnectionService, securityService, navigationService, exceptionService, connectivityService);
            this.InfoDescriptionPopupViewModel = new InfoDescriptionPopupViewModel(localInspectionService,
                 pageDialogService, serverConnectionService, securityService, navigationService, exceptionService, connectivityService);
            // IsBusy starts true so that ExecuteFilterPopupCommand ignores taps until
            // LoadItemsAsync sets it back to false at the end of the first load.
            IsAutoRefreshingRequired = true;
            IsBusy = true;
        }
        #endregion

        #region Public Command        
        /// <summary>
        /// Clearing the flag on each arrival lets the user open an inspection page again after
        /// returning from one.
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            isNodeSelectedOnce = false;
            base.OnNavigatedTo(parameters);
        }
        /// <summary>
        /// Reloads the visit before the list because LoadItemsAsync reads VesVisitDetails
        /// (TemplateId, VstID, IsUpdated). The pending counts are refreshed before the list is
        /// rebuilt, and the refresh message is sent last.
        /// </summary>
        public override async Task AutoRefresh()
        {
            VesVisitDetails = await _LocalInspectionService.GetVesVisitDetails(vstId);
            CompletionPercentage = await _LocalInspectionService.GetVeselInspectioncompletionlevel(vstId);
            await GetPendingFilterCounts();
            await InitializeListSource();
            RaiseRefreshView?.Invoke();
            // Broadcasts RefreshDetailsToken with this view model as sender, so that subscribers
            // elsewhere can reload their own data.
            MessagingCenter.Send(this, MessagingTokens.RefreshDetailsToken, true);
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Builds the flat list of child-section wrappers, one per template child section that has
        /// a matching visit section and passes the active filters. It then groups them by
        /// ParentVisId, totals risk ratings per group and overall, and publishes collapsed groups.
        /// The flat list is returned to the base class. VesVisitDetails has to be non-null, because
        /// IsUpdated is read outside the TemplateId check.
        /// </summary>
        protected async override Task<List<InspectionTemplateSectionWrapper>> LoadItemsAsync()
        {
            if (_ParentSectionDistinctDetailList == null)
            {
                _ParentSectionDistinctDetailList = new List<SectionHierarchy>();
            }
            // Cleared on every load so that parent details from an earlier visit or an earlier
            // filter pass are not reused.
            _ParentSectionDistinctDetailList.Clear();

            IsBusy = true;
            List<InspectionTemplateSection> sectionList = null;
            List<VESInspectionSection> visSectionList = null;
            // Without a TemplateId both source lists stay null, and no visit sections are
            // collected.
            if (VesVisitDetails != null && !string.IsNullOrWhiteSpace(VesVisitDetails.TemplateId))
            {
                sectionList = await _LocalInspectionService.GetInspectionTemplateMainSections(VesVisitDetails.TemplateId, true, false, CanEditInspection);
                visSectionList = await _LocalInspectionService.GetTopLevelSections(VesVisitDetails.VstID);
            }
            List<InspectionTemplateSectionWrapper> sectionWrapper = new List<InspectionTemplateSectionWrapper>();

            List<InspectionTemplateSectionWrapper> currentListWrapper = new List<InspectionTemplateSectionWrapper>();
            List<InspectionTemplateSection> childList = new List<InspectionTemplateSection>();
            List<VESInspectionSection> childinspectionList = new List<VESInspectionSection>();

            if (visSectionList != null && visSectionList.Any())
            {
                foreach (var item in visSectionList)
                {
                    // Every top-level visit section gets a hierarchy entry, including those with
                    // no template match. Lookups below pick the entry whose SecId equals the main
                    // section's SectionId.
                    _ParentSectionDistinctDetailList.Add(new SectionHierarchy(item));
                }
            }
            // Rows are built only when the visit has IsUpdated set. Otherwise sectionWrapper stays
            // empty, no groups are produced and OverallRiskRating becomes 0.
            if (VesVisitDetails.IsUpdated)
            {
                // Main sections are processed in Sequence order. GroupBy keeps first-appearance
                // order, so the groups come out in that same order.
                foreach (var section in sectionList.OrderBy(x => x.Sequence))
                {
                    string parentVisId = null;
                    SectionHierarchy parentSectionDetail = null;
                    if (visSectionList != null && visSectionList.Any())
                    {
                        // parentVisId stays null when no top-level visit section matches this main
                        // section. Then the child visit sections are not re-fetched for it.
                        var parentInspectionSection = visSectionList.FirstOrDefault(x => x.SecId == section.SectionId);
                        parentVisId = parentInspectionSection?.VisID;
                        parentSectionDetail = _ParentSectionDistinctDetailList.FirstOrDefault(x => x.Entity.SecId == section.SectionId);
                    }
                    //The list of immediate child sections, if any attached to the Main section under which it is displayed
                    childList = await _LocalInspectionService.GetInspectionTemplateChildSections(VesVisitDetails.TemplateId, section.SectionId, true, false, CanEditInspection);

                    if (!string.IsNullOrWhiteSpace(parentVisId))
                    {
                        // The list of inspection sections for the given Main section selected.
                        childinspectionList = await _LocalInspectionService.GetTopLevelSections(VesVisitDetails.VstID, parentVisId);
                    }
                    if (childList != null && childList.Any())
                    {
                        currentListWrapper = new List<InspectionTemplateSectionWrapper>();
                        // Children are also taken in Sequence order, which sets their order inside
                        // a group.
                        foreach (var item in childList.OrderBy(x => x.Sequence))
                        {
                            VESInspectionSection childSection = null;
                            if (childinspectionList != null && childinspectionList.Any())
                            {
                                childSection = childinspectionList.Where(x => x.SecId == item.SectionId).FirstOrDefault();
                            }

                            // A template child section with no matching visit section produces no
                            // row.
                            if (childSection == null)
                            {
                                continue;
                            }
                            // With filters applied, a child is kept when it meets at least one
                            // selected filter. The empty blocks mean "keep", and the final else
                            // drops the child. For example, with only Required Photographs
                            // selected, a child with ChildPhotoMandatoryCount 3 and 2 completed is
                            // kept, while 3 of 3 completed is dropped.
                            if (PendingFilterlist != null && PendingFilterlist.Any())
                            {
                                // Key of the Mandatory conduct type. A leaf section, with
                                // ChildsCount 0, counts as an incomplete rating only when its
                                // ConductInspection equals this key and its own ratings are not
                                // filled.
                                string conductManadatoryInspectionTypeId = EnumHelper.GetKeyValue(InspectionConductType.Mandatory);

                                // Incomplete Ratings matches either a section whose mandatory
                                // children still lack ratings, or a leaf section that is mandatory
                                // to conduct and has no ratings of its own.
                                if (PendingFilterlist.Any(filter => filter.FilterName == "Incomplete Ratings")
                                    && ((childSection.ChildMandatoryCount > 0 && !childSection.IsChildRatingsFilled)
                                    || (childSection.ChildsCount == 0 && childSection.ConductInspection == conductManadatoryInspectionTypeId && !childSection.IsRatingsFilled)))
                                { }
                                else if (PendingFilterlist.Any(filter => filter.FilterName == "Required Photographs")
                                  && childSection.ChildPhotoMandatoryCount > 0 && childSection.ChildPhotoMandatoryCount != childSection.ChildPhotoMandatoryCompletedCount)
                                { }
                                else if (PendingFilterlist.Any(filter => filter.FilterName == "Incomplete Findings")
                                    && ((childSection.IsChildFindingRequired && !childSection.IsChildFindingsFilled)
                                    || (childSection.IsFindingsRequired && !childSection.IsFindingsFilled)))
                                { }
                                else if (PendingFilterlist.Any(filter => filter.FilterName == "Required Questions") &&
                               childSection.ChildQuestionMandatoryCount > 0 && childSection.ChildQuestionMandatoryFilled != childSection.ChildQuestionMandatoryCount)
                                { }
                                else
                                {
                                    continue;
                                }
                            }
                            // Each row gets its own hierarchy wrapper around the visit section.
                            // The parent detail, by contrast, is shared through
                            // _ParentSectionDistinctDetailList.
                            SectionHierarchy inspectionDetail = new SectionHierarchy(childSection);
                            List<VESInspectionSectionDetails> quesAnswerList = null;
                            // Every wrapper built here has HasChild true and carries its parent's
                            // icon, "Code-Name" label and visit id for the group header.
                            // ChildLevelCount shows completed over total children with two digits
                            // each; for example, 3 completed of 12 gives "03/12".
                            InspectionTemplateSectionWrapper sectionwrapper = new InspectionTemplateSectionWrapper(item)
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
                                ChildLevelCount = string.Format("{0:00}/{1:00}", inspectionDetail.Entity.TotalChildSectionsInspectionCompleted, inspectionDetail.Entity.ChildsCount),
                            };
                            // Risk ratings are gathered only when the grading scale does NOT
                            // apply. A visit whose IsGradingScaleApplicable is null counts as
                            // applicable, so its rows keep SumRiskRating at its initial value.
                            if (!CheckIsGradingScaleApplicable())
                            {
                                string riskRatingApplicableID = EnumHelper.GetKeyValue(SubSectionAttributeType.RiskRatingApplicable).ToString();
                                List<InspectionTemplateSectionDetails> attributesList =
                                    await _LocalInspectionService.GetInspectionSectionTypeDetailsList(item.SectionId,
                                    new List<string>()
                                    {
                                    riskRatingApplicableID
                                    }, CanEditInspection);
                                if (attributesList != null)
                                {
                                    if (attributesList.Any(x => x.DetailType == riskRatingApplicableID))
                                    {
                                        // Takes IsRequired from the first RiskRatingApplicable
                                        // attribute of this child section. With no such attribute,
                                        // IsRiskRatingApplicable keeps its initial value.
                                        sectionwrapper.IsRiskRatingApplicable = attributesList.FirstOrDefault(x => x.DetailType == riskRatingApplicableID).IsRequired;
                                    }
                                }
                                quesAnswerList = await _LocalInspectionService.GetInspectionSectionQuestionAnswerList(inspectionDetail?.Entity?.VisID);
                                if (quesAnswerList != null && quesAnswerList.Any())
                                {
                                    // Missing ratings count as 0; for example, answers rated 2,
                                    // none and 5 give a SumRiskRating of 7.
                                    sectionwrapper.SumRiskRating = quesAnswerList.Sum(x => x.RiskRating.GetValueOrDefault());
                                }
                            }
                            // A row is complete only if it is mandatory to fill or has children,
                            // if being mandatory implies its own inspection is completed, and if
                            // its mandatory children are completed. For example, a non-mandatory
                            // row with children and IsChildMandatoryCompleted true is complete,
                            // while a non-mandatory row without children never is.
                            sectionwrapper.IsCompleted = (inspectionDetail.IsMandatoryToFill || sectionwrapper.IsChildPresent)
                                && (!inspectionDetail.IsMandatoryToFill || inspectionDetail.Entity.VisIsInspectioncompleted) && sectionwrapper.IsChildMandatoryCompleted;
                            currentListWrapper.Add(sectionwrapper);
                            childSection = null;
                            quesAnswerList = null;
                        }
                        if (currentListWrapper != null && currentListWrapper.Any())
                        {
                            // Parent completion is asked once per main section, using the
                            // VisIdParent of the first kept child, and the result is applied to
                            // every row of that main section.
                            bool isParentCompleted = await _LocalInspectionService.IsChildCompleted(currentListWrapper.FirstOrDefault().InspectionDetail.Entity.VisIdParent);
                            // All rows of one main section share the same parentSectionDetail, so
                            // the loop writes the same flag and count, for example "02/05", onto
                            // one object. When parentSectionDetail is null, this dereference
                            // throws.
                            currentListWrapper.ForEach(x => { x.ParentInspectionDetail.IsParentCompleted = isParentCompleted; x.ParentInspectionDetail.ParentLevelCount = string.Format("{0:00}/{1:00}", parentSectionDetail.Entity.TotalChildSectionsInspectionCompleted, parentSectionDetail.Entity.ChildsCount); });
                            sectionWrapper.AddRange(currentListWrapper);
                        }
                    }
                }
            }
            // Rows are grouped by their parent's visit id. The query is deferred and is enumerated
            // twice below, over the unchanged sectionWrapper, so both passes see the same groups.
            var groupedSection = sectionWrapper.GroupBy(x => x.ParentVisId);
            decimal overallriskrating = 0;
            foreach (var group in groupedSection)
            {
                // A header shows risk rating when any of its rows applies it. The group total is
                // the sum of its rows, and the overall rating sums the groups; for example, group
                // A with rows 3 and 4 gives 7, group B with one row of 5 gives 5, and the overall
                // rating is 12.
                bool isGroupRiskRatingApplicable = group.ToList().Any(x => x.IsRiskRatingApplicable);
                group.ToList().ForEach(x => x.IsGroupRiskRatingApplicable = isGroupRiskRatingApplicable);

                decimal sumGroupRiskRating = group.ToList().Sum(x => x.SumRiskRating);
                group.ToList().ForEach(x => x.SumGroupRiskRating = sumGroupRiskRating);
                overallriskrating += sumGroupRiskRating;
            }
            OverallRiskRating = overallriskrating;
            // The assignment both sets visibility and tests it. A band matches when From ≤ overall
            // ≤ To, with null bounds read as 0. With bands 0–10 and 11–20, an overall of 12 picks
            // the second band, while 10.5 matches none and gives null. With no bands,
            // RiskRatingDetails keeps its earlier value.
            if (IsRiskRatingVisible = _InspectionRiskRatingScaleList != null && _InspectionRiskRatingScaleList.Any())
            {
                RiskRatingDetails = _InspectionRiskRatingScaleList.FirstOrDefault(x => OverallRiskRating >= x.FromScore.GetValueOrDefault() && OverallRiskRating <= x.ToScore.GetValueOrDefault());
            }

            List<Grouping<InspectionTemplateSectionWrapper, InspectionTemplateSectionWrapper>> sectionGroupedByParent = new List<Grouping<InspectionTemplateSectionWrapper, InspectionTemplateSectionWrapper>>();
            sectionGroupedByParentLocal = new List<Grouping<InspectionTemplateSectionWrapper, InspectionTemplateSectionWrapper>>();
            // Each group is stored twice with separate child lists but the same header object,
            // namely the group's first row. The displayed copy can then be emptied while the local
            // copy keeps its children.
            foreach (var group in groupedSection)
            {
                var parentsection = sectionWrapper.FirstOrDefault(x => x.ParentVisId == group.Key);
                sectionGroupedByParent.Add(new Grouping<InspectionTemplateSectionWrapper, InspectionTemplateSectionWrapper>(parentsection, new List<InspectionTemplateSectionWrapper>(group.ToList())));
                sectionGroupedByParentLocal.Add(new Grouping<InspectionTemplateSectionWrapper, InspectionTemplateSectionWrapper>(parentsection, new List<InspectionTemplateSectionWrapper>(group.ToList())));
            }
            //Collapse All group headers 
            if (sectionGroupedByParent != null && sectionGroupedByParent.Any())
            {
                foreach (var item in sectionGroupedByParent)
                {
                    item.Clear();
                }
            }
            GroupedItemSource = sectionGroupedByParent;
            IsBusy = false;

            return sectionWrapper;
        }

        /// <summary>
        /// A null flag on the visit counts as applicable. This choice decides both the filter list
        /// layout and whether risk ratings are gathered.
        /// </summary>
        private bool CheckIsGradingScaleApplicable()
        {
            return VesVisitDetails.IsGradingScaleApplicable.HasValue ? VesVisitDetails.IsGradingScaleApplicable.Value : true;
        }

        /// <summary>
        /// Without a VstId parameter, VesVisitDetails stays unset and SetRiskRatingRangeList
        /// dereferences it. The order matters: the risk scale query needs TemplateId and
        /// CanEditInspection, and the counts need Filterlist to exist.
        /// </summary>
        public async override Task Initialize()
        {
            if (NavigationParameters != null && NavigationParameters.Any())
            {
                if (NavigationParameters.ContainsKey(NavigationParams.VstId))
                {
                    vstId = NavigationParameters.GetValue<string>(NavigationParams.VstId);
                    VesVisitDetails = await _LocalInspectionService.GetVesVisitDetails(vstId);
                    // Editing is allowed only when the visit is not IsDataSynced, not
                    // IsUsbdatatransfer and not IsExporteddata. If any of the three is true, the
                    // view becomes read-only here and in every popup.
                    CanEditInspection = !VesVisitDetails.IsDataSynced && !VesVisitDetails.IsUsbdatatransfer && !VesVisitDetails.IsExporteddata;
                    CompletionPercentage = await _LocalInspectionService.GetVeselInspectioncompletionlevel(vstId);
                }
            }
            await SetRiskRatingRangeList();
            // The entries are created with the current count fields, which may be 0 or stale. The
            // next call overwrites them with fresh values.
            CreatePendingFilterlist();
            await GetPendingFilterCounts();
        }

        /// <summary>
        /// Fetches the four pending totals, then writes them into Filterlist by position. With the
        /// grading scale the order is ratings, findings, photographs, questions; without it,
        /// findings, photographs, questions. Filterlist therefore has to have been built under the
        /// same grading setting, or the counts land on the wrong filters or the indexing runs out
        /// of range.
        /// </summary>
        private async Task GetPendingFilterCounts()
        {
            TotalPendingratingCount = await _LocalInspectionService.GetVeselInspectionPendingRating(vstId);
            TotalPendingPhotographCount = await _LocalInspectionService.GetVeselInspectionPendingPhotographs(vstId);
            TotalPendingFindingsCount = await _LocalInspectionService.GetVeselInspectionPendingFindings(vstId);
            TotalPendingQuestionCount = await _LocalInspectionService.GetVeselInspectionPendingQuestions(vstId);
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
        /// Rebuilds the entries from scratch, so any IsFilterSelected state on old entries is
        /// dropped. The Incomplete Ratings entry is added only when the grading scale applies,
        /// which shifts every later index by one.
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
                Filterlist.Add(new PendingFilters() { FilterName = "Incomplete Ratings", PendingRatingCount = TotalPendingratingCount });
            }
            Filterlist.Add(new PendingFilters() { FilterName = "Incomplete Findings", PendingRatingCount = TotalPendingFindingsCount });
            Filterlist.Add(new PendingFilters() { FilterName = "Required Photographs", PendingRatingCount = TotalPendingPhotographCount });
            Filterlist.Add(new PendingFilters() { FilterName = "Required Questions", PendingRatingCount = TotalPendingQuestionCount });
        }
        /// <summary>
        /// Groups list items by an anonymous key. Anonymous types compare all their members in
        /// Equals, so two rows share a header only when every listed parent field is equal. A
        /// non-wrapper item returns a null key.
        /// </summary>
        protected override void OnGroupDescriptorBasesInitialized()
        {
            this.GroupDescriptors.Clear();
            this.GroupDescriptors.Add(new DelegateGroupDescriptor
            {
                KeyExtractor = item =>
                {
                    if (item is InspectionTemplateSectionWrapper sectionTemplateWrapper)
                    {
                        return new { sectionTemplateWrapper.ParentNameWithCode, sectionTemplateWrapper.ParentIcon, sectionTemplateWrapper.HasChild, sectionTemplateWrapper.ParentLevelCount, sectionTemplateWrapper.IsParentCompleted, sectionTemplateWrapper.ParentVisId, sectionTemplateWrapper.ParentInspectionDetail, sectionTemplateWrapper.SumGroupRiskRating, sectionTemplateWrapper.IsGroupRiskRatingApplicable, GroupParentInspectionDetail = sectionTemplateWrapper.ParentInspectionDetail };
                    }
                    else
                    {
                        return null;
                    }
                },
            });
        }
        #endregion

        #region Command
        /// <summary>
        /// Header context of the group tapped before the current one. It is updated by
        /// ExecuteGroupHeaderTapCommand.
        /// </summary>
        public Telerik.XamarinForms.DataControls.ListView.GroupHeaderContext PreviousHeaderContext
        {
            get => _PreviousHeaderContext;
            set => SetProperty(ref _PreviousHeaderContext, value);
        }
        public Telerik.XamarinForms.DataControls.ListView.GroupHeaderContext CurrentHeaderContext
        {
            get => _CurrentHeaderContext;
            set => SetProperty(ref _CurrentHeaderContext, value);
        }

        DelegateCommand<object> _GroupHeaderTapCommand;
        public DelegateCommand<object> GroupHeaderTapCommand => _GroupHeaderTapCommand ?? (_GroupHeaderTapCommand = new DelegateCommand<object>(ExecuteGroupHeaderTapCommand));
        /// <summary>
        /// Remembers the previous and current tapped headers; on the first tap both become the
        /// tapped header. Because the group key is an anonymous type, HasChild is read through
        /// reflection. Rows built in LoadItemsAsync set HasChild true, so for them no navigation
        /// happens here.
        /// </summary>
        private async void ExecuteGroupHeaderTapCommand(object tappedContent)
        {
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
            var HasChild = CurrentHeaderContext.Key.GetType().GetProperty("HasChild").GetValue(CurrentHeaderContext.Key);
            if (!(bool)HasChild)
            {
                // The first row of the group supplies the section, its visit section and the root
                // name for the sub-section page. The applied filters travel along.
                InspectionTemplateSectionWrapper wrapper = CurrentHeaderContext.Items.FirstOrDefault() as InspectionTemplateSectionWrapper;
                NavigationParameters parameter = new NavigationParameters()
                    {
                        {NavigationParams.SectionId, (wrapper).Entity.SectionId },
                        {NavigationParams.SectionName, wrapper.DisplayName },
                        {NavigationParams.TemplateId, VesVisitDetails.TemplateId },
                        {NavigationParams.VstId, VesVisitDetails.VstID },
                        {NavigationParams.VesInpsectionSectionId, wrapper.InspectionDetail.Entity.VisID },
                        {NavigationParams.RootSecName, wrapper.ParentNameWithCode },
                        {NavigationParams.PendingFilterlist, PendingFilterlist }
                    };
                var res = await NavigateAsync(PageLibrary.SubSectionEquipmentPage, parameter);
            }
        }

        DelegateCommand<object> _GroupHeaderSelectedCommand;
        public DelegateCommand<object> GroupHeaderSelectedCommand =>
            _GroupHeaderSelectedCommand ?? (_GroupHeaderSelectedCommand = new DelegateCommand<object>(ExecuteGroupHeaderSelectedCommand));
        /// <summary>
        /// Accordion behaviour: the tapped header toggles, and any other header that was open is
        /// collapsed and emptied. For example, with A open, tapping B collapses A and fills B, and
        /// tapping B again empties B.
        /// </summary>
        private void ExecuteGroupHeaderSelectedCommand(object tappedItem)
        {
            if (tappedItem != null && tappedItem is InspectionTemplateSectionWrapper)
            {
                var groupheader = tappedItem as InspectionTemplateSectionWrapper;
                groupheader.IsExpanded = !groupheader.IsExpanded;
                if (GroupedItemSource != null && GroupedItemSource.Any())
                {
                    // Groups are matched by their parent's SecIdOrPtrId rather than by object
                    // identity, since the tapped object may not be the group key itself.
                    var selectedGroup = GroupedItemSource.FirstOrDefault(x => x.Key.ParentInspectionDetail.SecIdOrPtrId == groupheader.ParentInspectionDetail.SecIdOrPtrId);
                    if (previousSelectedHeader == null || previousSelectedHeader.Key.ParentInspectionDetail.SecIdOrPtrId != selectedGroup.Key.ParentInspectionDetail.SecIdOrPtrId)
                    {
                        if (previousSelectedHeader != null)
                        {
                            previousSelectedHeader.Key.IsExpanded = false;
                            previousSelectedHeader.Clear();
                        }
                        previousSelectedHeader = selectedGroup;
                    }
                    if (groupheader.IsExpanded)
                    {
                        // Children are copied from the local full copy on every expand. Because
                        // the displayed group is cleared on collapse, repeated expand and collapse
                        // does not duplicate or lose rows.
                        var originalGroup = sectionGroupedByParentLocal.FirstOrDefault(x => x.Key.ParentInspectionDetail.SecIdOrPtrId == groupheader.ParentInspectionDetail.SecIdOrPtrId);
                        if (originalGroup != null && originalGroup.Any())
                        {
                            foreach (var child in originalGroup)
                            {
                                selectedGroup.Add(child);
                            }
                        }
                    }
                    else
                    {
                        selectedGroup.Clear();
                    }
                }
            }
        }

        DelegateCommand<object> _NavigateSummaryCommand;
        public DelegateCommand<object> NavigateSummaryCommand =>
            _NavigateSummaryCommand ?? (_NavigateSummaryCommand = new DelegateCommand<object>(ExecuteNavigateSummaryCommandd));
        /// <summary>
        /// Flags and inputs are set on the shared summary view model before its Initialize runs. A
        /// tapped object that is not a VesVisit gives a null SelectedVesVisit.
        /// </summary>
        private async void ExecuteNavigateSummaryCommandd(object tappedContent)
        {
            ExecuteSummaryViewModel.IsPopupOpen = true;
            ExecuteSummaryViewModel.CanEditInspection = CanEditInspection;
            ExecuteSummaryViewModel.SelectedVesVisit = tappedContent as VesVisit;
            await ExecuteSummaryViewModel.Initialize();
        }

        DelegateCommand<object> _OpenCommentsPopupCommand;
        public DelegateCommand<object> OpenCommentsPopupCommand =>
            _OpenCommentsPopupCommand ?? (_OpenCommentsPopupCommand = new DelegateCommand<object>(ExecuteOpenCommentsPopupCommand));
        /// <summary>
        /// For a string argument nothing is assigned, so the popup keeps the VisId and
        /// InspectionDetails from its previous opening.
        /// </summary>
        private async void ExecuteOpenCommentsPopupCommand(object tappedContent)
        {
            CommentsPopupViewModel.IsPopupOpen = true;
            CommentsPopupViewModel.CanEditInspection = CanEditInspection;
            if (tappedContent is string tappedItem)
            {
            }
            else if (tappedContent is VESInspectionSection entity)
            {
                CommentsPopupViewModel.VisId = entity.VisID;
                CommentsPopupViewModel.InspectionDetails = entity as VESInspectionSection;
            }
            await CommentsPopupViewModel.Initialize();
        }

        DelegateCommand<object> _OpenInfoPopupCommand;
        public DelegateCommand<object> OpenInfoPopupCommand =>
            _OpenInfoPopupCommand ?? (_OpenInfoPopupCommand = new DelegateCommand<object>(ExecuteOpenInfoPopupCommand));
        /// <summary>
        /// Accepts either a visit section or a hierarchy wrapper, taking the visit section from the
        /// wrapper's Entity in the latter case. A string argument leaves the previous VisId and
        /// details in place.
        /// </summary>
        private async void ExecuteOpenInfoPopupCommand(object tappedContent)
        {
            InfoDescriptionPopupViewModel.IsInfoPopupOpen = true;
            InfoDescriptionPopupViewModel.CanEditInspection = CanEditInspection;
            if (tappedContent is string tappedItem)
            {
            }
            else if (tappedContent is VESInspectionSection)
            {
                var entity = tappedContent as VESInspectionSection;
                InfoDescriptionPopupViewModel.VisId = entity.VisID;
                InfoDescriptionPopupViewModel.InspectionDetails = entity;
            }
            else if (tappedContent is SectionHierarchy entity)
            {
                InfoDescriptionPopupViewModel.VisId = entity.Entity.VisID;
                InfoDescriptionPopupViewModel.InspectionDetails = entity.Entity;
            }
            await InfoDescriptionPopupViewModel.Initialize();
        }

        /// <summary>
        /// Records the selection and navigates to the sub-section page only when the row has
        /// children. Unlike the header tap, it passes the vessel id but not the root name.
        /// </summary>
        protected override async void ItemSelected(InspectionTemplateSectionWrapper item)
        {
            base.ItemSelected(item);
            selectedSection = item;
            if (item.IsChildPresent)
            {
                NavigationParameters parameter = new NavigationParameters()
                    {
                        {NavigationParams.SectionId, (item).Entity.SectionId },
                        {NavigationParams.SectionName, item.DisplayName },
                        {NavigationParams.TemplateId, VesVisitDetails.TemplateId },
                        {NavigationParams.VstId, VesVisitDetails.VstID },
                        {NavigationParams.VesInpsectionSectionId, item.InspectionDetail.Entity.VisID },
                        {NavigationParams.vesid, VesVisitDetails.VesId },
                        {NavigationParams.PendingFilterlist, PendingFilterlist }
                    };
                var res = await NavigateAsync(PageLibrary.SubSectionEquipmentPage, parameter);
            }
        }

        DelegateCommand _CopyPrevInspCommand;
        public DelegateCommand CopyPrevInspCommand => _CopyPrevInspCommand ?? (_CopyPrevInspCommand = new DelegateCommand(ExecuteCopyPrevInspCommand));
        /// <summary>
        /// Copies data from the previous visit into the current one. If the copy fails, the method
        /// returns without saving. Otherwise the current visit is marked as copied, its section
        /// detail list is set to null, and it is saved. A success alert follows, and AutoRefresh
        /// reloads everything. Saving still happens when the previous visit has no section details.
        /// </summary>
        private async void ExecuteCopyPrevInspCommand()
        {
            if (IsCopyingPrevInspection) return;
            IsCopyingPrevInspection = true;
            // The short delay returns control to the caller before the heavy work begins, after
            // the guard flag has been raised.
            await Task.Delay(50);
            try
            {
                if (VesVisitDetails != null)
                {
                    var CurrentInspection = await _LocalInspectionService.GetExportInspectionDetails(VesVisitDetails?.VstID);
                    if (VesVisitDetails?.VstIdPrevious is not null)
                    {
                        var PreviousInspection = await _LocalInspectionService.GetExportInspectionDetails(VesVisitDetails?.VstIdPrevious);
                        // The copy routine runs only when the previous report has section details.
                        // Otherwise the method goes straight on to marking and saving.
                        if (PreviousInspection.VESInspSectionDetails.Count > 0)
                        {
                            try
                            {
                                await CopyDataAsync(_LocalInspectionService, CurrentInspection, PreviousInspection, VesVisitDetails, CanEditInspection);
                            }
                            catch (Exception ex)
                            {
                                // CopyDataAsync has already reported the error. Here the guard is
                                // released so the user can try again, and nothing is saved.
                                IsCopyingPrevInspection = false;
                                return;
                            }

                        }
                        IsBusy = false;

                        try
                        {
                            IsCopyingPrevInspection = false;
                            CurrentInspection.VesVisitDetails.IsPrevinspectionCopied = true;
                            CurrentInspection.VESInspSectionDetails = null;
                            await _LocalInspectionService.SavePrevInsepctionData(CurrentInspection);
                            IsFilterPopup = false;
                            IsCopyPrevInspectionPopup = false;
                            await _pageDialogService.DisplayAlertAsync("Success", "Previous inspection is copied successfully", "OK");
                            // A full refresh reloads visit details, completion, counts and the
                            // list, so IsPrevinspectionCopied is re-read and blocks a second copy.
                            await AutoRefresh();
                        }
                        catch (Exception ex)
                        {
                            IsCopyPrevInspectionPopup = false;
                            ExceptionService.Error(GetType().Name, new Exception("Exception at 1184" + ex.Message), true);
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
            catch (Exception ex)
            {
                IsCopyingPrevInspection = false;
                ExceptionService.Error(GetType().Name, ex, true);
            }
            finally
            {
                // The finally block clears IsBusy on every exit path, including the early returns.
                IsBusy = false;
            }
        }

        /// <summary>
        /// Runs the copy on a thread-pool thread and forwards progress text into
        /// CopiedDataCompletionsDetails. The parameters share names with the class members and take
        /// precedence inside this method.
        /// </summary>
        public async Task CopyDataAsync(ILocalInspectionService _LocalInspectionService, ExportInspectionDetails CurrentInspection, ExportInspectionDetails PreviousInspection,
            VesVisit VesVisitDetails, bool CanEditInspection)
        {
            await Task.Run(() =>
                CopyInspectionDetails.CopyInspectionData(_LocalInspectionService, CurrentInspection, PreviousInspection, VesVisitDetails, CanEditInspection,
                    (CompletionCount) =>
                    {
                        CopiedDataCompletionsDetails = CompletionCount;
                    })
            ).ContinueWith(t =>
            {
                // The continuation runs whether or not the copy succeeds; a failure is reported
                // here and then passed on to the caller.
                if (t.Exception != null)
                {
                    IsBusy = false;
                    IsCopyPrevInspectionPopup = false;
                    ExceptionService.Error(GetType().Name, new Exception("Exception at 1222" + t.Exception.Message), true);
                    // GetResult rethrows the original exception rather than an AggregateException,
                    // so the continuation task faults and the caller's await throws.
                    t.GetAwaiter().GetResult();
                }
            });
        }

        /// <summary>
        /// Reads TemplateId and CanEditInspection, so it has to run after Initialize has loaded the
        /// visit and set the edit flag.
        /// </summary>
        private async Task SetRiskRatingRangeList()
        {
            _InspectionRiskRatingScaleList = await _LocalInspectionService.GetInspectionTemplateScales(VesVisitDetails.TemplateId, InspectionTemplateScaleTypes.RiskRating, CanEditInspection);
        }
        #endregion

        #region Private functions     
        /// <summary>
        /// Walks up from a visit section, recomputing and saving the aggregate child flags on its
        /// parent, then recursing on that parent. When no parent record is found, the section
        /// itself is reloaded and refreshed as the top level. Any exception ends the walk with no
        /// report.
        /// </summary>
        private async void CheckAndSetParentInspectionComplete(VESInspectionSection vesSectionDetails)
        {
            try
            {
                if (vesSectionDetails != null && !string.IsNullOrWhiteSpace(vesSectionDetails.VisIdParent))
                {
                    var parentInspectionSection = await _LocalInspectionService.GetVesInspectionSectionDetailsById(vesSectionDetails.VisIdParent);

                    if (parentInspectionSection != null)
                    {
                        string conductManadatoryInspectionTypeId = EnumHelper.GetKeyValue(InspectionConductType.Mandatory);
                        parentInspectionSection.IsChildMandatoryCompleted = await _LocalInspectionService.IsChildCompleted(parentInspectionSection.VisID);

                        parentInspectionSection.VisIsInspectioncompleted = parentInspectionSection.IsChildMandatoryCompleted;
                        // Since VisIsInspectioncompleted was just set from
                        // IsChildMandatoryCompleted, both completion flags end up equal to it.
                        parentInspectionSection.VisIsOverAllInpsectionCompleted = parentInspectionSection.VisIsInspectioncompleted && parentInspectionSection.IsChildMandatoryCompleted;

                        // Get the number of child sections which are completed for this parent section.
                        var parentCompletionCounts = await _LocalInspectionService.GetSectionCompletionCounts(parentInspectionSection.VisID);
                        // A null count result counts as zero completed child sections.
                        parentInspectionSection.TotalChildSectionsInspectionCompleted = parentCompletionCounts != null ?
                            parentCompletionCounts.TotalChildSectionsInspectionCompleted : 0;
                        parentInspectionSection.IsChildRatingsFilled = await _LocalInspectionService.AreChildRatingsFilled(parentInspectionSection.VisID);
                        parentInspectionSection.IsChildPhotographsFilled = await _LocalInspectionService.AreChildPhotographsFilled(parentInspectionSection.VisID);
                        parentInspectionSection.IsChildQuestionsFilled = await _LocalInspectionService.AreChildQuestionsFilled(parentInspectionSection.VisID);
                        parentInspectionSection.IsChildFindingsFilled = await _LocalInspectionService.AreChildFindingsFilled(parentInspectionSection.VisID);
                        parentInspectionSection.IsChildFindingRequired = await _LocalInspectionService.IsAnyChildFindingsRequired(parentInspectionSection.VisID);
                        await _LocalInspectionService.SaveVesInspectionSectionDetails(parentInspectionSection);
                        // The recursive step moves one level up, passing the parent just saved.
                        Task task2 = new Task(() => CheckAndSetParentInspectionComplete(parentInspectionSection));
                        task2.RunSynchronously();
                        task2.Wait();
                    }
                    else
                    {
                        // No parent was found, so the section's own record is reloaded by its
                        // VisID and updated as the top level. Unlike the parent branch, it does
                        // not set VisIsInspectioncompleted or VisIsOverAllInpsectionCompleted.
                        var topLevelParent = await _LocalInspectionService.GetVesInspectionSectionDetailsById(vesSectionDetails.VisID);
                        if (topLevelParent != null)
                        {
                            var parentCompletionCounts = await _LocalInspectionService.GetSectionCompletionCounts(topLevelParent.VisID);
                            topLevelParent.TotalChildSectionsInspectionCompleted = parentCompletionCounts != null ?
                                parentCompletionCounts.TotalChildSectionsInspectionCompleted : 0;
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
            catch (Exception ex)
            {
            }
        }

        DelegateCommand _CopyPrevInspPopupCloseCommand;
        public DelegateCommand CopyPrevInspPopupCloseCommand =>
            _CopyPrevInspPopupCloseCommand ?? (_CopyPrevInspPopupCloseCommand = new DelegateCommand(ExecuteCopyPrevInspPopupCloseCommand));

        /// <summary>
        /// Both popup flags are cleared on the main thread, since they are bound to visible popups.
        /// </summary>
        private void ExecuteCopyPrevInspPopupCloseCommand()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                IsCopyPrevInspectionPopup = false;
                IsFilterPopup = false;
            });
        }

        DelegateCommand _CopyPrevinspectionCommand;
        public DelegateCommand CopyPrevinspectionCommand =>
            _CopyPrevinspectionCommand ?? (_CopyPrevinspectionCommand = new DelegateCommand(ExecuteCopyPrevinspectionCommand));
        /// <summary>
        /// Opens the copy confirmation popup, unless the visit is already marked as copied. The
        /// text names the previous report's end date, falling back to its start date, and the
        /// current report's start date. With no previous visit id, the popups are closed again and
        /// an alert is shown. If either export lacks visit details, the popup opens with its
        /// earlier text.
        /// </summary>
        private async void ExecuteCopyPrevinspectionCommand()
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
                var Currentinpsectiondetails = await _LocalInspectionService.GetExportInspectionDetails(VesVisitDetails?.VstID);
                if (VesVisitDetails?.VstIdPrevious is not null)
                {
                    var Prevoiusinpsectiondetails = await _LocalInspectionService.GetExportInspectionDetails(VesVisitDetails?.VstIdPrevious);
                    if (Prevoiusinpsectiondetails.VesVisitDetails != null && Currentinpsectiondetails.VesVisitDetails != null)
                    {
                        var previousReportDate = Prevoiusinpsectiondetails.VesVisitDetails.VstTodate.HasValue ?
                            Prevoiusinpsectiondetails.VesVisitDetails.VstTodate : Prevoiusinpsectiondetails.VesVisitDetails.VstFromDate;
                        // In the date format, the trailing ':' is the .NET time separator
                        // specifier, so it prints the current culture's time separator.
                        CopyPrevinsptext =
                         "The following will be copied from the Previous Vessel Inspection Report dated " +
                        previousReportDate.GetValueOrDefault().ToString("dd-MMM-yyyy") + " to this current report dated " + Currentinpsectiondetails.VesVisitDetails.VstFromDate.GetValueOrDefault().ToString("dd-MMM-yyyy:");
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

        DelegateCommand _deleteReportCommand;
        public DelegateCommand DeleteReportCommand =>
            _deleteReportCommand ?? (_deleteReportCommand = new DelegateCommand(ConfirmDeleteReport));
        /// <summary>
        /// Asks for confirmation with a message that depends on sync state. The attachment warning
        /// appears when data is synced but documents are not. On a successful delete, the other
        /// pages are told to refresh and the view navigates back.
        /// </summary>
        private async void ConfirmDeleteReport()
        {
            IsBusy = true;
            try
            {
                if (VesVisitDetails != null)
                {
                    // The warning text is chosen from the visit's two sync flags.
                    string confirmMessage = (VesVisitDetails.IsDataSynced && !VesVisitDetails.IsDocumentSynced) ?
                        "Attachment sync is pending. Are you sure you want to delete this inspection?" :
                        "Saved data would be lost. Are you sure you want to delete this inspection?";
                    bool confirm = await _pageDialogService.DisplayAlertAsync("Confirm", confirmMessage, "Yes",
                        "No");
                    if (confirm)
                    {
                        bool Success = await _LocalInspectionService.DeleteInspectionReportById(VesVisitDetails.VstID);
                        if (Success)
                        {
                            await _pageDialogService.DisplayAlertAsync("Success", Constants.InspectionReportDeletedSuccessMessage, "OK");
                            IsBusy = false;
                            // The refresh message goes out before navigating back, so the list
                            // page that receives it can drop the deleted report.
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
                ExceptionService.Error(GetType().Name, ex, true);
            }
            IsBusy = false;
        }

        DelegateCommand _EditInspectionCommand;

        public DelegateCommand EditInspectionCommand => _EditInspectionCommand ?? (_EditInspectionCommand = new DelegateCommand(ExecuteEditCommand));
        /// <summary>
        /// Editing the visit requires an internet connection, which is checked before any
        /// navigation. The target page is told the request comes from this section page.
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
                NavigationParameters parameter = new NavigationParameters()
                {
                    { NavigationParams.VstId, VesVisitDetails.VstID },
                    { NavigationParams.IsFromMasterSectionPage, true }
                };
                var res = await NavigateAsync(PageLibrary.AddEditPlanInspectionPage, parameter);
            }
        }

        DelegateCommand _ExpandLocationCommand;
        public DelegateCommand ExpandLocationCommand =>
            _ExpandLocationCommand ?? (_ExpandLocationCommand = new DelegateCommand(ExecuteExpandLocationCommand));

        private void ExecuteExpandLocationCommand()
        {
            IsExpandedheader = !IsExpandedheader;
        }

        DelegateCommand<object> _NavigateInspectionPageCommand;
        public DelegateCommand<object> NavigateInspectionPageCommand =>
            _NavigateInspectionPageCommand ?? (_NavigateInspectionPageCommand = new DelegateCommand<object>(ExecuteNavigateInspectionPageCommand));
        /// <summary>
        /// Sets the guard before checking the argument, so even an argument of another type blocks
        /// further taps until OnNavigatedTo clears it. IsParentnodeInspect is the negation of
        /// CanInspect for a row, and is true for a SectionHierarchy tapped directly.
        /// </summary>
        private async void ExecuteNavigateInspectionPageCommand(object tappedItem)
        {
            if (isNodeSelectedOnce) return;
            isNodeSelectedOnce = true;
            if (tappedItem != null && tappedItem is InspectionTemplateSectionWrapper)
            {
                selectedSection = tappedItem as InspectionTemplateSectionWrapper;
                SectionHierarchy sectionsTree = selectedSection.InspectionDetail;

                NavigationParameters parameter = new NavigationParameters();
                if (!selectedSection.InspectionDetail.CanInspect)
                {
                    parameter.Add(NavigationParams.IsParentnodeInspect, true);
                }
                else
                {
                    parameter.Add(NavigationParams.IsParentnodeInspect, false);
                }
                parameter.Add(NavigationParams.SectionEquipment, sectionsTree);
                parameter.Add(NavigationParams.TemplateId, selectedSection.Entity.TemplateId);
                parameter.Add(NavigationParams.VstId, _VesVisitDetails.VstID);
                parameter.Add(NavigationParams.HasChilds, sectionsTree.HasChild);
                parameter.Add(NavigationParams.IsFromMasterSectionPage, true);
                // Uses the null-conditional operator, so the value passed is a nullable bool.
                parameter.Add(NavigationParams.IsSynced, _VesVisitDetails?.IsDataSynced);
                var res = await NavigateAsync(PageLibrary.InspectionTabPage, parameter);
            }
            else if (tappedItem != null && tappedItem is SectionHierarchy)
            {
                var sectionsTree = tappedItem as SectionHierarchy;
                NavigationParameters parameter = new NavigationParameters();
                parameter.Add(NavigationParams.IsParentnodeInspect, true);
                var tplid = sectionsTree.Entity.SectionDetails?.TemplateId;
                parameter.Add(NavigationParams.SectionEquipment, sectionsTree);
                // A hierarchy without section details gets an empty template id instead of null.
                parameter.Add(NavigationParams.TemplateId, tplid ?? "");
                parameter.Add(NavigationParams.VstId, _VesVisitDetails.VstID);
                parameter.Add(NavigationParams.HasChilds, sectionsTree.HasChild);
                parameter.Add(NavigationParams.IsFromMasterSectionPage, true);
                parameter.Add(NavigationParams.IsSynced, _VesVisitDetails?.IsDataSynced);
                var res = await NavigateAsync(PageLibrary.InspectionTabPage, parameter);
            }
        }

        DelegateCommand<string> _NavigateInspectionParentPageCommand;
        public DelegateCommand<string> NavigateInspectionParentPageCommand =>
            _NavigateInspectionParentPageCommand ?? (_NavigateInspectionParentPageCommand = new DelegateCommand<string>(ExecuteNavigateInspectionParentPageCommand, val => !isNodeSelectedOnce));
        private async void ExecuteNavigateInspectionParentPageCommand(string tappedItem)
        {
        }

        DelegateCommand _FilterPopupCommand;
        public DelegateCommand FilterPopupCommand =>
            _FilterPopupCommand ?? (_FilterPopupCommand = new DelegateCommand(ExecuteFilterPopupCommand));

        /// <summary>
        /// Ignored while a load is running. Before showing the popup, each checkbox is set to
        /// whether that filter is currently applied, so edits made in a popup closed without
        /// submitting are discarded.
        /// </summary>
        private void ExecuteFilterPopupCommand()
        {
            if (!IsBusy)
            {
                if (Filterlist != null)
                {
                    foreach (var item in Filterlist)
                    {
                        item.IsFilterSelected = PendingFilterlist != null && PendingFilterlist.Any(x => x.FilterName == item.FilterName);
                    }
                }
                IsFilterPopup = true;
            }
        }

        DelegateCommand _FilterPopupCloseCommand;
        public DelegateCommand FilterPopupCloseCommand =>
            _FilterPopupCloseCommand ?? (_FilterPopupCloseCommand = new DelegateCommand(ExecuteFilterPopupCloseCommand));

        /// <summary>
        /// Closing without submit leaves PendingFilterlist and AppliedFilterCount unchanged.
        /// </summary>
        private void ExecuteFilterPopupCloseCommand()
        {
            IsFilterPopup = false;
        }

        DelegateCommand _FilterPopupSubmitCommand;
        public DelegateCommand FilterPopupSubmitCommand =>
            _FilterPopupSubmitCommand ?? (_FilterPopupSubmitCommand = new DelegateCommand(ExecuteFilterPopupSubmitCommand));
        /// <summary>
        /// Replaces the applied filters with the checked entries, which are the same objects as in
        /// Filterlist, and updates the badge count. The list is then reinitialized and the view
        /// refreshed. With an empty Filterlist, the applied filters stay as they were.
        /// </summary>
        private async void ExecuteFilterPopupSubmitCommand()
        {
            if (Filterlist != null && Filterlist.Any())
            {
                PendingFilterlist = new List<PendingFilters>();
                foreach (var item in Filterlist)
                {
                    if (item.IsFilterSelected)
                    {
                        PendingFilterlist.Add(item);
                    }
                }
                AppliedFilterCount = PendingFilterlist.Count();
            }
            IsFilterPopup = false;
            await InitializeListSource();
            RaiseRefreshView?.Invoke();
        }

        DelegateCommand<object> _NavigateViewQuestionsCommand;
        public DelegateCommand<object> NavigateViewQuestionsCommand =>
            _NavigateViewQuestionsCommand ?? (_NavigateViewQuestionsCommand = new DelegateCommand<object>(ExecuteNavigateViewQuestionsPageCommand));
        private async void ExecuteNavigateViewQuestionsPageCommand(object tappedItem)
        {
            if (tappedItem != null && tappedItem is InspectionTemplateSectionWrapper)
            {
                selectedSection = tappedItem as InspectionTemplateSectionWrapper;
                SectionHierarchy sectionsTree = selectedSection.InspectionDetail;
                NavigationParameters parameter = new NavigationParameters()
                    {
                        {NavigationParams.SectionEquipment, sectionsTree},
                        {NavigationParams.VstId, _VesVisitDetails.VstID },
                    };
                var res = await NavigateAsync(PageLibrary.ViewQuestionListPage, parameter);
            }
        }

        DelegateCommand _ClearSearchCommand;
        public DelegateCommand ClearSearchCommand =>
            _ClearSearchCommand ?? (_ClearSearchCommand = new DelegateCommand(ExecuteClearSearchCommand));
        /// <summary>
        /// Does nothing when no filters are applied. Otherwise it unchecks every entry, empties the
        /// applied list in place, zeroes the badge and reinitializes the list.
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
        /// Rows with children are ignored here. The others go through
        /// ExecuteNavigateInspectionPageCommand, so the same single-navigation guard applies.
        /// </summary>
        DelegateCommand<InspectionTemplateSectionWrapper> _NavigateInspectionPageUWPCommand;
        public DelegateCommand<InspectionTemplateSectionWrapper> NavigateInspectionPageUWPCommand =>
            _NavigateInspectionPageUWPCommand ?? (_NavigateInspectionPageUWPCommand = new DelegateCommand<InspectionTemplateSectionWrapper>(Obj => {
                if (Obj.IsChildPresent)
                    return;

                ExecuteNavigateInspectionPageCommand(Obj);
            }, val => !isNodeSelectedOnce));

        DelegateCommand _SearchSectionCommand;
        private GroupHeaderContext _PreviousHeaderContext;
        private GroupHeaderContext _CurrentHeaderContext;

        public DelegateCommand SearchSectionCommand
        {
            get
            {
                return _SearchSectionCommand ?? (_SearchSectionCommand = new DelegateCommand(ExecuteSearchSectionCommand));
            }
        }

        /// <summary>
        /// Passes the visit key read in Initialize, so the search page opens for the same visit.
        /// </summary>
        private async void ExecuteSearchSectionCommand()
        {
            var navigationParameters = new NavigationParameters();
            navigationParameters.Add(NavigationParams.VstId, vstId);
            await NavigateAsync(PageLibrary.SearchSectionPage, navigationParameters);
        }
        #endregion
    }
}
