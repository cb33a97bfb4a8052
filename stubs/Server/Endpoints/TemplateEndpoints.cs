// Server stand-in (the app's backend, which can't be had here): inspection templates from data.json — GET api/v1/VesselAPI/GetInspectionTemplateListByVesId (a vessel's templates of one type), GetInspectionTemplate (a template's package: scales, sections, questions and the lookups they name) and GetVesInspectionEquipmentHierarchy (the template's sections with the vessel's equipment, under fresh VIS_IDs).
namespace ServerStandIn.Endpoints;

public static class TemplateEndpoints
{
    public static void Map(RouteGroupBuilder vesselApi)
    {
        // ServerConnectionService.GetInspectionTemplateListByVesId: the templates of the inspection type
        // (vesvisittypeid, an inspectionTypes identifier) that the vessel's "templates" name; [] for an unknown vessel.
        vesselApi.MapGet("GetInspectionTemplateListByVesId", (string vesvisittypeid, string vesId, ServerData data) =>
        {
            var vessel = data.FindVessel(vesId);
            var typeName = data.FindInspectionType(vesvisittypeid)?.Description;
            return Results.Json(data.InspectionTemplates
                .Where(t => vessel != null && vessel.Templates.Contains(t.TPL_ID) && t.VRP_ID == vesvisittypeid)
                .Select(t => new InspectionTemplateResponse
                {
                    TplId = t.TPL_ID,
                    TemplateName = t.TPL_Name,
                    VrpId = t.VRP_ID,
                    InspectionType = typeName,
                    VersionNumber = t.TPL_VersionNo,
                    IsActive = t.TPL_IsActive ?? false,
                    IsDefault = t.TPL_IsDefault ?? false,
                    SubmittedOn = t.TPL_SubmittedOn,
                    SubmittedBy = t.TPL_SubmittedBy,
                    MappedVesselCount = data.Vessels.Count(v => v.Templates.Contains(t.TPL_ID)),
                    InspectionReportedCount = data.Visits.Count(v => v.TemplateId == t.TPL_ID),
                })
                .ToList());
        });

        // ServerConnectionService.GetDownloadInspectionTemplateList: the template's own rows (deleted ones
        // too, flagged: the app filters them), the answer lists, system areas, attribute lookups and colours
        // they name, the finding lists, and the critical-note categories of the vessel's type (the app
        // copies the first one's VesGenType and IalIdSystemAreaGroup onto the visit). 404 for an unknown
        // template or vessel.
        vesselApi.MapGet("GetInspectionTemplate", (string templateid, string vesid, ServerData data) =>
        {
            var template = data.FindTemplate(templateid);
            var vessel = data.FindVessel(vesid);
            if (template == null || vessel == null) return Results.NotFound();

            var sections = data.InspectionTemplateSections.Where(s => s.TPL_ID == template.TPL_ID).ToList();
            var sectionIds = sections.Select(s => s.SEC_ID).ToHashSet();
            var details = data.InspectionTemplateSectionDetails.Where(d => sectionIds.Contains(d.SEC_ID)).ToList();
            var scales = data.InspectionTemplateScales.Where(s => s.TPL_ID == template.TPL_ID).ToList();
            var noteCategories = data.VesCritNoteCats.Where(c => c.VesGenType == vessel.VesGenType).ToList();
            var answerLists = details.Select(d => d.QAL_ID).Where(id => id != null).ToHashSet();
            var systemAreas = sections.Select(s => s.PGR_ID).Concat(details.Select(d => d.SDL_RefKey)).ToHashSet();
            var colours = scales.Select(s => s.VLK_ID_Color).ToHashSet();
            var attributes = sections.SelectMany(s => new[] { s.IAL_ID_Profile, s.IAL_ID_ConductInspection })
                .Concat(details.SelectMany(d => new[] { d.IAL_ID_Type, d.IAL_ID_QuestionType }))
                .Concat(scales.Select(s => s.IAL_ID_GradingScaleType))
                .Concat(noteCategories.Select(c => c.IalIdSystemAreaGroup))
                .ToHashSet();

            return Results.Json(new DownloadInspectionTemplateDetails
            {
                InspectionTemplateList = new() { template },
                InspectionTemplateScaleList = scales,
                InspectionTemplateSectionList = sections,
                InspectionTemplateSectionDetailsList = details,
                UserDefinedQuestionAnswerListLibrary = data.QuestionAnswerListLibrary
                    .Where(q => answerLists.Contains(q.QAL_ID) || answerLists.Contains(q.QAL_ID_Parent)).ToList(),
                InspectionAttributeLookupList = data.InspectionAttributeLookups.Where(a => attributes.Contains(a.IAL_ID)).ToList(),
                VESAttributeLookupList = data.VesAttributeLookups.Where(a => colours.Contains(a.VLK_ID)).ToList(),
                PPMVesComponentList = data.PpmVesComponents.Where(p => systemAreas.Contains(p.PGR_ID)).ToList(),
                RSKManItemTypeList = data.RskManItemTypes,
                RiskManCategList = data.RiskManCategs,
                VESCritNoteCatList = noteCategories,
            });
        });

        // ServerConnectionService.GetDownloadInspectionVesEquipmentTreeList: one row per section of the
        // template that is not deleted (parents first) and, under each section tied to a system area
        // (PGR_ID), one row per piece of the vessel's equipment in that area (no SEC_ID, SEC_ID_Parent the
        // section, PTR_ID the equipment). The app stores the rows under their VIS_ID and stamps its own
        // visit id on them, and the request names no visit, so every call hands out fresh VIS_IDs (a
        // counter under --data); VIS_ID_Parent uses the same new ids. 404 for an unknown template or
        // vessel, or a template of another inspection type than vrpid.
        vesselApi.MapGet("GetVesInspectionEquipmentHierarchy", (string templateid, string vesselid, string vrpid, ServerData data, ServerState state) =>
        {
            var template = data.FindTemplate(templateid);
            var vessel = data.FindVessel(vesselid);
            if (template == null || vessel == null || (!string.IsNullOrEmpty(vrpid) && vrpid != template.VRP_ID))
                return Results.NotFound();

            var sections = data.InspectionTemplateSections.Where(s => s.TPL_ID == template.TPL_ID && !s.SEC_IsDeleted).ToList();
            var placed = new List<(InspectionTemplateSection Section, VesselEquipment Equipment, decimal? Sequence)>();
            void Place(string parentSectionId)
            {
                foreach (var section in sections.Where(s => s.SEC_ID_Parent == parentSectionId).OrderBy(s => s.SEC_Sequence))
                {
                    placed.Add((section, null, section.SEC_Sequence));
                    if (section.PGR_ID != null)
                        placed.AddRange(vessel.Equipment.Where(e => e.PgrId == section.PGR_ID).Select((e, i) => (section, e, (decimal?)(i + 1))));
                    Place(section.SEC_ID);
                }
            }
            Place(null);

            var ids = state.SectionIds.Next(placed.Count);
            var visIdOfSection = new Dictionary<string, string>();
            var rows = new List<VesInspectionEquipmentHierarchy>();
            for (var i = 0; i < placed.Count; i++)
            {
                var (section, equipment, sequence) = placed[i];
                if (equipment == null) visIdOfSection[section.SEC_ID] = ids[i];
                var parentSectionId = equipment == null ? section.SEC_ID_Parent : section.SEC_ID;
                rows.Add(new VesInspectionEquipmentHierarchy
                {
                    VIS_ID = ids[i],
                    SEC_ID = equipment == null ? section.SEC_ID : null,
                    SEC_ID_Parent = parentSectionId,
                    VIS_ID_Parent = parentSectionId == null ? null : visIdOfSection[parentSectionId],
                    SEC_Sequence = sequence,
                    IAL_ID_ConductInspection = section.IAL_ID_ConductInspection,
                    PTR_ID = equipment?.PtrId,
                    PGR_ID = equipment?.PgrId ?? section.PGR_ID,
                });
            }

            var systemAreas = rows.Select(r => r.PGR_ID).ToHashSet();
            return Results.Json(new DownloadVesInspEquipmentHierarchy
            {
                VesInspectionEquipmentHierarchyList = rows,
                VesParticularDetailsList = placed.Where(p => p.Equipment != null).Select(p => p.Equipment).Distinct()
                    .Select(e => new VESPARTICULAR { PTR_ID = e.PtrId, PTR_Name = e.PtrName, PTR_Code = e.PtrCode }).ToList(),
                PpmVesComponentList = data.PpmVesComponents.Where(p => systemAreas.Contains(p.PGR_ID)).ToList(),
                IsGradingScaleApplicable = template.TPL_GradingScaleApplicable,
            });
        });
    }
}

/// <summary>Model.Entities.Dbo.InspectionTemplateResponse.</summary>
public sealed class InspectionTemplateResponse
{
    public string TplId { get; set; }
    public string TemplateName { get; set; }
    public string VrpId { get; set; }
    public string InspectionType { get; set; }
    public decimal? VersionNumber { get; set; }
    public bool IsActive { get; set; }
    public bool IsDefault { get; set; }
    public DateTime? SubmittedOn { get; set; }
    public string SubmittedBy { get; set; }
    public int? MappedVesselCount { get; set; }
    public int? InspectionReportedCount { get; set; }
}

/// <summary>Model.Entities.API_Contacts.DownloadInspectionTemplateDetails.</summary>
public sealed class DownloadInspectionTemplateDetails
{
    public List<VESAttributeLookup> VESAttributeLookupList { get; set; }
    public List<InspectionAttributeLookup> InspectionAttributeLookupList { get; set; }
    public List<InspectionTemplate> InspectionTemplateList { get; set; }
    public List<InspectionTemplateScale> InspectionTemplateScaleList { get; set; }
    public List<PPMVESCOMPONENT> PPMVesComponentList { get; set; }
    public List<InspectionTemplateSection> InspectionTemplateSectionList { get; set; }
    public List<RSKMANITEMTYPE> RSKManItemTypeList { get; set; }
    public List<VESCRITNOTECAT> VESCritNoteCatList { get; set; }
    public List<RISKMANCATEG> RiskManCategList { get; set; }
    public List<InspectionTemplateSectionDetails> InspectionTemplateSectionDetailsList { get; set; }
    public List<QuestionAnswerListLibrary> UserDefinedQuestionAnswerListLibrary { get; set; }
}

/// <summary>Model.Entities.API_Contacts.InspectionTemplate; data.json's inspectionTemplates (VRP_ID: an inspection type).</summary>
public sealed class InspectionTemplate
{
    public string TPL_ID { get; set; }
    public string TPL_Name { get; set; }
    public string VRP_ID { get; set; }
    public decimal? TPL_VersionNo { get; set; }
    public bool? TPL_IsActive { get; set; }
    public bool? TPL_IsDefault { get; set; }
    public string TPL_SubmittedBy { get; set; }
    public DateTime? TPL_SubmittedOn { get; set; }
    public bool? TPL_GradingScaleApplicable { get; set; }
    public bool? TPL_RiskRatingApplicable { get; set; }
    public bool? TPL_PerformanceIndexApplicable { get; set; }
    public bool? TPL_ExecutiveSummaryRequired { get; set; }
}

/// <summary>Model.Entities.API_Contacts.InspectionTemplateScale; IAL_ID_GradingScaleType is an InspectionTemplateScaleTypes key.</summary>
public sealed class InspectionTemplateScale
{
    public string SCL_ID { get; set; }
    public string TPL_ID { get; set; }
    public string SCL_Description { get; set; }
    public string IAL_ID_GradingScaleType { get; set; }
    public int? SCL_Value { get; set; }
    public string VLK_ID_Color { get; set; }
    public decimal? SCL_Sequence { get; set; }
    public bool? SCL_IsFindingRequired { get; set; }
    public bool? SCL_IsCommentRequired { get; set; }
    public decimal? SCL_FromScore { get; set; }
    public decimal? SCL_ToScore { get; set; }
    public bool SCL_IsDeleted { get; set; }
}

/// <summary>Model.Entities.API_Contacts.InspectionTemplateSection; IAL_ID_ConductInspection is an InspectionConductType key.</summary>
public sealed class InspectionTemplateSection
{
    public string SEC_ID { get; set; }
    public string TPL_ID { get; set; }
    public string SEC_ID_Parent { get; set; }
    public string SEC_Name { get; set; }
    public string IAL_ID_Profile { get; set; }
    public string SEC_Code { get; set; }
    public decimal? SEC_Sequence { get; set; }
    public string IAL_ID_ConductInspection { get; set; }
    public string PGR_ID { get; set; }
    public string SYA_ID { get; set; }
    public bool? SEC_UserDefinedSubSection { get; set; }
    public bool SEC_IsDeleted { get; set; }
    public string SEC_Description { get; set; }
}

/// <summary>
/// Model.Entities.API_Contacts.InspectionTemplateSectionDetails. IAL_ID_Type is a VesInspectionDetailType
/// key (Q question, I photograph, S system area in SDL_RefKey) or a SubSectionAttributeType key (the flag in
/// SDL_IsRequired); IAL_ID_QuestionType a QuestionAnswerType key; QAL_ID the answer list of a USERLIST question.
/// </summary>
public sealed class InspectionTemplateSectionDetails
{
    public string SDL_ID { get; set; }
    public string SEC_ID { get; set; }
    public string IAL_ID_Type { get; set; }
    public string SDL_RefKey { get; set; }
    public string SDL_Description { get; set; }
    public string IAL_ID_QuestionType { get; set; }
    public decimal? SDL_Sequence { get; set; }
    public bool? SDL_IsCommentRequired { get; set; }
    public bool? SDL_IsRequired { get; set; }
    public string QUD_ReferenceNo { get; set; }
    public string QUD_Remarks { get; set; }
    public string QAL_ID { get; set; }
    public bool SDL_IsDeleted { get; set; }
}

/// <summary>Model.Entities.API_Contacts.QuestionAnswerListLibrary: a list (no parent) and its choices (QAL_ID_Parent the list).</summary>
public sealed class QuestionAnswerListLibrary
{
    public string QAL_ID { get; set; }
    public string QAL_ID_Parent { get; set; }
    public string QAL_Name { get; set; }
    public string QAL_Description { get; set; }
    public decimal? QAL_Sequence { get; set; }
    public bool? QAL_IsFindingRequired { get; set; }
    public decimal? QAL_RiskRating { get; set; }
    public string VLK_HEX_Color { get; set; }
    public bool QAL_IsDeleted { get; set; }
}

/// <summary>Model.Entities.API_Contacts.InspectionAttributeLookup: the ids the template rows use for types, conduct, profiles (VectorImage an SVG path).</summary>
public sealed class InspectionAttributeLookup
{
    public string IAL_ID { get; set; }
    public string IAL_LookupCode { get; set; }
    public string IAL_Name { get; set; }
    public string IAL_Description { get; set; }
    public bool? IAL_Active { get; set; }
    public decimal? IAL_SortIndex { get; set; }
    public string IAL_DataType { get; set; }
    public string IAL_VectorImage { get; set; }
}

/// <summary>Model.Entities.API_Contacts.VESAttributeLookup: the scale colours (VLK_Name a colour the views bind to).</summary>
public sealed class VESAttributeLookup
{
    public string VLK_ID { get; set; }
    public string VLK_LookupCode { get; set; }
    public string VLK_Name { get; set; }
    public string VLK_Description { get; set; }
    public bool? VLK_Active { get; set; }
    public decimal? VLK_SortOrder { get; set; }
}

/// <summary>Model.Entities.API_Contacts.PPMVESCOMPONENT: a system area.</summary>
public sealed class PPMVESCOMPONENT
{
    public string PGR_ID { get; set; }
    public string PVC_Name { get; set; }
}

/// <summary>Model.Entities.API_Contacts.RSKMANITEMTYPE: a finding type.</summary>
public sealed class RSKMANITEMTYPE
{
    public string DTP_ID { get; set; }
    public string DTP_Name { get; set; }
}

/// <summary>Model.Entities.API_Contacts.RISKMANCATEG: whom a finding's correction is assigned to.</summary>
public sealed class RISKMANCATEG
{
    public string RMC_NAME { get; set; }
    public string RMC_ID { get; set; }
}

/// <summary>Model.Entities.API_Contacts.VESCRITNOTECAT: a finding's system-area category, per vessel type (VesGenType).</summary>
public sealed class VESCRITNOTECAT
{
    public string NTY_ID { get; set; }
    public string NTY_CritNoteCat { get; set; }
    public string VesGenType { get; set; }
    public string IalIdSystemAreaGroup { get; set; }
}

/// <summary>Model.Entities.API_Contacts.DownloadVesInspEquipmentHierarchy.</summary>
public sealed class DownloadVesInspEquipmentHierarchy
{
    public List<VESPARTICULAR> VesParticularDetailsList { get; set; }
    public List<VesInspectionEquipmentHierarchy> VesInspectionEquipmentHierarchyList { get; set; }
    public List<PPMVESCOMPONENT> PpmVesComponentList { get; set; }
    public bool? IsGradingScaleApplicable { get; set; }
}

/// <summary>Model.Entities.API_Contacts.VESPARTICULAR: a piece of a vessel's equipment.</summary>
public sealed class VESPARTICULAR
{
    public string PTR_ID { get; set; }
    public string PTR_Name { get; set; }
    public string PTR_Code { get; set; }
}

/// <summary>Model.Entities.API_Contacts.VesInspectionEquipmentHierarchy (the app sets VST_ID and the mandatory flags).</summary>
public sealed class VesInspectionEquipmentHierarchy
{
    public string VIS_ID { get; set; }
    public string SEC_ID { get; set; }
    public string SEC_ID_Parent { get; set; }
    public string VIS_ID_Parent { get; set; }
    public decimal? SEC_Sequence { get; set; }
    public string SEC_SequenceString { get; set; }
    public string IAL_ID_ConductInspection { get; set; }
    public string PTR_ID { get; set; }
    public string PGR_ID { get; set; }
    public string VST_ID { get; set; }
    public bool IsDetailsMandatory { get; set; }
    public bool IsQuestionMandatory { get; set; }
    public bool IsPhotographMandatory { get; set; }
}
