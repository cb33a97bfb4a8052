/*
 * Manages the signed-in user's session against remote services. It keeps a bearer token in memory
 * as Token and in the setting store under "vsid", alongside a refresh token under "rfid" and an
 * identity token under "tokenId". CreateSession posts credentials for a LoginResponse and sets
 * Token; the Save methods persist its tokens; RefreshSession trades the stored refresh token for
 * new ones. Most other remote calls send Token in the header named by AuthorisationHeader, so a
 * session must be created, restored by the constructor or refreshed first. Role and control lists
 * are cached in public properties for later checks, and CleanSessionSettings removes the stored
 * session keys.
 */
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using EvraTo.DeviceInfoDetails.Models;
using Inspection.Management.Services.Helpers;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Inspection.Management.Model.Config;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Models;
using Inspection.Management.Data.LocalDBOEntities;
using Inspection.Management.Model.Entities.API_Contacts;
using Inspection.Management.Data;

namespace Inspection.Management.Services.Implementation
{
    public class SecurityService : ISecurityService
    {
        /// <summary>
        /// Supplies the endpoints, client credentials and authorisation header name used by every
        /// request built here.
        /// </summary>
        private IServiceResources _serviceResources;
        private readonly ISettingService _settingService;
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// Filled by GetUserRoles and null until then, in which case both role checks return false.
        /// </summary>
        public List<UserRole> UserRoles { get; set; }
        public UserRole UserPrimaryRole { get; set; }
        public UserProfile UserProfile { get; set; }
        public List<SecControl> SecControls { get; set; }
        /// <summary>
        /// Sent as the authorisation header value; null when no session is known, set by the
        /// constructor, CreateSession and RefreshSession.
        /// </summary>
        public string Token { get; set; }

        /// <summary>
        /// Appended to TokenServiceEndpoint to form the refresh URL in RefreshSession.
        /// </summary>
        string TokenEndPointPostFix = "token";
        public SecurityService(ISettingService settingService, IEventAggregator eventAggregator, IServiceResources serviceResources)
        {

            this.Token = null;
            // The lookup is awaited through .Result, so construction waits for the setting read to
            // finish; without a stored "vsid" Token stays null.
            var sessionTokenSetting = settingService.GetSetting("vsid");
            if (!Equals(sessionTokenSetting.Result, null))
            {
                this.Token = sessionTokenSetting.Result.SettingValue;
            }
            _settingService = settingService;
            _eventAggregator = eventAggregator;
            _serviceResources = serviceResources;
        }
        public async Task<List<UserRole>> GetUserRoles(CancellationToken token)
        {
            var url = string.Format($"{_serviceResources.DataServiceEndpoint}api/v1/VesselAPI/GetUserRoles");
            // The stored role list may be null if the call yields nothing, and the checks below
            // allow for that.
            UserRoles = await Helpers.RestServiceCall.GetList<UserRole>(url, token, null,
                new Dictionary<string, string>()
                {
                    {_serviceResources.AuthorisationHeader, Token}
                });
            // The first entry marked IsPrimary wins: for roles A (not primary), B (primary), C
            // (primary), B becomes the primary role. A null list or one with no primary role gives
            // null.
            if (UserRoles != null && UserRoles.Any(role => role.IsPrimary))
            {
                UserPrimaryRole = UserRoles.Where(role => role.IsPrimary).FirstOrDefault();
            }
            else
            {
                UserPrimaryRole = null;
            }

            // Publishes the primary role's description globally; it becomes null when no primary
            // role was found.
            AppConfiguration.UserRole = UserPrimaryRole?.RoleDescription;

            return UserRoles;
        }

        public async Task<bool> CheckUserAppAccessFromOmni(LoginResponse vResponse, CancellationToken token)
        {
            var url = string.Format($"{_serviceResources.VSecurityServiceEndpoint}v2/OmniUsers/checkapplication-accessbyuser?clientId=" + OidcConfiguration.ClientId);
            var hasAccess = await RestServiceCall.GetObject<HasAccess>(url, token, null,
            new Dictionary<string, string>() { { _serviceResources.AuthorisationHeader, Token } });

            // A null response is treated as no access.
            if (hasAccess != null)
            {
                return hasAccess.hasAccess;
            }

            return false;
        }

        public async Task<AppConfigResult> GetInspectionManagerEnvUrlConfig(LoginResponse vResponse, CancellationToken token)
        {
            var url = string.Format($"{_serviceResources.VSecurityServiceEndpoint}v1/get-inspection-manager-config");
            var UrlConfigResult = await RestServiceCall.GetObject<AppConfigResult>(url, token, null,
            new Dictionary<string, string>() { { _serviceResources.AuthorisationHeader, Token } });

            return UrlConfigResult;
        }

        public bool IsUserInRole(string roleId)
        {
            // Roles not yet loaded count as not being in any role.
            if (Equals(UserRoles, null))
                return false;
            return UserRoles.Count(r => r.RoleId == roleId) > 0;
        }

        public bool IsUserHasPrimaryRole(string roleId)
        {
            if (Equals(UserRoles, null))
                return false;
            // Both the id and the primary flag must hold on the same entry, so a user holding the
            // role only as a secondary one gets false.
            return UserRoles.Count(r => r.RoleId == roleId && r.IsPrimary) > 0;
        }
        public async Task<UserProfile> GetUserSettings(CancellationToken ct)
        {
            var url = string.Format($"{_serviceResources.DataServiceEndpoint}api/v1/VesselAPI/GetCurrentUser");
            var team = await RestServiceCall.GetObject<UserProfile>(url, ct, null,
              new Dictionary<string, string>() { { _serviceResources.AuthorisationHeader, Token } });
            // Caches the profile, which may be null, for other callers to read.
            UserProfile = team;
            return (team);
        }
        public async Task<LoginResponse> CreateSession(string uid, string pwd, bool isOfficeUser, CancellationToken ct)
        {
            var url = $"{_serviceResources.TokenApiUrl}jwttoken";

            // Each credential is sent as Base64 of its UTF-8 bytes. The username is trimmed first
            // and the password is not, so " bob " is sent as "Ym9i", the encoding of "bob".
            var authorizeArgs = new Dictionary<string, string>()
            {
                {"client_id", System.Convert.ToBase64String(Encoding.UTF8.GetBytes(_serviceResources.ClientId))},
                {"client_secret", System.Convert.ToBase64String(Encoding.UTF8.GetBytes(_serviceResources.ClientSecret))},
                {"grant_type", "password"},
                {"username", System.Convert.ToBase64String(Encoding.UTF8.GetBytes(uid.Trim()))},
                {"password", System.Convert.ToBase64String(Encoding.UTF8.GetBytes(pwd))}
            };
            // Posted as form content. Only Token is updated here; the tokens are persisted only if
            // the caller then calls SaveSessionToken, SaveRefreshToken and SaveTokenID. A null
            // response leaves Token unchanged.
            var response = await RestServiceCall.PostFetchObject<LoginResponse>(url, Inspection.Management.Models.Enums.HttpContentType.Form, authorizeArgs, ct);
            if (response != null)
            {
                this.Token = response.AccessToken;
            }
            return response;
        }

        public async Task<bool> RefreshSession(CancellationToken ct)
        {
            var url = $"{_serviceResources.TokenServiceEndpoint}{TokenEndPointPostFix}";

            var refreshToken = await _settingService.GetSetting("rfid");
            var currentToken = await _settingService.GetSetting("vsid");
            // Without both a stored refresh token and a stored session token no request is made.
            if (refreshToken == null || currentToken == null)
                return false;

            var refreshArgs = new Dictionary<string, string>()
            {
                {"client_id", System.Convert.ToBase64String(Encoding.UTF8.GetBytes(_serviceResources.ClientId))},
                {"client_secret", System.Convert.ToBase64String(Encoding.UTF8.GetBytes(_serviceResources.ClientSecret))},
                {"grant_type", "refresh_token"},
                {"refresh_token", refreshToken.SettingValue}
            };
            var response = await RestServiceCall.PostFetchObject<LoginResponse>(url, Inspection.Management.Models.Enums.HttpContentType.Form, refreshArgs, ct);
            // Both stored tokens are replaced by the response values and saved before Token is
            // switched, so memory and storage agree afterwards. A null response returns false and
            // changes nothing.
            if (response != null)
            {
                refreshToken.SettingValue = response.RefreshToken;
                currentToken.SettingValue = response.AccessToken;
                await _settingService.UpdateSetting(refreshToken);
                await _settingService.UpdateSetting(currentToken);
                this.Token = currentToken.SettingValue;
                return true;
            }
            return false;
        }
        public void SessionExpired(string message)
        {
            this.Token = null;
            // The clean-up is started but not awaited, so this method returns before the settings
            // are deleted.
            _ = CleanSessionSettings();
        }
        public async Task<bool> EndSession()
        {
            // Clears the in-memory token before the stored settings, so later requests send a null
            // header value.
            this.Token = null;
            return await CleanSessionSettings();

        }
      
        /// <summary>
        /// Clears the stored settings only; Token in memory is left as it was.
        /// </summary>
        public async Task<bool> RestartSession()
        {
            var res = await CleanSessionSettings();
            
            return res;
        }
        /// <summary>
        /// Response shape for the application access check.
        /// </summary>
        public class HasAccess
        {
            public bool hasAccess { get; set; }
        }  
        public async Task<List<SecControl>> GetSecContols(string moduleId, CancellationToken ct)
        {
            
            // The module id is Base64-encoded from UTF-8 before being appended to the query
            // string; the returned list is cached in SecControls.
            var url = string.Format($"{_serviceResources.DataServiceEndpoint}api/hotelmaintenancemanager/secControl?moduleId=" + Convert.ToBase64String(Encoding.UTF8.GetBytes(moduleId)));
            var team = await RestServiceCall.GetList<SecControl>(url, ct, null,
              new Dictionary<string, string>() { { _serviceResources.AuthorisationHeader, Token } });
            SecControls = team;
            return team;
        }

        public async Task<List<Lookup>> GetAttributeLookupList(List<string> lookupcodeorDesc, CancellationToken ct)
        {            
            var url = string.Format($"{_serviceResources.TokenServiceEndpoint}api/DeviceDetails/GetVesAttributeList");
            // The list of codes or descriptions is posted as a JSON body, with the token header,
            // to the token service host.
            var team = await RestServiceCall.PostFetchObject<List<Lookup>>(url, Inspection.Management.Models.Enums.HttpContentType.Json, lookupcodeorDesc, ct, null,
              new Dictionary<string, string>() { { _serviceResources.AuthorisationHeader, Token } });
            return team;
        }

        public async Task<PcInventoryDetails> SavePcInventoryDetails(PcInventoryDetails pcInventoryDetails, bool refetchAfterSave, CancellationToken ct)
        {
            // The flag is appended via bool.ToString, giving "True" or "False" in the query
            // string.
            var url = string.Format($"{_serviceResources.TokenServiceEndpoint}api/DeviceDetails/SavePcInventoryDetails?refetchAfterSave=" + refetchAfterSave.ToString());
            var team = await RestServiceCall.PostFetchObject<PcInventoryDetails>(url, Inspection.Management.Models.Enums.HttpContentType.Json, pcInventoryDetails, ct, null,
              new Dictionary<string, string>() { { _serviceResources.AuthorisationHeader, Token } });
            return team;
        }

        public async Task<MobileAppUpdateResponse> CheckAppUpdate(MobileAppUpdateRequest appInfo, CancellationToken ct)
        {
            var url = string.Format($"{_serviceResources.DataServiceEndpoint}api/shared/updateApp");
            // Sent with no authorisation header, so it can run before any session exists.
            var team = await RestServiceCall.PostFetchObject<MobileAppUpdateResponse>(url, Inspection.Management.Models.Enums.HttpContentType.Json, appInfo, ct, null, null);
            return team;
        }

        public async Task SaveSessionToken(LoginResponse response)
        {
            // Updates the "vsid" setting if it exists, otherwise creates it; the constructor and
            // RefreshSession read this key.
            var SessionTokenSetting = await _settingService.GetSetting("vsid");
            if (SessionTokenSetting != null)
            {
                SessionTokenSetting.SettingValue = response.AccessToken;
                await _settingService.UpdateSetting(SessionTokenSetting);
            }
            else
            {
                SessionTokenSetting = new AppSetting();
                SessionTokenSetting.Settingname = "vsid";
                SessionTokenSetting.SettingValue = response.AccessToken;
                await _settingService.AddSetting(SessionTokenSetting);
            }
        }

        public async Task SaveRefreshToken(LoginResponse response)
        {
            // Same update-or-create pattern for "rfid", the key RefreshSession needs to be
            // present.
            var RefreshTokenSetting = await _settingService.GetSetting("rfid");
            if (RefreshTokenSetting != null)
            {
                RefreshTokenSetting.SettingValue = response.RefreshToken;
                await _settingService.UpdateSetting(RefreshTokenSetting);
            }
            else
            {
                RefreshTokenSetting = new AppSetting();
                RefreshTokenSetting.Settingname = "rfid";
                RefreshTokenSetting.SettingValue = response.RefreshToken;
                await _settingService.AddSetting(RefreshTokenSetting);
            }
        }
        public async Task SaveTokenID(LoginResponse response)
        {
            // Same pattern for the identity token, which GetTokenID reads back.
            var TokenIDSetting = await _settingService.GetSetting("tokenId");
            if (TokenIDSetting != null)
            {
                TokenIDSetting.SettingValue = response.IdentityToken;
                await _settingService.UpdateSetting(TokenIDSetting);
            }
            else
            {
                TokenIDSetting = new AppSetting();
                TokenIDSetting.Settingname = "tokenId";
                TokenIDSetting.SettingValue = response.IdentityToken;
                await _settingService.AddSetting(TokenIDSetting);
            }
        }
        public async Task<string> GetTokenID()
        {
            var TokenIDSetting = await _settingService.GetSetting("tokenId");
            // Null when no identity token has been stored.
            return TokenIDSetting?.SettingValue;
        }

        /// <summary>
        /// Deletes the token keys together with the stored user detail keys, awaiting each in turn,
        /// and reports true once all deletions complete.
        /// </summary>
        private async Task<bool> CleanSessionSettings()
        {
            await _settingService.SafeSettingDelete("vsid");
            await _settingService.SafeSettingDelete("rfid");
            await _settingService.SafeSettingDelete("tokenId");
            await _settingService.SafeSettingDelete("displayName");
            await _settingService.SafeSettingDelete("emailName");
            await _settingService.SafeSettingDelete("userSiteType");
            await _settingService.SafeSettingDelete("userSiteId");
            await _settingService.SafeSettingDelete("userFleet");
            await _settingService.SafeSettingDelete("userId");
            await _settingService.SafeSettingDelete("userCompany");
            await _settingService.SafeSettingDelete("UseRole");
            await _settingService.SafeSettingDelete("ConfigURLs");
            return true;
        }
    }
}
