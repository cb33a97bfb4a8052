// Server stand-in (the app's backend, which can't be had here): lookups from data.json — GET api/v1/VesselAPI/GetInspectionTypeListByVesId (inspectionTypes) and POST GetPosActivityType (the plan page's inspection types and activities) and POST api/DeviceDetails/GetVesAttributeList (the device page's attributes).
namespace ServerStandIn.Endpoints;

public static class LookupEndpoints
{
    public static void Map(RouteGroupBuilder vesselApi, RouteGroupBuilder deviceDetails)
    {
        // ServerConnectionService.GetInspectionTypeListByVesId: the inspection types the vessel lists; [] for an unknown vessel.
        vesselApi.MapGet("GetInspectionTypeListByVesId", (string vesId, ServerData data) =>
        {
            var types = data.FindVessel(vesId)?.InspectionTypes ?? new();
            return Results.Json(data.InspectionTypes.Where(t => types.Contains(t.Identifier)).ToList());
        });

        // ServerConnectionService.GetPosActivityType posts a PosActivityTypeLookupCode, whose only member is Activity.
        vesselApi.MapPost("GetPosActivityType", (ServerData data) => Results.Json(data.PosActivityTypes));

        // SecurityService.GetAttributeLookupList posts lookup codes or long descriptions; the attribute
        // lookups that carry one (inspection types are a list of their own, so "Yes" or "6" finds none of them).
        deviceDetails.MapPost("GetVesAttributeList", async (HttpRequest request, ServerData data) =>
        {
            var codes = await RequestBody.ReadJsonAsync<List<string>>(request) ?? new();
            return Results.Json(data.Lookups.Where(l => codes.Contains(l.LookupCode) || codes.Contains(l.LongDescription)).ToList());
        });
    }
}

/// <summary>Model.Entities.Dbo.PosActivityType.</summary>
public sealed class PosActivityType
{
    public string Id { get; set; }
    public string Description { get; set; }
    public string Type { get; set; }
}

/// <summary>Model.Entities.Dbo.Lookup.</summary>
public sealed class Lookup
{
    public string Identifier { get; set; }
    public string Description { get; set; }
    public string LongDescription { get; set; }
    public string LookupCode { get; set; }
}
