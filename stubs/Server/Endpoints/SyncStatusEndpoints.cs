// Server stand-in (the app's backend, which can't be had here): POST api/v1/VesselAPI/GetSyncedInspectionsWithDocCheck tells the dashboards which of their ongoing visits (and pending documents) the server already holds, from the sync record under --data.
namespace ServerStandIn.Endpoints;

public static class SyncStatusEndpoints
{
    public static void Map(RouteGroupBuilder vesselApi)
    {
        // ServerConnectionService.GetSyncedInspectionsWithDocCheck posts LocalInspectionService.GetOngoingInspecSyncedCheckRequest's
        // list; each item comes back with IsVesVisitSynced and IsDocSynced (a document only when the app has one, DatId; without
        // a DatId, as on a device the visit was exported from and synced elsewhere, the documents held for that visit).
        vesselApi.MapPost("GetSyncedInspectionsWithDocCheck", async (HttpRequest request, ServerState state) =>
        {
            var items = (await RequestBody.ReadJsonAsync<List<InpectionSynedDetails>>(request) ?? new()).Where(i => i != null).ToList();
            foreach (var item in items)
            {
                item.IsVesVisitSynced = state.Synced.HasVisit(item.VstId);
                item.IsDocSynced = item.IsDocAvailable && (string.IsNullOrEmpty(item.DatId) ? VisitDocumentsSynced(request, state, item.VstId) : state.Synced.HasDocument(item.DatId));
            }
            return Results.Json(items);
        });
    }

    /// <summary>Whether the server holds documents of the visit (photos of its section details and findings, by their SourceId), each with its file.</summary>
    private static bool VisitDocumentsSynced(HttpRequest request, ServerState state, string vstId)
    {
        var visit = SyncEndpoints.Deserialize<VesInspectionReport>(request, state.Synced.ReadVisit(vstId));
        if (visit == null) return false;
        var sources = visit.VESInspectionSectionDetailsList.Select(d => d.VSD_ID).Concat(visit.RISKMANDEFICList.Select(f => f.DEF_ID)).ToHashSet();
        var documents = state.Synced.ReadAllDocumentDetails().Values.Select(json => SyncEndpoints.Deserialize<StoredDocument>(request, json))
            .Where(d => d?.Detail?.SourceId != null && sources.Contains(d.Detail.SourceId)).ToList();
        return documents.Count > 0 && documents.All(d => state.Synced.HasDocument(d.DatId));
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
