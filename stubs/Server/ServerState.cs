// Server stand-in (the app's backend, which can't be had here): the state the server keeps under its --data folder — counters for the ids it hands out (visit keys, inspection-section, section-detail, finding, document and device-inventory ids), the device inventories the app saved and the visits and documents the app has synced.
namespace ServerStandIn;

/// <summary>What the server writes while it runs, all under ServerOptions.DataDirectory (data.json is never written).</summary>
public sealed class ServerState
{
    /// <summary>GetVesVisitPrimaryKey's keys: VST and 9 digits, the last one issued in DATA/ids/VST.last.</summary>
    public IdCounter VesVisitKeys { get; private init; }

    /// <summary>The VIS_IDs GetVesInspectionEquipmentHierarchy hands out: VIS and 9 digits, the last one in DATA/ids/VIS.last.</summary>
    public IdCounter SectionIds { get; private init; }

    /// <summary>The server ids of synced section details (VSD), findings (DEF) and documents (DAT), last ones in DATA/ids/.</summary>
    public IdCounter DetailIds { get; private init; }
    public IdCounter FindingIds { get; private init; }
    public IdCounter DocumentIds { get; private init; }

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
        DetailIds = new IdCounter(Path.Combine(dataDirectory, "ids", "VSD.last"), "VSD", data.Visits.SelectMany(v => v.Answers).Select(a => a.VSD_ID)),
        FindingIds = new IdCounter(Path.Combine(dataDirectory, "ids", "DEF.last"), "DEF", data.Visits.SelectMany(v => v.Findings).Select(f => f.DEF_ID)),
        DocumentIds = new IdCounter(Path.Combine(dataDirectory, "ids", "DAT.last"), "DAT", Array.Empty<string>()),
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
/// What the app's sync brought: DATA/synced/visits/VSTID holds a visit as stored (its JSON, with the server's
/// ids), DATA/synced/documents/DATID.json a document's details and DATID its file's bytes once uploaded.
/// Ids that aren't plain letters, digits, '-' or '_' are never held.
/// </summary>
public sealed class SyncStore
{
    private readonly string _visits;
    private readonly string _documents;
    private readonly object _lock = new();

    public SyncStore(string folder)
    {
        _visits = Path.Combine(folder, "visits");
        _documents = Path.Combine(folder, "documents");
    }

    public bool HasVisit(string vstId) => IsPlainId(vstId) && File.Exists(Path.Combine(_visits, vstId));
    public bool HasDocument(string datId) => IsPlainId(datId) && File.Exists(Path.Combine(_documents, datId));

    public string ReadVisit(string vstId) => HasVisit(vstId) ? File.ReadAllText(Path.Combine(_visits, vstId)) : null;
    public void RecordVisit(string vstId, string json) => Write(_visits, vstId, "", json);

    /// <summary>Every stored visit's JSON.</summary>
    public IEnumerable<string> ReadVisits() =>
        Directory.Exists(_visits) ? Directory.GetFiles(_visits).Select(File.ReadAllText).ToList() : new List<string>();

    public string ReadDocumentDetails(string datId) =>
        IsPlainId(datId) && File.Exists(Path.Combine(_documents, datId + ".json")) ? File.ReadAllText(Path.Combine(_documents, datId + ".json")) : null;
    public void RecordDocumentDetails(string datId, string json) => Write(_documents, datId, ".json", json);

    /// <summary>Every document's details (DATID -> JSON).</summary>
    public Dictionary<string, string> ReadAllDocumentDetails() =>
        Directory.Exists(_documents)
            ? Directory.GetFiles(_documents, "*.json").ToDictionary(f => Path.GetFileNameWithoutExtension(f), File.ReadAllText)
            : new Dictionary<string, string>();

    public void RecordDocument(string datId, byte[] content)
    {
        if (!IsPlainId(datId)) throw new ArgumentException($"not a plain id: {datId}");
        lock (_lock)
        {
            Directory.CreateDirectory(_documents);
            File.WriteAllBytes(Path.Combine(_documents, datId), content);
        }
    }

    private void Write(string folder, string id, string extension, string text)
    {
        if (!IsPlainId(id)) throw new ArgumentException($"not a plain id: {id}");
        lock (_lock)
        {
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, id + extension), text);
        }
    }

    public static bool IsPlainId(string id) =>
        !string.IsNullOrEmpty(id) && id.Length <= 100 && id.All(c => char.IsAsciiLetterOrDigit(c) || c == '-' || c == '_');
}
