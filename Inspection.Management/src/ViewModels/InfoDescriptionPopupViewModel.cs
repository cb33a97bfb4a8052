namespace Inspection.Management.ViewModels
{
    using Prism.Commands;
    using Prism.Navigation;
    using Prism.Services;
    using Inspection.Management.Common;
    using Inspection.Management.Model.Entities.Dbo;
    using Inspection.Management.Model.Entities.Shared;
    using Inspection.Management.Services;
    using Inspection.Management.Services.DependencyService;
    using Inspection.Management.ViewModels.Base;
    using System;
    using System.Threading.Tasks;

    /// <summary>
    ///     The InfoDescriptionPopupViewModel class.
    /// </summary>
    /// <seealso cref="Inspection.Management.ViewModels.Base.BaseViewModel" />
    public class InfoDescriptionPopupViewModel : BaseViewModel
    {
        #region Events

        public Action<bool> PopupSaveSuccessExecuted;

        #endregion

        #region Fields

        private readonly ILocalInspectionService _LocalInspectionService;
        private readonly IServerConnectionService _ServerConnectionService;
        private readonly IPageDialogService _pageDialogService;
        private VESInspectionSection _InspectionSection;
        private SectionHierarchy _SectionHierarchyDetails;
        private VESInspectionSection _InspectionDetails;

        private string _SubSectionClick;
        private string _VisId;
        private bool _IsInfoPopupOpen;
        private string _Comments;
        private string _SecDescription;
        private bool _CanEditInspection;

        #endregion

        /// <summary>
        /// Gets or sets the inspection details.
        /// </summary>
        /// <value>
        /// The inspection details.
        /// </value>
        public VESInspectionSection InspectionDetails
        {
            get { return _InspectionDetails; }
            set { SetProperty(ref _InspectionDetails, value); }
        }

        /// <summary>
        /// Gets or sets the section hierarchy details.
        /// </summary>
        /// <value>
        /// The section hierarchy details.
        /// </value>
        public SectionHierarchy SectionHierarchyDetails
        {
            get { return _SectionHierarchyDetails; }
            set { SetProperty(ref _SectionHierarchyDetails, value); }
        }

        /// <summary>
        ///     Gets or sets the sub section click.
        /// </summary>
        /// <value>
        ///     The sub section click.
        /// </value>
        public string SubSectionClick
        {
            get { return _SubSectionClick; }
            set { SetProperty(ref _SubSectionClick, value); }
        }

        /// <summary>
        ///     Gets or sets the vis identifier.
        /// </summary>
        /// <value>
        ///     The vis identifier.
        /// </value>
        public string VisId
        {
            get { return _VisId; }
            set { SetProperty(ref _VisId, value); }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether this instance is pop up open.
        /// </summary>
        public bool IsInfoPopupOpen
        {
            get { return _IsInfoPopupOpen; }
            set { SetProperty(ref _IsInfoPopupOpen, value); }
        }

        /// <summary>
        ///     Gets or sets the comments.
        /// </summary>
        /// <value>
        ///     The comments.
        /// </value>
        public string Comments
        {
            get { return _Comments; }
            set { value = CommonFunctions.CheckValidCharacters(value); SetProperty(ref _Comments, value); }
        }

        /// <summary>
        ///     Gets or sets the sec description.
        /// </summary>
        /// <value>
        ///     The sec description.
        /// </value>
        public string SecDescription
        {
            get { return _SecDescription; }
            set { value = CommonFunctions.CheckValidCharacters(value); SetProperty(ref _SecDescription, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance can edit inspection.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance can edit inspection; otherwise, <c>false</c>.
        /// </value>
        public bool CanEditInspection
        {
            get { return _CanEditInspection; }
            set { SetProperty(ref _CanEditInspection, value); }
        }

        #region Commands

        private DelegateCommand _InfoCancelCommand;
        public DelegateCommand InfoCancelCommand => _InfoCancelCommand ?? (_InfoCancelCommand = new DelegateCommand(ExecuteInfoCancelCommand));

        #endregion

        #region Constructor

        public InfoDescriptionPopupViewModel(ILocalInspectionService localInspectionService,
            IPageDialogService pageDialogService,
            IServerConnectionService serverConnectionService, ISecurityService securityService, INavigationService navigationService, IExceptionService exceptionService, IConnectivityService connectivityService, string title = null) : base(securityService, navigationService, exceptionService, connectivityService, title)
        {
            _LocalInspectionService = localInspectionService;
            _ServerConnectionService = serverConnectionService;
            this._pageDialogService = pageDialogService;
        }

        #endregion

        #region Public method

        public override async Task Initialize()
        {
            IsBusy = true;
            if (!string.IsNullOrWhiteSpace(VisId))
            {
                try
                {
                    _InspectionSection = await _LocalInspectionService.GetVesInspectionSectionDetailsById(VisId, true);
                    Comments = _InspectionSection?.Remark;
                    Title = _InspectionSection?.SectionDetails?.Code + "-" + _InspectionSection?.SectionDetails?.Name;
                    SecDescription = _InspectionSection?.SectionDetails?.SEC_Description;
                }
                catch (Exception ex)
                {
                    ExceptionService.Error(GetType().Name, ex);
                }
            }
            else
            {
                Comments = null;
            }

            IsBusy = false;
        }
        private void ExecuteInfoCancelCommand()
        {
            IsInfoPopupOpen = false;
        }
        #endregion

    }
}
