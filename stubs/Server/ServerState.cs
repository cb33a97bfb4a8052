// Server stand-in (the app's backend, which can't be had here): the state the server keeps under its --data folder — counters for the ids it hands out (visit keys, inspection-section ids, device inventories), the device inventories the app saved and the record of the visits and documents the app has synced.
namespace ServerStandIn;

/// <summary>What the server writes while it runs, all under ServerOptions.DataDirectory (data.json is never written).</summary>
public sealed class ServerState
{
    /// <summary>GetVesVisitPrimaryKey's keys: VST and 9 digits, the last one issued in DATA/ids/VST.last.</summary>
    public IdCounter VesVisitKeys { get; private init; }

    /// <summary>The VIS_IDs GetVesInspectionEquipmentHierarchy hands out: VIS and 9 digits, the last one in DATA/ids/VIS.last.</summary>
    public IdCounter SectionIds { get; private init; }

    /// <summary>The visits and documents the server holds from the app's sync, in DATA/synced/.</summary>
    public SyncStore Synced { get; private init; }

    /// <summary>The ids SavePcInventoryDetails gives: PCI and 9 digits, the last one in DATA/ids/PCI.last.</summary>
    public IdCounter InventoryIds { get; private init; }

    /// <summary>The device inventories the app has saved, in DATA/inventory/.</summary>
    public Endpoints.InventoryStore Inventory { get; private init; }

    public static ServerState Open(string dataDirectory, ServerData data) => new()
    {
        VesVisitKeys = new IdCounter(Path.Combine(dataDirectory, "ids", "VST.last"), "VST", data.Visits.Select(v => v.VstId)),
        SectionIds = new IdCounter(Path.Combine(dataDirectory, "ids", "VIS.last"), "VIS", data.Visits.SelectMany(v => v.Sections).Select(s => s.VIS_ID)),
        Synced = new SyncStore(Path.Combine(dataDirectory, "synced")),
        InventoryIds = new IdCounter(Path.Combine(dataDirectory, "ids", "PCI.last"), "PCI", Enumerable.Empty<string>()),
        Inventory = new Endpoints.InventoryStore(Path.Combine(dataDirectory, "inventory")),
    };
}

/// <summary>
/// Hands out ids made of a prefix and 9 digits (12 characters, the length of the app's other ids,
/// e.g. VESL00000101). The last number issued is kept in a file, so ids stay unique when the server
/// restarts with the same data folder; numbering starts above the ids with that prefix that data.json uses.
/// </summary>
public sealed class IdCounter
{
    private readonly string _path;
    private readonly string _prefix;
    private readonly long _floor;
    private readonly object _lock = new();

    public IdCounter(string path, string prefix, IEnumerable<string> idsInUse)
    {
        _path = path;
        _prefix = prefix;
        _floor = idsInUse.Select(Number).DefaultIfEmpty(0).Max();
    }

    public string Next() => Next(1)[0];

    /// <summary>count new ids in a row; the file is replaced whole, so a crash leaves the old or the new number.</summary>
    public List<string> Next(int count)
    {
        lock (_lock)
        {
            var last = Math.Max(ReadLast(), _floor);
            Directory.CreateDirectory(Path.GetDirectoryName(_path));
            File.WriteAllText(_path + ".tmp", (last + count).ToString());
            File.Move(_path + ".tmp", _path, overwrite: true);
            return Enumerable.Range(1, count).Select(i => $"{_prefix}{last + i:D9}").ToList();
        }
    }

    private long ReadLast() =>
        File.Exists(_path) && long.TryParse(File.ReadAllText(_path).Trim(), out var last) ? last : 0;

    private long Number(string id) =>
        id != null && id.StartsWith(_prefix, StringComparison.Ordinal) && long.TryParse(id[_prefix.Length..], out var n) ? n : 0;
}

/// <summary>
/// Which visits and documents have reached the server: an empty file DATA/synced/visits/VSTID or
/// DATA/synced/documents/DATID each. Nothing records into it yet (the app's sync upload isn't served), so
/// today every question answers false. Ids that aren't plain letters, digits, '-' or '_' are never held.
/// </summary>
public sealed class SyncStore
{
    private readonly string _visits;
    private readonly string _documents;

    public SyncStore(string folder)
    {
        _visits = Path.Combine(folder, "visits");
        _documents = Path.Combine(folder, "documents");
    }

    public bool HasVisit(string vstId) => IsPlainId(vstId) && File.Exists(Path.Combine(_visits, vstId));
    public bool HasDocument(string datId) => IsPlainId(datId) && File.Exists(Path.Combine(_documents, datId));
    public void RecordVisit(string vstId) => Record(_visits, vstId);
    public void RecordDocument(string datId) => Record(_documents, datId);

    private static void Record(string folder, string id)
    {
        if (!IsPlainId(id)) throw new ArgumentException($"not a plain id: {id}");
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, id), "");
    }

    private static bool IsPlainId(string id) =>
        !string.IsNullOrEmpty(id) && id.Length <= 100 && id.All(c => char.IsAsciiLetterOrDigit(c) || c == '-' || c == '_');
}
