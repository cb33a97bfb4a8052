// Server stand-in (the app's backend, which can't be had here): what an office user's sign-in and planning call besides the vessel API — VSecurity's app access check and environment configuration (vsecurity/...), and the maintainer's company search (api/CompanyMaintainer/SearchCompaniesPaged).
namespace ServerStandIn.Endpoints;

public static class OfficeEndpoints
{
    public static void Map(IEndpointRouteBuilder app, ServerOptions options)
    {
        var vsecurity = app.MapGroup("vsecurity").RequireAuthorization();

        // SecurityService.CheckUserAppAccessFromOmni: whether the token's user may use the app of that client id
        // (the user's appClientIds in data.json).
        vsecurity.MapGet("v2/OmniUsers/checkapplication-accessbyuser", (string clientId, HttpContext context, ServerData data) =>
            UserContextEndpoints.WithUser(context, data, user => Results.Json(new { hasAccess = user.AppClientIds.Contains(clientId) })));

        // SecurityService.GetInspectionManagerEnvUrlConfig -> AppConfigResult: the services of this server, under the
        // name the request came to: data and maintainer on the first port, documents on the fourth (--ports; with
        // --urls, the port the request came to).
        vsecurity.MapGet("v1/get-inspection-manager-config", (HttpRequest request) =>
        {
            var ports = options.Urls.Count == 0 ? options.Ports : new List<int>();
            string Url(int index) => $"https://{request.Host.Host}:{(ports.Count > index ? ports[index] : request.Host.Port ?? 443)}/";
            return Results.Json(new
            {
                result = new
                {
                    environment = "stand-in",
                    apiUrls = new { dataServiceEndpoint = Url(0), documentServiceEndpoint = Url(3), maintainerServiceEndpoint = Url(0) },
                },
            });
        });

        // ServerConnectionService.SearchCompaniesPaged: the companies of data.json whose name contains the text
        // (ignoring case), of the id when given, of one of the types when given; one page.
        app.MapPost("api/CompanyMaintainer/SearchCompaniesPaged", async (HttpRequest request, ServerData data) =>
        {
            var paged = await RequestBody.ReadJsonAsync<CompanyPagedSearchRequest>(request) ?? new();
            var search = paged.SearchRequest ?? new();
            var matches = data.Companies
                .Where(c => PlanInspectionEndpoints.ContainsText(c.CompanyName, search.CompanyName))
                .Where(c => string.IsNullOrWhiteSpace(search.CompanyId) || c.CompanyId == search.CompanyId.Trim())
                .Where(c => search.CompanyTypeIds == null || search.CompanyTypeIds.Count == 0 || c.CompanyTypeIds.Intersect(search.CompanyTypeIds).Any())
                .OrderBy(c => c.CompanyName)
                .ToList();
            var pageSize = paged.PageRequest?.PageSize > 0 ? paged.PageRequest.PageSize : PlanInspectionEndpoints.DefaultPageSize;
            var pageNumber = Math.Max(paged.PageRequest?.PageNumber ?? 1, 1);
            return Results.Json(new PagedResponse<CompanySearchResponse>
            {
                Result = matches.Skip((pageNumber - 1) * pageSize).Take(pageSize)
                    .Select(c => new CompanySearchResponse { CompanyId = c.CompanyId, CompanyName = c.CompanyName }).ToList(),
                TotalRecords = matches.Count,
                TotalNumberOfPages = (matches.Count + pageSize - 1) / pageSize,
            });
        }).RequireAuthorization();
    }
}

/// <summary>Model.Entities.API_Contacts.CompanyPagedSerchRequest (sic).</summary>
public sealed class CompanyPagedSearchRequest
{
    public CompanySearchRequest SearchRequest { get; set; }
    public PagedRequest<object> PageRequest { get; set; }
}

/// <summary>Model.Entities.API_Contacts.CompanySearchRequest.</summary>
public sealed class CompanySearchRequest
{
    public string CompanyId { get; set; }
    public string CompanyName { get; set; }
    public List<string> CompanyTypeIds { get; set; }
}

/// <summary>Model.Entities.API_Contacts.CompanySearchResponse.</summary>
public sealed class CompanySearchResponse
{
    public string CompanyId { get; set; }
    public string CompanyName { get; set; }
}
