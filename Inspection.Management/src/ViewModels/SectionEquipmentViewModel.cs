/*
 * Shows an expandable tree of inspection sections and equipment under one parent section of a
 * visit, read from the local inspection service. Initialize runs LoadTree, which reads the
 * navigation parameters, builds the filtered root nodes and fills in their child flags. Deeper
 * levels load lazily through SetChildren and LoadChildren, either from the tree's load-on-demand
 * command or from a node tap. Opening a node stores its entity in SelectedVesSectionDetails. When
 * the inspection tab sends RefreshDetailsToken, or this page is reached again with SectionDetails,
 * CheckAndSetParentInspectionComplete copies the completion flags onto that entity and refreshes
 * completion state along the node's hierarchy path. isNodeSelectedOnce blocks repeat navigation
 * until OnNavigatedTo resets it.
 */
using Inspection.Management.Common;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Model.Entities.Shared;
using Inspection.Management.Models.Entities.Dbo;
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
using Telerik.XamarinForms.DataControls.TreeView;
using Telerik.XamarinForms.DataControls.TreeView.Commands;
using Xamarin.Forms;

namespace Inspection.Management.ViewModels
{
    public class SectionEquipmentViewModel : BaseViewModel
    {
        #region Member Variables

        /// <summary>
        /// Source of every section, equipment and completion query in this view model.
        /// </summary>
        private ILocalInspectionService _LocalInspectionService;
        private IPageDialogService _pageDialogService;
        private ObservableCollection<SectionHierarchy> _SectionHierarchies = new ObservableCollection<SectionHierarchy>();
        private List<PendingFilters> _PendingFilterlist;
        /// <summary>
        /// Set when node navigation starts, cleared in OnNavigatedTo, and read by the CanExecute of
        /// NavigateInspectionPageCommand.
        /// </summary>
        private bool isNodeSelectedOnce = false;

        #region Popup
        private bool _IsInfoPopupOpen;
        private InfoDescriptionPopupViewModel _InfoDescriptionPopupViewModel;
        #endregion
        #endregion

        #region Properties

        /// <summary>
        /// Visit read in LoadTree from vstId. Its VstID and IsDataSynced are passed to the
        /// inspection tab page, and it stays null until LoadTree has run.
        /// </summary>
        public VesVisit _VesVisit { get; set; }

        /// <summary>
        /// Filters received through navigation. When the list is non-empty, LoadTree and
        /// LoadChildren drop every node that matches none of the chosen filters.
        /// </summary>
        public List<PendingFilters> PendingFilterlist
        {
            get { return _PendingFilterlist; }
            set
            {
                SetProperty(ref _PendingFilterlist, value);
            }
        }

        /// <summary>
        /// Root nodes bound to the tree. LoadTree clears and refills them, and Destroy sets them to
        /// null.
        /// </summary>
        public ObservableCollection<SectionHierarchy> SectionHierarchies
        {
            get { return _SectionHierarchies; }
            set
            {
                SetProperty(ref _SectionHierarchies, value);
            }
        }

        #region Popup

        public bool IsInfoPopupOpen
        {
            get { return _IsInfoPopupOpen; }
            set
            {
                SetProperty(ref _IsInfoPopupOpen, value);
            }
        }

        public InfoDescriptionPopupViewModel InfoDescriptionPopupViewModel
        {
            get { return _InfoDescriptionPopupViewModel; }
            set
            {
                SetProperty(ref _InfoDescriptionPopupViewModel, value);
            }
        }
        #endregion

        #endregion

        public SectionEquipmentViewModel(
            ILocalInspectionService localInspectionService,
            ISecurityService securityService,
            INavigationService navigationService,
            IExceptionService exceptionService,
            IPageDialogService pageDialogService,
             IServerConnectionService serverConnectionService,
            IConnectivityService connectivityService
            ) : base(securityService, navigationService, exceptionService,connectivityService)
        {
            _LocalInspectionService = localInspectionService;
            _pageDialogService = pageDialogService;

            // Removes any earlier handler this instance holds for the token before adding one, so
            // the callback is registered at most once.
            MessagingCenter.Unsubscribe<InspectionTabViewModel, VESInspectionSection>
            (this, MessagingTokens.RefreshDetailsToken);

            // The callback copies the returned completion state and rebroadcasts the token with
            // true from this view model. It then starts Initialize without awaiting it, so the
            // handler returns before the tree is rebuilt.
            MessagingCenter.Subscribe<InspectionTabViewModel, VESInspectionSection>
            (this, MessagingTokens.RefreshDetailsToken,
                (sender, arg) =>
                {
                    CheckAndSetParentInspectionComplete(arg);
                    MessagingCenter.Send(this, MessagingTokens.RefreshDetailsToken, true);
                    Initialize();
                });
            // One popup view model per instance, built on the same services.
            InfoDescriptionPopupViewModel = new InfoDescriptionPopupViewModel(localInspectionService, pageDialogService, serverConnectionService, securityService, navigationService, exceptionService, connectivityService);
        }

        #region Command
        #region Popup
        private DelegateCommand<object> _OpenInfoPopupCommand;
        public DelegateCommand<object> OpenInfoPopupCommand => _OpenInfoPopupCommand ??
                    (_OpenInfoPopupCommand = new DelegateCommand<object>(ExecuteOpenInfoPopupCommand));

        #endregion
        private DelegateCommand<object> _NavigateViewQuestionsCommand;

        public DelegateCommand<object> NavigateViewQuestionsCommand => _NavigateViewQuestionsCommand ??
                    (_NavigateViewQuestionsCommand = new DelegateCommand<object>(ExecuteNavigateViewQuestionsPageCommand));

        private DelegateCommand<object> _LoadOnDemandCommand;
        public DelegateCommand<object> LoadOnDemandCommand => _LoadOnDemandCommand ??
            (_LoadOnDemandCommand
             = new DelegateCommand<object>(ExecuteLoadOnDemandCommand, IsLoadOnDemandEnabled));

        private DelegateCommand<object> _SectionTappedCommand;
        public DelegateCommand<object> SectionTappedCommand => _SectionTappedCommand ??
            (_SectionTappedCommand = new DelegateCommand<object>(ExecuteSectionTappedCommand));

        private DelegateCommand<object> _NavigateInspectionPageCommand;
        /// <summary>
        /// Can execute only while no node navigation has started since the last OnNavigatedTo.
        /// </summary>
        public DelegateCommand<object> NavigateInspectionPageCommand => _NavigateInspectionPageCommand ??
            (_NavigateInspectionPageCommand = new DelegateCommand<object>(ExecuteNavigateInspectionPageCommand, val => isNodeSelectedOnce == false));

        /// <summary>
        /// Acts only on a TreeViewDataItem that wraps a SectionHierarchy and ignores any other
        /// argument. vstId comes from LoadTree, so it is null if LoadTree has not read the
        /// parameters.
        /// </summary>
        private async void ExecuteNavigateViewQuestionsPageCommand(object tappedItem)
        {
            if (tappedItem is TreeViewDataItem context && context.Item != null && context.Item is SectionHierarchy)
            {
                var sectionsTree = context.Item as SectionHierarchy;
                var parameter = new NavigationParameters();
                parameter.Add(NavigationParams.SectionEquipment, sectionsTree);
                parameter.Add(NavigationParams.VstId, vstId);
                var res = await NavigateAsync(PageLibrary.ViewQuestionListPage, parameter);
            }
        }

        /// <summary>
        /// The first tap loads children through SetChildren, which expands the node when children
        /// exist and marks it IsLoaded. Later taps only toggle IsCollapsed. The task from
        /// SetChildren is not awaited, so its own catch handles any error.
        /// </summary>
        private void ExecuteSectionTappedCommand(object tappedItem)
        {
            if (tappedItem is SectionHierarchy context)
            {
                if (!context.IsLoaded)
                {
                    SetChildren(context);
                }
                else
                {
                    context.IsCollapsed = !context.IsCollapsed;
                }
            }
        }

        /// <summary>
        /// Section details last received through the SectionDetails navigation parameter.
        /// </summary>
        private VESInspectionSection vesSectionDetails;
        /// <summary>
        /// Entity of the node last opened on the inspection tab page; returned completion flags are
        /// copied onto it.
        /// </summary>
        private VESInspectionSection SelectedVesSectionDetails;
        /// <summary>
        /// VisIDs split from VisIdCSVHIerarchy. CheckAndSetParentInspectionComplete sets them and
        /// SetChildNodeCompleted reads them, so both share them.
        /// </summary>
        private List<string> hierarchyIds;

        private async void ExecuteNavigateInspectionPageCommand(object tappedItem)
        {
            // The flag is set before the argument type is checked, so even an unsupported argument
            // blocks further navigation until OnNavigatedTo.
            if (isNodeSelectedOnce)
                return;
            isNodeSelectedOnce = true;

            if (tappedItem is TreeViewDataItem context && context.Item != null && context.Item is SectionHierarchy)
            {
                var sectionsTree = context.Item as SectionHierarchy;
                // Kept so completion flags can be written back when the inspection tab reports
                // changes.
                SelectedVesSectionDetails = sectionsTree.Entity;
                var parameter = new NavigationParameters();
                parameter.Add(NavigationParams.SectionEquipment, sectionsTree);
                parameter.Add(NavigationParams.TemplateId, templateId);
                // If the visit was not found, these parameters carry null.
                parameter.Add(NavigationParams.VstId, _VesVisit?.VstID);
                parameter.Add(NavigationParams.IsSynced, _VesVisit?.IsDataSynced);
                parameter.Add(NavigationParams.HasChilds,sectionsTree.HasChild);
                var res = await NavigateAsync(PageLibrary.InspectionTabPage, parameter);
            }
        }

        private bool IsLoadOnDemandEnabled(object parameter)
        {
            // Load-on-demand is allowed only for a SectionHierarchy whose HasChild was set by
            // LoadTree or LoadChildren.
            return parameter is TreeViewLoadOnDemandCommandContext context
                    && context.Item is SectionHierarchy
                    && ((SectionHierarchy)context.Item).HasChild;
        }

        private async void ExecuteLoadOnDemandCommand(object parameter)
        {
            // The parameter is cast directly, so it must be a TreeViewLoadOnDemandCommandContext.
            // A null item is handled inside SetChildren.
            var context = (TreeViewLoadOnDemandCommandContext)parameter;
            var item = context.Item as SectionHierarchy;
            await SetChildren(item);
            // Finish is called at the end to indicate that the operation is complete
            context?.Finish();
        }

        /// <summary>
        /// Marks the node as loading and gets its children on a pool thread through LoadChildren.
        /// It replaces Children with them in PtrCode order and expands the node. With an empty
        /// result, Children and IsCollapsed stay as they were. The finally marks the node IsLoaded
        /// even after an empty result or an error, so the tap handler then only toggles it.
        /// </summary>
        private async Task SetChildren(SectionHierarchy sectionHierarchy, TreeViewLoadOnDemandCommandContext context = null)
        {
            try
            {
                if (sectionHierarchy != null)
                {
                    sectionHierarchy.IsLoading = true;
                    var children = await Task.Run(() => LoadChildren(sectionHierarchy));
                    if (children != null && children.Any())
                    {
                        if (sectionHierarchy.Children == null)
                        {
                            sectionHierarchy.Children = new ObservableCollection<SectionHierarchy>();
                        }
                        // Clearing first keeps a reload from appending duplicates.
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
                ExceptionService.Error(this.GetType().Name, ex);
                // Reached only with a non-null node, because the try body does nothing for null.
                // Collapsing it hides a partly filled child list.
                sectionHierarchy.IsCollapsed = true;
            }
            finally
            {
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

        /// <summary>
        /// Queries the children of the node's VisID for vstId and wraps each one. Filtered-out
        /// items are skipped. Each kept child gets one more query to decide HasChild and its child
        /// completion flags, and its Level is set one deeper than the parent.
        /// </summary>
        private async Task<List<SectionHierarchy>> LoadChildren(SectionHierarchy sectionsTree)
        {
            // Blocks the calling thread for one second before querying. Both callers run this
            // method through Task.Run, so that thread is a pool thread.
            Task.Delay(1000).Wait();
            var res = await _LocalInspectionService.GetSubSectionWithEquipmentsByParentId(sectionsTree.Entity?.VisID, vstId);
            List<SectionHierarchy> children = new List<SectionHierarchy>();
            foreach (var item in res)
            {
                SectionHierarchy SectionInfo = new SectionHierarchy(item);
                // With filters, an item is kept only if it is pending for at least one chosen
                // filter, matched by exact name. Example with only Incomplete Ratings chosen:
                // ChildMandatoryCount 2 with IsChildRatingsFilled false is kept.
                // ChildMandatoryCount 0 with a ConductInspection other than the mandatory id is
                // skipped.
                if (PendingFilterlist != null && PendingFilterlist.Any())
                {
                    var conductManadatoryInspectionTypeId = EnumHelper.GetKeyValue(Model.Enums.InspectionConductType.ConductManditoryInspections);
                    if (!((PendingFilterlist.Any(x => x.FilterName == "Incomplete Ratings") && ((item.ChildMandatoryCount > 0 && !item.IsChildRatingsFilled)
                        || (item.ConductInspection == conductManadatoryInspectionTypeId && !item.IsRatingsFilled)))
                        || (PendingFilterlist.Any(x => x.FilterName == "Required Photographs") && ((item.ChildMandatoryCount > 0 && !item.IsChildPhotographsFilled)
                        || (item.ConductInspection == conductManadatoryInspectionTypeId && !item.IsPhotographsFilled)))
                        || (PendingFilterlist.Any(x => x.FilterName == "Incomplete Findings") && ((item.IsChildFindingRequired && !item.IsChildFindingsFilled)
                        || (item.IsFindingsRequired && !item.IsFindingsFilled)))
                        || (PendingFilterlist.Any(x => x.FilterName == "Required Questions") && item.ChildQuestionMandatoryCount > 0
                        && item.ChildQuestionMandatoryFilled != item.ChildQuestionMandatoryCount)))
                    {
                        continue;
                    }
                }
                
                // The result only decides HasChild. The two flag queries run only when at least
                // one grandchild exists; otherwise the flags keep their defaults.
                var section = await _LocalInspectionService.GetSubSectionWithEquipmentsByParentId(item.VisID, vstId);
                if (section != null && section.Any())
                {
                    SectionInfo.HasChild = section.Any();
                    SectionInfo.IsChildMandatory = await _LocalInspectionService.IsAnyChildMandatory(item.VisID);
                    SectionInfo.IsRootChildsCompleted = await _LocalInspectionService.IsChildCompleted(item.VisID);
                }

                // Level counts from the parent, so root children of a level-0 root get 1.
                SectionInfo.Level = sectionsTree.Level + 1;
                children.Add(SectionInfo);
            }
            return children;
        }

        private string secId = null;
        private string templateId = null;
        private string vstId = null;
        private string visId = null;
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            // Reset so a node can be opened again after returning to this page.
            isNodeSelectedOnce = false;
            base.OnNavigatedTo(parameters);
        }

        public override async Task Initialize()
        {
            // LoadTree catches its own exceptions, so IsBusy always returns to false.
            IsBusy = true;
            await LoadTree();
            IsBusy = false;
            await base.Initialize();
        }
        /// <summary>
        /// Works in two modes. If SectionDetails is present, this is a return from the inspection
        /// tab: it updates completion and broadcasts a refresh but leaves the tree untouched.
        /// Otherwise it reads the ids and filters and rebuilds the root level.
        /// </summary>
        private async Task LoadTree()
        {
            try
            {

                // With no navigation parameters, nothing is loaded and the tree keeps its current
                // contents.
                if (NavigationParameters != null &&
                    NavigationParameters.Any())
                {
                    if (NavigationParameters.ContainsKey(NavigationParams.SectionDetails))
                    {
                        vesSectionDetails = NavigationParameters.GetValue<VESInspectionSection>(NavigationParams.SectionDetails);
                        CheckAndSetParentInspectionComplete(vesSectionDetails);
                        MessagingCenter.Send(this, MessagingTokens.RefreshDetailsToken, true);
                    }
                    else
                    {
                        templateId = NavigationParameters.GetValue<string>(NavigationParams.TemplateId);
                        vstId = NavigationParameters.GetValue<string>(NavigationParams.VstId);
                        secId = NavigationParameters.GetValue<string>(NavigationParams.SectionId);
                        Title = NavigationParameters.GetValue<string>(NavigationParams.SectionName);
                        visId = NavigationParameters.GetValue<string>(NavigationParams.VesInpsectionSectionId);
                        PendingFilterlist = NavigationParameters.GetValue<List<PendingFilters>>(NavigationParams.PendingFilterlist);
                        // Loaded before the tree so that navigation from a node can pass the
                        // visit's id and sync state.
                        _VesVisit = await _LocalInspectionService.GetVesVisitDetails(vstId);

                        var sectionMappedEquipment = await _LocalInspectionService.GetSubSectionWithEquipmentsByParentId(visId, vstId);
                        if (SectionHierarchies == null)
                        {
                            SectionHierarchies = new ObservableCollection<SectionHierarchy>();
                        }
                        // Cleared before refilling, so a repeated Initialize does not duplicate
                        // roots.
                        SectionHierarchies.Clear();
                        if (sectionMappedEquipment != null && sectionMappedEquipment.Any())
                        {
                            var OrderedSectionEquipment = sectionMappedEquipment.Select(x => new SectionHierarchy(x)).ToList();

                            foreach (var item in OrderedSectionEquipment.OrderBy(x => x.PtrCode))
                            {
                                // Roots start collapsed; only a single remaining root is expanded
                                // below.
                                item.IsCollapsed = true;
                                item.IsRoot = true;
                                if (PendingFilterlist != null && PendingFilterlist.Any())
                                {
                                    var conductManadatoryInspectionTypeId = EnumHelper.GetKeyValue(Model.Enums.InspectionConductType.ConductManditoryInspections);
                                    // Same rule as in LoadChildren, except the photographs clause.
                                    // Here it compares counts: 3 mandatory photos with 2 completed
                                    // keeps the root, while 3 of 3 does not satisfy it.
                                    if (!((PendingFilterlist.Any(x => x.FilterName == "Incomplete Ratings") && ((item.Entity.ChildMandatoryCount > 0 && !item.Entity.IsChildRatingsFilled)
                                        || (item.Entity.ConductInspection == conductManadatoryInspectionTypeId && !item.Entity.IsRatingsFilled)))
                                        || (PendingFilterlist.Any(x => x.FilterName == "Required Photographs") && item.Entity.ChildPhotoMandatoryCount > 0
                                        && item.Entity.ChildPhotoMandatoryCount != item.Entity.ChildPhotoMandatoryCompletedCount)
                                        || (PendingFilterlist.Any(x => x.FilterName == "Incomplete Findings") && ((item.Entity.IsChildFindingRequired && !item.Entity.IsChildFindingsFilled)
                                        || (item.Entity.IsFindingsRequired && !item.Entity.IsFindingsFilled)))
                                        || (PendingFilterlist.Any(x => x.FilterName == "Required Questions") && item.Entity.ChildQuestionMandatoryCount > 0
                                        && item.Entity.ChildQuestionMandatoryFilled != item.Entity.ChildQuestionMandatoryCount)))
                                        {
                                            continue;
                                        }
                                }
                                SectionHierarchies.Add(item);
                            }
                        }
                        // Second pass after filtering, so the child queries run only for roots
                        // that are shown, one root at a time.
                        if (SectionHierarchies != null && SectionHierarchies.Any())
                        {
                            foreach (var item in SectionHierarchies)
                            {
                                var section = await _LocalInspectionService.GetSubSectionWithEquipmentsByParentId(item.Entity?.VisID, vstId);
                                if (section != null && section.Any())
                                {
                                    item.HasChild = section.Any();
                                    item.IsChildMandatory = await _LocalInspectionService.IsAnyChildMandatory(item.Entity?.VisID);
                                    item.IsRootChildsCompleted = await _LocalInspectionService.IsChildCompleted(item.Entity?.VisID);
                                }
                            }
                            // With exactly one root, it is expanded and its children are loaded
                            // right away. IsLoaded is not set here, so a later tap on this root
                            // goes through SetChildren again.
                            if (SectionHierarchies.Count() == 1)
                            {
                                SectionHierarchies.FirstOrDefault().IsCollapsed = false;
                                var children = await Task.Run(() => LoadChildren(SectionHierarchies.FirstOrDefault()));
                                if (children != null && children.Any())
                                {
                                    var singleRootNode = SectionHierarchies.FirstOrDefault();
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
                }
            }
            catch (Exception ex)
            {
                ExceptionService.Error(this.GetType().Name, ex);
            }
        }

        /// <summary>
        /// Callers do not await this async void method. It copies the returned completion flags
        /// onto the entity last opened so the bound node reflects them. It then follows the CSV
        /// hierarchy path to refresh IsRootChildsCompleted on the matching nodes.
        /// </summary>
        private async void CheckAndSetParentInspectionComplete(VESInspectionSection vesSectionDetails)
        {
            if (SelectedVesSectionDetails != null)
            {
                SelectedVesSectionDetails.VisIsInspectioncompleted = vesSectionDetails.VisIsInspectioncompleted;
                SelectedVesSectionDetails.VisCouldNotInspect = vesSectionDetails.VisCouldNotInspect;
            }
            // Example: a hierarchy value of A,B,C yields three ids. Root A is refreshed, then its
            // loaded child B, then B's loaded child C.
            if (!string.IsNullOrWhiteSpace(vesSectionDetails.VisIdCSVHIerarchy))
            {
                hierarchyIds = vesSectionDetails.VisIdCSVHIerarchy.Split(',').ToList();
                if (hierarchyIds != null && hierarchyIds.Any())
                {
                    // Picks the first root whose VisID appears anywhere in the path.
                    var _selectedRootNode = SectionHierarchies.FirstOrDefault(x => hierarchyIds.Contains(x.Entity.VisID));
                    if (_selectedRootNode != null)
                    {
                        _selectedRootNode.IsRootChildsCompleted = await _LocalInspectionService.IsChildCompleted(_selectedRootNode.Entity.VisID);
                        await SetChildNodeCompleted(_selectedRootNode);
                    }
                }
            }
        }

        /// <summary>
        /// Recursive descent along hierarchyIds, which the caller must have set. At each level it
        /// refreshes the first loaded child on the path and recurses into it. It stops when no
        /// child matches. A node with no loaded children is refreshed in the else branch instead.
        /// </summary>
        private async Task SetChildNodeCompleted(SectionHierarchy selectedRootNode)
        {
            if (selectedRootNode != null)
            {
                if (selectedRootNode.Children != null && selectedRootNode.Children.Any())
                {
                    var selectedNode = selectedRootNode.Children.FirstOrDefault(x => hierarchyIds.Contains(x.Entity.VisID));
                    if (selectedNode != null)
                    {
                        selectedNode.IsRootChildsCompleted = await _LocalInspectionService.IsChildCompleted(selectedNode.Entity.VisID);
                        await SetChildNodeCompleted(selectedNode);
                    }
                }
                else
                {
                    selectedRootNode.IsRootChildsCompleted = await _LocalInspectionService.IsChildCompleted(selectedRootNode.Entity.VisID);
                }
            }
        }

        private async void ExecuteOpenInfoPopupCommand(object tappedContent)
        {
            // The popup opens before the details are set. For an argument of another type, it
            // shows whatever details were set earlier.
            this.InfoDescriptionPopupViewModel.IsInfoPopupOpen = true;
            // Accepts three shapes: a raw section entity, a hierarchy node, or a tree data item
            // wrapping a node. Each of the three sets VisId and InspectionDetails from the same
            // entity.
            if (tappedContent is VESInspectionSection)
            {
                var inspectionSection = tappedContent as VESInspectionSection;
                this.InfoDescriptionPopupViewModel.VisId = inspectionSection.VisID;
                this.InfoDescriptionPopupViewModel.InspectionDetails = inspectionSection;
            }
            else if (tappedContent is SectionHierarchy)
            {
                var entity = tappedContent as SectionHierarchy;
                this.InfoDescriptionPopupViewModel.VisId = entity.Entity.VisID;
                this.InfoDescriptionPopupViewModel.InspectionDetails = entity.Entity;
            }
            else if (tappedContent is TreeViewDataItem context
                       && context.Item != null && context.Item is SectionHierarchy)
            {
                var sectionsTree = context.Item as SectionHierarchy;
                this.InfoDescriptionPopupViewModel.VisId = sectionsTree.Entity.VisID;
                this.InfoDescriptionPopupViewModel.InspectionDetails = sectionsTree.Entity;
            }
            // Awaited, so any load work in the popup view model finishes before this command
            // completes.
            await this.InfoDescriptionPopupViewModel.Initialize();
        }
        #endregion

        public override void Destroy()
        {
            // Stops the messaging center from calling into this instance after the page is gone.
            MessagingCenter.Unsubscribe<InspectionTabViewModel, VESInspectionSection>
            (this, MessagingTokens.RefreshDetailsToken);
            if (SectionHierarchies != null)
            {
                // Cleared and then set to null, so bound views drop their nodes and later code
                // here sees null.
                SectionHierarchies.Clear();
                SectionHierarchies = null;
            }
            base.Destroy();
        }
    }
}
