/*
 * Builds and maintains a tree of inspection sub-sections and equipment for one visit, shown in a
 * Telerik tree view. On Initialize, LoadTree reads the navigation parameters, loads the root nodes
 * from the local inspection service, filters them by the pending flags and marks which ones have
 * children. It also expands the root when it is the only one. Deeper levels load lazily through
 * SetChildren and LoadChildren, triggered by the load-on-demand or tap commands. Opening a node's
 * inspection page records its entity in SelectedVesSectionDetails. When that page sends
 * RefreshDetailsToken, the completion marks along the returned VisID path are recomputed, a
 * refresh is echoed, and Initialize runs again.
 */
using Inspection.Management.Common;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Model.Entities.Shared;
using Inspection.Management.Model.Enums;
using Inspection.Management.Models.Entities.Dbo;
using Inspection.Management.Models.Helper;
using Inspection.Management.Services;
using Inspection.Management.ViewModels.Base;
using Newtonsoft.Json.Linq;
using Plugin.Clipboard;
using Prism.Commands;
using Prism.Navigation;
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
    /// <summary>
    /// View model for the sub-section and equipment tree; vstId, templateId, hierarchyIds and
    /// SelectedVesSectionDetails are shared between loading, navigation and the refresh handler.
    /// </summary>
    public class SubSectionEquipmentViewModel : BaseViewModel
    {
        #region Injection
        /// <summary>
        /// Source of every section query, the visit details and the mandatory and completion checks
        /// used by this view model.
        /// </summary>
        ILocalInspectionService _LocalInspectionService;
        #endregion

        #region Attributes
        /// <summary>
        /// Loaded in LoadTree's full-build branch; until then it is null, which is why its VstID
        /// and IsDataSynced are read with ?. when navigating.
        /// </summary>
        public VesVisit _VesVisit { get; set; }
        string secId = null;
        string templateId = null;
        /// <summary>
        /// Visit id passed to every sub-section query and to the question list page.
        /// </summary>
        string vstId = null;
        /// <summary>
        /// Id of the parent section whose sub-sections become the root nodes.
        /// </summary>
        string visId = null;
        #endregion

        #region Properties
        /// <summary>
        /// Root nodes of the tree; Destroy sets this to null, so LoadTree recreates it when needed.
        /// </summary>
        public ObservableCollection<SectionHierarchy> SectionHierarchies
        {
            get { return _SectionHierarchies; }
            set { SetProperty(ref _SectionHierarchies, value); }
        }
        ObservableCollection<SectionHierarchy> _SectionHierarchies = new ObservableCollection<SectionHierarchy>();
        #endregion

        #region Command

        DelegateCommand<object> _LoadOnDemandCommand;
        DelegateCommand<object> _NavigateViewQuestionsCommand;
        DelegateCommand<object> _SectionTappedCommand;
        DelegateCommand<object> _NavigateInspectionPageCommand;
        SectionHierarchy previousItem = null;
        /// <summary>
        /// Pending filters from navigation; when all three are false, every root is shown.
        /// </summary>
        bool isPendingratings;
        bool isPendingfindings;
        bool isPendingphotographs;
        /// <summary>
        /// Can execute only for a SectionHierarchy node whose HasChild is true, so leaf nodes never
        /// ask the tree for children.
        /// </summary>
        public DelegateCommand<object> LoadOnDemandCommand => _LoadOnDemandCommand ?? (_LoadOnDemandCommand = new DelegateCommand<object>(ExecuteLoadOnDemandCommand, IsLoadOnDemandEnabled));
        public DelegateCommand<object> NavigateViewQuestionsCommand => _NavigateViewQuestionsCommand ?? (_NavigateViewQuestionsCommand = new DelegateCommand<object>(ExecuteNavigateViewQuestionsPageCommand));
        public DelegateCommand<object> SectionTappedCommand => _SectionTappedCommand ?? (_SectionTappedCommand = new DelegateCommand<object>(ExecuteSectionTappedCommand));
        public DelegateCommand<object> NavigateInspectionPageCommand => _NavigateInspectionPageCommand ?? (_NavigateInspectionPageCommand = new DelegateCommand<object>(ExecuteNavigateInspectionPageCommand));
        #endregion

        #region Ctor

        public SubSectionEquipmentViewModel(ILocalInspectionService localInspectionService,
            ISecurityService securityService,
            INavigationService navigationService,
            IExceptionService exceptionService,
            IConnectivityService connectivityService
            ) : base(securityService, navigationService, exceptionService, connectivityService)
        {
            _LocalInspectionService = localInspectionService;

            // Removes any earlier handler for this instance before subscribing, so one message
            // does not run the handler twice.
            MessagingCenter.Unsubscribe<InspectionTabViewModel, VESInspectionSection>(this, MessagingTokens.RefreshDetailsToken);

            // Completion recompute is not awaited, and the Task returned by Initialize is
            // discarded, so the tree rebuild can overlap it.
            MessagingCenter.Subscribe(this, MessagingTokens.RefreshDetailsToken, (InspectionTabViewModel sender, VESInspectionSection arg) =>
            {
                CheckAndSetParentInspectionComplete(arg);
                MessagingCenter.Send<SubSectionEquipmentViewModel, bool>(this, MessagingTokens.RefreshDetailsToken, true);
                Initialize();
            });
        }

        #endregion

        #region Commands methods
        /// <summary>
        /// First tap loads the node's children with no tree context; later taps only toggle
        /// IsCollapsed, because SetChildren always marks the node loaded.
        /// </summary>
        private void ExecuteSectionTappedCommand(object tappedItem)
        {
            if (tappedItem is SectionHierarchy sectionsTreetapped)
            {
                if (!sectionsTreetapped.IsLoaded)
                    _ = SetChildren(sectionsTreetapped, null);
                else
                    sectionsTreetapped.IsCollapsed = sectionsTreetapped.IsCollapsed ? false : true;
            }
        }

        /// <summary>
        /// Opens the question list for the tapped node, passing the node and the visit id.
        /// </summary>
        private async void ExecuteNavigateViewQuestionsPageCommand(object tappedItem)
        {
            TreeViewDataItem context = tappedItem as TreeViewDataItem;
            if (context != null && context.Item != null)
            {
                if (context.Item is SectionHierarchy sectionsTree)
                {

                    NavigationParameters parameter = new NavigationParameters();
                    parameter.Add(NavigationParams.SectionEquipment, sectionsTree);
                    parameter.Add(NavigationParams.VstId, vstId);

                    var res = await NavigateAsync(PageLibrary.ViewQuestionListPage, parameter);

                }
            }
        }

        private async void ExecuteNavigateInspectionPageCommand(object tappedItem)
        {
            TreeViewDataItem context = tappedItem as TreeViewDataItem;
            if (context != null && context.Item != null)
            {
                if (context.Item is SectionHierarchy sectionsTree)
                {
                    // Kept so CheckAndSetParentInspectionComplete can copy the completed and
                    // could-not-inspect flags back onto this entity when the inspection page
                    // reports.
                    SelectedVesSectionDetails = sectionsTree.Entity;
                     
                    NavigationParameters parameter = new NavigationParameters();
                    parameter.Add(NavigationParams.SectionEquipment, sectionsTree);
                    parameter.Add(NavigationParams.TemplateId, templateId);
                    parameter.Add(NavigationParams.VstId, _VesVisit?.VstID);
                    parameter.Add(NavigationParams.IsSynced, _VesVisit?.IsDataSynced);
                    parameter.Add(NavigationParams.HasChilds, sectionsTree.HasChild);

                    // HasChilds tells the inspection page whether the node has sub-sections, taken
                    // from the flag set during loading.
                    var res = await NavigateAsync(PageLibrary.InspectionTabPage, parameter);

                }
            }
        }

        private bool IsLoadOnDemandEnabled(object parameter)
        {
            TreeViewLoadOnDemandCommandContext context = parameter as TreeViewLoadOnDemandCommandContext;

            return (context != null && context.Item is SectionHierarchy && ((SectionHierarchy)context.Item).HasChild);
        }

        private void ExecuteLoadOnDemandCommand(object parameter)
        {
            // Relies on IsLoadOnDemandEnabled having accepted the parameter as a load-on-demand
            // context with a SectionHierarchy item.
            TreeViewLoadOnDemandCommandContext context = (TreeViewLoadOnDemandCommandContext)parameter;
            var sectionNode = (context.Item as SectionHierarchy);
            _ = SetChildren(sectionNode, context);
        }

        /// <summary>
        /// Sets IsLoading, gets the children on a worker thread, then replaces Children with them
        /// sorted by PtrCode and expands the node. An empty result leaves the existing children and
        /// collapse state alone. The finally block sets IsLoaded even after a failure, so later
        /// taps toggle instead of retrying. It also calls Finish so the tree view stops its own
        /// loading indicator.
        /// </summary>
        private async Task SetChildren(SectionHierarchy sectionHierarchy, TreeViewLoadOnDemandCommandContext context)
        {
            try
            {
                if (sectionHierarchy != null)
                {
                    sectionHierarchy.IsLoading = true;

                    var children = await Task.Run(() =>
                    {
                        return LoadChildren(sectionHierarchy);

                    });

                    if (children != null && children.Any())
                    {
                        if (sectionHierarchy.Children == null)
                            sectionHierarchy.Children = new ObservableCollection<SectionHierarchy>();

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
                // On failure the error is logged and the node is collapsed.
                ExceptionService.Error(GetType().Name, ex, true);
                if (sectionHierarchy != null)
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
        /// Queries the node's direct sub-sections, then runs one more query per child to learn
        /// whether that child has sub-sections; only then are the mandatory and completion checks
        /// run. Each child's Level is the parent's plus one, so roots at level L give children at
        /// L+1. The list is returned in query order; callers sort by PtrCode.
        /// </summary>
        private async Task<List<SectionHierarchy>> LoadChildren(SectionHierarchy sectionsTree)
        {
            // Blocks the current thread for a second; both callers run this method inside
            // Task.Run, so the wait happens off the UI thread.
            Task.Delay(1000).Wait();
            var res = await _LocalInspectionService.GetSubSectionWithEquipmentsByParentId(sectionsTree.Entity?.VisID, vstId);

            var children = new List<SectionHierarchy>();
            foreach (var item in res)
            {
                var SectionInfo = new SectionHierarchy(item);

                var section = await _LocalInspectionService.GetSubSectionWithEquipmentsByParentId(item.VisID, vstId);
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
        #endregion

        #region Override methods
        /// <summary>
        /// IsBusy stays true for the whole tree build; base.Initialize runs only after LoadTree has
        /// finished.
        /// </summary>
        public override async Task Initialize()
        {

            IsBusy = true;
            await LoadTree();
            IsBusy = false;

            await base.Initialize();
        }
        #endregion

        #region methods
        /// <summary>
        /// Section returned by the inspection page through the SectionDetails parameter.
        /// </summary>
        private VESInspectionSection vesSectionDetails;
        VESInspectionSection SelectedVesSectionDetails;
        /// <summary>
        /// Split VisID path from the last refresh; SetChildNodeCompleted reads it while walking
        /// down the tree.
        /// </summary>
        List<string> hierarchyIds;

        private async Task LoadTree()
        {
            try
            {
                if (NavigationParameters != null && NavigationParameters.Any())
                {
                    // Returning with SectionDetails only refreshes completion marks and notifies
                    // listeners; the full build runs only when that key is absent.
                    if (NavigationParameters.ContainsKey(NavigationParams.SectionDetails))
                    {
                        vesSectionDetails = NavigationParameters.GetValue<VESInspectionSection>(NavigationParams.SectionDetails);
                        CheckAndSetParentInspectionComplete(vesSectionDetails);
                        MessagingCenter.Send<SubSectionEquipmentViewModel, bool>(this, MessagingTokens.RefreshDetailsToken, true);

                    }
                    else
                    {
                        templateId = NavigationParameters.GetValue<string>(NavigationParams.TemplateId);
                        vstId = NavigationParameters.GetValue<string>(NavigationParams.VstId);
                        secId = NavigationParameters.GetValue<string>(NavigationParams.SectionId);
                        Title = NavigationParameters.GetValue<string>(NavigationParams.SectionName);
                        visId = NavigationParameters.GetValue<string>(NavigationParams.VesInpsectionSectionId);

                        isPendingratings = NavigationParameters.GetValue<bool>(NavigationParams.IsPendingratings);
                        isPendingfindings = NavigationParameters.GetValue<bool>(NavigationParams.IsPendingfindings);
                        isPendingphotographs = NavigationParameters.GetValue<bool>(NavigationParams.IsPendingphotographs);

                        _VesVisit = await _LocalInspectionService.GetVesVisitDetails(vstId, false, false);
                        var sectionMappedEquipment = await _LocalInspectionService.GetSubSectionWithEquipmentsByParentId(visId, vstId);

                        if (SectionHierarchies == null)
                            SectionHierarchies = new ObservableCollection<SectionHierarchy>();


                        // Clearing before filling avoids duplicated roots when Initialize runs
                        // again after a refresh message.
                        SectionHierarchies.Clear();
                        if (sectionMappedEquipment != null && sectionMappedEquipment.Any())
                        {
                            foreach (var item in sectionMappedEquipment.Select(x => new SectionHierarchy(x)).OrderBy(x => x.PtrCode))
                            {
                                // Every root starts collapsed; only a lone root is expanded
                                // further down.
                                item.IsCollapsed = true;
                                item.IsRoot = true;

                                if (
                                    isPendingratings == false &&
                                    isPendingfindings == false &&
                                    isPendingphotographs == false
                                    )
                                {
                                    SectionHierarchies.Add(item);
                                    continue;
                                }

                                var conductManadatoryInspectionTypeId = EnumHelper.GetKeyValue(InspectionConductType.ManadatoryInspection);

                                // The checks are chained with else-if, so a root is added at most
                                // once. For example, with isPendingratings true,
                                // ChildMandatoryCount 3 and IsChildRatingsFilled false, the root
                                // is added. A root with ChildMandatoryCount 0 can still be added
                                // by the photo or findings checks if those flags are set.
                                if (
                                    isPendingratings == true &&
                                    item.Entity.ChildMandatoryCount > 0 &&
                                    (item.Entity.IsChildRatingsFilled == false)
                                    )
                                    SectionHierarchies.Add(item);
                                else if (isPendingphotographs == true &&
                                    item.Entity.ChildPhotoMandatoryCount > 0 &&
                                    (item.Entity.ChildPhotoMandatoryCount != item.Entity.ChildPhotoMandatoryCompletedCount)
                                    )
                                    SectionHierarchies.Add(item);
                                else if (isPendingfindings == true &&
                                    (
                                        (item.Entity.IsChildFindingRequired == true &&
                                        item.Entity.IsChildFindingsFilled == false) ||
                                        (item.Entity.IsFindingsRequired == true && item.Entity.IsFindingsFilled == false)
                                    )
                                    )
                                    SectionHierarchies.Add(item);
                            }
                        }

                        //Child item loading
                        if (SectionHierarchies != null && SectionHierarchies.Any())
                        {
                            // Same per-node child probe as in LoadChildren, so roots show
                            // expanders and mandatory or completed marks before any are opened.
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

                            // A lone root is expanded and its children filled directly. IsLoaded
                            // is not set here, so a tap on it goes through SetChildren and queries
                            // the children again.
                            if (SectionHierarchies.Count() == 1)
                            {
                                SectionHierarchies.FirstOrDefault().IsCollapsed = false;
                                var children = await Task.Run(() =>
                                {
                                    return LoadChildren(SectionHierarchies.FirstOrDefault());

                                });
                                if (children != null && children.Any())
                                {
                                    var singleRootNode = SectionHierarchies.FirstOrDefault();

                                    if (singleRootNode.Children == null)
                                        singleRootNode.Children = new ObservableCollection<SectionHierarchy>();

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
                // Any failure is logged; roots already added stay in the tree.
                ExceptionService.Error(GetType().Name, ex, true);
            }
        }

        /// <summary>
        /// The flags are copied onto SelectedVesSectionDetails, which is set when a node opens the
        /// inspection page. VisIdCSVHIerarchy is a comma-separated path of VisIDs, for example
        /// "A,B,C". The root whose id is in that list gets its completion mark recomputed, and the
        /// walk then continues down through loaded children. Callers do not wait for this method to
        /// finish.
        /// </summary>
        private async void CheckAndSetParentInspectionComplete(VESInspectionSection vesSectionDetails)
        {
            // The parameter is dereferenced without a null check, so callers must pass a section.
            if (SelectedVesSectionDetails != null)
            {
                SelectedVesSectionDetails.VisIsInspectioncompleted = vesSectionDetails.VisIsInspectioncompleted;
                SelectedVesSectionDetails.VisCouldNotInspect = vesSectionDetails.VisCouldNotInspect;
            }

            // With an empty path, only the flag copy above takes effect.
            if (!string.IsNullOrWhiteSpace(vesSectionDetails.VisIdCSVHIerarchy))
            {
                hierarchyIds = vesSectionDetails.VisIdCSVHIerarchy.Split(',').ToList();

                if (hierarchyIds != null && hierarchyIds.Any())
                {
                    // Only the first root whose VisID appears anywhere in the path is refreshed.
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
        /// Follows the path through loaded children only: the first child whose VisID is in
        /// hierarchyIds gets its completion mark recomputed, and the walk recurses into it. A node
        /// with no loaded children has its own mark recomputed instead. With path "A,B" and root A
        /// holding loaded child B, B is queried in the loop and again when the recursion reaches B.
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

        /// <summary>
        /// Empties and drops the roots, then unsubscribes so refresh messages no longer reach this
        /// instance.
        /// </summary>
        public override void Destroy()
        {
            if (SectionHierarchies != null)
            {
                SectionHierarchies.Clear();
                SectionHierarchies = null;
            }
            MessagingCenter.Unsubscribe<InspectionTabViewModel, VESInspectionSection>(this, MessagingTokens.RefreshDetailsToken);
            base.Destroy();
        }
        #endregion
    }
}
