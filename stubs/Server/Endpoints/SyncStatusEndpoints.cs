// Server stand-in (the app's backend, which can't be had here): POST api/v1/VesselAPI/GetSyncedInspectionsWithDocCheck tells the dashboards which of their ongoing visits (and pending documents) the server already holds, from the sync record under --data.
namespace ServerStandIn.Endpoints;

public static class SyncStatusEndpoints
{
    public static void Map(RouteGroupBuilder vesselApi)
    {
        // ServerConnectionService.GetSyncedInspectionsWithDocCheck posts LocalInspectionService.GetOngoingInspecSyncedCheckRequest's
        // list; each item comes back with IsVesVisitSynced and IsDocSynced (a document only when the app has one, DatId).
        vesselApi.MapPost("GetSyncedInspectionsWithDocCheck", async (HttpRequest request, ServerState state) =>
        {
            var items = (await RequestBody.ReadJsonAsync<List<InpectionSynedDetails>>(request) ?? new()).Where(i => i != null).ToList();
            foreach (var item in items)
            {
                item.IsVesVisitSynced = state.Synced.HasVisit(item.VstId);
                item.IsDocSynced = item.IsDocAvailable && state.Synced.HasDocument(item.DatId);
            }
            return Results.Json(items);
        });
    }
}

/// <summary>Model.Entities.API_Contacts.InpectionSynedDetails (sic).</summary>
public sealed class InpectionSynedDetails
{
    public string VstId { get; set; }
    public bool IsVesVisitSynced { get; set; }
    public string DatId { get; set; }
    public bool IsDocSynced { get; set; }
    public bool IsDocAvailable { get; set; }
}
