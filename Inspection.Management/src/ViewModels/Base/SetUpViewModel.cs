/*
 * Serves as the base view model for setup and login screens. It finds the server endpoints through
 * network service discovery, checks whether a newer app build exists, and stores login and session
 * data in the app settings store. InitiatizeConnectionAndCheckUpdate first resolves three
 * services, writes https endpoints into the injected service resources, and sends the user to the
 * server settings page on failure. It then asks the security service about updates and sets
 * IsAppUpdated from the reply. The Save methods share one pattern: they read a setting by a fixed
 * name, then update it if it exists or add it if it does not.
 */
using Inspection.Management.Common;
using Inspection.Management.Data.LocalDBOEntities;
using Inspection.Management.Model.Config;
using Inspection.Management.Models;
using Inspection.Management.Services;
using Inspection.Management.Services.DependencyService;
using Inspection.Management.Services.ServiceConstants;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using NsdResult = Inspection.Management.Models.NsdResult;

namespace Inspection.Management.ViewModels.Base
{
    public class SetUpViewModel : BaseViewModel
    {
        private DelegateCommand _updateCommand;
        private DelegateCommand _updateCancelCommand;
        ISettingService _SettingService;
        IPageDialogService _PageDialogService;
        IServerConnectionResolver _serverConnectionResolver;
        /// <summary>
        /// Protected so subclasses can reach it; SaveVesselDetails and SaveSiteInfoDetails read its
        /// VesselDetails and SiteInfoDetails.
        /// </summary>
        protected IServerConnectionService _serverConnectionService;
        IDeviceInformation deviceInformation;
        /// <summary>
        /// Receives the token, data and document endpoint URLs after discovery succeeds; this class
        /// writes them but never reads them.
        /// </summary>
        IServiceResources serviceResources;

        private const string AdminDashboardControlId = "160930D6-B92F-42B5-8ECA-7CACC09CEDBA";
        private const string ServicingTeamDashboardControlId = "CC5502F2-D6C9-4C14-A0AB-AEECBD987E6D";
        private const string HousekeeperDashboardControlId = "3EB615FE-3A83-4685-94B8-E02D86211AF5";
        /// <summary>
        /// True means no update is pending; it starts false until the update check, its error
        /// handler or CancelUpdate sets it.
        /// </summary>
        private bool _isAppUpdated = false;
        private bool _isPopUpOpen;
        private MobileAppUpdateResponse _appUpdateInfo;
        private string _appCurrentVersionname;
        /// <summary>
        /// A plain public field with no change notification; once CancelUpdate clears it, later
        /// calls to InitiatizeConnectionAndCheckUpdate skip the update request.
        /// </summary>
        public bool ToCheckAppUpdate = true;

        private ImageSource _Logo;

        public SetUpViewModel(INavigationService navigationService, IExceptionService exceptionService,
            ISecurityService securityService, IDeviceInformation deviceInformation,IConnectivityService connectivityService,
            ISettingService settingService, IPageDialogService pageDialogService,
            IServiceResources serviceResources, IServerConnectionResolver serverConnectionResolver, IServerConnectionService serverConnectionService) :
            base(securityService, navigationService, exceptionService, connectivityService)
        {
            this._SettingService = settingService;
            this._PageDialogService = pageDialogService;
            this.deviceInformation = deviceInformation;
            this.serviceResources = serviceResources;
            this._serverConnectionResolver = serverConnectionResolver;
            this._serverConnectionService = serverConnectionService;
        }

        public DelegateCommand UpdateCommand => _updateCommand ??
                                                                (_updateCommand = new DelegateCommand(() =>
                                                                { }));

        /// <summary>
        /// Created on first access and cached, so bindings always get the same command instance.
        /// </summary>
        public DelegateCommand UpdateCancelCommand => _updateCancelCommand ??
                                              (_updateCancelCommand = new DelegateCommand(() =>
                                              {
                                                  CancelUpdate();
                                              }));

        /// <summary>
        /// SetProperty raises PropertyChanged only when the new value differs from the stored one.
        /// </summary>
        public bool IsAppUpdated
        {
            get { return _isAppUpdated; }
            set { SetProperty(ref _isAppUpdated, value); }
        }
        /// <summary>
        /// While true, InitiatizeConnectionAndCheckUpdate skips the update check, so a second
        /// request is not started while the pop-up is showing.
        /// </summary>
        public bool IsPopUpOpen
        {
            get
            {
                return _isPopUpOpen;
            }
            set
            {
                SetProperty(ref _isPopUpOpen, value);
            }
        }

        public MobileAppUpdateResponse AppUpdateInfo
        {
            get
            {
                return _appUpdateInfo;
            }
            set
            {
                SetProperty(ref _appUpdateInfo, value);
            }
        }

        public string AppCurrentVersionname
        {
            get
            {
                return _appCurrentVersionname;
            }
            set
            {
                SetProperty(ref _appCurrentVersionname, value);
            }
        }

        public ImageSource Logo
        {
            get { return _Logo; }
            set
            {
                SetProperty(ref _Logo, value);
            }
        }

        #region Methods
        /// <summary>
        /// Sets all three flags together: stops further checks, reports the app as up to date and
        /// closes the pop-up. It is virtual so subclasses can add their own cleanup.
        /// </summary>
        public virtual void CancelUpdate()
        {
            ToCheckAppUpdate = false;
            IsAppUpdated = true;
            IsPopUpOpen = false;
        }
        /// <summary>
        /// Reads the "Logo" setting as Base64 text; if the setting is missing, Logo keeps its
        /// current value, and Convert.FromBase64String throws a FormatException on malformed text.
        /// </summary>
        public async Task SetClientMainLogo()
        {
            var LogoSetting = await _SettingService.GetSetting("Logo");

            if (LogoSetting != null)
            {
                byte[] LogoInByte = Convert.FromBase64String(LogoSetting.SettingValue);
                // The factory builds a new MemoryStream over the same byte array on each call, so
                // the image can be loaded again without the decoded bytes being consumed.
                Logo = ImageSource.FromStream(() => new MemoryStream(LogoInByte));
            }
        }

        /// <summary>
        /// Runs discovery, then the update check, in that order. The return value is whatever
        /// AppUpdateInfo holds at the end, which is null or an earlier result when the check is
        /// skipped or fails.
        /// </summary>
        public async Task<MobileAppUpdateResponse> InitiatizeConnectionAndCheckUpdate()
        {
            bool shouldDetectNetworkService = true;
            // Discovery runs unless the navigation parameters carry DetectNetworkService set to
            // false; the failure branch below passes exactly that value when it navigates.
            if (NavigationParameters != null && NavigationParameters.Any())
            {
                if (NavigationParameters.ContainsKey(NavigationParams.DetectNetworkService))
                {
                    shouldDetectNetworkService = NavigationParameters.GetValue<bool>(NavigationParams.DetectNetworkService);
                }
            }

            if (shouldDetectNetworkService)
            {
                IsBusy = true;
                bool serviceDiscoverySuccessful = true;

                IsBusy = true;
                // The three lookups are awaited one after another, each with its own 60000
                // timeout, so the worst-case wait is the sum of all three.
                NsdResult securityServiceResult = await _serverConnectionResolver.GetConnectionDetails("Lorrovik_VesselMobileTokenApi", 60000);
                NsdResult dataServiceResult = await _serverConnectionResolver.GetConnectionDetails("Ixsavex_VesselMobileApi", 60000);
                NsdResult documentServiceResult = await _serverConnectionResolver.GetConnectionDetails("Lorrovik_VesselMobileDocumentApi", 60000);

                // Any null result, or any result with a FailureCategory, marks discovery as
                // failed; the endpoints are then left as they were, and nothing partial is
                // written.
                if (securityServiceResult == null || dataServiceResult == null || documentServiceResult == null)
                {
                    serviceDiscoverySuccessful = false;
                }
                else if (securityServiceResult == null || securityServiceResult.FailureCategory != null || dataServiceResult == null || dataServiceResult.FailureCategory != null
                    || documentServiceResult == null || documentServiceResult.FailureCategory != null)
                {
                    serviceDiscoverySuccessful = false;
                }
                else
                {

                    // Every endpoint uses the https scheme with the address and port reported by
                    // discovery, filled into ServiceConstant.ServerUrlFormat in the order scheme,
                    // address, port.
                    string httpsScheme = "https";
                    serviceResources.TokenServiceEndpoint = string.Format(ServiceConstant.ServerUrlFormat, httpsScheme,
                                                                    securityServiceResult.IpAddress,
                                                                    securityServiceResult.Port);

                    serviceResources.DataServiceEndpoint = string.Format(ServiceConstant.ServerUrlFormat, httpsScheme,
                                                                     dataServiceResult.IpAddress,
                                                                     dataServiceResult.Port);

                    serviceResources.DocumentServiceEndpoint = string.Format(ServiceConstant.ServerUrlFormat, httpsScheme,
                                                    documentServiceResult.IpAddress,
                                                    documentServiceResult.Port);
                }
                // The alert is awaited before navigating. The "../" prefix makes Prism remove the
                // current page before pushing the settings page. The method then goes on to the
                // update check.
                if (!serviceDiscoverySuccessful)
                {
                    await _PageDialogService.DisplayAlertAsync("Server Error", "Server is currently unavailable", "Reconfigure Setting");
                    var parameters = new NavigationParameters();
                    parameters.Add(NavigationParams.DetectNetworkService, false);
                    await this.NavigateAsync($"../{PageLibrary.ServerSettingPage}", parameters);
                }

                // Cleared whether discovery succeeded or not, so the busy indicator does not stay
                // on after a failure.
                IsBusy = false;
            }

            if (ToCheckAppUpdate && !IsPopUpOpen)
            {
                IsBusy = true;
                // If no device details come back, no request is sent and AppUpdateInfo keeps its
                // previous value.
                var deviceDetails = deviceInformation.GetDeviceDetails();
                if (deviceDetails != null)
                {
                    MobileAppUpdateRequest appInformation = new MobileAppUpdateRequest();
                    // The build version is what the server compares; the display version is only
                    // stored for showing to the user.
                    appInformation.CurrentClientVersion = deviceDetails.AppBuildVersion;
                    appInformation.AppId = "VG2900000002";
                    appInformation.TargetedOs = Device.RuntimePlatform;
                    AppCurrentVersionname = deviceDetails.AppDisplayVersion;
                    if (appInformation != null)
                    {
                        // On success, a reply with IsAppUpdateAvailable set gives IsAppUpdated
                        // false, while a null reply or one without an update counts as up to date.
                        // On error, HandleException marks the app as up to date so a failed check
                        // does not block the user.
                        await this.InvokeWebCallAsync<MobileAppUpdateResponse>(() => this.SecurityService.CheckAppUpdate(appInformation, GetCurrentCancellationToken()),
                                                                               result => {
                                                                                   AppUpdateInfo = result;
                                                                                   if (AppUpdateInfo != null && AppUpdateInfo.IsAppUpdateAvailable)
                                                                                       IsAppUpdated = false;
                                                                                   else
                                                                                       IsAppUpdated = true;
                                                                               }, HandleException);

                    }
                }
                IsBusy = false;
            }
            return AppUpdateInfo;

        }
        /// <summary>
        /// Stores the vessel in two places: the Xamarin.Forms application properties dictionary,
        /// under "VesselId" and "VesselName", and the settings service, under "VesselId".
        /// </summary>
        protected async Task SetVesselSetting(VesselDetails vessel)
        {
            // Dictionary.Add throws when the key already exists, so existing keys are overwritten
            // through the indexer instead.
            if (Application.Current.Properties.ContainsKey("VesselId"))
            {
                Application.Current.Properties["VesselId"] = vessel.VesselId;
            }
            else
            {
                Application.Current.Properties.Add("VesselId", vessel.VesselId);
            }

            if (Application.Current.Properties.ContainsKey("VesselName"))
            {
                Application.Current.Properties["VesselName"] = vessel.Vesselname;
            }
            else
            {
                Application.Current.Properties.Add("VesselName", vessel.Vesselname);
            }

            // Without this call the properties stay in memory only and may be lost if the app is
            // closed before Xamarin.Forms saves them itself.
            await Application.Current.SavePropertiesAsync();

            var vesselIdSetting = await _SettingService.GetSetting("VesselId");
            if (vesselIdSetting != null)
            {
                vesselIdSetting.SettingValue = vessel.VesselId;
                await _SettingService.UpdateSetting(vesselIdSetting);
            }
            else
            {
                vesselIdSetting = new AppSetting();
                vesselIdSetting.Settingname = "VesselId";
                vesselIdSetting.SettingValue = vessel.VesselId;
                await _SettingService.AddSetting(vesselIdSetting);
            }
        }
        /// <summary>
        /// Ignores the exception's details; its only effect is to let the user continue as if no
        /// update were available.
        /// </summary>
        private void HandleException(Exception exception)
        {
            IsAppUpdated = true;
        }
        /// <summary>
        /// Navigates through IsNavigatedToPage, clears the busy flag, then starts saving the
        /// session token. SaveSessionToken is async void, so this method returns without waiting
        /// for the save to finish.
        /// </summary>
        protected virtual async Task NavigateToViewBasedOnControlAsync(LoginResponse response)
        {
            bool hasPrimaryRole = true;
            hasPrimaryRole = await IsNavigatedToPage(hasPrimaryRole);
            IsBusy = false;
            SaveSessionToken();
        }
        /// <summary>
        /// The logo is loaded before the base initialization runs, so it is already set by the time
        /// the base work happens.
        /// </summary>
        public override async Task Initialize()
        {
            await SetClientMainLogo();

            await base.Initialize();
        }

        /// <summary>
        /// Picks the first role marked IsPrimary. Its description goes to AppConfiguration.UserRole
        /// and its JSON is saved under "UseRole"; when no primary role exists, both become null. As
        /// an async void method, callers cannot await it, and exceptions are raised on the
        /// synchronization context.
        /// </summary>
        public async void SaveUserPrimaryRoleId()
        {
            String strJsonUserRole = null;
            AppConfiguration.UserRole = SecurityService.UserRoles?.FirstOrDefault(role => role.IsPrimary == true)?.RoleDescription;
            if (SecurityService.UserRoles != null && SecurityService.UserRoles.Any(role => role.IsPrimary == true))
                strJsonUserRole = JsonConvert.SerializeObject(SecurityService.UserRoles.FirstOrDefault(role => role.IsPrimary == true));

            var useRoleSetting = await _SettingService.GetSetting("UseRole");
            if (useRoleSetting != null)
            {
                useRoleSetting.SettingValue = strJsonUserRole;
                await _SettingService.UpdateSetting(useRoleSetting);
            }
            else
            {
                useRoleSetting = new AppSetting();
                useRoleSetting.Settingname = "UseRole";
                useRoleSetting.SettingValue = strJsonUserRole;
                await _SettingService.AddSetting(useRoleSetting);
            }

        }

        /// <summary>
        /// Saves the refresh token under "rfid", overwriting any earlier value; a null response
        /// throws before anything is stored.
        /// </summary>
        public async void SaveRefreshToken(LoginResponse response)
        {
            var RefreshTokenSetting = await _SettingService.GetSetting("rfid");
            if (RefreshTokenSetting != null)
            {
                RefreshTokenSetting.SettingValue = response.RefreshToken;
                await _SettingService.UpdateSetting(RefreshTokenSetting);
            }
            else
            {
                RefreshTokenSetting = new AppSetting();
                RefreshTokenSetting.Settingname = "rfid";
                RefreshTokenSetting.SettingValue = response.RefreshToken;
                await _SettingService.AddSetting(RefreshTokenSetting);
            }
        }

        /// <summary>
        /// Username and password are saved only for non-office users, and existing credentials are
        /// left untouched otherwise. The office flag itself is always saved, as "1" or "0".
        /// </summary>
        public async void SaveUserCredentials(string username, string password, bool isofficeuser)
        {
            if (!isofficeuser)
            {
                var UsernameSetting = await _SettingService.GetSetting("username");
                if (UsernameSetting != null)
                {
                    UsernameSetting.SettingValue = username;
                    await _SettingService.UpdateSetting(UsernameSetting);
                }
                else
                {
                    UsernameSetting = new AppSetting();
                    UsernameSetting.Settingname = "username";
                    UsernameSetting.SettingValue = username;
                    await _SettingService.AddSetting(UsernameSetting);
                }
                var passwordSetting = await _SettingService.GetSetting("password");
                if (passwordSetting != null)
                {
                    passwordSetting.SettingValue = password;
                    await _SettingService.UpdateSetting(passwordSetting);
                }
                else
                {
                    passwordSetting = new AppSetting();
                    passwordSetting.Settingname = "password";
                    passwordSetting.SettingValue = password;
                    await _SettingService.AddSetting(passwordSetting);
                }
            }

            var isOfficeUserSetting = await _SettingService.GetSetting("isofficeuser");
            if (isOfficeUserSetting != null)
            {
                isOfficeUserSetting.SettingValue = isofficeuser ? "1" : "0";
                await _SettingService.UpdateSetting(isOfficeUserSetting);
            }
            else
            {
                isOfficeUserSetting = new AppSetting();
                isOfficeUserSetting.Settingname = "isofficeuser";
                isOfficeUserSetting.SettingValue = isofficeuser ? "1" : "0";
                await _SettingService.AddSetting(isOfficeUserSetting);
            }
        }

        /// <summary>
        /// Copies the security service's current Token under "vsid"; a null token is stored as a
        /// null setting value.
        /// </summary>
        public async void SaveSessionToken()
        {
            var SessionTokenSetting = await _SettingService.GetSetting("vsid");
            if (SessionTokenSetting != null)
            {
                SessionTokenSetting.SettingValue = SecurityService.Token;
                await _SettingService.UpdateSetting(SessionTokenSetting);
            }
            else
            {
                SessionTokenSetting = new AppSetting();
                SessionTokenSetting.Settingname = "vsid";
                SessionTokenSetting.SettingValue = SecurityService.Token;
                await _SettingService.AddSetting(SessionTokenSetting);
            }
        }

        /// <summary>
        /// Nothing happens when there is no user profile. Otherwise the user id and display name go
        /// to AppConfiguration, and the whole profile is saved as JSON under "LogggedInUserDetail",
        /// with the key spelled as it stands.
        /// </summary>
        public async void SaveUserDetailsPersistance()
        {
            if (SecurityService.UserProfile != null)
            {
                AppConfiguration.UserID = SecurityService?.UserProfile?.UserId;
                AppConfiguration.UserFullName = SecurityService.UserProfile?.UserDisplayname;

                String strUserDetailsJson = JsonConvert.SerializeObject(SecurityService.UserProfile);
                var UserProfileSetting = await _SettingService.GetSetting("LogggedInUserDetail");
                if (UserProfileSetting != null)
                {
                    UserProfileSetting.SettingValue = strUserDetailsJson;
                    await _SettingService.UpdateSetting(UserProfileSetting);
                }
                else
                {
                    UserProfileSetting = new AppSetting();
                    UserProfileSetting.Settingname = "LogggedInUserDetail";
                    UserProfileSetting.SettingValue = strUserDetailsJson;
                    await _SettingService.AddSetting(UserProfileSetting);
                }
            }
        }

        /// <summary>
        /// Saves the connection service's vessel details as JSON under "LogggedInVesselDetail", and
        /// only when those details are present.
        /// </summary>
        public async void SaveVesselDetails()
        {
            if (_serverConnectionService.VesselDetails != null)
            {
                String strVesselDetailsJson = JsonConvert.SerializeObject(_serverConnectionService.VesselDetails);
                var VesselDetailsSetting = await _SettingService.GetSetting("LogggedInVesselDetail");
                if (VesselDetailsSetting != null)
                {
                    VesselDetailsSetting.SettingValue = strVesselDetailsJson;
                    await _SettingService.UpdateSetting(VesselDetailsSetting);
                }
                else
                {
                    VesselDetailsSetting = new AppSetting();
                    VesselDetailsSetting.Settingname = "LogggedInVesselDetail";
                    VesselDetailsSetting.SettingValue = strVesselDetailsJson;
                    await _SettingService.AddSetting(VesselDetailsSetting);
                }
            }
        }

        /// <summary>
        /// Saves the connection service's site info as JSON under "LogggedInSiteInfoDetail"; when
        /// SiteInfoDetails is null, the stored value is left as it was.
        /// </summary>
        public async void SaveSiteInfoDetails()
        {
            if (_serverConnectionService.SiteInfoDetails != null)
            {
                String strSiteInfoDetailsJson = JsonConvert.SerializeObject(_serverConnectionService.SiteInfoDetails);
                var SiteInfoSetting = await _SettingService.GetSetting("LogggedInSiteInfoDetail");
                if (SiteInfoSetting != null)
                {
                    SiteInfoSetting.SettingValue = strSiteInfoDetailsJson;
                    await _SettingService.UpdateSetting(SiteInfoSetting);
                }
                else
                {
                    SiteInfoSetting = new AppSetting();
                    SiteInfoSetting.Settingname = "LogggedInSiteInfoDetail";
                    SiteInfoSetting.SettingValue = strSiteInfoDetailsJson;
                    await _SettingService.AddSetting(SiteInfoSetting);
                }
            }
        }

        /// <summary>
        /// Returns false when SecControls is null; otherwise it navigates and returns the incoming
        /// value unchanged, ignoring the navigation result.
        /// </summary>
        private async Task<bool> IsNavigatedToPage(bool hasPrimaryRole)
        {

            if (SecurityService.SecControls != null)
            {
                var res = await this.NavigateAsync("Page you want to navigate");

            }
            else
            {
                hasPrimaryRole = false;
            }

            return hasPrimaryRole;
        }
        #endregion
    }
}
