// Server stand-in (the app's backend, which can't be had here): the app update check — GET api/v1/VesselAPI/CheckUpdateByAppId lists the versions data.json holds for an app id.
namespace ServerStandIn.Endpoints;

public static class AppUpdateEndpoints
{
    public static void Map(RouteGroupBuilder vesselApi)
    {
        // ServerConnectionService.CheckForUpdatebyAppId. The app calls it before anyone has signed in
        // (LoginViewModel.CheckForUpdate, ServerSettingViewModel before CreateSession) with an empty or
        // stale bearer token; a 401 there would send it into session renewal with no stored
        // credentials, so this one endpoint takes no token. All versions of the app id are listed
        // (the app picks the highest and compares it with its own); an unknown id gets [].
        vesselApi.MapGet("CheckUpdateByAppId", (string currentVersionNumber, string appID, ServerData data) =>
            Results.Json(appID != null && data.AppVersions.TryGetValue(appID, out var versions)
                ? versions
                : new List<AppUpdateDetails>()))
            .AllowAnonymous();
    }
}

/// <summary>Model.Entities.API_Contacts.AppUpdateDetails (AppVersionNumber is System.Version text, e.g. "1.0.0").</summary>
public sealed class AppUpdateDetails
{
    public string AppVersionNumber { get; set; }
    public string ReleaseNotes { get; set; }
}
