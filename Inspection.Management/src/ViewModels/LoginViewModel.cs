/*
 * Runs the login screen: the user picks office or vessel sign-in, Android builds check the server
 * for a newer app version, and a successful sign-in loads the user's data and then opens a
 * dashboard chosen by platform. Office users sign in through the OIDC browser flow in
 * AuthenticateUser2, then CheckAppAccessForOmniUser checks app access and stores URL configuration
 * before handing off to LoginSuccess. Vessel users send username and password through
 * SecurityService.CreateSession, and the result goes straight to LoginSuccess. LoginSuccess
 * fetches and saves roles, settings, site and vessel details, then PreRequisiteLoadSuccess
 * navigates. State is shared through static AppConfiguration flags and the endpoint fields of
 * IServiceResources, which every login path clears first.
 */
using Acr.UserDialogs;
using Inspection.Management.Common;
using Inspection.Management.Data.LocalDBOEntities;
using Inspection.Management.Models;
using Inspection.Management.Models.Entities.Dbo;
using Inspection.Management.Models.Helper;
using Inspection.Management.Model.Config;
using Inspection.Management.Model.Entities.API_Contacts;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Model.Enums;
using Inspection.Management.Services;
using Inspection.Management.Services.DependencyService;
using Inspection.Management.ViewModels.Base;
using static Inspection.Management.ViewModels.Base.DrawerConfig;
using Inspection.Management.Validations;
using Inspection.Management.Validations.Rules;
using Inspection.Management.Views;
using IdentityModel.OidcClient;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Inspection.Management.ViewModels
{
    public class LoginViewModel : SetUpViewModel
    {
        #region Variable Declerations

        private bool _IsUpdateAppButtonVisible;
        /// <summary>
        /// Holds the versions from the last update check, newest first; the update popup lists
        /// them.
        /// </summary>
        private ObservableCollection<AppUpdateDetails> _AppUpdateDetails;
        private bool _IsReConfigureVisible;
        private bool _IsOfficeUser;
        private bool _IsVesselUser;
        /// <summary>
        /// Summed from local visit data in Initialize; any value above zero makes UpdateAPPCommand
        /// ask for confirmation before opening the download page.
        /// </summary>
        private int _OngoingInspectionCount;
        DelegateCommand _LoginCommand;
        DelegateCommand _NavigateToServerSettingPageCommand;
        ISettingService settingService;
        IPageDialogService pageDialogService;
        private string _CurrentAppVersion;
        private IDeviceInformation _DeviceInformation;
        private IServiceResources _serviceResources;
        private ILocalInspectionService _LocalInspectionService;
        private DelegateCommand<bool?> _OfficeUserClickCommand;
        private DelegateCommand<bool?> _VesselUserClickCommand;
        private DelegateCommand _UpdateCommand;
        private DelegateCommand _CancleUpdateCommand;
        private OidcClient _client;
        private DelegateCommand _NavigateUpdatePopupCommand;
        private bool _IsUpdatePopupOpen;
        private string _LatestVersionNumber;
        private IServerConnectionResolver _serverConnectionResolver;

        /// <summary>
        /// Used only by the office path, in AuthenticateUser2.
        /// </summary>
        private readonly OidcAuthenticationService _authService = new OidcAuthenticationService();

        private readonly Lazy<HttpClient> _apiClient = new Lazy<HttpClient>(() => new HttpClient());
        #endregion

        #region Constructors
        public LoginViewModel(INavigationService navigationService, IExceptionService exceptionService, ISecurityService securityService, IConnectivityService connectivityService, ISettingService settingService, IPageDialogService pageDialogService, IDeviceInformation deviceInformation, IServiceResources serviceResources, IServerConnectionService serverConnectionService, IServerConnectionResolver serverConnectionResolver, ILocalInspectionService localInspectionService) : base(navigationService, exceptionService, securityService, deviceInformation, connectivityService, settingService, pageDialogService, serviceResources, serverConnectionResolver, serverConnectionService)
        {
            this.pageDialogService = pageDialogService;
            // Username and Password must exist before any command runs, because LoginCommand calls
            // Validate on them without a null check.
            ValidationGroup();
            this.settingService = settingService;
            _DeviceInformation = deviceInformation;
            this._serverConnectionService = serverConnectionService;
            _serviceResources = serviceResources;
            // Starts in office mode. This also writes AppConfiguration.IsOfficeUser and recomputes
            // update button visibility. It does not trigger the vessel-side navigation in the
            // IsVesselUser setter.
            SetTypeOfUser(true);
            _serverConnectionResolver = serverConnectionResolver;
            _LocalInspectionService = localInspectionService;
            // Runs once per construction, before Initialize reads ongoing visits through the same
            // service.
            _LocalInspectionService.GeneratePrerequisiteTables();
        }

        /// <summary>
        /// Android only. It strips the build prefix from the display version and asks the server
        /// for releases of this app id. It then compares the newest returned version with the local
        /// one: equal marks the app updated, an older server version raises an alert, and a newer
        /// one fills the list and opens the popup. Example: a Release build showing "v-u.2.3.1"
        /// becomes "2.3.1", and a server answer of 2.4.0 opens the popup.
        /// </summary>
        private async Task CheckForUpdate()
        {
            if (Device.RuntimePlatform == "Android")
            {

                // The four endpoints are cleared on every Android call, even when the check below
                // is skipped because IsUpdateChecked is already true.
                _serviceResources.DataServiceEndpoint = null;
                _serviceResources.DocumentServiceEndpoint = null;
                _serviceResources.TokenServiceEndpoint = null;
                _serviceResources.MaintainerServiceEndpoint = null;

                string appversion = _DeviceInformation.GetDeviceDetails().AppDisplayVersion;

                // An empty version, or a check that already finished, skips the server query but
                // still falls through to the button update at the end.
                if (!string.IsNullOrWhiteSpace(appversion) && !AppConfiguration.IsUpdateChecked)
                {
                    // Replace removes the prefix wherever it appears. For example, "v.1.4.0" in
                    // other configurations becomes "1.4.0". Any text left over that is not a plain
                    // dotted number makes the Version constructor below throw.
                    if (AppConfiguration.configType == ConfigurationType.SandBox || AppConfiguration.configType == ConfigurationType.Release)
                    {
                        appversion = appversion.Replace("v-u.", "");
                        appversion = appversion.Replace("v-d.", "");
                    }
                    else
                        appversion = appversion.Replace("v.", "");
                    string appID = Device.RuntimePlatform == DevicePlatform.UWP.ToString() ? Constants.UWPAppPkId : Constants.MobileAppPkId;

                    var appUpdateDetails = await _serverConnectionService.CheckForUpdatebyAppId(appversion, appID, GetCurrentCancellationToken());
                    // The collection is replaced on every check, so entries from an earlier check
                    // never remain, even when the server returns nothing.
                    AppUpdateDetails = new ObservableCollection<AppUpdateDetails>();
                    if (appUpdateDetails != null && appUpdateDetails.Any())
                    {
                        // Ordering uses System.Version, not string order, so "1.10.0" ranks above
                        // "1.9.0".
                        var latestAppDetails = appUpdateDetails.OrderByDescending(x => new Version(x.AppVersionNumber)).FirstOrDefault();

                        Version serverVersion = new Version(latestAppDetails.AppVersionNumber);
                        Version localVersion = new Version(appversion);

                        // A result of zero means the versions match, a negative result means the
                        // server holds an older build than the device, and a positive result means
                        // a newer build is available.
                        int compareResult = serverVersion.CompareTo(localVersion);

                        if (compareResult == 0)
                        {
                            AppConfiguration.IsAppUpdated = true;
                        }
                        else if (compareResult == -1)
                        {
                            // The device being ahead of the server counts as updated, so the
                            // update button stays hidden; the separate flag records this case.
                            AppConfiguration.IsAppUpdated = true;
                            AppConfiguration.IsVesselLowerVersionDetected = true;
                            await pageDialogService.DisplayAlertAsync("", $"Current vessel version ({latestAppDetails.AppVersionNumber}) is lower than the App version ({appversion}). Please use vessel build and then connect to vessel server", "OK");
                        }
                        else
                        {

                            // Every returned version goes into the list, not only the newest, in
                            // the same descending order.
                            foreach (var item in appUpdateDetails.OrderByDescending(x => new Version(x.AppVersionNumber)).ToList())
                            {
                                AppUpdateDetails.Add(item);
                            }

                            LatestVersionNumber = latestAppDetails.AppVersionNumber;

                            // Busy state is dropped here, before the popup opens, not by the
                            // caller.
                            IsBusy = false;
                            ShowUpdatePopup();
                        }


                    }
                    else
                    {
                        // An empty or null server answer counts as up to date.
                        AppConfiguration.IsAppUpdated = true;
                    }

                    // Reached only when no exception occurred above, such as a failed call or an
                    // unparsable version, so a failed check runs again next time.
                    AppConfiguration.IsUpdateChecked = true;
                }

                // Runs on every Android call, whether or not the server was queried.
                SetUpdateAppButtonVisiblity();
            }
        }
        private void ShowUpdatePopup()
        {
            IsUpdatePopupOpen = true;
        }
        #endregion

        #region Public Properties

        public bool IsUpdateAppButtonVisible
        {
            get => _IsUpdateAppButtonVisible; set => SetProperty(ref _IsUpdateAppButtonVisible, value);
        }
        public ObservableCollection<AppUpdateDetails> AppUpdateDetails
        {
            get => _AppUpdateDetails;
            set
            {
                SetProperty(ref _AppUpdateDetails, value);
            }
        }

        public bool IsReConfigureVisible
        {
            get => _IsReConfigureVisible; set => SetProperty(ref _IsReConfigureVisible, value);
        }

        /// <summary>
        /// Validated only in LoginCommand, and the result matters only for vessel users; office
        /// credentials come from the browser sign-in.
        /// </summary>
        public ValidatableObject<string> Username { get; set; }

        public ValidatableObject<string> Password { get; set; }

        public string CurrentAppVersion
        {
            get => _CurrentAppVersion;
            set => SetProperty(ref _CurrentAppVersion, value);
        }

        /// <summary>
        /// Any change, to true or to false, calls SetTypeOfUser(true), so the view model ends in
        /// office mode either way.
        /// </summary>
        public bool IsOfficeUser { get => _IsOfficeUser; set { if (SetProperty(ref _IsOfficeUser, value)) { SetTypeOfUser(true); } } }
        /// <summary>
        /// Any change ends in vessel mode through SetTypeOfUser(false). Only a change to true
        /// starts NavigatetoServerDetails, which is async void, so the setter returns before that
        /// work finishes.
        /// </summary>
        public bool IsVesselUser { get => _IsVesselUser; set { if (SetProperty(ref _IsVesselUser, value)) { IsReConfigureVisible = value; SetTypeOfUser(false); if (value) { NavigatetoServerDetails(); } } } }

        public int OngoingInspectionCount { get => _OngoingInspectionCount; set => SetProperty(ref _OngoingInspectionCount, value); }
        /// <summary>
        /// A null command parameter becomes false through GetValueOrDefault.
        /// </summary>
        public DelegateCommand<bool?> OfficeUserClickCommand => _OfficeUserClickCommand ?? (_OfficeUserClickCommand = new DelegateCommand<bool?>(result =>
        {
            IsOfficeUser = result.GetValueOrDefault();
        }));

        public DelegateCommand<bool?> VesselUserClickCommand => _VesselUserClickCommand ?? (_VesselUserClickCommand = new DelegateCommand<bool?>(result =>
        {
            IsVesselUser = result.GetValueOrDefault();
        }));

        /// <summary>
        /// Closes the popup, then opens the download page in the system browser. If inspections are
        /// ongoing, it first asks; only the "UPDATE" answer, which returns true, proceeds. If
        /// _serviceResources or its DataServiceEndpoint is null, the concatenation leaves only
        /// "apks/download.htm".
        /// </summary>
        public DelegateCommand UpdateAPPCommand => _UpdateCommand ?? (_UpdateCommand = new DelegateCommand(async () =>
        {
            IsUpdatePopupOpen = false;
            if (OngoingInspectionCount > 0)
            {
                bool confirm = await pageDialogService.DisplayAlertAsync("DO NOT PRESS UPDATE IF YOU HAVE AN ONGOING INSPECTION!", "Click Cancel, complete your inspections and transfer the inspection report to Shipsure.\r\n\r\nChoose to Update only when you have no active inspections.", "UPDATE", "CANCEL");

                if (confirm)
                {
                    AppConfiguration.UpadteAppURLPath = _serviceResources?.DataServiceEndpoint + "apks/download.htm";

                    await Browser.OpenAsync(AppConfiguration.UpadteAppURLPath, BrowserLaunchMode.SystemPreferred);
                }
            }
            else
            {
                AppConfiguration.UpadteAppURLPath = _serviceResources?.DataServiceEndpoint + "apks/download.htm";

                await Browser.OpenAsync(AppConfiguration.UpadteAppURLPath, BrowserLaunchMode.SystemPreferred);
            }

        }));

        public DelegateCommand CancleUpdateCommand => _CancleUpdateCommand ?? (_CancleUpdateCommand = new DelegateCommand(() =>
        {
            IsUpdatePopupOpen = false;
        }));

        /// <summary>
        /// Both fields are validated up front so both can show their messages, but office users
        /// pass regardless of the result. Next come the network check, a host URL check for vessel
        /// users, and then either the OIDC path or the credential session path.
        /// </summary>
        public DelegateCommand LoginCommand => _LoginCommand ?? (_LoginCommand = new DelegateCommand(async () =>
        {
            IsBusy = true;
            var isUsernameValid = Username.Validate();
            var isPasswordValid = Password.Validate();

            if ((IsOfficeUser || (isUsernameValid & isPasswordValid)))
            {
                // Checked before either login path, so neither sign-in runs offline.
                if (!CommonFunctions.IsInternetAvailable())
                {
                    IsBusy = false;
                    await pageDialogService.DisplayAlertAsync("No Internet", Constants.NoNetworkAccess, "OK");
                    return;
                }

                AppConfiguration.IsOfficeUser = IsOfficeUser;

                // A vessel user with no host URL is sent to server settings. The alert is not
                // awaited, so navigation starts while the alert is still showing.
                if (!IsOfficeUser && string.IsNullOrWhiteSpace(AppConfiguration.HostURL))
                {
                    IsBusy = false;
                    pageDialogService?.DisplayAlertAsync("Configure Server", "Please configure the server details.", "OK");
                    NavigateToServerSettingPage();
                }
                else
                {
                    if (IsOfficeUser)
                    {
                        await AuthenticateUser2();
                    }
                    else
                    {
                        // Run by InvokeWebCallAsync. Credentials are copied into AppConfiguration
                        // before CreateSession, so they are stored even if the session call fails.
                        Func<Task<LoginResponse>> work = async () =>
                        {
                            IsBusy = true;

                            _serviceResources.DataServiceEndpoint = null;
                            _serviceResources.DocumentServiceEndpoint = null;
                            _serviceResources.TokenServiceEndpoint = null;
                            _serviceResources.MaintainerServiceEndpoint = null;

                            AppConfiguration.UserName = Username?.Value;
                            AppConfiguration.Password = Password?.Value;
                            AppConfiguration.IsOfficeUser = IsOfficeUser;

                            var response = await SecurityService.CreateSession(Username.Value, Password.Value, IsOfficeUser, GetCurrentCancellationToken());



                            return response;
                        };

                        // On success the LoginResponse goes to LoginSuccess; on failure
                        // HandleErrorCallBack only clears the busy flag.
                        await InvokeWebCallAsync(work, LoginSuccess, HandleErrorCallBack, true, true, true);
                    }

                }

            }
            else
            {
                IsBusy = false;
            }
        }));

        /// <summary>
        /// Runs the OIDC login and copies its tokens into a LoginResponse. It sets
        /// SecurityService.Token and stores the refresh token, then hands the response to the
        /// access check. A null result only clears the busy flag.
        /// </summary>
        public async Task AuthenticateUser2()
        {
            LoginResult result = await _authService.LoginAsync();
            if (result != null)
            {
                IsBusy = true;

                _serviceResources.DataServiceEndpoint = null;
                _serviceResources.DocumentServiceEndpoint = null;
                _serviceResources.TokenServiceEndpoint = null;
                _serviceResources.MaintainerServiceEndpoint = null;

                AppConfiguration.IsOfficeUser = IsOfficeUser;
                var response = new LoginResponse();
                response.AccessToken = result.AccessToken;
                response.RefreshToken = result.RefreshToken;
                response.ExpiresDateTime = result.AccessTokenExpiration;
                response.IdentityToken = result.IdentityToken;
                SecurityService.Token = response.AccessToken;
                AppConfiguration.RefreshToken = response.RefreshToken;
                await CheckAppAccessForOmniUser(response);
            }
            else
                IsBusy = false;
        }



        public DelegateCommand NavigateToServerSettingPageCommand => _NavigateToServerSettingPageCommand ?? (_NavigateToServerSettingPageCommand = new DelegateCommand(NavigateToServerSettingPage));

        /// <summary>
        /// Resets IsUpdateChecked to force a new server check, then opens the popup even when no
        /// newer version was found. On Android the list is then empty unless the server has a newer
        /// build.
        /// </summary>
        public DelegateCommand NavigateUpdatePopupCommand => _NavigateUpdatePopupCommand ?? (_NavigateUpdatePopupCommand = new DelegateCommand(async () =>
        {
            AppConfiguration.IsUpdateChecked = false;

            await InvokeWebCallAsync(async () => { await CheckForUpdate(); return true; }, (response) => { }, null, true, true, false, true);
            IsUpdatePopupOpen = true;
        }));

        public bool IsUpdatePopupOpen
        {
            get { return _IsUpdatePopupOpen; }
            set { SetProperty(ref _IsUpdatePopupOpen, value); }
        }

        public string LatestVersionNumber { get => _LatestVersionNumber; set => SetProperty(ref _LatestVersionNumber, value); }

        #endregion

        #region Private Methods
        /// <summary>
        /// Called from the IsVesselUser setter. Without a host URL it redirects to server settings.
        /// Otherwise it runs the update check once per app session, since IsUpdateChecked stays set
        /// after a successful check.
        /// </summary>
        private async void NavigatetoServerDetails()
        {
            if (!IsOfficeUser && string.IsNullOrWhiteSpace(AppConfiguration.HostURL))
            {
                pageDialogService?.DisplayAlertAsync("Configure Server", "Please configure the server details.", "OK");
                NavigateToServerSettingPage();
            }
            else
            {
                if (!AppConfiguration.IsUpdateChecked)
                {
                    IsBusy = true;
                    await InvokeWebCallAsync(async () => { await CheckForUpdate(); return true; }, (response) => { }, null, true, true, false, true);
                    IsBusy = false;
                }

                SetUpdateAppButtonVisiblity();
            }
        }
        /// <summary>
        /// The button shows only on Android, in vessel mode, after a completed check that did not
        /// mark the app updated. For example, a vessel user on Android whose server offers a newer
        /// build sees it.
        /// </summary>
        private void SetUpdateAppButtonVisiblity()
        {
            IsUpdateAppButtonVisible = Device.RuntimePlatform == "Android"
                && IsVesselUser
                && AppConfiguration.IsUpdateChecked
                && !AppConfiguration.IsAppUpdated;
        }
        /// <summary>
        /// Writes the backing fields and raises change events by hand. Going through the public
        /// setters would call back into this method, and for vessel mode would also start the
        /// server details navigation. A null argument changes nothing.
        /// </summary>
        private void SetTypeOfUser(bool? isOfficeUser)
        {
            if (isOfficeUser.HasValue)
            {
                if (isOfficeUser.GetValueOrDefault())
                {
                    _IsOfficeUser = true;
                    RaisePropertyChanged(nameof(IsOfficeUser));

                    _IsVesselUser = false;
                    RaisePropertyChanged(nameof(IsVesselUser));
                }
                else
                {
                    _IsOfficeUser = false;
                    RaisePropertyChanged(nameof(IsOfficeUser));

                    _IsVesselUser = true;
                    RaisePropertyChanged(nameof(IsVesselUser));
                }

                IsReConfigureVisible = _IsVesselUser;

                // Keeps the static flag in step with the mode shown on screen.
                AppConfiguration.IsOfficeUser = IsOfficeUser;
                SetUpdateAppButtonVisiblity();
            }
        }
        private void ValidationGroup()
        {
            Username = new ValidatableObject<string>();
            Username.Validations.Add(new NullOrEmptyValidation<string>() { ValidationMessage = StringResources.UserNameEmpty_ValidationMessage });

            Password = new ValidatableObject<string>();
            Password.Validations.Add(new NullOrEmptyValidation<string>() { ValidationMessage = StringResources.PasswordEmpty_ValidationMessage });
        }

        /// <summary>
        /// Checks app access and stores the URL configuration inside InvokeWebCallAsync. The
        /// outcome reaches LoginSuccess or HandleUnauthorizedErrorCallBack through callbacks. The
        /// bool returned here is false on every path.
        /// </summary>
        private async Task<bool> CheckAppAccessForOmniUser(LoginResponse vResponse)
        {
            if (vResponse != null)
            {
                IsBusy = true;

                await InvokeWebCallAsync(
                    async () =>
                    {
                        IsBusy = true;

                        var hasAccess = await SecurityService.CheckUserAppAccessFromOmni(vResponse, GetCurrentCancellationToken());

                        if (!hasAccess)
                        {
                            // Logs out before throwing. Because showErrorDialog is false, the
                            // message reaches the user only through
                            // HandleUnauthorizedErrorCallBack.
                            LogoutCommand.Execute();
                            throw new UnauthorizedAccessException(Constants.NoAppAccess);
                        }

                        AppConfigResult appUrlConfigResult = await SecurityService.GetInspectionManagerEnvUrlConfig(vResponse, GetCurrentCancellationToken());

                        if (appUrlConfigResult != null)
                        {
                            // Applied in memory first, then saved as JSON under the "ConfigURLs"
                            // setting: an existing row is updated, otherwise a new one is added.
                            AppConfiguration.SetUrlConfig(appUrlConfigResult);

                            string ConfigURLsJsonStrValue = JsonConvert.SerializeObject(appUrlConfigResult);

                            AppSetting ConfigURLsSetting = await settingService.GetSetting("ConfigURLs");

                            if (ConfigURLsSetting != null)
                            {
                                ConfigURLsSetting.SettingValue = ConfigURLsJsonStrValue;

                                await settingService.UpdateSetting(ConfigURLsSetting);
                            }
                            else
                            {
                                ConfigURLsSetting = new AppSetting();

                                ConfigURLsSetting.Settingname = "ConfigURLs";
                                ConfigURLsSetting.SettingValue = ConfigURLsJsonStrValue;

                                await settingService.AddSetting(ConfigURLsSetting);
                            }
                        }

                        return vResponse;
                    }
                    , LoginSuccess
                    , HandleUnauthorizedErrorCallBack
                    , showErrorDialog: false);
            }

            return false;
        }

        /// <summary>
        /// Async void, so callers cannot await it. It loads roles, settings and site info together,
        /// plus vessel details for vessel users. It then saves session data and calls
        /// PreRequisiteLoadSuccess. A null response does nothing and leaves the busy flag as it
        /// was.
        /// </summary>
        private async void LoginSuccess(LoginResponse vResponse)
        {
            if (vResponse != null)
            {

                IsBusy = true;

                await InvokeWebCallAsync(
                async () =>
                {
                    IsBusy = true;

                    try
                    {
                        // Task.WhenAll waits for all three calls. Any failure is replaced by one
                        // generic exception, so the original message is not passed on.
                        await Task.WhenAll(SecurityService.GetUserRoles(GetCurrentCancellationToken()),
                            SecurityService.GetUserSettings(GetCurrentCancellationToken()),
                            _serverConnectionService.GetSiteInfoDetails(GetCurrentCancellationToken())
                            );
                    }
                    catch (Exception)
                    {
                        throw new Exception(Constants.UserDetailsOrRoleNotMapped);
                    }
   

                    if (!IsOfficeUser)
                    {
                        // Vessel details are fetched before SaveVesselDetails reads them.
                        await _serverConnectionService.GetVesselDetails(GetCurrentCancellationToken());
                        SaveVesselDetails();
                    }
                    SaveSiteInfoDetails();
                    SaveRefreshToken(vResponse);
                    SaveSessionToken();
                    await SecurityService.SaveTokenID(vResponse);
                    SaveUserDetailsPersistance();
                    // For office users these values may be empty, since their credentials are
                    // never required.
                    SaveUserCredentials(Username?.Value, Password?.Value, IsOfficeUser);
                    SaveUserPrimaryRoleId();

                    return true;
                }
                , PreRequisiteLoadSuccess
                , HandleErrorCallBack
                , showErrorDialog: false);
            }
        }



        private void HandleErrorCallBack(Exception obj)
        {
            IsBusy = false;
        }

        /// <summary>
        /// Shows the exception text, for example the no-access message thrown in
        /// CheckAppAccessForOmniUser.
        /// </summary>
        private async void HandleUnauthorizedErrorCallBack(Exception ex)
        {
            IsBusy = false;
            if (pageDialogService != null)
            {
                await pageDialogService.DisplayAlertAsync("", ex.Message, "Ok");
            }
        }

        /// <summary>
        /// Picks the dashboard by platform. URIs starting with "/" are absolute in Prism, so the
        /// login page is removed from the stack. iPad refreshes the drawer and opens without the
        /// master page. The success flag is not read.
        /// </summary>
        private async void PreRequisiteLoadSuccess(bool success)
        {
            IsBusy = true;

            if (Device.RuntimePlatform == "UWP")
            {
                var res = await NavigateAsync("/" + PageLibrary.MasterPage + "/NavigationPage/" + PageLibrary.DashboardUwpPage);
            }
            else if (Device.RuntimePlatform == "Android")
            {
                var res = await NavigateAsync("/" + PageLibrary.MasterPage + "/NavigationPage/" + PageLibrary.DashBoardAndroidPage);
            }
            else if (Device.RuntimePlatform == "iOS" && Device.Idiom == TargetIdiom.Tablet)
            {
                DrawerViewModel.RefreshDrawer();
                var res = await NavigationService.NavigateAsync("/NavigationPage/" + PageLibrary.DashboardiPadPage);
            }
            else
            {
                var res = await NavigateAsync("/" + PageLibrary.MasterPage + "/NavigationPage/" + PageLibrary.DashBoardPage);
            }


            IsBusy = false;
        }

        private async void NavigateToServerSettingPage()
        {
            INavigationParameters parameter = new NavigationParameters();

            // Passes the current username, possibly null, to the settings page.
            parameter.Add(NavigationParams.UserName, Username?.Value);

            var res = await NavigateAsync(PageLibrary.ServerSettingPage, parameter);
        }

        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            // Clears busy on leaving, so a pending spinner does not carry over.
            IsBusy = false;
            base.OnNavigatedFrom(parameters);
        }

        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            IsBusy = false;
            base.OnNavigatedTo(parameters);
        }

        #endregion

        #region Protected Methods

        protected override async Task NavigateToViewBasedOnControlAsync(LoginResponse response)
        {
            await base.NavigateToViewBasedOnControlAsync(response);
        }

        #endregion

        #region Overriden Methods

        public override async Task Initialize()
        {

            // Shows the raw display version, prefix included; only CheckForUpdate strips the
            // prefix.
            CurrentAppVersion = _DeviceInformation.GetDeviceDetails().AppDisplayVersion;

            await base.Initialize();

            // Check if the user is redirected from other page to check if the app is updated
            if (NavigationParameters != null && NavigationParameters.Any())
            {
                // A CheckAppUpdate parameter of false turns off ToCheckAppUpdate.
                if (NavigationParameters.ContainsKey(NavigationParams.CheckAppUpdate))
                {
                    if (!NavigationParameters.GetValue<bool>(NavigationParams.CheckAppUpdate))
                    {
                        ToCheckAppUpdate = false;
                        IsAppUpdated = true;
                    }
                }
            }



            // Set after the parameter check, so IsAppUpdated ends true on every path.
            IsAppUpdated = true;

            IsBusy = true;
            // Office mode skips the startup update check.
            if (IsVesselUser)
            {
                await InvokeWebCallAsync(async () => { await CheckForUpdate(); return true; }, (response) => { },
                    null, true, true, false, true);
            }


            var vesVisits = await _LocalInspectionService.GetOngoingAndUpcomingVesVisitDetails();

            if (vesVisits != null && vesVisits.Any())
            {
                foreach (var vessel in vesVisits)
                {
                    if (vessel.VesVisits != null)
                    {
                        // Adds ongoing visits from each vessel entry. For example, entries with
                        // one and two ongoing visits add three to the count.
                        OngoingInspectionCount += vessel.VesVisits.Count(x => x.ReportStatus == EnumExtensions.GetEnumKeyValue(ReportStatus.Ongoing));
                    }
                }
            }

            IsBusy = false;
        }

        #endregion
    }
}
