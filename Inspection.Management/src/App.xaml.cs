/*
 * Starts the Prism application and decides its first page from the settings stored on the device.
 * On initialization it loads the resources and the environment configuration, then resolves the
 * security, server connection, exception and setting services from the container. It reads the
 * saved settings into the static AppConfiguration and into those services, restoring the user,
 * role, site and vessel details. If a saved "vsid" setting is found, it goes to a dashboard page
 * that depends on the platform; otherwise it opens the login page.
 */
using Inspection.Management.Common;
using Inspection.Management.Data.LocalDBOEntities;
using Inspection.Management.Model.Config;
using Inspection.Management.Model.Enums;
using Inspection.Management.Model.Entities.API_Contacts;
using Inspection.Management.Services;
using Inspection.Management.Services.DependencyService;
using Inspection.Management.ViewModels.Base;
using Newtonsoft.Json;
using Prism;
using Prism.Ioc;
using Prism.Unity;
using System;
using System.Linq;
using Inspection.Management.Models;
using Inspection.Management.Model.Entities.Dbo;
using Xamarin.Forms;

namespace Inspection.Management
{
    public partial class App : PrismApplication
    {
        /// <summary>
        /// Builds the app with no platform initializer by passing null to the other constructor.
        /// </summary>
        public App() : this(null) { }
        public App(IPlatformInitializer initializer) : base(initializer) { }

        protected override void OnStart()
        {
            base.OnStart();
        }

        protected override async void OnInitialized()
        {
            InitializeComponent();
            // The pages' own templates look up the base styles in the application's resources.
            Resources.MergedDictionaries.Add(new Inspection.Management.Resources.BaseResources());
            // Uses the light theme whatever the device's theme setting is.
            Current.UserAppTheme = OSAppTheme.Light;
            // The environment URLs are set here, before any setting is read, so a stored "HostUrl"
            // read later can replace the configured host.
            InitializeConfiguration();
            var security = Container.Resolve<ISecurityService>();
            var serverConnection = Container.Resolve<IServerConnectionService>();
            // The static REST helper gets its exception service here, before the awaited setting
            // calls below.
            Services.Helpers.RestServiceCall.ExceptionService = Container.Resolve<IExceptionService>();
            var setting = Container.Resolve<ISettingService>();

            // The drawer view model is resolved only on iPad, because the iPad dashboard branch
            // below calls RefreshDrawer on it.
            if (Device.RuntimePlatform == "iOS" && Device.Idiom == TargetIdiom.Tablet)
            {
                DrawerConfig.DrawerViewModel = Container.Resolve<IDrawerService>();
            }
            // When no "IsOmniUpdated" setting exists, one is written with the value "True" (the
            // text of true.ToString()) and the security service ends the current session. Later
            // starts that find the setting skip this block.
            var IsOMNIUpdatedSetting = await setting.GetSetting("IsOmniUpdated") ;

            // for new omni inclusion
            if (IsOMNIUpdatedSetting == null)
            {
                var OmniUpdatedSetting = await setting.GetSetting("IsOmniUpdated");
                if (OmniUpdatedSetting != null)
                {
                    OmniUpdatedSetting.SettingValue = true.ToString();
                    await setting.UpdateSetting(OmniUpdatedSetting);
                }
                else
                {
                    OmniUpdatedSetting = new AppSetting();
                    OmniUpdatedSetting.Settingname = "IsOmniUpdated";
                    OmniUpdatedSetting.SettingValue = true.ToString();
                    await setting.AddSetting(OmniUpdatedSetting);                    
                }
                await security.EndSession();
            }     
            // All settings are loaded at once. Each later lookup uses FirstOrDefault, so a missing
            // setting gives null, and the null checks below skip it.
            var allSetting = setting.GetAll().Result;
            AppSetting hostUrl = allSetting.FirstOrDefault((AppSetting a) => a.Settingname.Equals("HostUrl"));
            if (hostUrl != null && !string.IsNullOrEmpty(hostUrl.SettingValue))
            {
                AppConfiguration.HostURL = hostUrl.SettingValue;
            }
            // A non-empty "vsid" setting decides whether the stored session is restored and a
            // dashboard is opened. Without it the login page is opened at the end of the method.
            AppSetting tokenItem = allSetting.Where((AppSetting a) => a.Settingname.Equals("vsid")).FirstOrDefault();
            if (tokenItem != null && !string.IsNullOrEmpty(tokenItem.SettingValue))
            {
                AppSetting refreshTokenItem = allSetting.Where((AppSetting a) => a.Settingname.Equals("rfid")).FirstOrDefault();
                if (refreshTokenItem != null && !string.IsNullOrEmpty(refreshTokenItem.SettingValue))
                {
                    AppConfiguration.RefreshToken = refreshTokenItem.SettingValue;
                }
                AppSetting usernameItem = allSetting.Where((AppSetting a) => a.Settingname.Equals("username")).FirstOrDefault();
                AppSetting password = allSetting.Where((AppSetting a) => a.Settingname.Equals("password")).FirstOrDefault();
                AppSetting isofficeuser = allSetting.Where((AppSetting a) => a.Settingname.Equals("isofficeuser")).FirstOrDefault();
                if (usernameItem != null && !string.IsNullOrEmpty(usernameItem.SettingValue))
                {
                    AppConfiguration.UserName = usernameItem.SettingValue;
                }
                if (password != null && !string.IsNullOrEmpty(password.SettingValue))
                {
                    AppConfiguration.Password = password.SettingValue;
                }
                if (isofficeuser != null && !string.IsNullOrEmpty(isofficeuser.SettingValue))
                {
                    // Only the exact text "1" makes the user an office user; any other non-empty
                    // value sets false, and an empty or missing value leaves IsOfficeUser as it
                    // was.
                    AppConfiguration.IsOfficeUser = isofficeuser.SettingValue == "1";
                }
                AppSetting UsesrProfileSetting = await setting.GetSetting("LogggedInUserDetail");
                if (UsesrProfileSetting != null && !string.IsNullOrWhiteSpace(UsesrProfileSetting.SettingValue))
                {
                    // The stored profile JSON becomes the security service's UserProfile. The "?."
                    // guards are there because Json.NET returns null for the JSON text "null".
                    security.UserProfile = JsonConvert.DeserializeObject<UserProfile>(UsesrProfileSetting.SettingValue);
                    AppConfiguration.UserID = security.UserProfile?.UserId;
                    AppConfiguration.UserFullName = security.UserProfile?.UserDisplayname;
                }
                AppSetting UrlConfigSetting = await setting.GetSetting("ConfigURLs");
                if (UrlConfigSetting != null && !string.IsNullOrWhiteSpace(UrlConfigSetting.SettingValue))
                {
                    AppConfigResult UrlConfigs = JsonConvert.DeserializeObject<AppConfigResult>(UrlConfigSetting.SettingValue);
                    // The saved URL configuration, if present, is applied over the URLs set by
                    // InitializeConfiguration.
                    AppConfiguration.SetUrlConfig(UrlConfigs);
                }
                AppSetting UsesrRoleSetting = await setting.GetSetting("UseRole");
                if (UsesrRoleSetting != null && !string.IsNullOrWhiteSpace(UsesrRoleSetting.SettingValue))
                {
                    security.UserPrimaryRole = JsonConvert.DeserializeObject<UserRole>(UsesrRoleSetting.SettingValue);
                    AppConfiguration.UserRole = security.UserPrimaryRole?.RoleDescription;
                }
                AppSetting SiteinfoDetailsSetting = await setting.GetSetting("LogggedInSiteInfoDetail");
                if (SiteinfoDetailsSetting != null && !string.IsNullOrWhiteSpace(SiteinfoDetailsSetting.SettingValue))
                {
                    serverConnection.SiteInfoDetails = JsonConvert.DeserializeObject<SiteInfo>(SiteinfoDetailsSetting.SettingValue);
                }
                // Vessel details are restored only for users who are not office users.
                if (!AppConfiguration.IsOfficeUser)
                {
                    AppSetting VesselDetailsSetting = await setting.GetSetting("LogggedInVesselDetail");
                    if (VesselDetailsSetting != null && !string.IsNullOrWhiteSpace(VesselDetailsSetting.SettingValue))
                    {
                        serverConnection.VesselDetails = JsonConvert.DeserializeObject<PlanVesselDetails>(VesselDetailsSetting.SettingValue);
                    }
                }
                // A non-office user with no host URL is sent to login even though a session
                // exists. For example, a vessel user whose HostURL is empty opens LoginPage, while
                // an office user in the same state goes on to the dashboard.
                if (!AppConfiguration.IsOfficeUser && string.IsNullOrWhiteSpace(AppConfiguration.HostURL))
                {
                    await NavigationService.NavigateAsync("NavigationPage/" + PageLibrary.LoginPage);
                }
                else
                {
                    // Each platform gets its own dashboard inside the master page and a navigation
                    // page. iPad uses a plain navigation page with the drawer instead.
                    if (Device.RuntimePlatform == "UWP")
                    {
                        await NavigationService.NavigateAsync($"{PageLibrary.MasterPage}/NavigationPage/{PageLibrary.DashboardUwpPage}");
                    }
                    else if (Device.RuntimePlatform == "Android")
                    {
                        await NavigationService.NavigateAsync($"{PageLibrary.MasterPage}/NavigationPage/{PageLibrary.DashBoardAndroidPage}");
                    }
                    else
                    {
                        if (Device.RuntimePlatform == "iOS" && Device.Idiom == TargetIdiom.Tablet)
                        {
                            // DrawerViewModel was assigned above under the same iOS tablet
                            // condition, so it is set here.
                            DrawerConfig.DrawerViewModel.RefreshDrawer();                            
                            await NavigationService.NavigateAsync($"NavigationPage/" + PageLibrary.DashboardiPadPage);
                        }
                        else
                        {
                            await NavigationService.NavigateAsync($"{PageLibrary.MasterPage}/NavigationPage/{PageLibrary.DashBoardPage}");
                        }
                    }
                }
            }
            else
            {
                // With no stored "vsid" value the app starts at the login page inside a navigation
                // page.
                await NavigationService.NavigateAsync($"NavigationPage/" + PageLibrary.LoginPage);
            }
            

        }


        /// <summary>
        /// Resolves the exception service on each call and sends it the message and exception only
        /// when the container returns a service.
        /// </summary>
        public void LogApplicationException(string log, Exception ex)
        {
            var logger = Container.Resolve<IExceptionService>();
            if (logger != null)
                logger.Error(log, ex, true, null, "Error");

        }

        /// <summary>
        /// To set all environment URLs while starting app
        /// </summary>
        static void InitializeConfiguration()
        {
            // Every start uses the UAT configuration type.
            AppConfiguration.SetConfig(ConfigurationType.UAT);
        }

    }
}
