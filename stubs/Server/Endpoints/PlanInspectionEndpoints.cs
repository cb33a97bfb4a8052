// Server stand-in (the app's backend, which can't be had here): what the plan page searches — POST api/v1/VesselAPI/SearchPortsPaged (ports of data.json by name, country, UN/LOCODE, a page at a time) GET GetVesselsForPlanInspectionByName (the token customer's vessels by name) and GET GetVesVisitPrimaryKey (a new visit key from a counter under --data).
namespace ServerStandIn.Endpoints;

public static class PlanInspectionEndpoints
{
    /// <summary>The page size when the request gives none (PortLookupViewModel sends neither page number nor size).</summary>
    public const int DefaultPageSize = 50;

    public static void Map(RouteGroupBuilder vesselApi)
    {
        // ServerConnectionService.SearchPortsPaged: the port name matches by part, ignoring case; country
        // (its code) and UN/LOCODE must match whole when given. Pages count from 1; 0 (unset) is the first.
        vesselApi.MapPost("SearchPortsPaged", async (HttpRequest request, ServerData data) =>
        {
            var paged = await RequestBody.ReadJsonAsync<PagedRequest<SearchPortRequest>>(request) ?? new();
            var search = paged.RequestEntity ?? new();
            var matches = data.Ports
                .Where(p => ContainsText(p.PortName, search.PortName))
                .Where(p => IsBlankOrEqual(search.CountryId, p.CountryCode))
                .Where(p => IsBlankOrEqual(search.UNLocode, p.UNLocode))
                .OrderBy(p => p.PortName)
                .ToList();
            var pageSize = paged.PageSize > 0 ? paged.PageSize : DefaultPageSize;
            var pageNumber = Math.Max(paged.PageNumber, 1);
            return Results.Json(new PagedResponse<PortDetail>
            {
                Result = matches.Skip((pageNumber - 1) * pageSize).Take(pageSize).ToList(),
                TotalRecords = matches.Count,
                TotalNumberOfPages = (matches.Count + pageSize - 1) / pageSize,
            });
        });

        // ServerConnectionService.SearchVesselsByName: vessels of the token's customer (CustomerId claim)
        // whose name contains the text, ignoring case.
        vesselApi.MapGet("GetVesselsForPlanInspectionByName", (string vesName, HttpContext context, ServerData data) =>
            UserContextEndpoints.WithUser(context, data, user =>
            {
                var customerId = context.User.FindFirst("CustomerId")?.Value ?? user.CustomerId;
                return Results.Json(data.Vessels
                    .Where(v => v.CustomerId == customerId && ContainsText(v.VesselName, vesName))
                    .OrderBy(v => v.VesselName)
                    .Select(v => new PlanVesselDetails { VesselId = v.VesselId, VesselName = v.VesselName })
                    .ToList());
            }));

        // ServerConnectionService.GeneratePrimarykeyForVesVisit: a new visit key on each call, as a JSON string.
        vesselApi.MapGet("GetVesVisitPrimaryKey", (ServerState state) => Results.Json(state.VesVisitKeys.Next()));
    }

    public static bool ContainsText(string value, string part) =>
        string.IsNullOrWhiteSpace(part) || (value ?? "").Contains(part.Trim(), StringComparison.OrdinalIgnoreCase);

    private static bool IsBlankOrEqual(string wanted, string value) =>
        string.IsNullOrWhiteSpace(wanted) || string.Equals(wanted.Trim(), value, StringComparison.OrdinalIgnoreCase);
}

/// <summary>Model.Entities.API_Contacts.PagedRequest&lt;T&gt;.</summary>
public sealed class PagedRequest<T>
{
    public int PageNumber { get; set; }
    public int PageSize { get; set; }
    public int? TotalRecords { get; set; }
    public T RequestEntity { get; set; }
}

/// <summary>Model.Entities.API_Contacts.SearchPortRequest (PlaIdLocationType is not used: ports carry no location type).</summary>
public sealed class SearchPortRequest
{
    public string CountryId { get; set; }
    public string PortName { get; set; }
    public string UNLocode { get; set; }
    public string PlaIdLocationType { get; set; }
}

/// <summary>Inspection.Management.Models.PagedResponse&lt;T&gt;.</summary>
public sealed class PagedResponse<T>
{
    public int TotalNumberOfPages { get; set; }
    public List<T> Result { get; set; }
    public int TotalRecords { get; set; }
}

/// <summary>Model.Entities.Dbo.PortDetail; data.json holds ports in this shape.</summary>
public sealed class PortDetail
{
    public string PortIdentifier { get; set; }
    public string PortName { get; set; }
    public string CountryCode { get; set; }
    public string CountryName { get; set; }
    public string UNLocode { get; set; }
}
