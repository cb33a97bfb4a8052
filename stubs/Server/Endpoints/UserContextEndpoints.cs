// Server stand-in (the app's backend, which can't be had here): what the app loads after sign-in — GetUserRoles, GetCurrentUser, GetSiteInfoDetail, GetVesselsDetails under api/v1/VesselAPI/, for the user the bearer token names.
namespace ServerStandIn.Endpoints;

public static class UserContextEndpoints
{
    public static void Map(RouteGroupBuilder vesselApi)
    {
        // SecurityService.GetUserRoles -> List<UserRole>; the primary one becomes AppConfiguration.UserRole.
        vesselApi.MapGet("GetUserRoles", (HttpContext context, ServerData data) =>
            WithUser(context, data, user => Results.Json(
                (user.Roles ?? new()).Select(r => new UserRole
                {
                    RoleId = r.RoleId,
                    RoleDescription = data.FindRole(r.RoleId)?.RoleDescription,
                    IsPrimary = r.IsPrimary,
                }).ToList())));

        // SecurityService.GetUserSettings -> UserProfile (saved as setting LogggedInUserDetail).
        vesselApi.MapGet("GetCurrentUser", (HttpContext context, ServerData data) =>
            WithUser(context, data, user =>
            {
                var site = user.SiteId == null ? null : data.FindSite(user.SiteId);
                return Results.Json(new UserProfile
                {
                    UserId = user.UserId,
                    Username = user.Username,
                    UserDisplayname = user.DisplayName,
                    Email = user.Email,
                    SiteId = user.SiteId,
                    SiteType = site?.SITType,
                    FleetId = user.FleetId,
                    UserCompany = data.FindCustomer(user.CustomerId)?.Name,
                    DepartmentId = user.DepartmentId,
                    VesselId = user.VesselId,
                });
            }));

        // ServerConnectionService.GetSiteInfoDetails -> SiteInfo of the user's site (204 when none).
        vesselApi.MapGet("GetSiteInfoDetail", (HttpContext context, ServerData data) =>
            WithUser(context, data, user =>
            {
                var site = user.SiteId == null ? null : data.FindSite(user.SiteId);
                return site == null ? Results.NoContent() : Results.Json(site);
            }));

        // ServerConnectionService.GetVesselDetails -> the signed-in vessel user's vessel (204 for office users).
        vesselApi.MapGet("GetVesselsDetails", (HttpContext context, ServerData data) =>
            WithUser(context, data, user =>
            {
                var vessel = user.VesselId == null ? null : data.FindVessel(user.VesselId);
                return vessel == null
                    ? Results.NoContent()
                    : Results.Json(new PlanVesselDetails { VesselId = vessel.VesselId, VesselName = vessel.VesselName });
            }));
    }

    /// <summary>Runs the handler for the token's user; 401 (the app's SecurityException) when the user is gone.</summary>
    public static IResult WithUser(HttpContext context, ServerData data, Func<UserAccount, IResult> handler)
    {
        var user = data.FindUser(context.User);
        return user == null ? Results.Unauthorized() : handler(user);
    }
}

/// <summary>Inspection.Management.Models.UserRole.</summary>
public sealed class UserRole
{
    public string RoleId { get; set; }
    public string RoleDescription { get; set; }
    public bool IsPrimary { get; set; }
}

/// <summary>Inspection.Management.Models.UserProfile.</summary>
public sealed class UserProfile
{
    public string UserId { get; set; }
    public string Username { get; set; }
    public string UserDisplayname { get; set; }
    public string Email { get; set; }
    public string SiteId { get; set; }
    public string SiteType { get; set; }
    public string FleetId { get; set; }
    public string UserCompany { get; set; }
    public string DepartmentId { get; set; }
    public string VesselId { get; set; }
}

/// <summary>Model.Entities.API_Contacts.SiteInfo; data.json holds sites in this shape (camelCase: sitid, sitName, ...).</summary>
public sealed class SiteInfo
{
    public string SITID { get; set; }
    public string SITName { get; set; }
    public string SITType { get; set; }
    public string SITLocCode { get; set; }
    public DateTime SITExpire { get; set; }
    public string SITRepLocation { get; set; }
    public string SITLorrovik2RepLocation { get; set; }
}

/// <summary>Model.Entities.Dbo.PlanVesselDetails.</summary>
public sealed class PlanVesselDetails
{
    public string VesselId { get; set; }
    public string VesselName { get; set; }
    public bool IsSelected { get; set; }
}
