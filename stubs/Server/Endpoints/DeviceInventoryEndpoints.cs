// Server stand-in (the app's backend, which can't be had here): the device inventory — POST api/DeviceDetails/SavePcInventoryDetails stores what the app sends under --data and gives it an id.
using System.Text.Json;
using System.Text.Json.Nodes;

namespace ServerStandIn.Endpoints;

public static class DeviceInventoryEndpoints
{
    public static void Map(RouteGroupBuilder deviceDetails)
    {
        // SecurityService.SavePcInventoryDetails (DeviceInfoExtensionVieModel.SyncDeviceDetails) posts a
        // PcInventoryDetails. One that names a PciId the server holds replaces that record; any other gets a
        // new id (PCI and 9 digits). The answer is the record as stored, with its PciId.
        deviceDetails.MapPost("SavePcInventoryDetails", async (HttpRequest request, ServerState state) =>
        {
            if (JsonNode.Parse(await RequestBody.ReadTextAsync(request)) is not JsonObject record)
                return Results.BadRequest();
            var idName = record.Select(p => p.Key).FirstOrDefault(k => k.Equals("PciId", StringComparison.OrdinalIgnoreCase)) ?? "pciId";
            var sent = record[idName]?.GetValue<string>();
            var id = state.Inventory.Has(sent) ? sent : state.InventoryIds.Next();
            record[idName] = id;
            state.Inventory.Save(id, record.ToJsonString());
            return Results.Text(record.ToJsonString(), "application/json");
        });
    }
}

/// <summary>The device inventories the app has saved: DATA/inventory/PCIID.json each, as the app sent them (with their id).</summary>
public sealed class InventoryStore
{
    private readonly string _folder;

    public InventoryStore(string folder) => _folder = folder;

    public bool Has(string pciId) => IsPlainId(pciId) && File.Exists(PathOf(pciId));

    public void Save(string pciId, string json)
    {
        Directory.CreateDirectory(_folder);
        File.WriteAllText(PathOf(pciId), json);
    }

    private string PathOf(string pciId) => Path.Combine(_folder, pciId + ".json");

    private static bool IsPlainId(string id) => !string.IsNullOrEmpty(id) && id.Length <= 100 && id.All(char.IsAsciiLetterOrDigit);
}
