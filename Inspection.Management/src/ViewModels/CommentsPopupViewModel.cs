/*
 * Edits the remark of one inspection section inside a popup. The caller sets VisId, and optionally
 * InspectionDetails and the PopupSaveSuccessExecuted callback. Initialize then loads the section
 * from the local inspection service, builds the title from its code and name, and copies its
 * remark into Comments. Save requires non-blank text, writes it to the loaded section and persists
 * it, reports true, and mirrors the text into InspectionDetails. Cancel reports false; both cancel
 * and a successful save close the popup by clearing IsPopupOpen.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Inspection.Management.Common;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Services;
using Inspection.Management.Services.DependencyService;
using Inspection.Management.ViewModels.Base;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;

namespace Inspection.Management.ViewModels
{
    public class CommentsPopupViewModel : BaseViewModel
    {
        ILocalInspectionService _LocalInspectionService;
        IServerConnectionService _ServerConnectionService;
        IPageDialogService _pageDialogService;
        VESInspectionSection _InspectionSection;
        /// <summary>
        /// A second section object from the caller; after a successful save it receives the same
        /// remark and is then cleared.
        /// </summary>
        VESInspectionSection _InspectionDetails;
        public VESInspectionSection InspectionDetails { get => _InspectionDetails; set => SetProperty(ref _InspectionDetails, value); }
        string _VisId;
        public string VisId { get => _VisId; set => SetProperty(ref _VisId, value); }
        bool _IsPopupOpen;
        public bool IsPopupOpen { get => _IsPopupOpen; set => SetProperty(ref _IsPopupOpen, value); }
        string _Comments;
        public string Comments
        {
            get => _Comments; set
            {
                // Every assignment, including the one in Initialize, is passed through
                // CommonFunctions.CheckValidCharacters before it is stored.
                value = CommonFunctions.CheckValidCharacters(value);
                SetProperty(ref _Comments, value);
            }
        }
        bool _CanEditInspection;
        public bool CanEditInspection { get => _CanEditInspection; set => SetProperty(ref _CanEditInspection, value); }
        /// <summary>
        /// Invoked with true after a save that did not throw and with false on cancel; not invoked
        /// when the comment is blank.
        /// </summary>
        public Action<bool> PopupSaveSuccessExecuted;
        #region Constructor
        public CommentsPopupViewModel(ILocalInspectionService localInspectionService, IPageDialogService pageDialogService, IServerConnectionService serverConnectionService, ISecurityService securityService, INavigationService navigationService, IExceptionService exceptionService, IConnectivityService connectivityService, string title = null) : base(securityService, navigationService, exceptionService, connectivityService, title)
        {
            _LocalInspectionService = localInspectionService;
            _ServerConnectionService=serverConnectionService;
            _pageDialogService = pageDialogService;
        }
        #endregion
        #region Execution Methods
        public override async Task Initialize()
        {
            IsBusy = true;
            // With a blank VisId nothing is loaded and only Comments is cleared;
            // _InspectionSection keeps whatever it held before.
            if (string.IsNullOrWhiteSpace(VisId) == false)
            {
                try
                {
                    _InspectionSection = await _LocalInspectionService.GetVesInspectionSectionDetailsById(VisId, true);
                    // For code "A1" and name "Roof" the title is "A1-Roof"; if the section is null
                    // both parts concatenate as empty, giving "-".
                    Title = _InspectionSection?.SectionDetails?.Code + "-" + _InspectionSection?.SectionDetails?.Name;
                    Comments = _InspectionSection?.Remark;
                }
                catch (Exception ex)
                {
                    // Load errors are logged and not rethrown, so IsBusy is still reset below.
                    ExceptionService.Error(GetType().Name, ex);
                }
            }
            else
            {
                Comments = null;
            }
            IsBusy = false;
        }
        DelegateCommand _SaveCommand;
        /// <summary>
        /// The command is created on first access and cached, so bindings always see the same
        /// instance.
        /// </summary>
        public DelegateCommand SaveCommand => _SaveCommand ?? (_SaveCommand = new DelegateCommand(ExecuteSaveCommandAsync));
        DelegateCommand _CancelCommand;
        public DelegateCommand CancelCommand => _CancelCommand ?? (_CancelCommand = new DelegateCommand(ExecuteCancelCommand));
        void ExecuteCancelCommand()
        {
            PopupSaveSuccessExecuted?.Invoke(false);
            IsPopupOpen = false;
        }
        async void ExecuteSaveCommandAsync()
        {
            Comments = CommonFunctions.CheckValidCharacters(Comments);
            // The blank test uses the checked value, so text that is empty or whitespace after the
            // check shows an alert and saves nothing.
            if (string.IsNullOrWhiteSpace(Comments))
            {
                await _pageDialogService.DisplayAlertAsync("Failed", "Please enter the comments.", "OK");
                return;
            }
            IsBusy = true;
            try
            {
                _InspectionSection.Remark = Comments;
                await _LocalInspectionService.SaveVesInspectionSectionDetails(_InspectionSection);
                // Reports true only when the save did not throw; if it throws, the error is shown
                // and the popup stays open with the typed text.
                PopupSaveSuccessExecuted?.Invoke(true);
                if (InspectionDetails != null)
                {
                    InspectionDetails.Remark = Comments;
                    // Clearing the reference means a later save on this instance does not update
                    // that object again.
                    InspectionDetails = null;
                }
            }
            catch (Exception ex)
            {
                ExceptionService.Error(GetType().Name, ex);
                IsBusy = false;
                return;
            }
            IsBusy = false;
            IsPopupOpen = false;
        }
        #endregion
    }
}
