/*
 * Provides a search page over the template sections of one vessel visit, and lets the user open
 * the sections it finds. Initialize reads the visit id from the navigation parameters, loads the
 * visit, works out whether it may be edited and reads its completion level. LoadItemsAsync then
 * supplies the list items: it queries the sections that match the search text and splits each
 * one's '>'-separated name and code paths into display levels. The search and clear commands
 * change the stored text and rerun base.Initialize, and blanking the text through the property
 * starts AutoRefresh. The page also hosts summary and comments popup view models, deletes the
 * report, and navigates to the edit, inspection and question pages.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Xamarin.Forms;
using System.Threading.Tasks;
using Prism.Commands;
using Inspection.Management.ViewModels.Base;
using Inspection.Management.Services;
using Prism.Services;
using Prism.Navigation;
using Inspection.Management.Common;
using Inspection.Management.Models.Entities.Wrappers;
using Inspection.Management.Models.Entities.Dbo;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Services.DependencyService;
using Inspection.Management.Model.Entities.Shared;

namespace Inspection.Management.ViewModels
{
    /// <summary>
    /// List view model whose items are section wrappers; it fills the base list by overriding
    /// LoadItemsAsync.
    /// </summary>
    public class SearchSectionViewModel : BaseListViewModel<InspectionTemplateSectionWrapper>
    {
        #region Fields
        private ILocalInspectionService _LocalInspectionService;
        private IPageDialogService _pageDialogService;
        private bool _IsPopupOpen;
        private int _CompletionPercentage;
        private string _SearchSectionText;
        private bool _IsClearSearchVisible;
        private DelegateCommand _EditInspectionCommand;
        private DelegateCommand _deleteReportCommand;
        private DelegateCommand<object> _NavigateSummaryCommand;
        private DelegateCommand<object> _OpenCommentsPopupCommand;
        private VesVisit _VesVisitDetails;
        private ExecuteSummaryViewModel _ExecuteSummaryViewModel;
        private CommentsPopupViewModel _CommentsPopupViewModel;
        private DelegateCommand _ClearSearchCommand;
        private DelegateCommand _SearchlistCommand;
        private DelegateCommand<object> _NavigateInspectionPageCommand;
        private DelegateCommand<object> _NavigateViewQuestionsCommand;
        private DelegateCommand<InspectionTemplateSectionWrapper> _NavigateInspectionPageUWPCommand;
        private DelegateCommand _SearchSectionCommand;
        /// <summary>
        /// Visit id taken from the navigation parameters in Initialize and reused by AutoRefresh;
        /// it stays null until Initialize has found the VstId key.
        /// </summary>
        private string vstId;
        #endregion
        #region Properties
        public int CompletionPercentage
        {
            get => _CompletionPercentage;
            set => SetProperty(ref _CompletionPercentage, value);
        }
        /// <summary>
        /// Search text bound to the page; when its value changes, the clear button visibility is
        /// recomputed, and a blank or whitespace value also starts AutoRefresh.
        /// </summary>
        public string SearchsectionText
        {
            get { return _SearchSectionText; }
            set
            {
                if (SetProperty(ref _SearchSectionText, value))
                {
                    if (string.IsNullOrWhiteSpace(value))
                    {
                        // The returned task is kept in a local and not awaited, so the setter
                        // returns before the visit and list are reloaded.
                        var c = AutoRefresh();
                    }
                    SetClearButtonVisible();
                }
            }
        }
        public bool IsClearSearchVisible
        {
            get { return _IsClearSearchVisible; }
            set
            {
                SetProperty(ref _IsClearSearchVisible, value);
            }
        }
        private bool _Issearchsectionlist = false;
        public bool Issearchsectionlist
        {
            get { return _Issearchsectionlist; }
            set { SetProperty(ref _Issearchsectionlist, value); }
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
        public bool IsPopupOpen
        {
            get => _IsPopupOpen;
            set => SetProperty(ref _IsPopupOpen, value);
        }
        /// <summary>
        /// Each command is created on first access and the same instance is returned afterwards.
        /// </summary>
        public DelegateCommand EditInspectionCommand
        {
            get => _EditInspectionCommand ?? (_EditInspectionCommand = new DelegateCommand(ExecuteEditCommand));
        }
        public DelegateCommand DeleteReportCommand
        {
            get => _deleteReportCommand ?? (_deleteReportCommand = new DelegateCommand(ConfirmDeleteReport));
        }
        public DelegateCommand<object> NavigateSummaryCommand
        {
            get
            {
                return _NavigateSummaryCommand ?? (_NavigateSummaryCommand = new DelegateCommand<object>(ExecuteNavigateSummaryCommandd));
            }
        }
        public DelegateCommand<object> OpenCommentsPopupCommand
        {
            get
            {
                return _OpenCommentsPopupCommand ?? (_OpenCommentsPopupCommand = new DelegateCommand<object>(ExecuteOpenCommentsPopupCommand));
            }
        }
        /// <summary>
        /// Computed in Initialize; it is sent to the section search query and copied into both
        /// popups when they open.
        /// </summary>
        private bool _CanEditInspection;
        public bool CanEditInspection
        {
            get => _CanEditInspection;
            set
            {
                SetProperty(ref _CanEditInspection, value);
            }
        }
        public DelegateCommand ClearSearchCommand
        {
            get
            {
                return _ClearSearchCommand ?? (_ClearSearchCommand = new DelegateCommand(ExecuteClearSearchCommand));
            }
        }
        public DelegateCommand SearchlistCommand
        {
            get
            {
                return _SearchlistCommand ?? (_SearchlistCommand = new DelegateCommand(ExecuteSearchCommand));
            }
        }
        public DelegateCommand<object> NavigateInspectionPageCommand
        {
            get
            {
                return _NavigateInspectionPageCommand ?? (_NavigateInspectionPageCommand = new DelegateCommand<object>(ExecuteNavigateInspectionPageCommand));
            }
        }
        public DelegateCommand<object> NavigateViewQuestionsCommand
        {
            get
            {
                return _NavigateViewQuestionsCommand ?? (_NavigateViewQuestionsCommand = new DelegateCommand<object>(ExecuteNavigateViewQuestionsPageCommand));
            }
        }
        public DelegateCommand<InspectionTemplateSectionWrapper> NavigateInspectionPageUWPCommand
        {
            get
            {
                // Sections that have children are ignored here, so only leaf sections lead to the
                // inspection page.
                return _NavigateInspectionPageUWPCommand ?? (_NavigateInspectionPageUWPCommand = new DelegateCommand<InspectionTemplateSectionWrapper>((Obj) =>
                {
                    if (Obj.IsChildPresent)
                        return;
                    ExecuteNavigateInspectionPageCommand(Obj);
                }));
            }
        }
        public DelegateCommand SearchSectionCommand
        {
            get
            {
                return _SearchSectionCommand ?? (_SearchSectionCommand = new DelegateCommand(ExecuteSearchSectionCommand));
            }
        }
        #endregion
        #region Constructor
        /// <summary>
        /// The summary and comments popups are built with the same services as this page, so they
        /// share its navigation and data access.
        /// </summary>
        public SearchSectionViewModel(ILocalInspectionService localInspectionService, IPageDialogService pageDialogService,
            IServerConnectionService serverConnectionService,
            ISecurityService securityService, INavigationService navigationService,
            IExceptionService exceptionService, IConnectivityService connectivityService)
                : base(securityService, navigationService, exceptionService, connectivityService, false, -1)
        {
            Title = "Search Sections";
            _LocalInspectionService = localInspectionService;
            _pageDialogService = pageDialogService;
            this.ExecuteSummaryViewModel = new ExecuteSummaryViewModel(localInspectionService, pageDialogService,
                serverConnectionService, securityService,
                navigationService, exceptionService, connectivityService);
            this.CommentsPopupViewModel = new CommentsPopupViewModel(localInspectionService, pageDialogService,
                serverConnectionService, securityService,
                navigationService, exceptionService, connectivityService);
            // The page is marked as needing auto refresh and starts busy; LoadItemsAsync clears
            // IsBusy once a search has run.
            IsAutoRefreshingRequired = true;
            IsBusy = true;
        }
        #endregion

        /// <summary>
        /// Reloads the visit and completion level for vstId, rebuilds the list, then sends
        /// RefreshDetailsToken with true to any subscribers.
        /// </summary>
        public override async Task AutoRefresh()
        {
            VesVisitDetails = await _LocalInspectionService.GetVesVisitDetails(vstId, true);
            CompletionPercentage = await _LocalInspectionService.GetVeselInspectioncompletionlevel(vstId);
            await InitializeListSource();
            MessagingCenter.Send(this, MessagingTokens.RefreshDetailsToken, true);
        }

        /// <summary>
        /// Builds wrappers for the sections whose hierarchy has at least two levels.
        /// </summary>
        protected override async Task<List<InspectionTemplateSectionWrapper>> LoadItemsAsync()
        {
            // A blank search returns null without calling the service, which leaves the list
            // without items.
            if (string.IsNullOrWhiteSpace(SearchsectionText))
            {
                return null;
            }

            var sectionWrapperList = new List<InspectionTemplateSectionWrapper>();
            try
            {
                IsBusy = true;
                var sectionList = new List<InspectionTemplateSection>();
                var visSectionList = new List<VESInspectionSection>();
                // The service is queried only when a visit with a template id is loaded; otherwise
                // both lists stay empty and the result is an empty list.
                if (VesVisitDetails != null && !string.IsNullOrWhiteSpace(VesVisitDetails.TemplateId))
                {
                    sectionList = await _LocalInspectionService.GetInspectionTemplateSearchSections(VesVisitDetails.TemplateId, SearchsectionText, CanEditInspection);
                    visSectionList = await _LocalInspectionService.GetTopLevelSections(VesVisitDetails.VstID);
                     
                }
                if (sectionList != null && sectionList.Any())
                {
                    // Sorting by Sequence keeps the results in template order.
                    foreach (var item in sectionList.OrderBy(x => x.Sequence))
                    {
                        var sectionwrapper = new InspectionTemplateSectionWrapper(item);
                        sectionWrapperList.Add(sectionwrapper);
                    }

                    if (sectionWrapperList != null && sectionWrapperList.Any())
                    {
                        foreach (var item in sectionWrapperList)
                        {
                            var strSecNameCSVHIerarchy = item.Entity.SecNameCSVHIerarchy;
                            var strSeccodeCSVHIerarchy = item.Entity.SecCodeCSVHIerarchy;
                            // A section without a name path is treated as a single level made of
                            // its own name, and the same holds for codes, so both arrays always
                            // have at least one entry.
                            var strParentChild = !string.IsNullOrWhiteSpace(strSecNameCSVHIerarchy) ? strSecNameCSVHIerarchy.Split('>') : new string[] { item.Entity.Name };
                            var strCodeParentChild = !string.IsNullOrWhiteSpace(strSeccodeCSVHIerarchy) ? strSeccodeCSVHIerarchy.Split('>') : new string[] { item.Entity.Code };
                            // Trimming removes the spaces around each '>'. For example, names
                            // "Deck > Hatch > Cover" with codes "1 > 1.2 > 1.2.3" become Parent "1
                            // Deck", Child "1.2 Hatch" and SubChild "1.2.3 Cover".
                            for (int i = 0; i < strParentChild.Length; i++)
                            {
                                strParentChild[i] = strParentChild[i].Trim();
                            }

                            for (int i = 0; i < strCodeParentChild.Length; i++)
                            {
                                strCodeParentChild[i] = strCodeParentChild[i].Trim();
                            }

                            
                            if (strParentChild.Any() && strCodeParentChild.Any())
                            {
                                item.ParentSectionname = strCodeParentChild[0] + " " + strParentChild[0];
                                // With fewer than two levels in either path, only the parent name
                                // is set and the child name is not assigned here.
                                if (strParentChild.Count() <= 1 || strCodeParentChild.Length <= 1)
                                    continue;
                                item.ChildSectionname = strCodeParentChild[1] + " " + strParentChild[1];
                                // Deeper levels are filled only when the name path and the code
                                // path have the same length of three, four or five. Mismatched
                                // lengths, or six or more levels, fill only the parent and child
                                // names.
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
            }
            catch (Exception ex)
            {
                // Errors are reported through ExceptionService, and whatever wrappers were built
                // before the failure are still returned.
                ExceptionService.Error(GetType().Name, ex, true);
            }
            // Reached after both success and failure, so the busy indicator is always cleared once
            // a search has run.
            IsBusy = false;
            // Only wrappers with a child name are kept, so matches that stand at the top level
            // alone are dropped from the results.
            return sectionWrapperList?.Where(x => !string.IsNullOrWhiteSpace(x.ChildSectionname)).ToList();
        }
        /// <summary>
        /// Loads the visit state only when the navigation parameters carry VstId; without it, vstId
        /// and VesVisitDetails keep their earlier values.
        /// </summary>
        public override async Task Initialize()
        {
            if (NavigationParameters != null && NavigationParameters.Any())
            {
                if (NavigationParameters.ContainsKey(NavigationParams.VstId))
                {
                    vstId = NavigationParameters.GetValue<string>(NavigationParams.VstId);
                    VesVisitDetails = await _LocalInspectionService.GetVesVisitDetails(vstId, true);
                    // Editing is allowed only while the visit has not been synced, transferred
                    // over USB or exported.
                    CanEditInspection = !VesVisitDetails.IsDataSynced && !VesVisitDetails.IsUsbdatatransfer &&
                        !VesVisitDetails.IsExporteddata;

                    CompletionPercentage = await _LocalInspectionService.GetVeselInspectioncompletionlevel(vstId);
                }
            }
        }
        #region Private Methods
        /// <summary>
        /// Opens the summary popup for the tapped visit; a payload that is not a VesVisit leaves
        /// SelectedVesVisit null.
        /// </summary>
        private async void ExecuteNavigateSummaryCommandd(object tappedContent)
        {
            // The popup is opened and its edit flag set before its Initialize is awaited.
            ExecuteSummaryViewModel.IsPopupOpen = true;
            ExecuteSummaryViewModel.CanEditInspection = CanEditInspection;
            ExecuteSummaryViewModel.SelectedVesVisit = tappedContent as VesVisit;
            await ExecuteSummaryViewModel.Initialize();
        }
        private async void ExecuteOpenCommentsPopupCommand(object tappedContent)
        {
            CommentsPopupViewModel.IsPopupOpen = true;
            CommentsPopupViewModel.CanEditInspection = CanEditInspection;
            // A string payload leaves the popup's VisId and InspectionDetails as they were set by
            // the last open; only a VESInspectionSection replaces them.
            if (tappedContent is string)
            { }
            else if (tappedContent is VESInspectionSection)
            {
                VESInspectionSection entity = (tappedContent as VESInspectionSection);
                CommentsPopupViewModel.VisId = entity.VisID;
                CommentsPopupViewModel.InspectionDetails = entity;
            }
            await CommentsPopupViewModel.Initialize();
        }
        /// <summary>
        /// Asks for confirmation and then deletes the visit's report.
        /// </summary>
        private async void ConfirmDeleteReport()
        {
            IsBusy = true;
            try
            {
                if (VesVisitDetails != null)
                {
                    // A visit whose data is synced but whose documents are not gets the
                    // pending-attachments warning; every other visit gets the data-loss warning.
                    string confirmMessage = (VesVisitDetails.IsDataSynced == true && VesVisitDetails.IsDocumentSynced == false) ?
                        "Attachment sync is pending. Are you sure you want to delete this inspection?" :
                        "Saved data would be lost. Are you sure you want to delete this inspection?";
                    var confirm = await _pageDialogService.DisplayAlertAsync("Confirm", confirmMessage,
                                    "Yes", "No");
                    if (confirm)
                    {
                        bool Success = await _LocalInspectionService.DeleteInspectionReportById(VesVisitDetails.VstID);
                        // On success the page shows the message, broadcasts a refresh and
                        // navigates back; on failure or a declined prompt it stays on the page.
                        if (Success)
                        {
                            await _pageDialogService.DisplayAlertAsync("Success", Constants.InspectionReportDeletedSuccessMessage, "OK");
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
            catch (Exception ex) { ExceptionService.Error(GetType().Name, ex, true); }
            // Runs on every path, including after an exception, so the busy state is always
            // cleared.
            IsBusy = false;
        }
        private async void ExecuteEditCommand()
        {
            // Editing the plan requires network access; without it the user is told and nothing is
            // navigated.
            if (!CommonFunctions.IsInternetAvailable())
            {
                await _pageDialogService.DisplayAlertAsync("No Internet", Constants.NoNetworkAccess, "OK");
                return;
            }
            // The edit page receives the visit id and a flag marking this page as the one it was
            // opened from.
            if (VesVisitDetails != null)
            {
                NavigationParameters parameter = new NavigationParameters();
                parameter.Add(NavigationParams.VstId, VesVisitDetails.VstID);
                parameter.Add(NavigationParams.IsFromMasterSectionPage, true);
                var res = await NavigateAsync(PageLibrary.AddEditPlanInspectionPage, parameter);
            }
        }
        /// <summary>
        /// Last section tapped in either navigate method; the two methods share it.
        /// </summary>
        InspectionTemplateSectionWrapper selectedSection = null;
        private async void ExecuteNavigateInspectionPageCommand(object tappedItem)
        {
            // Only section wrappers are handled; any other or null payload is ignored.
            if (tappedItem != null && tappedItem is InspectionTemplateSectionWrapper)
            {
                 selectedSection = tappedItem as InspectionTemplateSectionWrapper;
                SectionHierarchy sectionsTree = selectedSection.InspectionDetail;


                // When the section has an id, its tree is rebuilt from the first hierarchy entry
                // the service returns for this visit. Otherwise the wrapper's own InspectionDetail
                // is passed on.
                if (!string.IsNullOrWhiteSpace(selectedSection.Entity.SectionId))
                {
                    var childinspectionList =  await _LocalInspectionService.GetSectionHierarchy(VesVisitDetails.VstID, selectedSection.Entity.SectionId);
                    var chi = childinspectionList.FirstOrDefault();
                    sectionsTree = new SectionHierarchy(chi);
                }
                 
                NavigationParameters parameter = new NavigationParameters();
                parameter.Add(NavigationParams.SectionEquipment, sectionsTree);
                parameter.Add(NavigationParams.TemplateId, selectedSection.Entity.TemplateId);
                parameter.Add(NavigationParams.VstId, _VesVisitDetails.VstID);
                // HasChilds is added only when a tree exists, so the target page must handle a
                // missing key.
                if (sectionsTree != null)
                {
                    parameter.Add(NavigationParams.HasChilds, sectionsTree.HasChild);
                }
                parameter.Add(NavigationParams.IsFromMasterSectionPage, true);
                // The synced flag is read with a null check and is null when no visit is loaded.
                parameter.Add(NavigationParams.IsSynced, _VesVisitDetails?.IsDataSynced);
                var res = await NavigateAsync(PageLibrary.InspectionTabPage, parameter);
            }
        }
        /// <summary>
        /// Opens the question list for the tapped section, using the wrapper's InspectionDetail as
        /// it is, without asking the service for its hierarchy.
        /// </summary>
        private async void ExecuteNavigateViewQuestionsPageCommand(object tappedItem)
        {
            if (tappedItem != null && tappedItem is InspectionTemplateSectionWrapper)
            {
                selectedSection = tappedItem as InspectionTemplateSectionWrapper;
                 SectionHierarchy sectionsTree = selectedSection.InspectionDetail;
                NavigationParameters parameter = new NavigationParameters();
                parameter.Add(NavigationParams.SectionEquipment, sectionsTree);
                parameter.Add(NavigationParams.VstId, _VesVisitDetails.VstID);
                var res = await NavigateAsync(PageLibrary.ViewQuestionListPage, parameter);
            }
        }
        private async void ExecuteSearchSectionCommand()
        {
        }
        /// <summary>
        /// Uses IsNullOrEmpty, so text of only spaces still shows the clear button even though a
        /// search with it returns nothing.
        /// </summary>
        private void SetClearButtonVisible()
        {
            IsClearSearchVisible = !string.IsNullOrEmpty(SearchsectionText);
        }
        /// <summary>
        /// Clears the text through its backing field so that the property setter's AutoRefresh does
        /// not run. The change is raised by hand, then base.Initialize reloads, and with blank text
        /// LoadItemsAsync returns null.
        /// </summary>
        private async void ExecuteClearSearchCommand()
        {
            _SearchSectionText = null;
            RaisePropertyChanged("SearchsectionText");
            await base.Initialize();
            SetClearButtonVisible();
        }
        private async void ExecuteSearchCommand()
        {
            // The text is trimmed through the field to avoid the setter's side effects;
            // whitespace-only text is left as it is and still leads to an empty search.
            if (!string.IsNullOrWhiteSpace(SearchsectionText))
            {
                _SearchSectionText = _SearchSectionText?.Trim();
                RaisePropertyChanged("SearchsectionText");
            }
            // Reloads through the base class whether or not the text was trimmed, then updates the
            // clear button for the final text.
            await base.Initialize();
            SetClearButtonVisible();
        }
        #endregion
    }
}
