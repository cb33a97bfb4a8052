/*
 * Declares session and authorization operations: creating a session from credentials; refreshing,
 * ending or restarting it; reporting expiry; loading roles, security controls, user settings and
 * lookups; checking app access and environment configuration; checking for updates; and saving
 * tokens. Token, UserRoles, UserPrimaryRole, SecControls and UserProfile are settable holders
 * beside the calls that fetch matching types. IsUserInRole and IsUserHasPrimaryRole return a bool
 * directly from a role id, without a Task.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Model.Entities.API_Contacts;
using Inspection.Management.Models;
using EvraTo.DeviceInfoDetails.Models;

namespace Inspection.Management.Services
{
    public interface ISecurityService
    {
        string Token { get; set; }
        Task<LoginResponse> CreateSession(string uid, string pwd, bool isOfficeUser, CancellationToken cancellationToken);
        Task<bool> RefreshSession(CancellationToken cancellationToken);
        void SessionExpired(string message);
        Task<bool> EndSession();
        Task<bool> RestartSession();
        List<UserRole> UserRoles { get; set; }
        UserRole UserPrimaryRole { get; set; }
        List<SecControl> SecControls { get; set; }
        UserProfile UserProfile { get; set; }
        Task<List<UserRole>> GetUserRoles(CancellationToken token);
        /// <summary>
        /// This call and the next take the LoginResponse type returned by CreateSession.
        /// </summary>
        Task<bool> CheckUserAppAccessFromOmni(LoginResponse vResponse, CancellationToken token);
        Task<AppConfigResult> GetInspectionManagerEnvUrlConfig(LoginResponse vResponse, CancellationToken token);
        bool IsUserInRole(string roleId);
        bool IsUserHasPrimaryRole(string roleId);
        Task<UserProfile> GetUserSettings(CancellationToken cancellationToken);
        Task<List<SecControl>> GetSecContols(string moduleId, CancellationToken token);
        Task<MobileAppUpdateResponse> CheckAppUpdate(MobileAppUpdateRequest appInfo, CancellationToken cancellationToken);
        /// <summary>
        /// Each of the three saves takes the whole LoginResponse; GetTokenID is the only matching
        /// read in this contract.
        /// </summary>
        Task SaveSessionToken(LoginResponse response);
        Task SaveRefreshToken(LoginResponse response);
        Task SaveTokenID(LoginResponse response);
        Task<string> GetTokenID();
        Task<List<Lookup>> GetAttributeLookupList(List<string> lookupcodeorDesc, CancellationToken ct);
        /// <summary>
        /// Same signature as IServerConnectionService.SavePcInventoryDetails.
        /// </summary>
        Task<PcInventoryDetails> SavePcInventoryDetails(PcInventoryDetails pcInventoryDetails, bool refetchAfterSave, CancellationToken ct);
    }
}
