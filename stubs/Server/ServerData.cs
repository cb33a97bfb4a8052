// Server stand-in (the app's backend, which can't be had here): loads and checks data.json (API clients, customers, roles, sites, vessels with their equipment, ports, users with passwords, app versions, lookups, inspection templates, earlier visits) and looks things up in it.
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using ServerStandIn.Endpoints;

namespace ServerStandIn;

/// <summary>The fixed data the server answers from; read once at start and never written.</summary>
public sealed class ServerData
{
    public List<ApiClient> Clients { get; set; } = new();
    /// <summary>The apps the identity provider knows (OidcConfiguration.ClientId) and where it may send their browsers back.</summary>
    public List<OidcClientRegistration> OidcClients { get; set; } = new();
    /// <summary>What the maintainer's company search (SearchCompaniesPaged) finds.</summary>
    public List<Company> Companies { get; set; } = new();
    public List<Customer> Customers { get; set; } = new();
    public List<RoleDefinition> Roles { get; set; } = new();
    public List<SiteInfo> Sites { get; set; } = new();
    public List<Vessel> Vessels { get; set; } = new();
    public List<PortDetail> Ports { get; set; } = new();
    public List<UserAccount> Users { get; set; } = new();
    public List<PosActivityType> PosActivityTypes { get; set; } = new();
    /// <summary>Attribute lookups (device types, installed apps, ...) that GetVesAttributeList searches.</summary>
    public List<Lookup> Lookups { get; set; } = new();

    /// <summary>
    /// Inspection-type lookups, kept apart from Lookups: the plan page reads LookupCode as the
    /// interval in months and LongDescription "Yes"/"No" as mandatory (AddEditPlanInspectionViewModel.SetNextVisitDueDate).
    /// </summary>
    public List<Lookup> InspectionTypes { get; set; } = new();

    // Inspection templates and what their rows name, in the app's wire shape (Model.Entities.API_Contacts).
    public List<InspectionTemplate> InspectionTemplates { get; set; } = new();
    public List<InspectionTemplateScale> InspectionTemplateScales { get; set; } = new();
    public List<InspectionTemplateSection> InspectionTemplateSections { get; set; } = new();
    public List<InspectionTemplateSectionDetails> InspectionTemplateSectionDetails { get; set; } = new();
    public List<QuestionAnswerListLibrary> QuestionAnswerListLibrary { get; set; } = new();
    public List<InspectionAttributeLookup> InspectionAttributeLookups { get; set; } = new();
    public List<VESAttributeLookup> VesAttributeLookups { get; set; } = new();
    public List<PPMVESCOMPONENT> PpmVesComponents { get; set; } = new();
    public List<RSKMANITEMTYPE> RskManItemTypes { get; set; } = new();
    public List<RISKMANCATEG> RiskManCategs { get; set; } = new();
    public List<VESCRITNOTECAT> VesCritNoteCats { get; set; } = new();

    /// <summary>Earlier inspections the server holds (what DowloadPreviousInspectionDetails answers from).</summary>
    public List<InspectionVisit> Visits { get; set; } = new();

    /// <summary>Per app id (Constants.MobileAppPkId / UWPAppPkId), the versions CheckUpdateByAppId lists.</summary>
    public Dictionary<string, List<AppUpdateDetails>> AppVersions { get; set; } = new();

    private static readonly JsonSerializerOptions ReadOptions = new()
    {
        PropertyNameCaseInsensitive = true,
        ReadCommentHandling = JsonCommentHandling.Skip,
        AllowTrailingCommas = true,
    };

    public static ServerData Load(string path)
    {
        if (!File.Exists(path)) throw new FileNotFoundException($"data file not found: {path}", path);
        var data = JsonSerializer.Deserialize<ServerData>(File.ReadAllText(path), ReadOptions)
                   ?? throw new InvalidDataException($"{path}: empty data file");
        data.AppVersions = new Dictionary<string, List<AppUpdateDetails>>(
            data.AppVersions ?? new(), StringComparer.OrdinalIgnoreCase);
        foreach (var visit in data.Visits) visit.StampRows();
        data.Check(path);
        return data;
    }

    /// <summary>Fails at start, naming the entry, when an id points at something the file lacks (users, vessels, templates, visits).</summary>
    private void Check(string path)
    {
        var problems = new List<string>();
        foreach (var user in Users)
        {
            if (string.IsNullOrWhiteSpace(user.UserId) || string.IsNullOrWhiteSpace(user.Username) || string.IsNullOrEmpty(user.Password))
                problems.Add($"user '{user.Username}' needs userId, username and password");
            if (FindCustomer(user.CustomerId) == null) problems.Add($"user '{user.Username}': unknown customerId '{user.CustomerId}'");
            if (user.SiteId != null && FindSite(user.SiteId) == null) problems.Add($"user '{user.Username}': unknown siteId '{user.SiteId}'");
            if (user.VesselId != null && FindVessel(user.VesselId) == null) problems.Add($"user '{user.Username}': unknown vesselId '{user.VesselId}'");
            foreach (var role in user.Roles ?? new())
                if (FindRole(role.RoleId) == null) problems.Add($"user '{user.Username}': unknown roleId '{role.RoleId}'");
            foreach (var clientId in user.AppClientIds ?? new())
                if (FindOidcClient(clientId) == null) problems.Add($"user '{user.Username}': unknown appClientId '{clientId}'");
        }
        foreach (var vessel in Vessels)
        {
            if (FindCustomer(vessel.CustomerId) == null) problems.Add($"vessel '{vessel.VesselName}': unknown customerId '{vessel.CustomerId}'");
            foreach (var type in vessel.InspectionTypes ?? new())
                if (FindInspectionType(type) == null) problems.Add($"vessel '{vessel.VesselName}': unknown inspection type '{type}'");
        }
        foreach (var type in InspectionTypes)
            if (!int.TryParse(type.LookupCode, out _) || (type.LongDescription != "Yes" && type.LongDescription != "No"))
                problems.Add($"inspection type '{type.Identifier}' needs a whole number of months as lookupCode and \"Yes\" or \"No\" as longDescription");
        CheckTemplates(problems);
        CheckVisits(problems);
        foreach (var dup in Ports.GroupBy(p => p.PortIdentifier).Where(g => g.Key == null || g.Count() > 1))
            problems.Add($"port id '{dup.Key}' is missing or appears more than once");
        foreach (var dup in Users.GroupBy(u => u.Username, StringComparer.OrdinalIgnoreCase).Where(g => g.Count() > 1))
            problems.Add($"username '{dup.Key}' appears more than once");
        if (problems.Count > 0)
            throw new InvalidDataException($"{path}:\n  " + string.Join("\n  ", problems));
    }

    /// <summary>That template rows, vessel templates and equipment refer to rows the file has, and ids are unique.</summary>
    private void CheckTemplates(List<string> problems)
    {
        void Unique(string what, IEnumerable<string> ids)
        {
            foreach (var dup in ids.GroupBy(id => id).Where(g => g.Key == null || g.Count() > 1))
                problems.Add($"{what} id '{dup.Key}' is missing or appears more than once");
        }
        void Known(string where, string what, string id, IEnumerable<string> ids)
        {
            if (id != null && !ids.Contains(id)) problems.Add($"{where}: unknown {what} '{id}'");
        }
        var attributes = InspectionAttributeLookups.Select(a => a.IAL_ID).ToHashSet();
        var systemAreas = PpmVesComponents.Select(p => p.PGR_ID).ToHashSet();
        Unique("template", InspectionTemplates.Select(t => t.TPL_ID));
        Unique("section", InspectionTemplateSections.Select(s => s.SEC_ID));
        Unique("section detail", InspectionTemplateSectionDetails.Select(d => d.SDL_ID));
        Unique("scale", InspectionTemplateScales.Select(s => s.SCL_ID));
        Unique("answer list", QuestionAnswerListLibrary.Select(q => q.QAL_ID));
        Unique("equipment", Vessels.SelectMany(v => v.Equipment).Select(e => e.PtrId));
        foreach (var template in InspectionTemplates)
            Known($"template '{template.TPL_ID}'", "inspection type", template.VRP_ID, InspectionTypes.Select(t => t.Identifier));
        foreach (var vessel in Vessels)
        {
            foreach (var id in vessel.Templates)
            {
                var template = FindTemplate(id);
                if (template == null) problems.Add($"vessel '{vessel.VesselName}': unknown template '{id}'");
                else if (!vessel.InspectionTypes.Contains(template.VRP_ID)) problems.Add($"vessel '{vessel.VesselName}': template '{id}' is of a type the vessel doesn't list");
            }
            foreach (var equipment in vessel.Equipment)
                Known($"vessel '{vessel.VesselName}' equipment '{equipment.PtrId}'", "system area", equipment.PgrId, systemAreas);
        }
        foreach (var section in InspectionTemplateSections)
        {
            var where = $"section '{section.SEC_ID}'";
            Known(where, "template", section.TPL_ID, InspectionTemplates.Select(t => t.TPL_ID));
            Known(where, "parent section of its template", section.SEC_ID_Parent,
                InspectionTemplateSections.Where(s => s.TPL_ID == section.TPL_ID).Select(s => s.SEC_ID));
            Known(where, "attribute lookup", section.IAL_ID_Profile, attributes);
            Known(where, "attribute lookup", section.IAL_ID_ConductInspection, attributes);
            Known(where, "system area", section.PGR_ID, systemAreas);
        }
        foreach (var detail in InspectionTemplateSectionDetails)
        {
            var where = $"section detail '{detail.SDL_ID}'";
            Known(where, "section", detail.SEC_ID, InspectionTemplateSections.Select(s => s.SEC_ID));
            Known(where, "attribute lookup", detail.IAL_ID_Type, attributes);
            Known(where, "attribute lookup", detail.IAL_ID_QuestionType, attributes);
            Known(where, "answer list", detail.QAL_ID, QuestionAnswerListLibrary.Where(q => q.QAL_ID_Parent == null).Select(q => q.QAL_ID));
        }
        foreach (var scale in InspectionTemplateScales)
        {
            Known($"scale '{scale.SCL_ID}'", "template", scale.TPL_ID, InspectionTemplates.Select(t => t.TPL_ID));
            Known($"scale '{scale.SCL_ID}'", "attribute lookup", scale.IAL_ID_GradingScaleType, attributes);
            Known($"scale '{scale.SCL_ID}'", "colour", scale.VLK_ID_Color, VesAttributeLookups.Select(v => v.VLK_ID));
        }
        foreach (var category in VesCritNoteCats)
            Known($"critical-note category '{category.NTY_ID}'", "attribute lookup", category.IalIdSystemAreaGroup, attributes);
    }

    /// <summary>That an earlier visit's vessel and template exist, its rows are of the template and its answers and findings hang on its rows.</summary>
    private void CheckVisits(List<string> problems)
    {
        foreach (var dup in Visits.Select(v => v.VstId).Concat(Visits.SelectMany(v => v.Sections).Select(s => s.VIS_ID))
                     .GroupBy(id => id).Where(g => g.Key == null || g.Count() > 1))
            problems.Add($"visit or visit row id '{dup.Key}' is missing or appears more than once");
        foreach (var visit in Visits)
        {
            var where = $"visit '{visit.VstId}'";
            if (FindVessel(visit.VesselId) == null) problems.Add($"{where}: unknown vessel '{visit.VesselId}'");
            if (FindTemplate(visit.TemplateId) == null) problems.Add($"{where}: unknown template '{visit.TemplateId}'");
            var sections = InspectionTemplateSections.Where(s => s.TPL_ID == visit.TemplateId).Select(s => s.SEC_ID).ToHashSet();
            var rows = visit.Sections.Select(s => s.VIS_ID).ToHashSet();
            foreach (var row in visit.Sections.Where(r => !sections.Contains(r.SEC_ID)))
                problems.Add($"{where} row '{row.VIS_ID}': section '{row.SEC_ID}' is not in the template");
            foreach (var id in visit.Sections.Select(r => r.VIS_ID_Parent).Concat(visit.Answers.Select(a => a.VIS_App_RefID))
                         .Concat(visit.Findings.Select(f => f.VIS_ID)).Where(id => id != null && !rows.Contains(id)))
                problems.Add($"{where}: '{id}' (a parent, or an answer's or finding's row) is not a row of the visit");
        }
    }

    public UserAccount FindUserByName(string username) =>
        Users.FirstOrDefault(u => string.Equals(u.Username, username?.Trim(), StringComparison.OrdinalIgnoreCase));

    public UserAccount FindUserById(string userId) => Users.FirstOrDefault(u => u.UserId == userId);

    /// <summary>The user a validated access token was issued to (its "sub" claim), or null.</summary>
    public UserAccount FindUser(ClaimsPrincipal principal) => FindUserById(principal?.FindFirst(TokenIssuer.SubjectClaim)?.Value);

    public Customer FindCustomer(string customerId) => Customers.FirstOrDefault(c => c.CustomerId == customerId);
    public RoleDefinition FindRole(string roleId) => Roles.FirstOrDefault(r => r.RoleId == roleId);
    public SiteInfo FindSite(string siteId) => Sites.FirstOrDefault(s => s.SITID == siteId);
    public Vessel FindVessel(string vesselId) => Vessels.FirstOrDefault(v => v.VesselId == vesselId);
    public Lookup FindInspectionType(string id) => InspectionTypes.FirstOrDefault(t => t.Identifier == id);
    public InspectionTemplate FindTemplate(string templateId) => InspectionTemplates.FirstOrDefault(t => t.TPL_ID == templateId);
    public PortDetail FindPort(string portId) => Ports.FirstOrDefault(p => p.PortIdentifier == portId);

    public OidcClientRegistration FindOidcClient(string clientId) => OidcClients.FirstOrDefault(c => c.ClientId == clientId);

    public bool IsKnownClient(string clientId, string clientSecret) =>
        Clients.Any(c => c.ClientId == clientId && FixedTimeEquals(c.ClientSecret, clientSecret));

    public static bool FixedTimeEquals(string expected, string given) =>
        expected != null && given != null &&
        CryptographicOperations.FixedTimeEquals(Encoding.UTF8.GetBytes(expected), Encoding.UTF8.GetBytes(given));
}

public sealed class ApiClient
{
    public string ClientId { get; set; }
    public string ClientSecret { get; set; }
}

public sealed class OidcClientRegistration
{
    public string ClientId { get; set; }
    public List<string> RedirectUris { get; set; } = new();
    public List<string> PostLogoutRedirectUris { get; set; } = new();
}

public sealed class Company
{
    public string CompanyId { get; set; }
    public string CompanyName { get; set; }
    /// <summary>Company types (the plan page searches ship managers, "SMO").</summary>
    public List<string> CompanyTypeIds { get; set; } = new();
}

public sealed class Customer
{
    /// <summary>Goes into the token's CustomerId claim (the app knows 1, 6, 96889, 1001).</summary>
    public string CustomerId { get; set; }
    public string Name { get; set; }
}

public sealed class RoleDefinition
{
    public string RoleId { get; set; }
    public string RoleDescription { get; set; }
}

public sealed class Vessel
{
    public string VesselId { get; set; }
    public string VesselName { get; set; }
    public string CustomerId { get; set; }
    /// <summary>Identifiers of the inspection types (InspectionTypes) planned on this vessel.</summary>
    public List<string> InspectionTypes { get; set; } = new();
    /// <summary>The vessel type the critical-note categories (VESCRITNOTECAT.VesGenType) are chosen by.</summary>
    public string VesGenType { get; set; }
    /// <summary>The templates mapped to this vessel (TPL_IDs).</summary>
    public List<string> Templates { get; set; } = new();
    /// <summary>The vessel's equipment; it goes into the inspection tree under the sections of its system area.</summary>
    public List<VesselEquipment> Equipment { get; set; } = new();
}

/// <summary>
/// An earlier inspection of a vessel on a template (its type is the template's): when and where, and its
/// rows in the app's wire shape. Load stamps the visit and vessel ids on the rows, so data.json leaves them out.
/// </summary>
public sealed class InspectionVisit
{
    public string VstId { get; set; }
    public string VesselId { get; set; }
    public string TemplateId { get; set; }
    public DateTime From { get; set; }
    public DateTime? To { get; set; }
    public string InspectorName { get; set; }
    /// <summary>The port it began in (in port: the port it was in); PreviousInspection gets its name and country.</summary>
    public string FromPortId { get; set; }
    public string ToPortId { get; set; }
    /// <summary>A posActivityTypes id (in port).</summary>
    public string ActivityTypeId { get; set; }
    public List<VESInspectionSection> Sections { get; set; } = new();
    public List<VESInspectionSectionDetails> Answers { get; set; } = new();
    public List<RISKMANDEFIC> Findings { get; set; } = new();

    public void StampRows()
    {
        foreach (var row in Sections) row.VST_ID = VstId;
        foreach (var finding in Findings)
        {
            finding.VST_ID = VstId;
            finding.VES_ID = VesselId;
            finding.VIS_App_RefID ??= finding.VIS_ID;
        }
    }
}

/// <summary>A piece of a vessel's equipment: VESPARTICULAR on the wire, with the system area (PGR_ID) it belongs to.</summary>
public sealed class VesselEquipment
{
    public string PtrId { get; set; }
    public string PtrName { get; set; }
    public string PtrCode { get; set; }
    public string PgrId { get; set; }
}

public sealed class UserAccount
{
    public string UserId { get; set; }
    public string Username { get; set; }
    /// <summary>Plain text: this is a stand-in with fictional users.</summary>
    public string Password { get; set; }
    public string DisplayName { get; set; }
    public string Email { get; set; }
    public bool IsOfficeUser { get; set; }
    public string CustomerId { get; set; }
    public string SiteId { get; set; }
    public string FleetId { get; set; }
    public string DepartmentId { get; set; }
    /// <summary>The vessel a vessel user signs in on; null for office users.</summary>
    public string VesselId { get; set; }
    public List<UserRoleAssignment> Roles { get; set; } = new();
    /// <summary>The OIDC client ids of the apps the user may use (checkapplication-accessbyuser).</summary>
    public List<string> AppClientIds { get; set; } = new();
}

public sealed class UserRoleAssignment
{
    public string RoleId { get; set; }
    public bool IsPrimary { get; set; }
}
