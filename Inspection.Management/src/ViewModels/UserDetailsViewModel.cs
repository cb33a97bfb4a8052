/*
 * Exposes the signed-in user's profile and primary role, taken from the security service, plus a
 * label saying whether the app runs as an office or a vessel user.
 */
using Inspection.Management.Common;
using Inspection.Management.Models;
using Inspection.Management.Services;
using Inspection.Management.ViewModels.Base;
using Prism.Navigation;
using Prism.Services;

namespace Inspection.Management.ViewModels
{
    public class UserDetailsViewModel : BaseViewModel
    {
        #region Properties
        UserProfile _UserProfile;
        public UserProfile UserProfile
        {
            get { return _UserProfile; }
            set { SetProperty(ref _UserProfile, value); }
        }

        UserRole _UserPrimaryRole;
        public UserRole UserPrimaryRole
        {
            get { return _UserPrimaryRole; }
            set { SetProperty(ref _UserPrimaryRole, value); }
        }

        /// <summary>
        /// Recomputed from the app configuration on every read and never raises change
        /// notification.
        /// </summary>
        public string UserType
        {
            get
            {
                return Model.Config.AppConfiguration.IsOfficeUser
                    ? "Office User" : "Vessel User";
            }
        }
        #endregion

        #region Constructor
        public UserDetailsViewModel(IPageDialogService pageDialogService,
            ILocalInspectionService localInspectionService,
            ISecurityService securityService,
            INavigationService navigationService,
            IExceptionService exceptionService,
            IConnectivityService connectivityService) : base(securityService, navigationService, exceptionService, connectivityService)
        {
            // A null security service leaves both values null; both are read once here and not
            // updated afterwards.
            UserProfile = securityService?.UserProfile;
            UserPrimaryRole = securityService?.UserPrimaryRole;
        }
        #endregion
    }
}
