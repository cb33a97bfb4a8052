/*
 * Backs the UWP page that lists the sections of one vessel inspection visit, grouped under their
 * top-level parent, with filters for pending ratings, photographs, findings and questions.
 * Initialize reads the visit id and wrapper from navigation, loads the visit, and derives
 * CanEditInspection and the pending totals. AutoRefresh and each filter command then rebuild
 * ListItemSource through LoadItemsAsync. That method reads template sections and the visit's
 * recorded section rows from ILocalInspectionService and keeps only the children that pass the
 * active filter. The view groups those rows by a key built in GroupDescriptors, and taps route to
 * grid, inspection, question or popup views. Other commands delete the report, open child popup
 * view models that share this class's services, and copy a previous inspection's data into this
 * one.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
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
using Telerik.XamarinForms.DataControls;
using Telerik.XamarinForms.DataControls.ListView;
using Telerik.XamarinForms.DataControls.ListView.Commands;
using Xamarin.Forms;

namespace Inspection.Management.ViewModels
{
    /// <summary>
    /// View model for the section list. Every navigation from it passes the visit id, taken from
    /// VesVisitDetails or vstId, and several navigations also pass the wrapper held in
    /// reportDetails.
    /// </summary>
    public class MainSectionUWPViewModel : BaseViewModel
    {
        #region Injections
        /// <summary>
        /// Local data store for visits, template sections, completion counts, and the copy and
        /// delete operations; every data read in this class goes through it.
        /// </summary>
        private ILocalInspectionService _LocalInspectionService;
        /// <summary>
        /// Shows the confirm, success and failure alerts; with two buttons, DisplayAlertAsync
        /// returns true when the first (Yes) is chosen.
        /// </summary>
        private IPageDialogService _pageDialogService;
        #endregion

        /// <summary>
        /// Backing field for IsPopupOpen, declared here although its property sits further down.
        /// </summary>
        private bool _IsPopupOpen;
        /// <summary>
        /// True while ExecuteCopyPrevInspCommand runs; that method returns at once when the flag is
        /// already set, so a second tap cannot start a parallel copy.
        /// </summary>
        public bool IsCopyingPrevInspection
        {
            get { return _IsCopyingPrevInspection; }
            set { SetProperty(ref _IsCopyingPrevInspection, value); }
        }

        private bool _IsCopyingPrevInspection;
        /// <summary>
        /// Visibility of the copy-previous popup. ExecuteCopyPrevinspectionCommand sets it after
        /// its checks pass, while the close command and the copy's success, missing-previous and
        /// exception paths clear it.
        /// </summary>
        public bool IsCopyPrevInspectionPopup
        {
            get { return _IsCopyPrevInspectionPopup; }
            set { SetProperty(ref _IsCopyPrevInspectionPopup, value); }
        }


        private bool _IsCopyPrevInspectionPopup;
        /// <summary>
        /// The four IsPending flags select the filter that LoadItemsAsync applies. The toggle
        /// commands keep at most one of them true, while the cross commands clear only their own
        /// flag.
        /// </summary>
        public bool IsPendingratings
        {
            get { return _IsPendingratings; }
            set { SetProperty(ref _IsPendingratings, value); }
        }

        private bool _IsPendingratings;
        public bool IsPendingfindings
        {
            get { return _IsPendingfindings; }
            set { SetProperty(ref _IsPendingfindings, value); }
        }

        private bool _IsPendingfindings;
        public bool IsPendingphotographs
        {
            get { return _IsPendingphotographs; }
            set { SetProperty(ref _IsPendingphotographs, value); }
        }

        private bool _IsPendingphotographs;
        public bool IsPendingquestions
        {
            get { return _IsPendingquestions; }
            set { SetProperty(ref _IsPendingquestions, value); }
        }

        private bool _IsPendingquestions;

        /// <summary>
        /// The four Total counts are visit-wide pending totals read by GetPendingFilterCounts;
        /// changing the active filter does not alter them.
        /// </summary>
        public int TotalPendingratingCount
        {
            get { return _TotalPendingratingCount; }
            set { SetProperty(ref _TotalPendingratingCount, value); }
        }

        private int _TotalPendingratingCount;
        public int TotalPendingPhotographCount
        {
            get { return _TotalPendingPhotographCount; }
            set { SetProperty(ref _TotalPendingPhotographCount, value); }
        }

        private int _TotalPendingPhotographCount;
        public int TotalPendingQuestionCount
        {
            get { return _TotalPendingQuestionCount; }
            set { SetProperty(ref _TotalPendingQuestionCount, value); }
        }

        private int _TotalPendingQuestionCount;
        public int TotalPendingFindingsCount
        {
            get { return _TotalPendingFindingsCount; }
            set { SetProperty(ref _TotalPendingFindingsCount, value); }
        }

        private int _TotalPendingFindingsCount;

        /// <summary>
        /// Current visit row. LoadItemsAsync needs its TemplateId and VstID, and AutoRefresh
        /// reloads it before rebuilding the list.
        /// </summary>
        public VesVisit VesVisitDetails
        {
            get { return _VesVisitDetails; }
            set { SetProperty(ref _VesVisitDetails, value); }
        }

        private VesVisit _VesVisitDetails;
        /// <summary>
        /// The popup view models below are created once in the constructor. The Open commands set
        /// their flag and context, then call their Initialize.
        /// </summary>
        public ExecuteSummaryViewModel ExecuteSummaryViewModel
        {
            get { return _ExecuteSummaryViewModel; }
            set { SetProperty(ref _ExecuteSummaryViewModel, value); }
        }

        private ExecuteSummaryViewModel _ExecuteSummaryViewModel;

        public CommentsPopupViewModel CommentsPopupViewModel
        {
            get { return _CommentsPopupViewModel; }
            set { SetProperty(ref _CommentsPopupViewModel, value); }
        }

        private CommentsPopupViewModel _CommentsPopupViewModel;

        public bool IsPopupOpen
        {
            get { return _IsPopupOpen; }
            set { SetProperty(ref _IsPopupOpen, value); }
        }

        public InfoDescriptionPopupViewModel InfoDescriptionPopupViewModel
        {
            get { return _InfoDescriptionPopupViewModel; }
            set { SetProperty(ref _InfoDescriptionPopupViewModel, value); }
        }

        private InfoDescriptionPopupViewModel _InfoDescriptionPopupViewModel;

        public bool IsInfoPopupOpen
        {
            get { return _IsInfoPopupOpen; }
            set { SetProperty(ref _IsInfoPopupOpen, value); }
        }

        private bool _IsInfoPopupOpen;

        /// <summary>
        /// False once the visit is data-synced, exported or has IsUsbdatatransferuwptoios set. It
        /// is passed to the template section queries and copied into each popup before that popup
        /// initializes.
        /// </summary>
        public bool CanEditInspection
        {
            get { return _CanEditInspection; }
            set { SetProperty(ref _CanEditInspection, value); }
        }

        private bool _CanEditInspection;
        #region Public commands
        /// <summary>
        /// Visit wrapper received at navigation and forwarded unchanged to the grid, question and
        /// findings pages.
        /// </summary>
        VesVisitWrapper reportDetails;
        private DelegateCommand _EditInspectionCommand;
        /// <summary>
        /// Each command is created on first read and reused afterwards, so every binding gets the
        /// same instance.
        /// </summary>
        public DelegateCommand EditInspectionCommand => _EditInspectionCommand ?? (_EditInspectionCommand = new DelegateCommand(ExecuteEditCommand));

        private DelegateCommand _ManageFindingsCommand;
        public DelegateCommand ManageFindingsCommand => _ManageFindingsCommand ?? (_ManageFindingsCommand = new DelegateCommand(ExecuteManageFindingsCommand));

        private DelegateCommand _deleteReportCommand;
        public DelegateCommand DeleteReportCommand => _deleteReportCommand ?? (_deleteReportCommand = new DelegateCommand(ConfirmDeleteReport));

        private DelegateCommand<object> _NavigateSummaryCommand;
        public DelegateCommand<object> NavigateSummaryCommand => _NavigateSummaryCommand ?? (_NavigateSummaryCommand = new DelegateCommand<object>(ExecuteNavigateSummaryCommandd));

        private DelegateCommand<object> _OpenCommentsPopupCommand;
        public DelegateCommand<object> OpenCommentsPopupCommand => _OpenCommentsPopupCommand ?? (_OpenCommentsPopupCommand = new DelegateCommand<object>(ExecuteOpenCommentsPopupCommand));

        private DelegateCommand<object> _OpenInfoPopupCommand;
        public DelegateCommand<object> OpenInfoPopupCommand => _OpenInfoPopupCommand ?? (_OpenInfoPopupCommand = new DelegateCommand<object>(ExecuteOpenInfoPopupCommand));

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

        private DelegateCommand _PendingquestionscrossCommand;
        public DelegateCommand PendingquestionscrossCommand
        {
            get { return _PendingquestionscrossCommand ?? (_PendingquestionscrossCommand = new DelegateCommand(ExecutePendingquestionscrossCommand)); }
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

        private DelegateCommand _PendingQuestionsCommand;
        public DelegateCommand PendingQuestionsCommand
        {
            get { return _PendingQuestionsCommand ?? (_PendingQuestionsCommand = new DelegateCommand(ExecutePendingQuestionsCommandAsync)); }
        }

        /// <summary>
        /// Popup heading built by ExecuteCopyPrevinspectionCommand from the dates of both visits.
        /// </summary>
        private string _CopyPrevinsptext;
        public string CopyPrevinsptext
        {
            get { return _CopyPrevinsptext; }
            set { SetProperty(ref _CopyPrevinsptext, value); }
        }

        /// <summary>
        /// Progress text written by the copy callback, which runs on the worker thread used by
        /// Task.Run.
        /// </summary>
        private string _CopiedDataCompletionsDetails;
        public string CopiedDataCompletionsDetails
        {
            get { return _CopiedDataCompletionsDetails; }
            set { SetProperty(ref _CopiedDataCompletionsDetails, value); }
        }

        private DelegateCommand _CopyPrevInspPopupCloseCommand;
        public DelegateCommand CopyPrevInspPopupCloseCommand => _CopyPrevInspPopupCloseCommand ??
            (_CopyPrevInspPopupCloseCommand = new DelegateCommand(ExecuteCopyPrevInspPopupCloseCommand));

        /// <summary>
        /// CopyPrevInspCommand performs the copy; CopyPrevinspectionCommand only validates and
        /// opens the popup.
        /// </summary>
        private DelegateCommand<object> _CopyPrevInspCommand;
        public DelegateCommand<object> CopyPrevInspCommand => _CopyPrevInspCommand ??
            (_CopyPrevInspCommand = new DelegateCommand<object>(ExecuteCopyPrevInspCommand));

        private DelegateCommand<InspectionTemplateSectionWrapper> _NavigateInspectionPageCommand;
        public DelegateCommand<InspectionTemplateSectionWrapper> NavigateInspectionPageCommand => _NavigateInspectionPageCommand ??
            (_NavigateInspectionPageCommand = new DelegateCommand<InspectionTemplateSectionWrapper>(ExecuteNavigateInspectionPageCommand));

        private DelegateCommand<object> _NavigateViewQuestionsCommand;
        public DelegateCommand<object> NavigateViewQuestionsCommand => _NavigateViewQuestionsCommand ??
            (_NavigateViewQuestionsCommand = new DelegateCommand<object>(ExecuteNavigateViewQuestionsPageCommand));

        private DelegateCommand<object> _CopyPrevinspectionCommand;
        public DelegateCommand<object> CopyPrevinspectionCommand => _CopyPrevinspectionCommand ??
            (_CopyPrevinspectionCommand = new DelegateCommand<object>(ExecuteCopyPrevinspectionCommand));

        private DelegateCommand _SwitchGridViewCommand;
        public DelegateCommand SwitchGridViewCommand => _SwitchGridViewCommand ??
            (_SwitchGridViewCommand = new DelegateCommand(ExecuteSwitchGridViewCommand));

        private DelegateCommand _SwitchQuestionViewCommand;
        public DelegateCommand SwitchQuestionViewCommand => _SwitchQuestionViewCommand ??
            (_SwitchQuestionViewCommand = new DelegateCommand(ExecuteSwitchQuestionViewCommand));

        /// <summary>
        /// Chooses the grid page by grading scale. IsGradingScaleApplicable equal to true opens the
        /// rating grid, and any other value opens the question grid; both pages get the visit id
        /// and wrapper.
        /// </summary>
        private async void ExecuteSwitchGridViewCommand()
        {
            NavigationParameters parameter = new NavigationParameters
            {
                { NavigationParams.VstId, this.VesVisitDetails.VstID },
                { NavigationParams.VesVisitWrapper, this.reportDetails }
            };

            if (this.VesVisitDetails.IsGradingScaleApplicable == true)
                _ = await NavigateAsync(PageLibrary.MainSectionGridviewPage, parameter,null,true);
            else
                _ = await NavigateAsync(PageLibrary.MainSectionQuestionGridviewPage, parameter, null, true);

            // Forces a blocking collection of all generations once navigation returns.
            GC.Collect(2, GCCollectionMode.Forced);
        }

        /// <summary>
        /// Always opens the question grid, whatever the grading scale.
        /// </summary>
        private async void ExecuteSwitchQuestionViewCommand()
        {
            NavigationParameters parameter = new NavigationParameters
            {
                { NavigationParams.VstId, this.VesVisitDetails.VstID },
                { NavigationParams.VesVisitWrapper, this.reportDetails }
            };
            _ = await NavigateAsync(PageLibrary.MainSectionQuestionGridviewPage, parameter, null, true);
        }

        private DelegateCommand<InspectionTemplateSectionWrapper> _NavigateInspectionPageUWPCommand;
        /// <summary>
        /// UWP tap handler for leaf rows. It ignores null items and items with child sections; rows
        /// with children are handled by ItemTapCommand, which opens the grid view instead.
        /// </summary>
        public DelegateCommand<InspectionTemplateSectionWrapper> NavigateInspectionPageUWPCommand => _NavigateInspectionPageUWPCommand ??
            (_NavigateInspectionPageUWPCommand = new DelegateCommand<InspectionTemplateSectionWrapper>((obj) =>
            {
                if (obj == null || obj.IsChildPresent) return;
                ExecuteNavigateInspectionPageCommand(obj);
            }));
        #endregion

        /// <summary>
        /// The injected services are handed as the same instances to the three popup view models
        /// built here, so all of them act on one local store and one navigation service.
        /// </summary>
        public MainSectionUWPViewModel(ILocalInspectionService localInspectionService, IPageDialogService pageDialogService,
            IServerConnectionService serverConnectionService, ISecurityService securityService, INavigationService navigationService,
            IExceptionService exceptionService, IConnectivityService connectivityService) : base(securityService, navigationService, exceptionService, connectivityService)
        {
            Title = "Inspection Report";
            _LocalInspectionService = localInspectionService;
            _pageDialogService = pageDialogService;
            this.ExecuteSummaryViewModel = new ExecuteSummaryViewModel(localInspectionService, pageDialogService,
                serverConnectionService, securityService, navigationService, exceptionService, connectivityService);
            this.CommentsPopupViewModel = new CommentsPopupViewModel(localInspectionService, pageDialogService,
                serverConnectionService, securityService, navigationService, exceptionService, connectivityService);
            this.InfoDescriptionPopupViewModel = new InfoDescriptionPopupViewModel(localInspectionService, pageDialogService,
                serverConnectionService, securityService, navigationService, exceptionService, connectivityService);
            // IsBusy starts true and is cleared at the end of LoadItemsAsync, so the page stays
            // busy, and ItemTapCommand refuses taps, until a list load finishes.
            IsAutoRefreshingRequired = true;
            IsBusy = true;
        }

        #region Public Methods
        /// <summary>
        /// Reload order matters. The visit row is fetched first so that LoadItemsAsync filters with
        /// the current template and sync flags, then the pending totals are refreshed, the list is
        /// rebuilt, and only then is RefreshDetailsToken sent.
        /// </summary>
        public override async Task AutoRefresh()
        {
            VesVisitDetails = await _LocalInspectionService.GetVesVisitDetails(vstId, true);
            await GetPendingFilterCounts();
            // Clearing here and again inside LoadItemsAsync empties the old list instance before a
            // new one is assigned.
            ListItemSource?.Clear();
            await LoadItemsAsync();
            // Subscribers to RefreshDetailsToken are notified only after the list has been
            // rebuilt.
            MessagingCenter.Send(this, MessagingTokens.RefreshDetailsToken, true);
        }
        #endregion
        #region Sections Data
        /// <summary>
        /// Flat list of child-section wrappers. Grouping under parent headers comes from the view's
        /// GroupDescriptors, not from nesting in this list.
        /// </summary>
        private List<InspectionTemplateSectionWrapper> _ListItemSource = new List<InspectionTemplateSectionWrapper>();

        public List<InspectionTemplateSectionWrapper> ListItemSource
        {
            get { return _ListItemSource; }
            set { SetProperty(ref _ListItemSource, value); }
        }

        /// <summary>
        /// Rebuilds ListItemSource. For each top-level template section, in Sequence order, it
        /// fetches the child template sections and matches each one to the visit's recorded row by
        /// SecId. It then applies the active pending filter and wraps each surviving child with
        /// both child and parent details. A child with no recorded row is never listed.
        /// </summary>
        protected async Task LoadItemsAsync()
        {
            IsBusy = true;
            ListItemSource?.Clear();
            // A fresh list is assigned so that bindings see a new instance even when the load
            // below finds nothing.
            ListItemSource = new List<InspectionTemplateSectionWrapper>();
            List<InspectionTemplateSection> sectionList = null;
            List<VESInspectionSection> visSectionList = null;
            // Without a visit or a non-blank TemplateId, both lists stay null. The OrderBy on
            // sectionList then throws, the catch below ends the loop, and the page shows an empty
            // list.
            if (VesVisitDetails != null && !string.IsNullOrWhiteSpace(VesVisitDetails.TemplateId))
            {
                sectionList = await _LocalInspectionService.GetInspectionTemplateMainSections(VesVisitDetails.TemplateId, true, false, CanEditInspection);
                visSectionList = await _LocalInspectionService.GetTopLevelSections(VesVisitDetails.VstID);
            }

            List<InspectionTemplateSectionWrapper> sectionWrapper = new List<InspectionTemplateSectionWrapper>();
            List<InspectionTemplateSectionWrapper> currentListWrapper = new List<InspectionTemplateSectionWrapper>();
            List<InspectionTemplateSection> childList = new List<InspectionTemplateSection>();
            List<VESInspectionSection> childinspectionList = new List<VESInspectionSection>();
            try
            {
                foreach (InspectionTemplateSection section in sectionList.OrderBy(x => x.Sequence))
                {
                    string parentVisId = null;
                    SectionHierarchy parentSectionDetail = null;
                    // The parent's recorded row supplies parentVisId, which keys the child-row
                    // query, the parent counts and the group header. A top-level section with no
                    // recorded row leaves both parentVisId and parentSectionDetail null.
                    if (visSectionList != null && visSectionList.Any())
                    {
                        var parentInspectionSection = visSectionList.Where(x => x.SecId == section.SectionId).FirstOrDefault();
                        parentVisId = parentInspectionSection?.VisID;
                        if (parentInspectionSection != null)
                        {
                            parentSectionDetail = new SectionHierarchy(parentInspectionSection);
                        }
                    }

                    // Child template sections are fetched per parent with the same flags as the
                    // main query, including CanEditInspection.
                    childList = await _LocalInspectionService.GetInspectionTemplateChildSections(VesVisitDetails.TemplateId, section.SectionId, true, false, CanEditInspection);
                    // childinspectionList is reassigned only when the parent has a VisID.
                    // Otherwise it still holds the rows fetched for an earlier parent, or the
                    // empty list it started as.
                    if (!string.IsNullOrWhiteSpace(parentVisId))
                    {
                        childinspectionList = await _LocalInspectionService.GetTopLevelSections(VesVisitDetails.VstID, parentVisId);
                    }

                    // A parent with no child template sections adds nothing to the list.
                    if (childList != null && childList.Any())
                    {
                        InspectionSectionCounts completionCounts = null;
                        InspectionSectionCounts parentCompletionCounts = null;
                        currentListWrapper = new List<InspectionTemplateSectionWrapper>();
                        foreach (InspectionTemplateSection item in childList.OrderBy(x => x.Sequence))
                        {
                            VESInspectionSection childSection = null;
                            // When recorded child rows exist, a template child without a row of
                            // matching SecId is skipped before any counts are read.
                            if (childinspectionList != null && childinspectionList.Any())
                            {
                                childSection = childinspectionList?.Where(x => x.SecId == item.SectionId)?.FirstOrDefault();
                                if (childSection != null)
                                {
                                    completionCounts = await _LocalInspectionService.GetSectionCompletionCounts(childSection.VisID);
                                }
                                else
                                {
                                    continue;
                                }
                            }

                            // A missing count object is replaced with an empty one.
                            if (completionCounts == null)
                            {
                                completionCounts = new InspectionSectionCounts();
                            }

                            if (!string.IsNullOrWhiteSpace(parentVisId))
                            {
                                // When the parent has a VisID, its counts are re-read on every
                                // child iteration, and TotalChildSections is then incremented on
                                // that freshly read object.
                                parentCompletionCounts = await _LocalInspectionService.GetSectionCompletionCounts(parentVisId);
                            }

                            if (parentCompletionCounts == null)
                            {
                                parentCompletionCounts = new InspectionSectionCounts();
                            }

                            parentCompletionCounts.TotalChildSections += 1;

                            // Reached when there are no recorded child rows at all; such children
                            // are not listed.
                            if (childSection == null)
                            {
                                continue;
                            }

                            // Key of the Mandatory conduct type. The ratings filter compares a
                            // leaf section's ConductInspection against it.
                            string conductManadatoryInspectionTypeId = EnumHelper.GetKeyValue(InspectionConductType.Mandatory);

                            // When any of ratings, photographs or findings is on, a child is kept
                            // only if it matches an active one. Ratings: mandatory children with
                            // ratings unfilled, or a leaf with Mandatory conduct whose own ratings
                            // are unfilled. Photographs: ChildPhotoMandatoryCount above zero and
                            // different from the completed count, so 3 and 2 keeps the row while 3
                            // and 3 drops it. Findings: required child findings or own findings
                            // not filled.
                            if ((this.IsPendingratings || this.IsPendingphotographs || this.IsPendingfindings) &&
                            !(
                            (this.IsPendingratings &&
                             ((childSection.ChildMandatoryCount > 0 && !childSection.IsChildRatingsFilled) || (childSection.ChildsCount == 0 && childSection.ConductInspection == conductManadatoryInspectionTypeId && !childSection.IsRatingsFilled)))
                             ||
                             (this.IsPendingphotographs && childSection.ChildPhotoMandatoryCount > 0 && childSection.ChildPhotoMandatoryCount != childSection.ChildPhotoMandatoryCompletedCount)
                             || (this.IsPendingfindings && ((childSection.IsChildFindingRequired && !childSection.IsChildFindingsFilled) || (childSection.IsFindingsRequired && !childSection.IsFindingsFilled)))
                             ))
                            {
                                continue;
                            }

                            // With the questions filter on, a row survives only while mandatory
                            // questions remain open. For example, ChildQuestionMandatoryCount 4
                            // with 3 filled is kept, while 4 with 4 filled, or a count of 0, is
                            // dropped.
                            if (this.IsPendingquestions)
                            {
                                if (childSection.ChildQuestionMandatoryCount <= 0 || childSection.ChildQuestionMandatoryFilled == childSection.ChildQuestionMandatoryCount)
                                {
                                    continue;
                                }
                            }
                            if (childSection == null)
                            {
                                continue;
                            }

                            // SectionHierarchy wraps the recorded row, and its Entity supplies the
                            // completion flags and counts. IsCompleted needs the row to be
                            // mandatory or to have children, to be inspection-completed if
                            // mandatory, and to have its mandatory children completed. A
                            // non-mandatory leaf therefore never shows as completed.
                            // ChildLevelCount pads both numbers to two digits, so 3 of 12 gives
                            // 03/12.
                            SectionHierarchy inspectionDetail = new SectionHierarchy(childSection);
                            // Every wrapper built here has HasChild true and carries the parent's
                            // icon, code-name title, VisID and SectionHierarchy. The group key
                            // reads these to form one header per parent.
                            currentListWrapper.Add(new InspectionTemplateSectionWrapper(item)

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
                                IsCompleted = (inspectionDetail.IsMandatoryToFill || inspectionDetail.Entity.ChildsCount > 0) &&
                            (!inspectionDetail.IsMandatoryToFill || inspectionDetail.Entity.VisIsInspectioncompleted) &&
                            inspectionDetail.Entity.IsChildMandatoryCompleted,
                                ChildLevelCount = $"{inspectionDetail.Entity.TotalChildSectionsInspectionCompleted:00}/{inspectionDetail.Entity.ChildsCount:00}",

                            });
                            // Cleared so the next iteration cannot see this child's row.
                            childSection = null;
                        }

                        // After the child loop, the parent's completion comes from
                        // IsChildCompleted on the first wrapper's VisIdParent. It is written to
                        // ParentInspectionDetail together with the parent's completed/total text
                        // in the same 00/00 format.
                        if (currentListWrapper != null && currentListWrapper.Any())
                        {
                            var isParentCompleted = await _LocalInspectionService.IsChildCompleted(currentListWrapper.FirstOrDefault().InspectionDetail.Entity.VisIdParent);

                            // Every wrapper in this group holds the same parentSectionDetail
                            // instance, so each pass writes to the same object.
                            currentListWrapper.ForEach(x =>
                            {
                                x.ParentInspectionDetail.IsParentCompleted = isParentCompleted;
                                x.ParentInspectionDetail.ParentLevelCount = $"{parentSectionDetail.Entity.TotalChildSectionsInspectionCompleted:00}/{parentSectionDetail.Entity.ChildsCount:00}";
                            });

                            // Only groups with at least one surviving child reach the final list,
                            // so a filter that drops every child also hides the parent header.
                            sectionWrapper.AddRange(currentListWrapper);
                        }

                        completionCounts = null;
                        parentCompletionCounts = null;
                    }

                    parentVisId = null;
                }
            }
            catch (Exception ex)
            {

            }

            // ListItemSource is replaced only when something survived; otherwise it keeps the
            // empty list assigned at the start.
            if (sectionWrapper != null && sectionWrapper.Any())
            {
                try
                {
                    ListItemSource = sectionWrapper;
                }
                catch (Exception ex) { }
            }

            // The refresh callback is invoked only if one is set. IsBusy is cleared last, whether
            // or not the load found rows.
            RaiseRefreshView?.Invoke();
            IsBusy = false;
        }
        #endregion
        #region Initialization
        /// <summary>
        /// Visit id string from navigation. The pending-count queries and SearchSectionsPage use
        /// it, while the other navigation handlers read VesVisitDetails.VstID.
        /// </summary>
        private string vstId;

        public bool IsViewQuestions
        {
            get { return _IsViewQuestion; }
            set { SetProperty(ref _IsViewQuestion, value); }
        }

        private bool _IsViewQuestion;

        /// <summary>
        /// Copy of the visit's IsGradingScaleApplicable, set in Initialize.
        /// </summary>
        public bool? IsGradingScaleApplicableDataGrid
        {
            get { return _IsGradingScaleApplicableDataGrid; }
            set { SetProperty(ref _IsGradingScaleApplicableDataGrid, value); }
        }

        private bool? _IsGradingScaleApplicableDataGrid;

        /// <summary>
        /// Reads VstId and the wrapper from the navigation parameters, loads the visit, and derives
        /// IsViewQuestions, CanEditInspection and the grading flag. All four filters are then reset
        /// and the pending totals loaded. The list itself is built by AutoRefresh and the filter
        /// commands, not here.
        /// </summary>
        public override async Task Initialize()
        {
            if (NavigationParameters != null && NavigationParameters.Any())
            {
                if (NavigationParameters.ContainsKey(NavigationParams.VstId))
                {
                    vstId = NavigationParameters.GetValue<string>(NavigationParams.VstId);
                    // The wrapper and the visit are read only when a VstId parameter is present.
                    reportDetails = NavigationParameters.GetValue<VesVisitWrapper>(NavigationParams.VesVisitWrapper);
                    VesVisitDetails = await _LocalInspectionService.GetVesVisitDetails(vstId, true, false);

                    // True only when IsGradingScaleApplicable compares equal to false.
                    this.IsViewQuestions = VesVisitDetails.IsGradingScaleApplicable == false ? true : false;
                    // Editing is allowed only when the visit is not data-synced,
                    // IsUsbdatatransferuwptoios is false, and it is not exported. For example, a
                    // synced visit gives false.
                    this.CanEditInspection = !VesVisitDetails.IsDataSynced && !VesVisitDetails.IsUsbdatatransferuwptoios && !VesVisitDetails.IsExporteddata;
                    if (VesVisitDetails != null)
                    {
                        IsGradingScaleApplicableDataGrid = VesVisitDetails.IsGradingScaleApplicable;
                    }
                }
            }

            // Filters start cleared, so the first list load is unfiltered.
            IsPendingratings = false;
            IsPendingquestions = false;
            IsPendingfindings = false;
            IsPendingphotographs = false;

            await GetPendingFilterCounts();

            IsInitialized = true;
        }

        /// <summary>
        /// Reads the four visit-wide pending totals in turn. An exception stops the remaining reads
        /// and leaves those counts at their earlier values.
        /// </summary>
        private async Task GetPendingFilterCounts()
        {
            try
            {
                TotalPendingratingCount = await _LocalInspectionService.GetVeselInspectionPendingRating(vstId);
                TotalPendingPhotographCount = await _LocalInspectionService.GetVeselInspectionPendingPhotographs(vstId);
                TotalPendingQuestionCount = await _LocalInspectionService.GetVeselInspectionPendingQuestions(vstId);
                TotalPendingFindingsCount = await _LocalInspectionService.GetVeselInspectionPendingFindings(vstId);
            }
            catch (Exception ex)
            {

            }
        }
        #endregion
        #region Event
        /// <summary>
        /// When the view assigns a collection, that same collection is cleared and given the single
        /// parent-grouping descriptor; assigning null skips the rebuild.
        /// </summary>
        public ObservableCollection<GroupDescriptorBase> GroupDescriptors
        {
            get { return _GroupDescriptorBases; }
            set
            {
                SetProperty(ref _GroupDescriptorBases, value);
                if (_GroupDescriptorBases != null)
                {
                    OnGroupDescriptorBasesInitialized();
                }
            }
        }

        private ObservableCollection<GroupDescriptorBase> _GroupDescriptorBases;

        protected void OnGroupDescriptorBasesInitialized()
        {
            try
            {
                GroupDescriptors.Clear();

                // The key is an anonymous object, and anonymous types compare by all member
                // values. Rows share a group only when title, icon, HasChild, parent VisID,
                // ParentInspectionDetail, its count, comment flag, Entity and completion flag all
                // match. ExecuteGroupHeaderTapCommand reads these member names back by reflection,
                // so renaming them breaks that lookup.
                GroupDescriptors.Add(new DelegateGroupDescriptor()
                {
                    KeyExtractor = item =>
                    {
                        if (item is InspectionTemplateSectionWrapper)
                        {
                            InspectionTemplateSectionWrapper data = item as InspectionTemplateSectionWrapper;
                            return new
                            {
                                data.ParentNameWithCode, // Title
                                data.ParentIcon, // Image 
                                data.HasChild,
                                ParentVisId = data.ParentVisId,
                                ParentInspectionDetail = data.ParentInspectionDetail,
                                data.ParentInspectionDetail.ParentLevelCount,
                                data.ParentInspectionDetail.IsCommentsFilled,
                                data.ParentInspectionDetail.Entity,
                                data.ParentInspectionDetail.IsParentCompleted // SubTitle
                            };
                        }
                        // Items of any other type get a null key.
                        return null;
                    }
                });
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Title of the most recently tapped group header; PreviousHeaderParentNameWithCode holds
        /// the one tapped before it.
        /// </summary>
        public string CurrentHeaderParentNameWithCode
        {
            get { return _CurrentHeaderParentNameWithCode; }
            set { SetProperty(ref _CurrentHeaderParentNameWithCode, value); }
        }

        private string _CurrentHeaderParentNameWithCode;

        public string PreviousHeaderParentNameWithCode
        {
            get { return _PreviousHeaderParentNameWithCode; }
            set { SetProperty(ref _PreviousHeaderParentNameWithCode, value); }
        }

        private string _PreviousHeaderParentNameWithCode;

        private DelegateCommand<object> _GroupHeaderTapCommand;
        public DelegateCommand<object> GroupHeaderTapCommand => _GroupHeaderTapCommand ?? (_GroupHeaderTapCommand = new DelegateCommand<object>(ExecuteGroupHeaderTapCommand));

        /// <summary>
        /// Records the tapped header's title, first moving the prior title into
        /// PreviousHeaderParentNameWithCode; on the first tap both get the same value. For a key
        /// with HasChild false, it then opens SubsectionEquipmentUWPPage for the group's first
        /// item. Key members are read by reflection, and a missing member or a non-header argument
        /// throws into the catch below.
        /// </summary>
        private async void ExecuteGroupHeaderTapCommand(object tappedContent)
        {
            try
            {
                var currentGroupHeaderContext = tappedContent as GroupHeaderContext;

                PreviousHeaderParentNameWithCode = CurrentHeaderParentNameWithCode;

                if (PreviousHeaderParentNameWithCode == null)
                {
                    CurrentHeaderParentNameWithCode = Convert.ToString(currentGroupHeaderContext.Key.GetType().GetProperty("ParentNameWithCode").GetValue(currentGroupHeaderContext.Key, null));
                    PreviousHeaderParentNameWithCode = CurrentHeaderParentNameWithCode;
                }
                else
                {
                    CurrentHeaderParentNameWithCode = Convert.ToString(currentGroupHeaderContext.Key.GetType().GetProperty("ParentNameWithCode").GetValue(currentGroupHeaderContext.Key, null));
                }

                var HasChild = currentGroupHeaderContext.Key.GetType().GetProperty("HasChild").GetValue(currentGroupHeaderContext.Key, null);
             
                // HasChild arrives boxed, so the cast needs the key to carry a bool HasChild
                // member, as the group key built above does.
                if (!(bool)HasChild)
                {
                    var wrapper = currentGroupHeaderContext.Items.FirstOrDefault() as InspectionTemplateSectionWrapper;

                    // The section, template, visit, recorded section id and parent title are
                    // passed so the equipment page can load that one section.
                    NavigationParameters parameter = new NavigationParameters
                {
                    { NavigationParams.SectionId, wrapper.Entity.SectionId },
                    { NavigationParams.SectionName, wrapper.DisplayName },
                    { NavigationParams.TemplateId, VesVisitDetails.TemplateId },
                    { NavigationParams.VstId, VesVisitDetails.VstID },
                    { NavigationParams.VesInpsectionSectionId, wrapper.InspectionDetail.Entity.VisID },
                    { NavigationParams.RootSecName, wrapper.ParentNameWithCode },
                };

                    var res = await NavigateAsync(PageLibrary.SubsectionEquipmentUWPPage, parameter, null, true);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The popup's context is set before Initialize so the summary loads the tapped visit with
        /// the current edit permission. An argument that is not a VesVisit leaves SelectedVesVisit
        /// null.
        /// </summary>
        private async void ExecuteNavigateSummaryCommandd(object tappedContent)
        {
            this.ExecuteSummaryViewModel.IsPopupOpen = true;
            this.ExecuteSummaryViewModel.CanEditInspection = CanEditInspection;
            this.ExecuteSummaryViewModel.SelectedVesVisit = tappedContent as VesVisit;
            await this.ExecuteSummaryViewModel.Initialize();
        }

        /// <summary>
        /// Accepts either a recorded section row or a SectionHierarchy. The latter is unwrapped to
        /// its Entity, so the comments popup receives the same VisId and row either way.
        /// </summary>
        private async void ExecuteOpenCommentsPopupCommand(object tappedContent)
        {
            this.CommentsPopupViewModel.IsPopupOpen = true;
            this.CommentsPopupViewModel.CanEditInspection = CanEditInspection;
            if (tappedContent is string)
            {

            }
            else if (tappedContent is VESInspectionSection)
            {
                VESInspectionSection entity = tappedContent as VESInspectionSection;
               
                this.CommentsPopupViewModel.VisId = entity.VisID;
                this.CommentsPopupViewModel.InspectionDetails = entity;
                
            }
            else if (tappedContent is SectionHierarchy)
            {
                SectionHierarchy entity = tappedContent as SectionHierarchy;
			  
                this.CommentsPopupViewModel.VisId = entity.Entity.VisID;
                this.CommentsPopupViewModel.InspectionDetails = entity.Entity;
             
            }
            await this.CommentsPopupViewModel.Initialize();
        }

        /// <summary>
        /// Same dispatch as the comments popup, but it feeds the info description popup instead.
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
        #region Event
        private DelegateCommand<object> _ItemTapCommand;
        /// <summary>
        /// Only an ItemTapCommandContext whose Item is a section wrapper reaches ItemSelected. The
        /// second lambda makes the command report that it cannot execute while IsBusy is true.
        /// </summary>
        public DelegateCommand<object> ItemTapCommand => _ItemTapCommand ?? (_ItemTapCommand = new DelegateCommand<object>((item) =>
        {
            try
            {
                if (item != null && item is ItemTapCommandContext)
                {
                    var data = item as ItemTapCommandContext;
                    if (data != null && data.Item != null && data.Item is InspectionTemplateSectionWrapper)
                    {
                        ItemSelected((InspectionTemplateSectionWrapper)data.Item);
                    }
                }
            }
            catch (Exception)
            {
            }
        }, (item) => !IsBusy));
        /// <summary>
        /// Only wrappers with child sections navigate here, opening the rating grid scoped to this
        /// row's recorded section id; leaf rows are left to NavigateInspectionPageUWPCommand.
        /// </summary>
        protected async void ItemSelected(InspectionTemplateSectionWrapper item)
        {
            selectedSection = item;
            if (selectedSection.IsChildPresent)
            {
                NavigationParameters parameter = new NavigationParameters();
                parameter.Add(NavigationParams.VstId, VesVisitDetails.VstID);
                parameter.Add(NavigationParams.VesVisitWrapper, reportDetails);
                parameter.Add(NavigationParams.VesInpsectionSectionId, item.InspectionDetail.Entity.VisID);
                await NavigateAsync(PageLibrary.MainSectionGridviewPage, parameter,null,true);
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// Last wrapper passed to ItemSelected or to one of the section navigation handlers.
        /// </summary>
        private InspectionTemplateSectionWrapper selectedSection;
        /// <summary>
        /// Asks for confirmation, then deletes by VstID. On success it shows an alert, sends
        /// RefreshDetailsToken and navigates back; on failure it only shows an alert. Exceptions
        /// are logged through ExceptionService, and IsBusy is cleared at the end in every case.
        /// </summary>
        private async void ConfirmDeleteReport()
        {
            IsBusy = true;
            try
            {
                if (VesVisitDetails != null)
                {
                    string confirmMessage = "Saved data would be lost. Are you sure you want to delete this inspection?";
                    // A visit whose data is synced but whose documents are not, that is
                    // IsDataSynced true and IsDocumentSynced false, gets the attachment warning
                    // instead.
                    if (VesVisitDetails.IsDataSynced && !VesVisitDetails.IsDocumentSynced)
                    {
                        confirmMessage = "Attachment sync is pending. Are you sure you want to delete this inspection?";
                    }

                    var confirm = await _pageDialogService.DisplayAlertAsync("Confirm", confirmMessage, "Yes", "No");
                    if (confirm)
                    {
                        bool Success = await _LocalInspectionService.DeleteInspectionReportById(VesVisitDetails.VstID);
                        if (Success)
                        {
                            await _pageDialogService.DisplayAlertAsync("Success", Constants.InspectionReportDeletedSuccessMessage, "OK");
                            // IsBusy is cleared before the refresh message is sent and the page is
                            // left.
                            IsBusy = false;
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
                ExceptionService.Error(this.GetType().Name, ex);
            }
            IsBusy = false;
        }

        /// <summary>
        /// Opening the plan editor requires a connection; without one, only an alert is shown.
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
                NavigationParameters parameter = new NavigationParameters
            {
                { NavigationParams.VstId, VesVisitDetails.VstID },
                { NavigationParams.IsFromMasterSectionPage, true },
            };

                var res = await NavigateAsync(PageLibrary.AddEditPlanInspectionPage, parameter,null,true);
            }
        }

        /// <summary>
        /// Passes the visit id and the origin flag, and adds the wrapper only when one was
        /// received.
        /// </summary>
        private async void ExecuteManageFindingsCommand()
        {
            NavigationParameters parameter = new NavigationParameters
            {
                { NavigationParams.VstId, VesVisitDetails.VstID },
                { NavigationParams.IsFromMasterSectionPage, true }
            };

            if (reportDetails != null)
            {
                parameter.Add(NavigationParams.VesVisitWrapper, reportDetails);
            }

            var res = await NavigateAsync(PageLibrary.ManageFindingsPage, parameter, null, true);
        }

        /// <summary>
        /// Opens the inspection tabs for a tapped section, passing its SectionHierarchy, template,
        /// visit, child flag, origin flag and the visit's sync state. A null argument does nothing.
        /// </summary>
        private async void ExecuteNavigateInspectionPageCommand(InspectionTemplateSectionWrapper tappedItem)
        {
            if (tappedItem != null && tappedItem != null)
            {
                selectedSection = tappedItem;
                SectionHierarchy sectionsTree = selectedSection.InspectionDetail;
                NavigationParameters parameter = new NavigationParameters
            {
                { NavigationParams.SectionEquipment, sectionsTree },
                { NavigationParams.TemplateId, selectedSection.Entity.TemplateId },
                { NavigationParams.VstId, _VesVisitDetails.VstID },
                { NavigationParams.HasChilds, sectionsTree.HasChild },
                { NavigationParams.IsFromMasterSectionPage, true },
                { NavigationParams.IsSynced, _VesVisitDetails?.IsDataSynced },
            };
                var res = await NavigateAsync(PageLibrary.InspectionTabPage, parameter, null,true);
            }
        }

        /// <summary>
        /// For a wrapper argument, opens the question list with its SectionHierarchy and the visit
        /// id; any other argument type does nothing.
        /// </summary>
        private async void ExecuteNavigateViewQuestionsPageCommand(object tappedItem)
        {
            if (tappedItem != null && tappedItem is InspectionTemplateSectionWrapper)
            {
                selectedSection = tappedItem as InspectionTemplateSectionWrapper;
                SectionHierarchy sectionsTree = selectedSection.InspectionDetail;
                NavigationParameters parameter = new NavigationParameters
            {
                { NavigationParams.SectionEquipment, sectionsTree },
                { NavigationParams.VstId, _VesVisitDetails.VstID }
            };
                var res = await NavigateAsync(PageLibrary.ViewQuestionListPage, parameter, null, true);
            }
        }

        #region Pending Ratings Filter
        /// <summary>
        /// Each toggle command flips its own filter, clears the other three, then reloads. With
        /// ratings on, tapping findings turns ratings off and findings on, and tapping findings
        /// again leaves no filter active.
        /// </summary>
        private async void ExecutePendingRatingsCommandAsync()
        {
            IsPendingratings = !IsPendingratings;
            IsPendingquestions = false;
            IsPendingfindings = false;
            IsPendingphotographs = false;
            await LoadItemsAsync();
        }

        /// <summary>
        /// Each cross command clears only its own filter and reloads, leaving any other flag as it
        /// was.
        /// </summary>
        private async void ExecutePendingratingcrossCommand()
        {
            IsPendingratings = false;
            await LoadItemsAsync();
        }

        private async void ExecutePendingfindingcrossCommand()
        {
            IsPendingfindings = false;
            await LoadItemsAsync();
        }

        private async void ExecutePendingphotoscrossCommand()
        {
            IsPendingphotographs = false;
            await LoadItemsAsync();
        }

        private async void ExecutePendingquestionscrossCommand()
        {
            IsPendingquestions = false;
            await LoadItemsAsync();
        }

        private async void ExecutePendingFindingsCommandAsync()
        {
            IsPendingfindings = !IsPendingfindings;
            IsPendingquestions = false;
            IsPendingphotographs = false;
            IsPendingratings = false;
            await LoadItemsAsync();
        }

        private async void ExecutePendingPhotographsCommandAsync()
        {
            IsPendingphotographs = !IsPendingphotographs;
            IsPendingquestions = false;
            IsPendingfindings = false;
            IsPendingratings = false;
            await LoadItemsAsync();
        }

        private async void ExecutePendingQuestionsCommandAsync()
        {
            IsPendingquestions = !IsPendingquestions;
            IsPendingfindings = false;
            IsPendingphotographs = false;
            IsPendingratings = false;
            await LoadItemsAsync();
        }
        #endregion

        /// <summary>
        /// Clears the popup flag through the main-thread dispatcher.
        /// </summary>
        private void ExecuteCopyPrevInspPopupCloseCommand()
        {
            Device.BeginInvokeOnMainThread(() => {
                IsCopyPrevInspectionPopup = false;
            });
        }

        /// <summary>
        /// The search is scoped to the vstId received through navigation.
        /// </summary>
        private async void ExecuteSearchSectionCommand()
        {
            NavigationParameters parameter = new NavigationParameters
            {
                        { NavigationParams.VstId, vstId }
            };
            await NavigateAsync(PageLibrary.SearchSectionsPage, parameter,null,true);
        }

        /// <summary>
        /// Copies the previous visit's inspection data into this one. Both exports are read, and
        /// the copy runs on a worker thread only if the previous export has section details,
        /// posting progress text into CopiedDataCompletionsDetails. The current visit is then
        /// marked copied and saved, the popup is closed, and AutoRefresh rebuilds the list. A visit
        /// without a previous id gets only a failure alert.
        /// </summary>
        private async void ExecuteCopyPrevInspCommand(object obj)
        {
            // Re-entry guard; the finally block clears the flag again.
            if (IsCopyingPrevInspection) return;
            IsCopyingPrevInspection = true;
            // The 50 ms delay returns control to the caller before the copy starts, so the flag
            // change can reach the view first.
            await Task.Delay(50);
            try
            {
                if (VesVisitDetails != null)
                {
                    ExportInspectionDetails CurrentInspection = await _LocalInspectionService.GetExportInspectionDetails(VesVisitDetails?.VstID);
                    if (VesVisitDetails?.VstIdPrevious != null)
                    {
                        ExportInspectionDetails PreviousInspection = await _LocalInspectionService.GetExportInspectionDetails(VesVisitDetails?.VstIdPrevious);
                        // When the previous export has no section details, the copy is skipped,
                        // yet the visit is still marked copied and the success alert is shown.
                        if (PreviousInspection.VESInspSectionDetails.Count > 0)
                            await Task.Run(() => CopyInspectionDetails.CopyInspectionData(_LocalInspectionService, CurrentInspection, PreviousInspection, VesVisitDetails, CanEditInspection, (CompletionCount) =>
                            {
                                CopiedDataCompletionsDetails = CompletionCount;
                            }));

                        IsCopyingPrevInspection = false;
                        // ExecuteCopyPrevinspectionCommand refuses a copy when VesVisitDetails
                        // carries this flag, and AutoRefresh below reloads that object. The
                        // section list is set to null on the object handed to
                        // SavePrevInsepctionData.
                        CurrentInspection.VesVisitDetails.IsPrevinspectionCopied = true;
                        CurrentInspection.VESInspSectionDetails = null;
                        await _LocalInspectionService.SavePrevInsepctionData(CurrentInspection);
                        IsCopyPrevInspectionPopup = false;
                        await _pageDialogService.DisplayAlertAsync("Success", "Previous inspection is copied successfully", "OK");
                        await AutoRefresh();
                    }
                    else
                    {
                        IsCopyPrevInspectionPopup = false;
                        await _pageDialogService.DisplayAlertAsync("Failed", "Previous report is not available to copy details in current report.", "OK");
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionService.Error(this.GetType().Name, ex);
                IsCopyPrevInspectionPopup = false;
                await _pageDialogService.DisplayAlertAsync("Failed", "Previous inspection could not be copied.", "OK");
            }
            finally
            {
                // Runs on every exit, including the early return, so both busy flags always end
                // false.
                IsCopyingPrevInspection = false;
                IsBusy = false;
            }
        }

        /// <summary>
        /// Recomputes and saves the completion flags of a section's parent, then recurses on that
        /// parent, so one call walks upward level by level. For child, parent and root, it updates
        /// the parent, then the root, and stops at the root, whose VisIdParent is blank. An
        /// exception ends the walk at that level.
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
                        string conductManadatoryInspectionTypeId = EnumHelper.GetKeyValue(InspectionConductType.Mandatory);
                        parentInspectionSection.IsChildMandatoryCompleted = await _LocalInspectionService.IsChildCompleted(parentInspectionSection.VisID);
                        // VisIsInspectioncompleted copies IsChildMandatoryCompleted, and the
                        // overall flag is the AND of those two, so all three end equal.
                        parentInspectionSection.VisIsInspectioncompleted = parentInspectionSection.IsChildMandatoryCompleted;
                        parentInspectionSection.VisIsOverAllInpsectionCompleted = parentInspectionSection.VisIsInspectioncompleted && parentInspectionSection.IsChildMandatoryCompleted;
                        var parentCompletionCounts = await _LocalInspectionService.GetSectionCompletionCounts(parentInspectionSection.VisID);
                        parentInspectionSection.TotalChildSectionsInspectionCompleted = parentCompletionCounts != null ? parentCompletionCounts.TotalChildSectionsInspectionCompleted : 0;
                        parentInspectionSection.IsChildRatingsFilled = await _LocalInspectionService.AreChildRatingsFilled(parentInspectionSection.VisID);
                        parentInspectionSection.IsChildPhotographsFilled = await _LocalInspectionService.AreChildPhotographsFilled(parentInspectionSection.VisID);
                        parentInspectionSection.IsChildQuestionsFilled = await _LocalInspectionService.AreChildQuestionsFilled(parentInspectionSection.VisID);
                        parentInspectionSection.IsChildFindingsFilled = await _LocalInspectionService.AreChildFindingsFilled(parentInspectionSection.VisID);
                        parentInspectionSection.IsChildFindingRequired = await _LocalInspectionService.IsAnyChildFindingsRequired(parentInspectionSection.VisID);
                        // The row is saved before recursing, so the next level's queries run after
                        // this parent's new state is stored.
                        await _LocalInspectionService.SaveVesInspectionSectionDetails(parentInspectionSection);
                        await CheckAndSetParentInspectionComplete(parentInspectionSection);
                    }
                    else
                    {
                        // Reached when VisIdParent is set but no row is found for it. The
                        // section's own row is then refreshed as a top-level parent, without
                        // recursing.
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
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Pre-check for copying. It refuses when there is no previous visit id or the visit is
        /// already marked copied; otherwise it opens the popup and sets CopyPrevinsptext from both
        /// visits' dates. The copy itself is done by ExecuteCopyPrevInspCommand.
        /// </summary>
        private async void ExecuteCopyPrevinspectionCommand(object obj)
        {
            if (VesVisitDetails != null)
            {

                if (VesVisitDetails?.VstIdPrevious == null)
                {
                    await _pageDialogService.DisplayAlertAsync("Failed", "The Previous inspection report is not available.", "OK");
                    return;
                }

                // IsPrevinspectionCopied is set by ExecuteCopyPrevInspCommand after a copy.
                if (VesVisitDetails.IsPrevinspectionCopied)
                {
                    await _pageDialogService.DisplayAlertAsync("Failed", "The inspection report details already copied.", "OK");
                    return;
                }
                IsCopyPrevInspectionPopup = true;
                ExportInspectionDetails Currentinpsectiondetails = await _LocalInspectionService.GetExportInspectionDetails(VesVisitDetails?.VstID);
                if (VesVisitDetails?.VstIdPrevious != null)
                {
                    ExportInspectionDetails Prevoiusinpsectiondetails = await _LocalInspectionService.GetExportInspectionDetails(VesVisitDetails?.VstIdPrevious);

                    // The previous report's to-date is used when present, otherwise its from-date,
                    // and a missing date formats as DateTime.MinValue. In the second format
                    // string, ':' is the custom time-separator specifier, so the culture's time
                    // separator is emitted.
                    if (Prevoiusinpsectiondetails.VesVisitDetails != null && Currentinpsectiondetails.VesVisitDetails != null)
                        CopyPrevinsptext = "The following will be copied from the Previous Vessel Inspection Report dated " + ((Prevoiusinpsectiondetails.VesVisitDetails.VstTodate.HasValue ? Prevoiusinpsectiondetails.VesVisitDetails.VstTodate : Prevoiusinpsectiondetails.VesVisitDetails.VstFromDate)).GetValueOrDefault().ToString("dd-MMM-yyyy") +
                            " to this current report dated " + Currentinpsectiondetails.VesVisitDetails.VstFromDate.GetValueOrDefault().ToString("dd-MMM-yyyy:");
                }
                else
                {
                    IsCopyPrevInspectionPopup = false;
                    await _pageDialogService.DisplayAlertAsync("Failed", "Previous report is not available to copy details in current report.", "OK");
                    return;
                }

            }
        }
    }
}
