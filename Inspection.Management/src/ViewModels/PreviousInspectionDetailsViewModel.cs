/*
 * Shows the findings and condition ratings from the inspection before the current one for a
 * section. Initialize reads values from the navigation parameters, loads the current visit through
 * the local inspection service, then uses that visit's previous visit id to fetch findings into a
 * bound collection. The order of steps matters: findings are only loaded once VesVisitDetails is
 * set, because the previous visit id comes from it. The findings-info command opens a popup for a
 * tapped finding, and the cancel command toggles that popup.
 */
using Inspection.Management.Common;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Model.Entities.Shared;
using Inspection.Management.Model.Entities.Wrappers;
using Inspection.Management.Models.Entities.Dbo;
using Inspection.Management.Services;
using Inspection.Management.ViewModels.Base;
using Prism.Commands;
using Prism.Navigation;
using System.Threading.Tasks;
using System;
using System.Linq;
using System.Collections.ObjectModel;

namespace Inspection.Management.ViewModels
{
    internal class PreviousInspectionDetailsViewModel : BaseViewModel
    {
        /// <summary>
        /// These three ids come only from navigation parameters. They stay null when a key is
        /// absent, and the section and ptr ids are passed to the findings query even when null.
        /// </summary>
        private string _vstid;
        private string _SecId;
        private string _PtrId;
        private readonly ILocalInspectionService _localInspectionService;
        private SectionHierarchy _SectionHierarchy;
        private bool _IsCouldNotInspect;
        private InspectionTemplateScale _SelectedPreviousGeneralCondition;
        private InspectionTemplateScale _SelectedPreviousPerformanceCondition;
        private bool _IsPopupVisible;
        private VesVisit _VesVisitDetails;
        private ObservableCollection<RiskManDeficWrapper> _InspectionFindingList;
        private RiskManDeficWrapper _SelectedFinding;
        private DelegateCommand<object> _FindingsInfoCommand;
        private DelegateCommand _PopUpCancelCommand;

        public SectionHierarchy SectionHierarchy { get => _SectionHierarchy; set => SetProperty(ref _SectionHierarchy, value); }
        public bool IsCouldNotInspect { get => _IsCouldNotInspect; set => SetProperty(ref _IsCouldNotInspect, value); }
        public InspectionTemplateScale SelectedPreviousGeneralCondition { get => _SelectedPreviousGeneralCondition; set => SetProperty(ref _SelectedPreviousGeneralCondition, value); }
        public InspectionTemplateScale SelectedPreviousPerformanceCondition { get => _SelectedPreviousPerformanceCondition; set => SetProperty(ref _SelectedPreviousPerformanceCondition, value); }
        public bool IsPopupVisible { get => _IsPopupVisible; set => SetProperty(ref _IsPopupVisible, value); }
        public VesVisit VesVisitDetails { get => _VesVisitDetails; set => SetProperty(ref _VesVisitDetails, value); }
        public ObservableCollection<RiskManDeficWrapper> InspectionFindingList { get => _InspectionFindingList; set => SetProperty(ref _InspectionFindingList, value); }
        public RiskManDeficWrapper SelectedFinding { get => _SelectedFinding; set => SetProperty(ref _SelectedFinding, value); }

        /// <summary>
        /// The command is created on first access and the same instance is returned afterwards. The
        /// cancel command below works the same way.
        /// </summary>
        public DelegateCommand<object> FindingsInfoCommand =>
            _FindingsInfoCommand ?? (_FindingsInfoCommand = new DelegateCommand<object>(ExecuteFindingsInfoCommand));

        public DelegateCommand PopUpCancelCommand =>
            _PopUpCancelCommand ?? (_PopUpCancelCommand = new DelegateCommand(ExecutePopUpCancelCommand));

        public PreviousInspectionDetailsViewModel(ILocalInspectionService localInspectionService, ISecurityService securityService, INavigationService navigationService, IExceptionService exceptionService, IConnectivityService connectivityService)
             : base(securityService, navigationService, exceptionService, connectivityService)
        {
            Title = "Previous Inspection Details";
            _localInspectionService = localInspectionService;
        }

        /// <summary>
        /// Each value is taken only when its key is present, so a missing key leaves the field at
        /// its default (null or false). If there are no parameters at all, no visit is loaded and
        /// the findings list ends up empty. base.Initialize runs only after all data has loaded.
        /// </summary>
        public override async Task Initialize()
        {
            if (NavigationParameters != null && NavigationParameters.Any())
            {
                if (NavigationParameters.ContainsKey(NavigationParams.VstId))
                {
                    _vstid = NavigationParameters.GetValue<string>(NavigationParams.VstId);
                }

                if (NavigationParameters.ContainsKey(NavigationParams.SectionId))
                {
                    _SecId = NavigationParameters.GetValue<string>(NavigationParams.SectionId);
                }

                if (NavigationParameters.ContainsKey(NavigationParams.PtrId))
                {
                    _PtrId = NavigationParameters.GetValue<string>(NavigationParams.PtrId);
                }

                if (NavigationParameters.ContainsKey(NavigationParams.SelectedGeneralCondition))
                {
                    SelectedPreviousGeneralCondition = NavigationParameters.GetValue<InspectionTemplateScale>(NavigationParams.SelectedGeneralCondition);
                }
                if (NavigationParameters.ContainsKey(NavigationParams.SelectedPerformanceCondition))
                {
                    SelectedPreviousPerformanceCondition = NavigationParameters.GetValue<InspectionTemplateScale>(NavigationParams.SelectedPerformanceCondition);
                }
                if (NavigationParameters.ContainsKey(NavigationParams.IsCouldNotInspect))
                {
                    IsCouldNotInspect = NavigationParameters.GetValue<bool>(NavigationParams.IsCouldNotInspect);
                }

                if (NavigationParameters.ContainsKey(NavigationParams.SectionDetails))
                {
                    SectionHierarchy = NavigationParameters.GetValue<SectionHierarchy>(NavigationParams.SectionDetails);
                }

                // The visit lookup is skipped for a null, empty or whitespace id, which leaves
                // VesVisitDetails null.
                if (!string.IsNullOrWhiteSpace(_vstid))
                {
                    VesVisitDetails = await _localInspectionService.GetVesVisitDetails(_vstid);
                }
            }
            // This must follow the visit lookup, since the findings are keyed by
            // VesVisitDetails.VstIdPrevious rather than by _vstid.
            await GetFindingsList();
            await base.Initialize();
        }

        /// <summary>
        /// This flips the flag instead of clearing it. Calling it while the popup is hidden would
        /// show the popup.
        /// </summary>
        private void ExecutePopUpCancelCommand()
        {
            IsPopupVisible = !IsPopupVisible;
        }

        /// <summary>
        /// Arguments that are not a RiskManDeficWrapper, null included, are ignored, and the popup
        /// state is left unchanged.
        /// </summary>
        private async void ExecuteFindingsInfoCommand(object selectedItem)
        {
            if (selectedItem is RiskManDeficWrapper findingSelected)
            {
                IsPopupVisible = true;
                SelectedFinding = findingSelected;
            }
        }
        /// <summary>
        /// The existing collection is reused once created and only cleared and refilled. Views
        /// bound to it therefore see the changes through collection notifications rather than a
        /// property change.
        /// </summary>
        private async Task GetFindingsList()  //for previous section
        {
            if (InspectionFindingList == null)
                InspectionFindingList = new ObservableCollection<RiskManDeficWrapper>();

            InspectionFindingList.Clear();

            // When there is no visit or no previous visit id, the list stays empty after the clear
            // above.
            if (VesVisitDetails != null && !string.IsNullOrWhiteSpace(VesVisitDetails.VstIdPrevious))
            {
                // A null or empty result from the service also leaves the list empty.
                var val = await _localInspectionService.GetFindingsList(VesVisitDetails.VstIdPrevious, _SecId, _PtrId, true);
                if (val != null && val.Any())
                {
                    foreach (var findings in val)
                    {
                        // Each returned entity is wrapped one-to-one and added in the order the
                        // service returns it.
                        InspectionFindingList.Add(new RiskManDeficWrapper(findings));
                    }
                }
            }
        }
    }
}
