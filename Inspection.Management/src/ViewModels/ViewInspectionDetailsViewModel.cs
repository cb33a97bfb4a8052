/*
 * Displays one vessel visit's details with only a close command. Initialize reads VstId from the
 * navigation parameters and loads the visit. It then attaches the visit's inspection completion
 * level and copies InPort into a bindable property. Nothing loads when VstId is absent or blank.
 */
using Inspection.Management.Common;
using Inspection.Management.Models.Entities.Dbo;
using Inspection.Management.Services;
using Inspection.Management.ViewModels.Base;
using Prism.Commands;
using Prism.Navigation;
using System.Linq;
using System.Threading.Tasks;

namespace Inspection.Management.ViewModels
{
    public class ViewInspectionDetailsViewModel : BaseViewModel
    {

        private ILocalInspectionService _LocalInspectionService;

        private VesVisit _VesVisitDetails;
        public VesVisit VesVisitDetails
        {
            get { return _VesVisitDetails; }
            set { SetProperty(ref _VesVisitDetails, value); }
        }
        private bool _InPort;
        public bool InPort
        {
            get { return _InPort; }
            set
            {
                SetProperty(ref _InPort, value); 
            }
        }

        #region Commands

        private DelegateCommand _CancelCommand;
        public DelegateCommand CancelCommand => _CancelCommand ?? (_CancelCommand = new DelegateCommand(ExecuteCancelCommand));

        #endregion

        public ViewInspectionDetailsViewModel(ILocalInspectionService localInspectionService,
             ISecurityService securityService,
             INavigationService navigationService,
            IExceptionService exceptionService,
            IConnectivityService connectivityService) : base(securityService, navigationService, exceptionService, connectivityService, "Add Inspection")
        {
            _LocalInspectionService = localInspectionService;
        }

        public override async Task Initialize()
        {
            if (NavigationParameters != null && NavigationParameters.Any())
            {
                if (NavigationParameters.ContainsKey(NavigationParams.VstId))
                {
                    // A missing or blank id leaves VesVisitDetails null and InPort false.
                    string VstId = NavigationParameters.GetValue<string>(NavigationParams.VstId);
                    if (!string.IsNullOrWhiteSpace(VstId))
                    {
                        VesVisitDetails = await _LocalInspectionService.GetVesVisitDetails(VstId, true, false);
                        // The completion level comes from a separate call and is stored on the
                        // visit object just loaded, so this call must follow the visit load.
                        VesVisitDetails.CompletionLevel = await _LocalInspectionService.GetVeselInspectioncompletionlevel(VstId);

                        // InPort copies the visit's flag once at load time; nothing here keeps the
                        // two in step afterwards.
                        InPort = VesVisitDetails.InPort;
                    }
                }
            }
        }


        /// <summary>
        /// Close btn press cmd executes
        /// </summary>
        private async void ExecuteCancelCommand()
        {
            // Returns to the previous page without saving anything.
            await NavigateBack();
        }


    }

}
