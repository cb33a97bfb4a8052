// Server stand-in (the app's backend, which can't be had here): the app's sync — POST api/v1/VesselAPI/SyncInpsectionDataFromMobile (sic) stores a visit with its sections, section details, answers and findings under --data and gives them server ids; GetFindingIdByReferenceId, SyncDocumentAttchmentList (sic) and SyncDocuments register its photographs and documents; the document service's multipart api/Document/v1/UploadDocument (V1 for office users) stores each file's bytes.
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Http.Json;
using Microsoft.Extensions.Options;

namespace ServerStandIn.Endpoints;

public static class SyncEndpoints
{
    private static readonly object SyncLock = new();

    public static void Map(RouteGroupBuilder vesselApi, IEndpointRouteBuilder app)
    {
        // DashboardUwpViewModel.SyncConfirmedInspectionData (and the phones' copies) post a VesInspectionReport. Every row
        // keeps the app's id in its *_App_RefID and gets the server's (kept when the same visit is synced again);
        // the answer maps the details' VSD_App_RefID to VSD_ID and the findings' DEF_SirNo to their DEF_ID.
        vesselApi.MapPost("SyncInpsectionDataFromMobile", async (HttpRequest request, ServerState state) =>
        {
            var report = await RequestBody.ReadJsonAsync<VesInspectionReport>(request);
            if (report == null || !SyncStore.IsPlainId(report.VST_ID) || report.InspectionDetails == null)
                return Results.Json(new SyncResponse { ErrorMessage = "The report names no visit or lacks its details." });
            lock (SyncLock)
            {
                var before = Deserialize<VesInspectionReport>(request, state.Synced.ReadVisit(report.VST_ID)) ?? new VesInspectionReport();
                report.VESInspectionSectionList ??= new();
                report.VESInspectionSectionDetailsList ??= new();
                report.UserDefinedQuestionAnswerList ??= new();
                report.RISKMANDEFICList ??= new();
                var visIds = report.VESInspectionSectionList.Where(s => s.VIS_App_RefID != null).GroupBy(s => s.VIS_App_RefID).ToDictionary(g => g.Key, g =>
                    before.VESInspectionSectionList?.FirstOrDefault(b => b.VIS_App_RefID == g.Key)?.VIS_ID ?? state.SectionIds.Next());
                foreach (var section in report.VESInspectionSectionList)
                {
                    section.VST_ID = report.VST_ID;
                    section.VIS_ID = section.VIS_App_RefID == null ? state.SectionIds.Next() : visIds[section.VIS_App_RefID];
                    section.VIS_ID_Parent = section.VIS_App_RefID_Parent == null ? null : visIds.GetValueOrDefault(section.VIS_App_RefID_Parent);
                }
                foreach (var detail in report.VESInspectionSectionDetailsList)
                    detail.VSD_ID = before.VESInspectionSectionDetailsList?.FirstOrDefault(b => b.VSD_App_RefID != null && b.VSD_App_RefID == detail.VSD_App_RefID)?.VSD_ID ?? state.DetailIds.Next();
                foreach (var answer in report.UserDefinedQuestionAnswerList)
                    answer.VSD_ID = report.VESInspectionSectionDetailsList.FirstOrDefault(d => d.VSD_App_RefID == answer.VSD_App_RefID)?.VSD_ID;
                foreach (var finding in report.RISKMANDEFICList)
                {
                    finding.VST_ID = report.VST_ID;
                    finding.VIS_ID = finding.VIS_App_RefID == null ? null : visIds.GetValueOrDefault(finding.VIS_App_RefID);
                    finding.DEF_ID = before.RISKMANDEFICList?.FirstOrDefault(b => b.DEF_App_RefID != null && b.DEF_App_RefID == finding.DEF_App_RefID)?.DEF_ID ?? state.FindingIds.Next();
                }
                report.InspectionDetails.InspectionId = report.VST_ID;
                state.Synced.RecordVisit(report.VST_ID, JsonSerializer.Serialize(report, Options(request)));
            }
            return Results.Json(new SyncResponse
            {
                SyncId = report.VST_ID,
                IsSyncSuccessful = true,
                SyncMessage = $"Visit {report.VST_ID} synced: {report.VESInspectionSectionList.Count} sections, {report.VESInspectionSectionDetailsList.Count} section details, {report.UserDefinedQuestionAnswerList.Count} answers, {report.RISKMANDEFICList.Count} findings.",
                InspectionDetails = report.InspectionDetails,
                VESInspectionSectionDetailsList = report.VESInspectionSectionDetailsList,
                InspectionFindingDetailList = report.RISKMANDEFICList.Select(f => new VESInspectionFindingDetails
                {
                    DefSirNo = f.DEF_SirNo, FindingId = f.DEF_ID, VisID = f.VIS_ID, VisAppRefID = f.VIS_App_RefID,
                }).ToList(),
            });
        });

        // ServerConnectionService.GetFindingIdByReferenceId: the synced finding of that section (the app's VIS id) and number; 404 when none.
        vesselApi.MapGet("GetFindingIdByReferenceId", (string visRefID, string defSirNo, HttpRequest request, ServerState state) =>
        {
            var finding = state.Synced.ReadVisits()
                .SelectMany(json => Deserialize<VesInspectionReport>(request, json)?.RISKMANDEFICList ?? new())
                .FirstOrDefault(f => f.VIS_App_RefID == visRefID && f.DEF_SirNo == defSirNo && !f.DEF_Deleted);
            return finding == null
                ? Results.NotFound()
                : Results.Json(new InspectionFindingDetail { FindingId = finding.DEF_ID, VisID = finding.VIS_ID, VisAppRefID = finding.VIS_App_RefID });
        });

        // ServerConnectionService.SyncDocumentAttchmentList: each document (by its DatId, else its UniqueIdentifier) gets the server's DAT id.
        vesselApi.MapPost("SyncDocumentAttchmentList", async (HttpRequest request, ServerState state) =>
        {
            var documents = (await RequestBody.ReadJsonAsync<List<DocumentDetail>>(request) ?? new()).Where(d => d != null).ToList();
            lock (SyncLock)
            {
                foreach (var document in documents)
                {
                    var stored = FindDocument(request, state, document.DatId, document.UniqueIdentifier);
                    stored.Detail = document;
                    document.DatId = stored.DatId;
                    state.Synced.RecordDocumentDetails(stored.DatId, JsonSerializer.Serialize(stored, Options(request)));
                }
            }
            return Results.Json(new UpdateResponse<List<DocumentDetail>> { RecordsAffected = documents.Count, Result = documents, OperationSuccess = true });
        });

        // ServerConnectionService.SyncDocumentDetails: one DocAttachment (its content left out) comes back with Dat_Id_DB.
        vesselApi.MapPost("SyncDocuments", async (HttpRequest request, ServerState state) =>
        {
            var text = await RequestBody.ReadTextAsync(request);
            JsonObject attachment;
            try { attachment = JsonNode.Parse(text, new JsonNodeOptions { PropertyNameCaseInsensitive = true }) as JsonObject; }
            catch (JsonException) { attachment = null; }
            if (attachment == null || !Guid.TryParse((string)attachment["UniqueIdentifier"], out var uniqueIdentifier))
                return Results.BadRequest();
            lock (SyncLock)
            {
                var stored = FindDocument(request, state, (string)attachment["Dat_Id_DB"], uniqueIdentifier);
                attachment["Dat_Id_DB"] = stored.DatId;
                stored.Attachment = attachment;
                state.Synced.RecordDocumentDetails(stored.DatId, JsonSerializer.Serialize(stored, Options(request)));
            }
            return Results.Json(attachment);
        });

        // ServerConnectionService.UploadDocument: part FileDetails (the file) and part CloudDetailsData (a CloudFileRequest
        // whose MatchedId is the DAT id); the bytes are kept as DATA/synced/documents/DATID.
        app.MapPost("api/Document/v1/UploadDocument", async (HttpRequest request, ServerState state) =>
        {
            if (!request.HasFormContentType) return Results.BadRequest();
            var form = await request.ReadFormAsync();
            var file = form.Files["FileDetails"];
            var cloud = Deserialize<CloudFileRequest>(request, form["CloudDetailsData"].ToString());
            if (file == null || cloud == null)
                return Results.Json(new CloudDocumentUploadResponse { Logs = "FileDetails and CloudDetailsData are required." });
            var stored = Deserialize<StoredDocument>(request, state.Synced.ReadDocumentDetails(cloud.MatchedId));
            if (stored == null)
                return Results.Json(new CloudDocumentUploadResponse { Logs = $"No document {cloud.MatchedId} is registered." });
            using var content = new MemoryStream();
            await file.CopyToAsync(content);
            lock (SyncLock)
            {
                state.Synced.RecordDocument(stored.DatId, content.ToArray());
                stored.Upload = cloud;
                stored.FileName = file.FileName;
                stored.Identifier = Guid.NewGuid().ToString();
                state.Synced.RecordDocumentDetails(stored.DatId, JsonSerializer.Serialize(stored, Options(request)));
            }
            return Results.Json(new CloudDocumentUploadResponse { OperationSuccess = true, Identifier = stored.Identifier, Logs = $"{content.Length} bytes stored for {stored.DatId}." });
        }).RequireAuthorization();
    }

    /// <summary>The document the server holds under that DAT id or unique identifier, else a new one.</summary>
    private static StoredDocument FindDocument(HttpRequest request, ServerState state, string datId, Guid uniqueIdentifier)
    {
        var known = Deserialize<StoredDocument>(request, state.Synced.ReadDocumentDetails(datId))
            ?? state.Synced.ReadAllDocumentDetails().Values.Select(json => Deserialize<StoredDocument>(request, json))
                .FirstOrDefault(d => d != null && d.UniqueIdentifier == uniqueIdentifier && uniqueIdentifier != Guid.Empty);
        return known ?? new StoredDocument { DatId = state.DocumentIds.Next(), UniqueIdentifier = uniqueIdentifier };
    }

    private static JsonSerializerOptions Options(HttpRequest request) =>
        request.HttpContext.RequestServices.GetRequiredService<IOptions<JsonOptions>>().Value.SerializerOptions;

    internal static T Deserialize<T>(HttpRequest request, string json)
    {
        if (string.IsNullOrWhiteSpace(json)) return default;
        try { return JsonSerializer.Deserialize<T>(json, Options(request)); }
        catch (JsonException) { return default; }
    }
}

/// <summary>What the server keeps of a document: its details from the list, its attachment record, the upload's details.</summary>
public sealed class StoredDocument
{
    public string DatId { get; set; }
    public Guid UniqueIdentifier { get; set; }
    public DocumentDetail Detail { get; set; }
    public JsonObject Attachment { get; set; }
    public CloudFileRequest Upload { get; set; }
    public string FileName { get; set; }
    public string Identifier { get; set; }
}

/// <summary>Model.Entities.API_Contacts.VesInspectionReport.</summary>
public sealed class VesInspectionReport
{
    public string VST_ID { get; set; }
    public string VST_ExecutiveSummary { get; set; }
    public decimal? VST_VesRating2 { get; set; }
    public string USR_ID { get; set; }
    public InspectionDetails InspectionDetails { get; set; }
    public List<VESInspectionSection> VESInspectionSectionList { get; set; }
    public List<VESInspectionSectionDetails> VESInspectionSectionDetailsList { get; set; }
    public List<UserDefinedQuestionAnswer> UserDefinedQuestionAnswerList { get; set; }
    public List<RISKMANDEFIC> RISKMANDEFICList { get; set; }
}

/// <summary>Model.Entities.Dbo.InspectionDetails.</summary>
public sealed class InspectionDetails
{
    public string InspectionId { get; set; }
    public string PlaId { get; set; }
    public string TplId { get; set; }
    public string InspectionTypeId { get; set; }
    public string VesselId { get; set; }
    public string VesselName { get; set; }
    public string CompanyId { get; set; }
    public string CompanyName { get; set; }
    public string DepartmentId { get; set; }
    public string PortId { get; set; }
    public string PortName { get; set; }
    public string ToPortId { get; set; }
    public string ToPortName { get; set; }
    public string Where { get; set; }
    public DateTime? FromDate { get; set; }
    public DateTime? EndDate { get; set; }
    public DateTime? NextVisit { get; set; }
    public string InspectorName { get; set; }
    public string InspectorTitle { get; set; }
    public string InspectorForename { get; set; }
    public string InspectorSurname { get; set; }
    public string UserId { get; set; }
    public string UpdatedBy { get; set; }
    public string UpdatedByUserName { get; set; }
    public string AppId { get; set; }
}

/// <summary>Model.Entities.API_Contacts.UserDefinedQuestionAnswer: the choice of a user-list question.</summary>
public sealed class UserDefinedQuestionAnswer
{
    public string VSD_ID { get; set; }
    public string QAL_ID { get; set; }
    public string VSD_App_RefID { get; set; }
    public bool VLA_IsDeleted { get; set; }
    public string VLA_CreatedBy { get; set; }
    public DateTime VLA_CreatedOn { get; set; }
    public string VLA_UpdatedBy { get; set; }
    public DateTime VLA_UpdatedOn { get; set; }
    public decimal? VLA_RiskRatingValue { get; set; }
}

/// <summary>Model.Entities.API_Contacts.SyncResponse.</summary>
public sealed class SyncResponse
{
    public string SyncId { get; set; }
    public bool IsSyncSuccessful { get; set; }
    public string ErrorMessage { get; set; }
    public string SyncMessage { get; set; }
    public InspectionDetails InspectionDetails { get; set; }
    public List<VESInspectionSectionDetails> VESInspectionSectionDetailsList { get; set; }
    public List<VESInspectionFindingDetails> InspectionFindingDetailList { get; set; }
}

/// <summary>Model.Entities.API_Contacts.VESInspectionFindingDetails.</summary>
public sealed class VESInspectionFindingDetails
{
    public string DefSirNo { get; set; }
    public string FindingId { get; set; }
    public string VisID { get; set; }
    public string VisAppRefID { get; set; }
}

/// <summary>Model.Entities.API_Contacts.InspectionFindingDetail.</summary>
public sealed class InspectionFindingDetail
{
    public string FindingId { get; set; }
    public string VisID { get; set; }
    public string VisAppRefID { get; set; }
}

/// <summary>Model.Entities.Shared.DocumentDetail (SsmId GLAS00000082 a finding's photo, GLAS00000048 a section's).</summary>
public sealed class DocumentDetail
{
    public string DatId { get; set; }
    public string DctId { get; set; }
    public string SourceId { get; set; }
    public string SsmId { get; set; }
    public string VesId { get; set; }
    public string Title { get; set; }
    public string Description { get; set; }
    public Guid UniqueIdentifier { get; set; }
    public bool IsDeleted { get; set; }
    public bool RequiredToSync { get; set; }
    public string CreatedBy { get; set; }
    public DateTime CreatedOn { get; set; }
    public string UpdatedBy { get; set; }
    public DateTime UpdatedOn { get; set; }
}

/// <summary>Model.Entities.Shared.UpdateResponse&lt;T&gt;.</summary>
public sealed class UpdateResponse<T>
{
    public int? RecordsAffected { get; set; }
    public T Result { get; set; }
    public bool OperationSuccess { get; set; }
}

/// <summary>Model.Entities.Shared.CloudFileRequest, the fields RestServiceCall.PostFileFetchObject fills.</summary>
public sealed class CloudFileRequest
{
    public string MatchedId { get; set; }
    public string FileName { get; set; }
    public string FileDescription { get; set; }
    public int DocumentFileSize { get; set; }
    public string UpdatedBy { get; set; }
    public string CreatedBy { get; set; }
    public string VesselId { get; set; }
    public string EtxTableName { get; set; }
}

/// <summary>Model.Entities.Shared.CloudDocumentUploadResponse (success: OperationSuccess and an Identifier).</summary>
public sealed class CloudDocumentUploadResponse
{
    public bool OperationSuccess { get; set; }
    public string ThumbnailStatus { get; set; }
    public string ThumbnailException { get; set; }
    public string Identifier { get; set; }
    public string Logs { get; set; }
    public string PreSignedUrl { get; set; }
    public string ThumbnailId { get; set; }
}
