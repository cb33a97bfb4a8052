/*
 * Drives the server settings screen, where the user enters the host, service URLs and ports, signs
 * in and then moves to the dashboard. On connect, the fields are validated and written into the
 * shared service resources. Next, on Android, the app version is compared with the newest version
 * the server reports, and a session is created with the entered credentials. If that works, user,
 * vessel and site data are fetched, the endpoint values are saved as app settings, and the view
 * navigates to a platform-specific dashboard. Initialize fills the fields from those same saved
 * settings on the next visit. State shared across these steps is kept in LoginResponse, the
 * connection-status flags and the static AppConfiguration.
 */
using Acr.UserDialogs;
using Inspection.Management.Common;
using Inspection.Management.Data.LocalDBOEntities;
using Inspection.Management.Model.Config;
using Inspection.Management.Model.Enums;
using Inspection.Management.Models;
using Inspection.Management.Services;
using Inspection.Management.Services.DependencyService;
using Inspection.Management.ViewModels.Base;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Linq;
using Inspection.Management.Services.Helpers.CustomExceptions;
using Inspection.Management.Validations;
using Inspection.Management.Validations.Rules;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Inspection.Management.Model.Entities.API_Contacts;

namespace Inspection.Management.ViewModels
{
    public class ServerSettingViewModel : SetUpViewModel
    {

        #region Private Member Variables
        private DelegateCommand _EntryFocusedCommand;
        private DelegateCommand _EntryUnfocusedCommand;
        private DelegateCommand _ConnectCommand;
        private DelegateCommand _CancelCommand;
        private readonly IPageDialogService pageDialogService;
        /// <summary>
        /// Set by ConnectAndGetServiceStatus and read later by ServiceSuccess, so it holds the
        /// session from the most recent connect attempt.
        /// </summary>
        private LoginResponse LoginResponse;
        private IServiceResources _ServiceResources;
        private IServerConnectionResolver _serverConnectionResolver;
        private VesselDetails _VesselDetails;
        private readonly ISettingService settingService;
        /// <summary>
        /// _SecurityServiceConnectionStatus decides whether ServiceSuccess loads data and navigates
        /// or only shows the not-reachable toast.
        /// </summary>
        private bool _DataServiceConnectionStatus = false, _SecurityServiceConnectionStatus = false;
        private ValidatableObject<string> _HostName;
        private bool _DocumentServiceConnectionStatus = true;
        private string _NextPageName;
        private IServerConnectionService _ServerConnectionService;
        private IDeviceInformation _DeviceInformation;
        private ValidatableObject<string> _DataServicePort;
        private ValidatableObject<string> _TokenServicePort;
        private ValidatableObject<string> _TokenServiceApiUrl;
        private ValidatableObject<string> _DocumentServiceApiUrl;
        private ValidatableObject<string> _DocumentServicePort;
        private bool _IsNavigationVisible = true;
        #endregion Private Member Variables


        #region Constructor
        /// <summary>
        /// Keeps its own references to several services that are also passed to the base class, so
        /// the private helpers below can call them directly.
        /// </summary>
        public ServerSettingViewModel(IServerConnectionService serverConnectionService, INavigationService navigationService, IExceptionService exceptionService, ISecurityService securityService,
            ISettingService settingService, IConnectivityService connectivityService, IServiceResources serviceResources,
            IPageDialogService pageDialogService,
            IServerConnectionResolver serverConnectionResolver,
            IDeviceInformation deviceInformation
            )
            : base(navigationService, exceptionService, securityService, deviceInformation, connectivityService, settingService, pageDialogService, serviceResources, serverConnectionResolver, serverConnectionService)
        {
            this.settingService = settingService;
            _ServiceResources = serviceResources;

            this.pageDialogService = pageDialogService;
            _ServerConnectionService = serverConnectionService;
            _serverConnectionResolver = serverConnectionResolver;

            _DeviceInformation = deviceInformation;

            //Initialize validations
            InitializeValidationGroup();
        }

        #endregion Constructor

        #region Delegate Commands

        /// <summary>
        /// Each command is created on first access and then cached in its backing field, so
        /// bindings always get the same instance.
        /// </summary>
        public DelegateCommand EntryFocusedCommand => _EntryFocusedCommand ??
                                                      (_EntryFocusedCommand = new DelegateCommand(() =>
                                                      {
                                                          // Clears errors while the user types, so a stale
                                                          // error message is hidden until the entry loses
                                                          // focus again.
                                                          HostUrl.Errors.Clear();
                                                          HostUrl.IsValid = true;
                                                      }));

        public DelegateCommand EntryUnfocusedCommand => _EntryUnfocusedCommand ??
                                                        (_EntryUnfocusedCommand = new DelegateCommand(() =>
                                                        {
                                                            // Runs the host URL rules again when focus leaves
                                                            // the entry, so the error state is shown as soon as
                                                            // editing ends.
                                                            HostUrl.Validate();
                                                        }));

        public DelegateCommand ConnectCommand => _ConnectCommand ??
                                                 (_ConnectCommand = new DelegateCommand(async () =>
                                                 {
                                                     // Shows a blocking alert when there is no network;
                                                     // ValidateAndConfigureServer checks again and shows
                                                     // a toast instead, which covers other callers of
                                                     // that method.
                                                     if (!CommonFunctions.IsInternetAvailable())
                                                     {
                                                         await pageDialogService.DisplayAlertAsync("No Internet", Constants.NoNetworkAccess, "OK");
                                                         return;
                                                     }

                                                     await ValidateAndConfigureServer();

                                                 }));
        public DelegateCommand CancelCommand => _CancelCommand ??
                                                (_CancelCommand = new DelegateCommand(async () =>
                                                {
                                                    // The relative "../" path removes this page and
                                                    // opens the login page inside a new navigation page.
                                                    await NavigationService.NavigateAsync("../NavigationPage/" + PageLibrary.LoginPage);
                                                }));
        #endregion Delegate Commands

        #region Public Property
        public ValidatableObject<string> Username { get; set; }
        public ValidatableObject<string> Password { get; set; }
        /// <summary>
        /// The backing field is named _HostName, but it holds the full host URL, which is later
        /// used as the data service endpoint.
        /// </summary>
        public ValidatableObject<string> HostUrl
        {
            get { return _HostName; }
            set { SetProperty(ref _HostName, value); }
        }
        public ValidatableObject<string> DataServicePort
        {
            get
            {
                return _DataServicePort;
            }
            set
            {
                SetProperty(ref _DataServicePort, value);
            }
        }
        public ValidatableObject<string> TokenServicePort
        {
            get
            {
                return _TokenServicePort;
            }
            set
            {
                SetProperty(ref _TokenServicePort, value);
            }
        }
        public ValidatableObject<string> TokenServiceApiUrl
        {
            get
            {
                return _TokenServiceApiUrl;
            }
            set
            {
                SetProperty(ref _TokenServiceApiUrl, value);
            }
        }
        public ValidatableObject<string> DocumentServiceApiUrl
        {
            get
            {
                return _DocumentServiceApiUrl;
            }
            set
            {
                SetProperty(ref _DocumentServiceApiUrl, value);
            }
        }
        public ValidatableObject<string> DocumentServicePort
        {
            get
            {
                return _DocumentServicePort;
            }
            set
            {
                SetProperty(ref _DocumentServicePort, value);
            }
        }
        #endregion Public Property

        #region Private Methods

        /// <summary>
        /// Upserts the "VesselId" setting: the row is updated when it exists, otherwise a new
        /// AppSetting is added, so the key is stored once.
        /// </summary>
        private async Task SetVesselSetting(VesselDetails vessel)
        {
            var vesselIdSetting = await settingService.GetSetting("VesselId");
            if (vesselIdSetting != null)
            {
                vesselIdSetting.SettingValue = vessel.VesselId;
                await settingService.UpdateSetting(vesselIdSetting);
            }
            else
            {
                vesselIdSetting = new AppSetting();

                vesselIdSetting.Settingname = "VesselId";
                vesselIdSetting.SettingValue = vessel.VesselId;
                await settingService.AddSetting(vesselIdSetting);
            }
        }
        /// <summary>
        /// Follows the same get-update-or-add pattern as the other setting writers, for the "Logo"
        /// key. Because it is async void, callers cannot await it or see its exceptions.
        /// </summary>
        private async void SaveLogo(string LogoInStringEncoded)
        {
            var LogoSetting = await settingService.GetSetting("Logo");
            if (LogoSetting != null)
            {
                LogoSetting.SettingValue = LogoInStringEncoded;
                await settingService.UpdateSetting(LogoSetting);
            }
            else
            {
                LogoSetting = new AppSetting()
                {
                    Settingname = "Logo",
                    SettingValue = LogoInStringEncoded
                };
                await settingService.AddSetting(LogoSetting);
            }
        }

        /// <summary>
        /// Writes the URL into the Xamarin.Forms application properties dictionary, using the
        /// indexer when the key exists and Add otherwise, because Add throws on a duplicate key.
        /// SavePropertiesAsync then persists the dictionary.
        /// </summary>
        private async Task SetHostUrlProperties(string serverurl)
        {
            if (Application.Current.Properties.ContainsKey("HostUrl"))
            {
                Application.Current.Properties["HostUrl"] = serverurl;
            }
            else
            {
                Application.Current.Properties.Add("HostUrl", serverurl);
            }
            await Application.Current.SavePropertiesAsync();
        }
        private async Task SetHostUrlSetting(string serverurl)
        {
            // Updates the in-memory configuration first, so code reading AppConfiguration.HostURL
            // sees the new host even before the stored setting is written.
            AppConfiguration.HostURL = serverurl;
            var HostUrlSetting = await settingService.GetSetting("HostUrl");
            if (HostUrlSetting != null)
            {
                HostUrlSetting.SettingValue = serverurl;
                await settingService.UpdateSetting(HostUrlSetting);
            }
            else
            {
                AppSetting HostUrl_Setting = new AppSetting
                {
                    Settingname = "HostUrl",
                    SettingValue = serverurl
                };
                await settingService.AddSetting(HostUrl_Setting);
            }
        }
        /// <summary>
        /// Each field gets a NullOrEmpty rule. The three port fields also get a NumberValidation,
        /// so a port such as "31x01" fails even though it is not empty.
        /// </summary>
        private void InitializeValidationGroup()
        {
            HostUrl = new ValidatableObject<string>();
            DataServicePort = new ValidatableObject<string>();
            TokenServicePort = new ValidatableObject<string>();
            DocumentServicePort = new ValidatableObject<string>();
            Username = new ValidatableObject<string>();
            Password = new ValidatableObject<string>();
            TokenServiceApiUrl = new ValidatableObject<string>();
            DocumentServiceApiUrl = new ValidatableObject<string>();

            HostUrl.Validations.Add(new NullOrEmptyValidation<string> { ValidationMessage = Constants.HostUrl_Validation_Message });
            Username.Validations.Add(new NullOrEmptyValidation<string> { ValidationMessage = StringResources.UserNameEmpty_ValidationMessage });
            Password.Validations.Add(new NullOrEmptyValidation<string> { ValidationMessage = StringResources.PasswordEmpty_ValidationMessage });

            DataServicePort.Validations.Add(new NullOrEmptyValidation<string> { ValidationMessage = Constants.PortEmpty_Validation_Message });
            DataServicePort.Validations.Add(new NumberValidation<string> { ValidationMessage = Constants.PortNumber_Validation_Message });
            TokenServicePort.Validations.Add(new NullOrEmptyValidation<string> { ValidationMessage = Constants.PortEmpty_Validation_Message });
            TokenServicePort.Validations.Add(new NumberValidation<string> { ValidationMessage = Constants.PortNumber_Validation_Message });
            DocumentServicePort.Validations.Add(new NullOrEmptyValidation<string> { ValidationMessage = Constants.PortEmpty_Validation_Message });
            DocumentServicePort.Validations.Add(new NumberValidation<string> { ValidationMessage = Constants.PortNumber_Validation_Message });

            TokenServiceApiUrl.Validations.Add(new NullOrEmptyValidation<string> { ValidationMessage = StringResources.TokenEmpty_Validation_Message });
            DocumentServiceApiUrl.Validations.Add(new NullOrEmptyValidation<string> { ValidationMessage = StringResources.DocumentEmpty_Validation_Message });

        }

        /// <summary>
        /// Order matters here: check connectivity, validate and apply endpoints, check the app
        /// version, then create the session. Each step can end the attempt, and IsBusy is cleared
        /// on every exit except a successful sign-in.
        /// </summary>
        private async Task ValidateAndConfigureServer()
        {
            bool IsServicesSuccess = false;
            if (!CommonFunctions.IsInternetAvailable())
            {
                UserDialogs.Instance.Toast(Constants.No_Wifi_Message);
                if (!IsServicesSuccess)
                {
                    IsBusy = false;
                }
                return;
            }
            IsBusy = true; bool isupdated = false;
            // Must come before any web call, because it writes the entered URLs into
            // _ServiceResources, which the later requests depend on.
            bool IsValid = ValidatePortAndConfigureEndPoints();

            if (!IsValid)
            {
                if (!IsServicesSuccess)
                {
                    IsBusy = false;
                }
                return;
            }
            // Reset before each attempt so a lower-version result from an earlier attempt does not
            // block this one. CheckForUpdate sets it again if needed.
            AppConfiguration.IsVesselLowerVersionDetected = false;
            // The busy flag is left alone, so this method manages IsBusy itself. No exception handler
            // is given here. Sign-in is skipped based on the flag, not on the returned value.
            await InvokeWebCallAsync(CheckForUpdate(), (Response) =>
            {
                isupdated = Response;
            }, null, leaveBusyFlagAlone: true);
            // Sign-in is attempted only when CheckForUpdate did not find the server version lower
            // than the app version.
            if (!AppConfiguration.IsVesselLowerVersionDetected)
            {
                await InvokeWebCallAsync(ConnectAndGetServiceStatus(), (Response) =>
                {
                    IsServicesSuccess = Response;
                    ServiceSuccess(IsServicesSuccess);

                }, HandleExceptions(), leaveBusyFlagAlone: true);
            }
            else
            {
                IsBusy = false;
            }
            // On success, IsBusy stays true, so the busy indicator keeps showing while
            // ServiceSuccess loads data and navigates.
            if (!IsServicesSuccess)
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Returns a deferred call so the web-call wrapper can run it. On platforms other than
        /// Android it returns true without contacting the server.
        /// </summary>
        private Func<Task<bool>> CheckForUpdate()
        {
            return async () =>
            {
                if (Device.RuntimePlatform == Device.Android)
                {
                    var appversion = _DeviceInformation.GetDeviceDetails().AppDisplayVersion;
                    if (!string.IsNullOrWhiteSpace(appversion))
                    {
                        // Strips the build-type prefix from the display version so it can be
                        // parsed as System.Version. For example, "v.1.3.0" becomes "1.3.0", and
                        // "v-u.1.3.0" becomes "1.3.0" in upgrade or downgrade builds.
                        if (AppConfiguration.configType == ConfigurationType.Upgrade || AppConfiguration.configType == ConfigurationType.DowngradeServiceR1)
                        {
                            appversion = appversion.Replace("v-u.", "");
                            appversion = appversion.Replace("v-d.", "");
                        }
                        else
                        {
                            appversion = appversion.Replace("v.", "");
                        }
                        var appID = Device.RuntimePlatform == DevicePlatform.UWP.ToString() ? Constants.UWPAppPkId : Constants.MobileAppPkId;

                        var appUpdateDetails = await _ServerConnectionService.CheckForUpdatebyAppId(appversion, appID, GetCurrentCancellationToken());
                        if (appUpdateDetails != null && appUpdateDetails.Any())
                        {
                            // Entries whose version string cannot be parsed sort as null. In a
                            // descending sort they end up last, so the first item is the highest
                            // parseable version when there is one.
                            var latestAppDetails = appUpdateDetails.OrderByDescending(x => Version.TryParse(x.AppVersionNumber, out var parsedVersion) ? parsedVersion : null).FirstOrDefault();
                            // new Version throws on a string that cannot be parsed. That happens
                            // if the chosen entry or the stripped local version is not in a
                            // numeric dotted form.
                            var serverVersion = new Version(latestAppDetails.AppVersionNumber);
                            var localVersion = new Version(appversion);

                            var compareResult = serverVersion.CompareTo(localVersion);
                            // Version.CompareTo returns -1 when the server is older. For example,
                            // server "1.2.0" against local "1.3.0" shows the alert and returns
                            // false, while equal or newer server versions fall through to true.
                            if (compareResult == -1)
                            {
                                // Clears the busy flag before the alert, because the caller leaves
                                // the busy flag alone during this call.
                                IsBusy = false;
                                AppConfiguration.IsVesselLowerVersionDetected = true;
                                await pageDialogService.DisplayAlertAsync("", $"Current vessel version ({latestAppDetails.AppVersionNumber}) is lower than the App version ({appversion}). Please use vessel build and then connect to vessel server", "OK");
                                return false;
                            }
                        }
                    }
                }
                return true;
            };
        }

        /// <summary>
        /// Builds the error callback used both by the web-call wrapper and by ServiceSuccess. It
        /// always clears IsBusy and then shows an alert that is not awaited, so the callback
        /// returns before the user dismisses it.
        /// </summary>
        private Action<Exception> HandleExceptions()
        {
            return (exception) =>
            {
                IsBusy = false;
                if (exception is OAuthException)
                {
                    pageDialogService.DisplayAlertAsync(Constants.ErrorDialogTitle, exception.Message, StringResources.OkButtonText);
                }
                else
                {
                    // On UWP, errors other than OAuth show a fixed host-not-found message instead
                    // of the exception text. OAuth errors always show their own message.
                    if (Device.RuntimePlatform == Device.UWP)
                    {
                        pageDialogService.DisplayAlertAsync(Constants.ErrorDialogTitle, "No such host is known", StringResources.OkButtonText);
                    }
                    else
                    {
                        pageDialogService.DisplayAlertAsync(Constants.ErrorDialogTitle, exception.Message, StringResources.OkButtonText);
                    }
                }
            };
        }

        /// <summary>
        /// Set to false just before leaving for the dashboard.
        /// </summary>
        public bool IsNavigationVisible
        {
            get { return _IsNavigationVisible; }
            set { SetProperty(ref _IsNavigationVisible, value); }
        }

        /// <summary>
        /// Invoked from the sign-in callback and not awaited, because it is async void. The
        /// caller's code after the web call can therefore run before the data loads and the
        /// navigation below finish. It branches on the status field set by
        /// ConnectAndGetServiceStatus, not on its argument.
        /// </summary>
        private async void ServiceSuccess(bool IsServiceConnected)
        {
            if (_SecurityServiceConnectionStatus)
            {
                try
                {
                    // The four requests run concurrently. If any one faults, WhenAll throws, the
                    // error dialog is shown and nothing below is saved, so a partial load never
                    // leaves the page.
                    await Task.WhenAll(SecurityService.GetUserRoles(GetCurrentCancellationToken()),
                        SecurityService.GetUserSettings(GetCurrentCancellationToken()),
                        _ServerConnectionService.GetVesselDetails(GetCurrentCancellationToken()),
                        _ServerConnectionService.GetSiteInfoDetails(GetCurrentCancellationToken()));
                }
                catch (Exception ex)
                {
                    HandleExceptions()(ex);
                    return;
                }

                // Credentials are copied into the static configuration only after all four
                // requests succeeded.
                AppConfiguration.UserName = Username?.Value;
                AppConfiguration.Password = Password?.Value;
                AppConfiguration.IsOfficeUser = false;
                SaveVesselDetails();

                SaveSiteInfoDetails();
                SaveRefreshToken(LoginResponse);
                SaveSessionToken();
                SaveUserDetailsPersistance();
                SaveUserCredentials(Username?.Value, Password?.Value, false);

                SaveUserPrimaryRoleId();

                // Awaited before navigation, so the host, service URL and port settings are stored
                // before the dashboard opens.
                await SaveServiceEndPointResult();

                // Passes DetectNetworkService as false to the dashboard.
                var parameters = new NavigationParameters
                {
                    { NavigationParams.DetectNetworkService, false }
                };
                IsNavigationVisible = false;
                string navigatePath;
                // Each dashboard path starts from the root, so the settings page is not left on
                // the back stack. The iPad (tablet idiom) uses its own page without the master page.
                if (Device.RuntimePlatform == Device.UWP)
                {
                    // The UWP, Android and fallback paths differ only in the dashboard page that
                    // is placed under the master page.
                    navigatePath = $"/{PageLibrary.MasterPage}/NavigationPage/{PageLibrary.DashboardUwpPage}";
                    var res = await NavigateAsync(navigatePath);
                }
                else if (Device.RuntimePlatform == Device.Android)
                {
                    navigatePath = $"/{PageLibrary.MasterPage}/NavigationPage/{PageLibrary.DashBoardAndroidPage}";
                    var res = await NavigateAsync(navigatePath);
                }
                else if (Device.RuntimePlatform == Device.iOS &&
                    Device.Idiom == TargetIdiom.Tablet)
                {
                    // As the login page does: the iPad's drawer takes the signed-in user and its menu.
                    DrawerViewModel.RefreshDrawer();
                    navigatePath = $"app:///NavigationPage/{PageLibrary.DashboardiPadPage}";
                    var res = await NavigateAsync(navigatePath);
                }
                else
                {
                    navigatePath = $"/{PageLibrary.MasterPage}/NavigationPage/{PageLibrary.DashBoardPage}";
                    var res = await NavigateAsync(navigatePath);
                }

            }
            else
            {
                UserDialogs.Instance.Toast(Constants.Not_Reachable_Message);
            }
        }

        private Func<Task<bool>> ConnectAndGetServiceStatus()
        {
            return async () =>
            {
                // The session is created with the raw Username and Password values, which
                // ValidatePortAndConfigureEndPoints has already checked as not empty.
                LoginResponse = await SecurityService.CreateSession(Username.Value, Password.Value, false, GetCurrentCancellationToken());

                if (LoginResponse != null && !string.IsNullOrEmpty(LoginResponse.AccessToken))
                {
                    // The chained assignment sets both status flags to true and returns true. On
                    // failure only the security flag is reset, which is enough, because
                    // ServiceSuccess checks only that flag.
                    return _SecurityServiceConnectionStatus = _DataServiceConnectionStatus = true;
                }

                return _SecurityServiceConnectionStatus = false;
            };
        }

        /// <summary>
        /// Encodes the image bytes as Base64 text for the "Logo" setting; for example, bytes {1, 2,
        /// 3} become "AQID". The save is not awaited, so this returns before the setting is
        /// written.
        /// </summary>
        private void OnLogoSuccess(byte[] byteArray)
        {
            SaveLogo(Convert.ToBase64String(byteArray));
        }

        /// <summary>
        /// Every field is validated even after an earlier one fails, so all error messages appear
        /// together. A field's value is applied to _ServiceResources only when its own check
        /// passes.
        /// </summary>
        private bool ValidatePortAndConfigureEndPoints()
        {
            var IsValid = true;

            if (!(HostUrl.Validate()))
            {
                IsValid = false;
            }

            if (TokenServiceApiUrl.Validate())
            {
                // string.Format with only a format argument returns that text unchanged, so this
                // stores the trimmed URL.
                _ServiceResources.TokenApiUrl = string.Format(TokenServiceApiUrl.Value.Trim());
            }
            else
            {
                IsValid = false;
            }
            if (DocumentServiceApiUrl.Validate())
            {
                _ServiceResources.DocumentApiUrl = string.Format(DocumentServiceApiUrl.Value.Trim());
            }
            else
            {
                IsValid = false;
            }

            // TokenServiceEndpoint is first set from the token API URL here, then set again to the
            // host URL in the next block when the host is valid. With a valid host, the host URL
            // is what it finally holds.
            if (TokenServiceApiUrl.Validate())
            {
                _ServiceResources.TokenServiceEndpoint = string.Format(TokenServiceApiUrl.Value.Trim());
            }
            else
            {
                IsValid = false;
            }

            if (HostUrl.Validate())
            {
                _ServiceResources.DataServiceEndpoint =
                _ServiceResources.TokenServiceEndpoint = string.Format(HostUrl.Value.Trim());
            }
            else
            {
                IsValid = false;
            }

            // Among the ports, only the document port is validated here. Its endpoint is built
            // with Constants.ServerUrlFormat from the "https" scheme, the trimmed host and the
            // port.
            if (DocumentServicePort.Validate())
            {
                _ServiceResources.DocumentServiceEndpoint =
                    string.Format(Constants.ServerUrlFormat, "https", HostUrl.Value?.Trim(), DocumentServicePort.Value.Trim());
            }
            else
            {
                IsValid = false;
            }

            // The credentials are checked last, so a connect attempt with empty credentials still
            // applies any valid endpoints before returning false.
            if (!Username.Validate())
            {
                IsValid = false;
            }

            if (!Password.Validate())
            {
                IsValid = false;
            }

            return IsValid;
        }

        /// <summary>
        /// Stores the trimmed host as the "HostUrl" setting and in AppConfiguration, then writes
        /// the remaining endpoint and port settings.
        /// </summary>
        private async Task SaveServiceEndPointResult()
        {
            var serverurl = HostUrl.Value?.Trim();
            await SetHostUrlSetting(serverurl);
            await SetServicePortProperties();
        }

        /// <summary>
        /// Upserts six settings: the token and document API URLs, the host URL under
        /// "VesselServiceApiUrl", and the token, data and document ports. Initialize reads the
        /// three URL keys back on the next visit.
        /// </summary>
        private async Task SetServicePortProperties()
        {
            var TokenAPISettingResult = await settingService.GetSetting("TokenServiceApiUrl");
            if (TokenAPISettingResult != null)
            {
                TokenAPISettingResult.SettingValue = TokenServiceApiUrl.Value.Trim();
                await settingService.UpdateSetting(TokenAPISettingResult);
            }
            else
            {
                TokenAPISettingResult = new AppSetting();
                TokenAPISettingResult.Settingname = "TokenServiceApiUrl";
                TokenAPISettingResult.SettingValue = TokenServiceApiUrl.Value.Trim();
                await settingService.AddSetting(TokenAPISettingResult);
            }

            var VesselAPISetting = await settingService.GetSetting("VesselServiceApiUrl");
            if (VesselAPISetting != null)
            {
                // The vessel service URL is saved from HostUrl, which is why Initialize restores
                // HostUrl from this key.
                VesselAPISetting.SettingValue = HostUrl.Value.Trim();
                await settingService.UpdateSetting(VesselAPISetting);
            }
            else
            {
                VesselAPISetting = new AppSetting();
                VesselAPISetting.Settingname = "VesselServiceApiUrl";
                VesselAPISetting.SettingValue = HostUrl.Value.Trim();
                await settingService.AddSetting(VesselAPISetting);
            }

            var DocumentAPISetting = await settingService.GetSetting("DocumentServiceApiUrl");
            if (DocumentAPISetting != null)
            {
                DocumentAPISetting.SettingValue = DocumentServiceApiUrl.Value.Trim();
                await settingService.UpdateSetting(DocumentAPISetting);
            }
            else
            {
                DocumentAPISetting = new AppSetting();
                DocumentAPISetting.Settingname = "DocumentServiceApiUrl";
                DocumentAPISetting.SettingValue = DocumentServiceApiUrl.Value.Trim();
                await settingService.AddSetting(DocumentAPISetting);
            }

            var Token_Setting = await settingService.GetSetting("TokenServicePort");
            if (Token_Setting != null)
            {
                Token_Setting.SettingValue = TokenServicePort.Value.Trim();
                await settingService.UpdateSetting(Token_Setting);
            }
            else
            {
                Token_Setting = new AppSetting();
                Token_Setting.Settingname = "TokenServicePort";
                Token_Setting.SettingValue = TokenServicePort.Value.Trim();
                await settingService.AddSetting(Token_Setting);
            }

            var Data_Setting = await settingService.GetSetting("DataServicePort");
            if (Data_Setting != null)
            {
                Data_Setting.SettingValue = DataServicePort.Value.Trim();
                await settingService.UpdateSetting(Data_Setting);
            }
            else
            {
                Data_Setting = new AppSetting();
                Data_Setting.Settingname = "DataServicePort";
                Data_Setting.SettingValue = DataServicePort.Value.Trim();
                await settingService.AddSetting(Data_Setting);
            }

            var Document_Setting = await settingService.GetSetting("DocumentServicePort");
            if (Document_Setting != null)
            {
                Document_Setting.SettingValue = DocumentServicePort.Value.Trim();
                await settingService.UpdateSetting(Document_Setting);
            }
            else
            {
                Document_Setting = new AppSetting();
                Document_Setting.Settingname = "DocumentServicePort";
                Document_Setting.SettingValue = DocumentServicePort.Value.Trim();
                await settingService.AddSetting(Document_Setting);
            }
        }

        /// <summary>
        /// Defaults are assigned first and then replaced by any saved settings. A URL falls back to
        /// a built-in default only when its setting row does not exist.
        /// </summary>
        public override async Task Initialize()
        {
            base.Initialize();

            // Each port field is reset to its fixed default text on every initialize; saved port
            // settings are not read back here.
            DataServicePort.Value = 31401.ToString();
            TokenServicePort.Value = 31334.ToString();
            DocumentServicePort.Value = 31348.ToString();
            // This value is always replaced below, because HostUrl is assigned in both branches of
            // the "VesselServiceApiUrl" lookup.
            HostUrl.Value = AppConfiguration.HostURL;

            var TokenServiceApiURLSetting = await settingService.GetSetting("TokenServiceApiUrl");
            if (TokenServiceApiURLSetting != null)
            {
                TokenServiceApiUrl.Value = TokenServiceApiURLSetting?.SettingValue;
            }
            else
            {
                TokenServiceApiUrl.Value = $"https://vessel-apis.example:31338/".ToString();
            }

            var DocumentServiceApiURLSetting = await settingService.GetSetting("DocumentServiceApiUrl");
            if (DocumentServiceApiURLSetting != null)
            {
                DocumentServiceApiUrl.Value = DocumentServiceApiURLSetting?.SettingValue;
            }
            else
            {
                DocumentServiceApiUrl.Value = $"https://group-documents.example/".ToString();
            }

            var VesselServiceApiURLSetting = await settingService.GetSetting("VesselServiceApiUrl");
            if (VesselServiceApiURLSetting != null)
            {
                HostUrl.Value = VesselServiceApiURLSetting?.SettingValue;
            }
            else
            {
                HostUrl.Value = $"https://vessel-apis.example:31401/".ToString();
            }

            var autoDetectServerDetails = true;

            // Navigation parameters may prefill the username; a null, empty or whitespace name
            // leaves the field unchanged.
            if (NavigationParameters != null && NavigationParameters.Any())
            {
                if (NavigationParameters.ContainsKey(NavigationParams.DetectNetworkService))
                    autoDetectServerDetails = NavigationParameters.GetValue<bool>(NavigationParams.DetectNetworkService);

                if (NavigationParameters.ContainsKey(NavigationParams.UserName))
                {
                    var username = NavigationParameters.GetValue<string>(NavigationParams.UserName);
                    if (!string.IsNullOrWhiteSpace(username))
                    {
                        Username.Value = username;
                    }
                }
            }

        }

        /// <summary>
        /// Stores the NextPageName parameter as text. String interpolation turns a null value into
        /// an empty string instead of throwing.
        /// </summary>
        public override void OnNavigatedTo(INavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);
            if (parameters.ContainsKey(NavigationParams.NextPageName))
                _NextPageName = $"{parameters[NavigationParams.NextPageName]}";
        }
        #endregion Private Methods
    }
}
