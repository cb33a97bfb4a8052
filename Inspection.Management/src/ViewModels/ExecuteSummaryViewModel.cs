using Inspection.Management.Common;
using Inspection.Management.Models.Entities.Dbo;
using Inspection.Management.Services;
using Inspection.Management.Services.DependencyService;
using Inspection.Management.ViewModels.Base;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Threading.Tasks;

namespace Inspection.Management.ViewModels
{
    /// <summary>
    /// Loads the visit's executive summary from local storage for editing and saves it back onto
    /// the selected visit.
    /// </summary>
    public class ExecuteSummaryViewModel : BaseViewModel
    {
        #region Common Declarations 
        /// <summary>
        /// iLocal Inspection Service object to access the local inspection service methods
        /// </summary>
        private ILocalInspectionService _LocalInspectionService;
        /// <summary>
        /// IServer Connection Service object to access the server inspection service methods
        /// </summary>
        private IServerConnectionService _ServerConnectionService;

        /// <summary>
        /// Page dialog service object to show message.
        /// </summary>
        private Prism.Services.IPageDialogService _pageDialogService;
        /// <summary>
        /// Selected vesvisit.
        /// </summary>
        private VesVisit _SelectedVesVisit;
        /// <summary>
        /// Selected vesvisit.
        /// </summary>
        public VesVisit SelectedVesVisit
        {
            get => _SelectedVesVisit;
            set => SetProperty(ref _SelectedVesVisit, value);
        }
        /// <summary>
        /// Show or hide the Comment popup
        /// </summary>
        private bool _IsPopupOpen;
        /// <summary>
        /// Show or hide the Comment popup
        /// </summary>
        public bool IsPopupOpen
        {
            get => _IsPopupOpen;
            set
            {
                SetProperty(ref _IsPopupOpen, value);
            }
        }

        private string _ExecutiveSummary;
        public string ExecutiveSummary
        {
            get => _ExecutiveSummary;
            set
            {
                // Every assignment is filtered, including the value loaded in Initialize. The
                // saved text can therefore differ from what was typed.
                value = CommonFunctions.CheckValidCharacters(value);
                SetProperty(ref _ExecutiveSummary, value);
            }
        }
        private bool _CanEditInspection;
        public bool CanEditInspection
        {
            get => _CanEditInspection;
            set => SetProperty(ref _CanEditInspection, value);
        }
        /// <summary>
        /// Save command for save the comment
        /// </summary>
        private DelegateCommand _SaveCommand;
        /// <summary>
        /// Save command for save the comment
        /// </summary>
        public DelegateCommand SaveCommand => _SaveCommand ?? (_SaveCommand = new DelegateCommand(ExecuteSaveCommandAsync));

        /// <summary>
        /// Cancel command to close the popup
        /// </summary>
        private DelegateCommand _CancelCommand;
        /// <summary>
        /// Cancel command to close the popup
        /// </summary>
        public DelegateCommand CancelCommand => _CancelCommand ?? (_CancelCommand = new DelegateCommand(ExecuteCancelCommand));


        #endregion
        public ExecuteSummaryViewModel(ILocalInspectionService localInspectionService,Prism.Services.IPageDialogService pageDialogService,IServerConnectionService serverConnectionService, ISecurityService securityService, INavigationService navigationService, IExceptionService exceptionService, IConnectivityService connectivityService, string title = null) : base(securityService, navigationService, exceptionService, connectivityService, title, null)
        {
            _LocalInspectionService = localInspectionService;
            _ServerConnectionService = serverConnectionService;
            _pageDialogService = pageDialogService;
        }
        public async override Task Initialize()
        {
            IsBusy = true;

            try
            {
                // Reads a stored copy by VstID instead of using the summary on SelectedVesVisit.
                // With no selected visit a null id is passed, and a missing record leaves the
                // summary null.
                VesVisit vesVisit = await _LocalInspectionService.GetVesVisitDetails(_SelectedVesVisit?.VstID);
                ExecutiveSummary = vesVisit?.ExecuteSummary;
            }
            catch (Exception ex)
            {
                ExceptionService.Error(GetType().Name, ex);
            }          

            IsBusy = false;
        }
        private void ExecuteCancelCommand()
        {
            IsPopupOpen = false;
        }
        /// <summary>
        /// The try covers every await, so a failure is logged and reported with an alert. The popup
        /// stays open after a failure.
        /// </summary>
        private async void ExecuteSaveCommandAsync()
        {
            IsBusy = true;

            try
            {
                // This writes onto the shared SelectedVesVisit instance. Holders of that object
                // see the new summary even if the save then fails.
                VesVisit vesvisit = _SelectedVesVisit;
                vesvisit.ExecuteSummary = ExecutiveSummary;
                await _LocalInspectionService.SaveVesselVisit(vesvisit);
                // The alert is shown only after the local save completes.
                await _pageDialogService.DisplayAlertAsync("Success", "Executive summary saved successfully.", "OK");
                IsPopupOpen = false;
            }
            catch (Exception ex)
            {
                ExceptionService.Error(GetType().Name, ex);
                await _pageDialogService.DisplayAlertAsync("Error", "Executive summary could not be saved.", "OK");
            }

            // This runs after the catch as well, so busy is cleared whether or not the save
            // succeeded.
            IsBusy = false;
        }
    }
    
}
