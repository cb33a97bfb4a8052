// Server stand-in (the app's backend, which can't be had here): the previous inspection — POST api/v1/VesselAPI/DowloadPreviousInspectionDetails (sic) answers the latest earlier visit in data.json of the vessel, template and type, before the new visit's start, with its section ratings, question answers and findings.
namespace ServerStandIn.Endpoints;

public static class PreviousInspectionEndpoints
{
    public static void Map(RouteGroupBuilder vesselApi)
    {
        // ServerConnectionService.DownloadPreviousInspectionDetails posts a PreviousInspectionRequest. The
        // app compares the previous rows with the new ones by SEC_ID and PTR_ID, so only a visit of the
        // same template (and so the same type) is of use; with none, an answer without PreviousInspection
        // and with empty lists, which LocalInspectionService.SaveDownloadedPreviousInspection takes as
        // "nothing to save".
        vesselApi.MapPost("DowloadPreviousInspectionDetails", async (HttpRequest request, ServerData data) =>
        {
            var asked = await RequestBody.ReadJsonAsync<PreviousInspectionRequest>(request);
            if (asked == null) return Results.BadRequest();
            var visit = data.Visits
                .Where(v => v.VesselId == asked.Ves_ID && v.VstId != asked.Vst_ID && v.From < asked.FromDate)
                .Where(v => string.IsNullOrEmpty(asked.Tpl_ID) || v.TemplateId == asked.Tpl_ID)
                .Where(v => string.IsNullOrEmpty(asked.Vrp_ID) || data.FindTemplate(v.TemplateId)?.VRP_ID == asked.Vrp_ID)
                .OrderByDescending(v => v.From)
                .FirstOrDefault();
            if (visit == null)
                return Results.Json(new DownloadPreviousInspectionDetails { VesInspectionSectionList = new(), FindingsList = new(), PrevInspectionQuestionansList = new() });

            var fromPort = data.FindPort(visit.FromPortId);
            var toPort = data.FindPort(visit.ToPortId);
            return Results.Json(new DownloadPreviousInspectionDetails
            {
                PreviousInspection = new PreviousInspection
                {
                    VST_ID = visit.VstId,
                    VST_From = visit.From,
                    VST_To = visit.To,
                    VST_InspName = visit.InspectorName,
                    CNT_ID_From = fromPort?.CountryCode,
                    PRT_Name_From = fromPort?.PortName,
                    CNT_ID_To = toPort?.CountryCode,
                    PRT_Name_To = toPort?.PortName,
                    ActivityName = data.PosActivityTypes.FirstOrDefault(a => a.Id == visit.ActivityTypeId)?.Description,
                },
                VesInspectionSectionList = visit.Sections,
                FindingsList = visit.Findings,
                PrevInspectionQuestionansList = visit.Answers,
            });
        });
    }
}

/// <summary>Model.Entities.API_Contacts.PreviousInspectionRequest (FromDate: the new visit's start).</summary>
public sealed class PreviousInspectionRequest
{
    public string Vst_ID { get; set; }
    public string Ves_ID { get; set; }
    public string Tpl_ID { get; set; }
    public DateTime FromDate { get; set; }
    public string Vrp_ID { get; set; }
}

/// <summary>Model.Entities.API_Contacts.DownloadPreviousInspectionDetails.</summary>
public sealed class DownloadPreviousInspectionDetails
{
    public PreviousInspection PreviousInspection { get; set; }
    public List<VESInspectionSection> VesInspectionSectionList { get; set; }
    public List<RISKMANDEFIC> FindingsList { get; set; }
    public List<VESInspectionSectionDetails> PrevInspectionQuestionansList { get; set; }
}

/// <summary>Model.Entities.API_Contacts.PreviousInspection (CNT_ID_*: the ports' country codes).</summary>
public sealed class PreviousInspection
{
    public string VST_ID { get; set; }
    public DateTime? VST_To { get; set; }
    public DateTime? VST_From { get; set; }
    public string VST_InspName { get; set; }
    public string CNT_ID_From { get; set; }
    public string PRT_Name_From { get; set; }
    public string CNT_ID_To { get; set; }
    public string PRT_Name_To { get; set; }
    public string ActivityName { get; set; }
}

/// <summary>
/// Model.Entities.API_Contacts.VESInspectionSection: a rated section or piece of equipment of an earlier
/// visit (data.json's visits[].sections; an equipment row has the SEC_ID of its section and a PTR_ID).
/// </summary>
public sealed class VESInspectionSection
{
    public string VST_ID { get; set; }
    public string SEC_ID { get; set; }
    public string PTR_ID { get; set; }
    public string VIS_Remark { get; set; }
    public decimal VIS_Sequence { get; set; }
    public string VIS_CreatedBy { get; set; }
    public DateTime? VIS_CreatedOn { get; set; }
    public string VIS_UpdatedBy { get; set; }
    public DateTime? VIS_UpdatedOn { get; set; }
    public string PGR_ID { get; set; }
    public bool? VIS_Deleted { get; set; }
    public bool? VIS_CouldNotInspect { get; set; }
    public string SCL_ID_PerformanceRating { get; set; }
    public string SCL_ID_ConditonRating { get; set; }
    public string VIS_App_RefID { get; set; }
    public string VIS_App_RefID_Parent { get; set; }
    public string VIS_ID { get; set; }
    public string VIS_ID_Parent { get; set; }
    public decimal? VIS_RiskRatingValue { get; set; }
}

/// <summary>
/// Model.Entities.API_Contacts.VESInspectionSectionDetails: an answer of an earlier visit (visits[].answers).
/// The app keys it by VSD_App_RefID and ties it to the section row whose VIS_ID is VIS_App_RefID.
/// </summary>
public sealed class VESInspectionSectionDetails
{
    public string VSD_ID { get; set; }
    public string SDL_ID { get; set; }
    public string VSD_Description { get; set; }
    public string IAL_ID_Type { get; set; }
    public string IAL_ID_QuestionType { get; set; }
    public decimal VSD_Sequence { get; set; }
    public string VSD_TextAnswer { get; set; }
    public decimal? VSD_NumericAnswer { get; set; }
    public bool? VSD_BoleanAnswer { get; set; }
    public DateTime? VSD_DateAnswer { get; set; }
    public string VSD_Comment { get; set; }
    public bool VSD_Deleted { get; set; }
    public string VSD_CreatedBy { get; set; }
    public DateTime VSD_CreatedOn { get; set; }
    public string VSD_UpdatedBy { get; set; }
    public DateTime VSD_UpdatedOn { get; set; }
    public string VSD_App_RefID { get; set; }
    public string VIS_App_RefID { get; set; }
    public string SCL_ID_ConditonRating { get; set; }
    public string VSD_QuestionReferenceNumber { get; set; }
    public string UserDefAnsId { get; set; }
}

/// <summary>Model.Entities.API_Contacts.RISKMANDEFIC: a finding of an earlier visit (visits[].findings).</summary>
public sealed class RISKMANDEFIC
{
    public string VES_ID { get; set; }
    public string VST_ID { get; set; }
    public string RMC_ID { get; set; }
    public string NTY_ID { get; set; }
    public string DTP_ID { get; set; }
    public string DEF_SirNo { get; set; }
    public string DEF_Details { get; set; }
    public DateTime? DEF_UpdatedOn { get; set; }
    public string DEF_UpdatedBy { get; set; }
    public DateTime? DEF_DueDate { get; set; }
    public DateTime? DEF_DatIss { get; set; }
    public bool DEF_Deleted { get; set; }
    public string PGR_ID { get; set; }
    public string PTR_ID { get; set; }
    public bool DEF_RaiseTechnicalDefect { get; set; }
    public string DEF_App_RefID { get; set; }
    public string DEF_ID { get; set; }
    public string VIS_App_RefID { get; set; }
    public string VIS_ID { get; set; }
    public DateTime? ClearedOn { get; set; }
    public string ClearedBy { get; set; }
}
