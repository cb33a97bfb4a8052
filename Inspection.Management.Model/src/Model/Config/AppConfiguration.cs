/*
 * Holds process-wide settings in static properties: service endpoints, user and token state,
 * allowed file types, build-specific keys and UI flags. SetConfig fills most endpoints, keys, the
 * OIDC client values and an icon name for one ConfigurationType, and on UWP it replaces the OIDC
 * redirect URI. SetUrlConfig can then overwrite the data, document and maintainer endpoints from a
 * fetched AppConfigResult. Call order matters: whichever of the two runs last decides the data and
 * document endpoints. Only SetUrlConfig sets the maintainer endpoint, and only SetConfig sets the
 * token endpoint.
 */
using Inspection.Management.Common;
using Inspection.Management.Model.Entities.API_Contacts;
using Inspection.Management.Model.Enums;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Inspection.Management.Model.Config
{
    public static class AppConfiguration
    {
        #region public
        public static string DataServiceEndpoint { get; set; }
        /// <summary>
        /// Url Used for Login Token Service API
        /// </summary>
        public static string VSecurityServiceEndpoint { get; set; }//For oidc authentication

        public static string UpadteAppURLPath { get; set; }

        #region New
        /// <summary>
        /// Any services like adding document attachment, etc, which uses document GUID
        /// </summary>
        public static string DocumentServiceEndpoint { get; set; }
        public static string MaintainerServiceEndpoint { get; set; }
        public static string TokenServiceEndpoint { get; set; }
        #endregion

        /// <summary>
        /// User and token values are plain static strings and flags; this class only stores them
        /// and never reads them.
        /// </summary>
        public static string UserID { get; set; }
        public static string Password { get; set; }
        public static string UserName { get; set; }
        public static string RefreshToken { get; set; }
        public static bool IsRefreshingToken { get; set; }
        public static bool IsOfficeUser { get; set; }
        public static string HostURL { get; set; }
        /// <summary>
        /// Thirteen document types. The six image types in ValidMediaFileTypes are a subset of this
        /// list. Both lists are mutable and shared, so adding to one changes what every reader
        /// sees.
        /// </summary>
        public static List<DocumentFileType> ValidDocumentFileTypes { get; set; } = new List<DocumentFileType> { DocumentFileType.Bitmap,DocumentFileType.Jpg,DocumentFileType.Jpeg,DocumentFileType.Gif,DocumentFileType.Png,
        DocumentFileType.Txt,DocumentFileType.Pdf,DocumentFileType.Csv,DocumentFileType.Xls,DocumentFileType.Xlsx,DocumentFileType.Doc,DocumentFileType.Docx,DocumentFileType.Tif};

        public static List<DocumentFileType> ValidMediaFileTypes { get; set; } = new List<DocumentFileType> { DocumentFileType.Bitmap,DocumentFileType.Jpg,DocumentFileType.Jpeg,DocumentFileType.Gif,DocumentFileType.Png,
        DocumentFileType.Tif};

        public static string Android_File_Provider_Authority { get; set; }
        /// <summary>
        /// Records the value last passed to SetConfig. Until then it stays at the enum default,
        /// DEV, which is the first member.
        /// </summary>
        public static ConfigurationType configType { get; set; }
        public static string Android_Appcenter_key { get; set; }
        public static string IOS_Appcenter_key { get; set; }
        public static bool IsUpdateChecked { get; set; } = false;
        public static bool IsOmniAppAccessChecked { get; set; } = false;
        public static bool IsAppUpdated { get; set; } = false;
        public static string UserFullName { get; set; }
        public static string UserRole { get; set; }
        public static bool IsExceptionAlertPopupOpen { get; set; }

        public static bool IsVesselLowerVersionDetected { get; set; } = false;

        public static int ScreenWidth { get; set; }
        public static int ScreenHeight { get; set; }
        #endregion

        /// <summary>
        /// Copies three endpoints from a fetched config. Null input changes nothing. If result or
        /// apiUrls is null, all three endpoints become null, because each assignment still runs and
        /// the null-conditional chain yields null.
        /// </summary>
        public static void SetUrlConfig(AppConfigResult appConfigResult)
        {
            if (appConfigResult != null)
            {
                DataServiceEndpoint = appConfigResult?.result?.apiUrls?.dataServiceEndpoint;
                DocumentServiceEndpoint = appConfigResult?.result?.apiUrls?.documentServiceEndpoint;
                // MaintainerServiceEndpoint gets its value only here; SetConfig never assigns it.
                MaintainerServiceEndpoint = appConfigResult?.result?.apiUrls?.maintainerServiceEndpoint;
            }
        }

        /// <summary>
        /// Sets configType, then assigns one fixed group of values per environment. For Debug, QA,
        /// Release or any other member outside DEV, UAT, SANDBOX and LIVE, no branch matches, so
        /// only configType and, on UWP, the redirect URI change.
        /// </summary>
        public static void SetConfig(ConfigurationType config)
        {
            configType = config;
            if (config == ConfigurationType.DEV)
            {
                DataServiceEndpoint = "https://dev-services.example/VesselService/";
                DocumentServiceEndpoint = "https://dev-docapi.example/";
                TokenServiceEndpoint = "https://dev-token.example/";
                // Only the DEV branch sets OidcConfiguration.Authority. The other branches leave
                // it at its initializer or at the value an earlier call set.
                OidcConfiguration.Authority = "https://dev-identity.example";
                OidcConfiguration.ClientId = "<DEV_OIDC_CLIENT_ID>";
                Android_File_Provider_Authority = "com.inspection.management.dev.file_provider";
                Android_Appcenter_key = "<DEV_ANDROID_APPCENTER_KEY>";
                IOS_Appcenter_key = "<DEV_IOS_APPCENTER_KEY>";
                UpadteAppURLPath = "https://dev-appinstaller.example/";
                VSecurityServiceEndpoint = "https://dev-services.example/vsecurity/";
                Common.IconResources.Ic_InspectionManager = "ic_inspection_manager_dev";
            }
            else if (config == ConfigurationType.UAT)
            {
                // UAT uses the same VSecurityServiceEndpoint value as SANDBOX and LIVE, unlike
                // DEV.
                DataServiceEndpoint = "https://uat-services.example/VesselService/";
                DocumentServiceEndpoint = "https://uat-docapi.example/";
                TokenServiceEndpoint = "https://uat-token.example/";
                OidcConfiguration.ClientId = "<UAT_OIDC_CLIENT_ID>";
                Android_File_Provider_Authority = "com.inspection.management.uat.file_provider";
                Android_Appcenter_key = "<UAT_ANDROID_APPCENTER_KEY>";
                IOS_Appcenter_key = "<UAT_IOS_APPCENTER_KEY>";
                UpadteAppURLPath = "https://uat-appinstaller.example/";
                VSecurityServiceEndpoint = "https://services.example/vsecurity/";
                Common.IconResources.Ic_InspectionManager = "ic_inspection_manager_uat";
            }
            else if (config == ConfigurationType.SANDBOX)
            {
                // SANDBOX reuses the DEV data endpoint, file provider authority, keys, client ID
                // and icon. It sets no UpadteAppURLPath, so that property keeps any earlier value
                // or stays null.
                DataServiceEndpoint = "https://dev-services.example/VesselService/";
                DocumentServiceEndpoint = "https://dev.docs.example/";
                TokenServiceEndpoint = "https://dev.token.example/";
                Android_File_Provider_Authority = "com.inspection.management.dev.file_provider";
                Android_Appcenter_key = "<DEV_ANDROID_APPCENTER_KEY>";
                IOS_Appcenter_key = "<DEV_IOS_APPCENTER_KEY>";
                //oidc
                OidcConfiguration.ClientId = "<DEV_OIDC_CLIENT_ID>";
                VSecurityServiceEndpoint = "https://services.example/vsecurity/";
                Common.IconResources.Ic_InspectionManager = "ic_inspection_manager_dev";
            }
            else if (config == ConfigurationType.LIVE)
            {
                DataServiceEndpoint = "https://services.example/VesselService/";
                DocumentServiceEndpoint = "https://docapi.example/";
                TokenServiceEndpoint = "https://token.example/";
                OidcConfiguration.ClientId = "<LIVE_OIDC_CLIENT_ID>";
                Android_File_Provider_Authority = "com.inspection.management.file_provider";
                Android_Appcenter_key = "<LIVE_ANDROID_APPCENTER_KEY>";
                IOS_Appcenter_key = "<LIVE_IOS_APPCENTER_KEY>";
                UpadteAppURLPath = "https://appinstaller.example/";
                VSecurityServiceEndpoint = "https://services.example/vsecurity/";
                Common.IconResources.Ic_InspectionManager = "ic_inspection_manager";
            }

            //uwp app
            if (Device.RuntimePlatform == "UWP")
            {
                OidcConfiguration.RedirectUri = "https://"+ AppInfo.PackageName;
            }
        }

    }

    /// <summary>
    /// Static OIDC client settings. Authority, ClientId and RedirectUri are writable fields that
    /// SetConfig overwrites; the rest are fixed. Fields built from AppInfo.PackageName are computed
    /// when the class is first accessed.
    /// </summary>
    public class OidcConfiguration
    {
        public static string Authority = "https://identity.example";
        public static string ClientId = "<DEV_OIDC_CLIENT_ID>";
        public static string RedirectUri = AppInfo.PackageName + "://";// default first deep url's
        /// <summary>
        /// Readonly, so unlike RedirectUri it is not changed by the UWP branch in SetConfig.
        /// </summary>
        public static readonly string PostLogoutRedirectUri = AppInfo.PackageName + "://";
        /// <summary>
        /// Standard OIDC scopes; offline_access asks the provider to issue a refresh token.
        /// </summary>
        public const string Scope = "openid profile email offline_access";
        /// <summary>
        /// Selects the OAuth authorization code flow.
        /// </summary>
        public const string ResponseType = "code";
    }

}
