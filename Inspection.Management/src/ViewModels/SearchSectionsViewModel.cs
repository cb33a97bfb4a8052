/*
 * Backs a page that searches the template sections of one vessel visit, lists each hit with its
 * parent-to-child path, and starts the summary, comments, edit, delete and navigation actions from
 * that list. Initialize reads the visit id from the navigation parameters and loads the visit, its
 * completion level and whether it may still be edited. Each real change of SearchsectionText to
 * non-empty text calls the base Initialize, and LoadItemsAsync then queries the local inspection
 * service and splits each hit's name and code paths into display levels. AutoRefresh repeats the
 * visit and completion lookups with the stored id, rebuilds the list source and sends a refresh
 * message. The summary and comments popups are child view models built once in the constructor and
 * reused for every open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telerik.XamarinForms.DataGrid;
using Xamarin.Forms;
using Inspection.Management.Common;
using Inspection.Management.Converters;
using Inspection.Management.Data;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Models.Entities.Dbo;
using Inspection.Management.Models.Entities.Wrappers;
using Inspection.Management.ViewModels.Base;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Inspection.Management.Model.Entities.Shared;
using Inspection.Management.Models.Entities.Shared;
using Inspection.Management.Services;
using Inspection.Management.Services.DependencyService;

namespace Inspection.Management.ViewModels
{
    /// <summary>
    /// Rows are InspectionTemplateSectionWrapper objects that LoadItemsAsync builds from the
    /// template sections matching the search text.
    /// </summary>
    public class SearchSectionsViewModel : UWPBaseListViewModel<InspectionTemplateSectionWrapper>
    {
        #region Variables
        /// <summary>
        /// Local store used for visits, completion levels, section searches and hierarchies; the
        /// same instance is also handed to both popup view models.
        /// </summary>
        private readonly ILocalInspectionService _LocalInspectionService;
        private int _CompletionPercentage;
        private IPageDialogService _pageDialogService;
        private bool _IsPopupOpen;
        /// <summary>
        /// True while the search text is non-empty; the SearchsectionText setter keeps it in step,
        /// but ExecuteClearSearchCommand writes the backing field directly and leaves this flag as
        /// it was.
        /// </summary>
        private bool _Issearchsectionlist = false;
        private string _SearchSectionText;
        private bool _IsClearSearchVisible;
        private VesVisit _VesVisitDetails;
        private ExecuteSummaryViewModel _ExecuteSummaryViewModel;
        private CommentsPopupViewModel _CommentsPopupViewModel;
        /// <summary>
        /// Derived in Initialize from the visit's sync and export flags, then copied into each
        /// popup when it opens and passed to the section search.
        /// </summary>
        private bool _CanEditInspection;
        /// <summary>
        /// Set only by Initialize from the VstId navigation parameter; AutoRefresh reuses it, so it
        /// has to run after Initialize.
        /// </summary>
        private string vstId;
        #endregion

        #region Properties
        public int CompletionPercentage
        {
            get { return _CompletionPercentage; }
            set { SetProperty(ref _CompletionPercentage, value); }
        }

        public string SearchsectionText
        {
            get { return _SearchSectionText; }
            set
            {
                // SetProperty returns false when the new value equals the current one, so setting
                // the same text again neither reloads nor changes any flag.
                if (SetProperty(ref _SearchSectionText, value))
                {
                    // An empty string hides the result list without a reload; any other text,
                    // whitespace included, shows it and reloads through the base class's
                    // Initialize rather than this class's override, so the navigation parameters
                    // are not read again. The call is not awaited, so the setter returns before
                    // the load finishes.
                    if (_SearchSectionText.Equals(""))
                    {
                        Issearchsectionlist = false;
                    }
                    else
                    {

                        Issearchsectionlist = true;
                        base.Initialize();
                    }
                    // Runs on every real change, including a change to empty, so the clear button
                    // follows the text.
                    SetClearButtonVisible();
                }
            }
        }

        public bool IsClearSearchVisible
        {
            get { return _IsClearSearchVisible; }
            set { SetProperty(ref _IsClearSearchVisible, value); }
        }

        public bool Issearchsectionlist
        {
            get { return _Issearchsectionlist; }
            set { SetProperty(ref _Issearchsectionlist, value); }
        }

        public VesVisit VesVisitDetails
        {
            get { return _VesVisitDetails; }
            set { SetProperty(ref _VesVisitDetails, value); }
        }

        public ExecuteSummaryViewModel ExecuteSummaryViewModel
        {
            get { return _ExecuteSummaryViewModel; }
            set { SetProperty(ref _ExecuteSummaryViewModel, value); }
        }

        public CommentsPopupViewModel CommentsPopupViewModel
        {
            get { return _CommentsPopupViewModel; }
            set { SetProperty(ref _CommentsPopupViewModel, value); }
        }

        public bool IsPopupOpen
        {
            get { return _IsPopupOpen; }
            set { SetProperty(ref _IsPopupOpen, value); }
        }

        public bool CanEditInspection
        {
            get { return _CanEditInspection; }
            set { SetProperty(ref _CanEditInspection, value); }
        }


        private DelegateCommand _EditInspectionCommand;

        public DelegateCommand EditInspectionCommand => _EditInspectionCommand ?? (_EditInspectionCommand = new DelegateCommand(ExecuteEditCommand));

        private DelegateCommand _deleteReportCommand;

        public DelegateCommand DeleteReportCommand => _deleteReportCommand ?? (_deleteReportCommand = new DelegateCommand(ConfirmDeleteReport));

        private DelegateCommand<object> _NavigateSummaryCommand;

        public DelegateCommand<object> NavigateSummaryCommand => _NavigateSummaryCommand ?? (_NavigateSummaryCommand = new DelegateCommand<object>(ExecuteNavigateSummaryCommandd));

        private DelegateCommand<object> _OpenCommentsPopupCommand;

        public DelegateCommand<object> OpenCommentsPopupCommand => _OpenCommentsPopupCommand ?? (_OpenCommentsPopupCommand = new DelegateCommand<object>(ExecuteOpenCommentsPopupCommand));


        private DelegateCommand _ClearSearchCommand;

        public DelegateCommand ClearSearchCommand
        {
            get { return _ClearSearchCommand ?? (_ClearSearchCommand = new DelegateCommand(ExecuteClearSearchCommand)); }
        }


        private DelegateCommand<object> _NavigateInspectionPageCommand;

        public DelegateCommand<object> NavigateInspectionPageCommand => _NavigateInspectionPageCommand ?? (_NavigateInspectionPageCommand = new DelegateCommand<object>(ExecuteNavigateInspectionPageCommand));


        private DelegateCommand<object> _NavigateViewQuestionsCommand;

        public DelegateCommand<object> NavigateViewQuestionsCommand => _NavigateViewQuestionsCommand ?? (_NavigateViewQuestionsCommand = new DelegateCommand<object>(ExecuteNavigateViewQuestionsPageCommand));


        private DelegateCommand<InspectionTemplateSectionWrapper> _NavigateInspectionPageUWPCommand;

        /// <summary>
        /// Rows that have child sections are ignored by this command; only rows without children
        /// reach ExecuteNavigateInspectionPageCommand.
        /// </summary>
        public DelegateCommand<InspectionTemplateSectionWrapper> NavigateInspectionPageUWPCommand => _NavigateInspectionPageUWPCommand ?? (_NavigateInspectionPageUWPCommand = new DelegateCommand<InspectionTemplateSectionWrapper>((Obj) =>
                                                                              {
                                                                                  if(Obj.IsChildPresent)
                                                                                      return;
                                                                                  ExecuteNavigateInspectionPageCommand(Obj);
                                                                              }));

        private DelegateCommand _SearchSectionCommand;

        public DelegateCommand SearchSectionCommand
        {
            get { return _SearchSectionCommand ?? (_SearchSectionCommand = new DelegateCommand(ExecuteSearchSectionCommand)); }
        }

        #endregion

        #region Constructor
        public SearchSectionsViewModel(ILocalInspectionService localInspectionService, IPageDialogService pageDialogService,
            IServerConnectionService serverConnectionService, ISecurityService securityService, INavigationService navigationService, IExceptionService exceptionService, IConnectivityService connectivityService) : base(securityService, navigationService, exceptionService, connectivityService, false, -1)
        {
            Title = "Search Sections";
            _LocalInspectionService = localInspectionService;
            _pageDialogService = pageDialogService;

            // Both popups are built once with the same services and reused for every open, so
            // values one open sets stay until a later open overwrites them.
            ExecuteSummaryViewModel = new ExecuteSummaryViewModel(localInspectionService, pageDialogService, serverConnectionService, securityService, navigationService, exceptionService, connectivityService);
            CommentsPopupViewModel = new CommentsPopupViewModel(localInspectionService, pageDialogService, serverConnectionService, securityService, navigationService, exceptionService, connectivityService);

            IsAutoRefreshingRequired = true;
            IsBusy = true;
        }
        #endregion

        #region Methods

        public override async Task AutoRefresh()
        {
            // The visit is fetched again before the list is rebuilt because LoadItemsAsync reads
            // VesVisitDetails.TemplateId for its query.
            VesVisitDetails = await _LocalInspectionService.GetVesVisitDetails(vstId);
            CompletionPercentage = await _LocalInspectionService.GetVeselInspectioncompletionlevel(vstId);
            await InitializeListSource();

            // Sent only after the list has been rebuilt, with true as the payload.
            MessagingCenter.Send(this, MessagingTokens.RefreshDetailsToken, true);
        }

        #region GetItemAsync
        /// <summary>
        /// method created for getting the search sections list
        /// </summary>
        /// <returns></returns>
        protected override async Task<List<InspectionTemplateSectionWrapper>> LoadItemsAsync()
        {
            // Blank or whitespace-only text gives a null list rather than an empty one and leaves
            // IsBusy unchanged.
            if (string.IsNullOrWhiteSpace(SearchsectionText))
            {
                return null;
            }
            IsBusy = true;

            List<InspectionTemplateSection> sectionList = null;
            List<VESInspectionSection> visSectionList;
            // Without a visit or without a template id no query runs, sectionList stays null and
            // the method returns an empty list.
            if (VesVisitDetails != null && !string.IsNullOrWhiteSpace(VesVisitDetails.TemplateId))
            {
                // CanEditInspection is passed through to the search query, together with the
                // template id and the search text.
                sectionList = await _LocalInspectionService.GetInspectionTemplateSearchSections(VesVisitDetails.TemplateId, SearchsectionText, CanEditInspection);

                visSectionList = await _LocalInspectionService.GetTopLevelSections(VesVisitDetails.VstID);
            }
            List<InspectionTemplateSectionWrapper> sectionWrapperList = new List<InspectionTemplateSectionWrapper>();

            if (sectionList != null && sectionList.Any())
            {
                // A top-level section has no hierarchy to name it by parent and child, so only sections under one are listed.
                foreach (var item in sectionList.Where(x => !string.IsNullOrWhiteSpace(x.SecNameCSVHIerarchy)).OrderBy(x => x.Sequence))
                {
                    var sectionwrapper = new InspectionTemplateSectionWrapper(item);
                    sectionWrapperList.Add(sectionwrapper);
                }

                if (sectionWrapperList != null && sectionWrapperList.Any())
                {
                    // Each hit's name path and code path are split on '>' and paired by position;
                    // for example names "Hull > Deck > Rails" with codes "1 > 1.2 > 1.2.3" give
                    // ParentSectionname "1 Hull", ChildSectionname "1.2 Deck" and
                    // SubChildSectionname "1.2.3 Rails".
                    foreach (var item in sectionWrapperList)
                    {
                        var strSecNameCSVHIerarchy = item.Entity.SecNameCSVHIerarchy;
                        var strSeccodeCSVHIerarchy = item.Entity.SecCodeCSVHIerarchy;
                        var strParentChild = strSecNameCSVHIerarchy.Split('>');
                        var strCodeParentChild = strSeccodeCSVHIerarchy.Split('>');
                        //trim before and after
                        for (int i = 0; i < strParentChild.Length; i++)
                        {
                            // Trimming removes the spaces around each '>' so that each code and
                            // name are joined with exactly one space.
                            strParentChild[i] = strParentChild[i].Trim();
                        }
                        for (int i = 0; i < strCodeParentChild.Length; i++)
                        {
                            strCodeParentChild[i] = strCodeParentChild[i].Trim();
                        }

                        // Split returns at least one element for any string, so this check holds
                        // whenever both paths were split; a path with no '>' sets only the parent.
                        if (strParentChild.Any() && strCodeParentChild.Any())
                        {
                            item.ParentSectionname = strCodeParentChild[0] + " " + strParentChild[0];
                            // The child level needs both paths to have at least two parts, while
                            // the deeper levels are filled only when both have exactly 3, 4 or 5
                            // parts; if the counts differ, or both exceed 5, only parent and child
                            // are set.
                            if (strParentChild.Length > 1 && strCodeParentChild.Length > 1)
                                item.ChildSectionname = strCodeParentChild[1] + " " + strParentChild[1];
                            if (strParentChild.Length == 3 && strCodeParentChild.Length == 3)
                            {
                                item.SubChildSectionname = strCodeParentChild[2] + " " + strParentChild[2];

                            }
                            if (strParentChild.Length == 4 && strCodeParentChild.Length == 4)
                            {
                                item.SubChildSectionname = strCodeParentChild[2] + " " + strParentChild[2];
                                item.SubSubChildSectionname = strCodeParentChild[3] + " " + strParentChild[3];

                            }
                            if (strParentChild.Length == 5 && strCodeParentChild.Length == 5)
                            {
                                item.SubChildSectionname = strCodeParentChild[2] + " " + strParentChild[2];
                                item.SubSubChildSectionname = strCodeParentChild[3] + " " + strParentChild[3];
                                item.SubSubSubChildSectionname = strCodeParentChild[4] + " " + strParentChild[4];
                            }
                        }
                    }
                }
            }

            IsBusy = false;
            return sectionWrapperList;
        }
        #endregion
        #endregion

        public override async Task Initialize()
        {
            // Without a VstId parameter nothing is loaded, and VesVisitDetails and vstId keep
            // their current values.
            if (NavigationParameters != null && NavigationParameters.Any())
            {
                if (NavigationParameters.ContainsKey(NavigationParams.VstId))
                {
                    vstId = NavigationParameters.GetValue<string>(NavigationParams.VstId);
                    VesVisitDetails = await _LocalInspectionService.GetVesVisitDetails(vstId);
                    // Editing is allowed only when IsDataSynced, IsUsbdatatransfer and
                    // IsExporteddata are all false; for example, a synced visit gives false
                    // whatever the other two flags say.
                    CanEditInspection = !VesVisitDetails.IsDataSynced && !VesVisitDetails.IsUsbdatatransfer && !VesVisitDetails.IsExporteddata;

                    CompletionPercentage = await _LocalInspectionService.GetVeselInspectioncompletionlevel(vstId);
                }
            }
        }

        private async void ExecuteNavigateSummaryCommandd(object tappedContent)
        {
            // The tapped content becomes the selected visit only if it is a VesVisit, otherwise
            // null is set; the edit flag is copied before Initialize so the popup starts with the
            // current permission.
            ExecuteSummaryViewModel.IsPopupOpen = true;
            ExecuteSummaryViewModel.CanEditInspection = CanEditInspection;
            ExecuteSummaryViewModel.SelectedVesVisit = tappedContent as VesVisit;
            await ExecuteSummaryViewModel.Initialize();
        }

        private async void ExecuteOpenCommentsPopupCommand(object tappedContent)
        {
            CommentsPopupViewModel.IsPopupOpen = true;
            CommentsPopupViewModel.CanEditInspection = CanEditInspection;
            // Tapping anything other than a VESInspectionSection keeps the VisId and details left
            // by the previous open, since this popup view model is shared.
            if (tappedContent is VESInspectionSection)
            {
                var entity = tappedContent as VESInspectionSection;
                CommentsPopupViewModel.VisId = entity.VisID;
                CommentsPopupViewModel.InspectionDetails = entity;
            }

            await CommentsPopupViewModel.Initialize();
        }


        /// <summary>
        /// Runs as async void, so failures are caught here and logged through ExceptionService;
        /// IsBusy is cleared at the end on every path, including a declined prompt or a missing
        /// visit.
        /// </summary>
        private async void ConfirmDeleteReport()
        {

            IsBusy = true;
            try
            {
                if (VesVisitDetails != null)
                {
                    // When the data is synced but the documents are not (IsDataSynced true,
                    // IsDocumentSynced false), the prompt warns of pending attachments; every
                    // other combination warns that saved data will be lost.
                    string confirmMessage = VesVisitDetails.IsDataSynced && !VesVisitDetails.IsDocumentSynced ? "Attachment sync is pending. Are you sure you want to delete this inspection?" : "Saved data would be lost. Are you sure you want to delete this inspection?";
                    bool confirm = await _pageDialogService.DisplayAlertAsync("Confirm", confirmMessage, "Yes", "No");
                    if (confirm)
                    {
                        var Success = await _LocalInspectionService.DeleteInspectionReportById(VesVisitDetails.VstID);
                        if (Success)
                        {
                            await _pageDialogService.DisplayAlertAsync("Success", Constants.InspectionReportDeletedSuccessMessage, "OK");
                            // IsBusy is cleared and the refresh message is sent before leaving, so
                            // subscribers hear of the deletion before the back navigation.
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
                ExceptionService.Error(GetType().Name, ex, true);
            }
            IsBusy = false;
        }


        private async void ExecuteEditCommand()
        {
            // Connectivity is checked first; without it only the alert is shown and no navigation
            // happens.
            if (!Common.CommonFunctions.IsInternetAvailable())
            {
                await _pageDialogService.DisplayAlertAsync("No Internet", Constants.NoNetworkAccess, "OK");
                return;
            }
            if (VesVisitDetails != null)
            {
                // The plan page receives the visit id and IsFromMasterSectionPage set to true.
                NavigationParameters parameter = new NavigationParameters();
                parameter.Add(NavigationParams.VstId, VesVisitDetails.VstID);
                parameter.Add(NavigationParams.IsFromMasterSectionPage, true);
                var res = await NavigateAsync(PageLibrary.AddEditPlanInspectionPage, parameter);
            }


        }

        /// <summary>
        /// Last row opened by either navigation command; it is overwritten on every tap.
        /// </summary>
        private InspectionTemplateSectionWrapper selectedSection;
        private async void ExecuteNavigateInspectionPageCommand(object tappedItem)
        {
            if (tappedItem != null)
            {
                if (tappedItem is InspectionTemplateSectionWrapper)
                {
                    selectedSection = tappedItem as InspectionTemplateSectionWrapper;
                    var sectionsTree = selectedSection.InspectionDetail;
                    // With a section id, the wrapper's InspectionDetail is replaced by the first
                    // entry of the visit's hierarchy for that section, wrapped in a new
                    // SectionHierarchy; without an id, InspectionDetail is sent as it is.
                    if (!string.IsNullOrWhiteSpace(selectedSection.Entity.SectionId))
                    {
                        var childinspectionList = await _LocalInspectionService.GetSectionHierarchy(VesVisitDetails.VstID, selectedSection.Entity.SectionId);
                        sectionsTree = new SectionHierarchy(childinspectionList.FirstOrDefault());
                    }
                    NavigationParameters parameter = new NavigationParameters();
                    parameter.Add(NavigationParams.SectionEquipment, sectionsTree);
                    parameter.Add(NavigationParams.TemplateId, selectedSection.Entity.TemplateId);
                    parameter.Add(NavigationParams.VstId, _VesVisitDetails.VstID);
                    // After the lookup above the tree is always a new object, so HasChilds is left
                    // out only when the section id is blank and InspectionDetail is null.
                    if(sectionsTree != null)
                    {
                        parameter.Add(NavigationParams.HasChilds, sectionsTree.HasChild);
                    }
                    parameter.Add(NavigationParams.IsFromMasterSectionPage, true);
                    parameter.Add(NavigationParams.IsSynced, _VesVisitDetails?.IsDataSynced);
                    var res = await NavigateAsync(PageLibrary.InspectionTabPage, parameter);

                }
            }
        }

        private async void ExecuteNavigateViewQuestionsPageCommand(object tappedItem)
        {
            if (tappedItem != null)
            {
                if (tappedItem is InspectionTemplateSectionWrapper)
                {
                    selectedSection = tappedItem as InspectionTemplateSectionWrapper;
                    // A search hit carries no section of the visit; the questions page is handed the one of its section, as the inspection page is.
                    var sectionsTree = selectedSection.InspectionDetail ?? new SectionHierarchy((await _LocalInspectionService.GetSectionHierarchy(VesVisitDetails.VstID, selectedSection.Entity.SectionId)).FirstOrDefault());

                    NavigationParameters parameter = new NavigationParameters();
                    parameter.Add(NavigationParams.SectionEquipment, sectionsTree);
                    // Unlike the inspection page, this page gets only the tree and the visit id,
                    // with no template, sync or origin parameters.
                    parameter.Add(NavigationParams.VstId, _VesVisitDetails.VstID);
                    var res = await NavigateAsync(PageLibrary.ViewQuestionListPage, parameter);

                }
            }
        }

        private async void ExecuteSearchSectionCommand()
        {
        }

        private void SetClearButtonVisible()
        {
            // IsNullOrEmpty treats whitespace as text, so a search of only spaces still shows the
            // button, while LoadItemsAsync returns null for it.
            IsClearSearchVisible = !string.IsNullOrEmpty(SearchsectionText);
        }

        private void ExecuteClearSearchCommand()
        {
            // Writing the backing field skips the setter's branch, so Issearchsectionlist keeps
            // its current value; the change is raised by hand so that the bound search box
            // empties.
            _SearchSectionText = null;
            RaisePropertyChanged("SearchsectionText");
            // With the text now null, LoadItemsAsync returns null; the call is not awaited, so the
            // clear button is updated before the reload finishes.
            base.Initialize();
            SetClearButtonVisible();
        }
    }
}
