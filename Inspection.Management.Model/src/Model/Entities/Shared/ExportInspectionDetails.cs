/*
 * Bundles one vessel, one visit and lists of templates, template sections, question details,
 * answer libraries, scales, attribute lookups, recorded section answers, attachments and
 * deficiencies, plus the app version, so they can be handled as a single object. It has no logic,
 * and each list stays null until assigned.
 */
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Models.Entities.Dbo;
using System.Collections.Generic;

namespace Inspection.Management.Model.Entities.Shared
{
    public class ExportInspectionDetails
    {
        /// <summary>
        /// A public field rather than a property, so code that inspects only properties, such as
        /// data binding, does not see it.
        /// </summary>
        public string CurrentAppVersion;
        public Vessel VesselDetails { get; set; }
        public VesVisit VesVisitDetails { get; set; }
        public List<InspectionTemplate> InspectionTemplate { get; set; }
        public List<SystemAreas> SystemAreas { get; set; }
        public List<RskManItemType> RskManItemType { get; set; }
        public List<VesCritNoteCat> VesCritNoteCat { get; set; }
        public List<RiskManCateg> RiskManCateg { get; set; }
        public List<VesParticular> VesParticular { get; set; }
        public List<InspectionTemplateSection> InspectionTemplateSection { get; set; }
        public List<InspectionTemplateSectionDetails> InspectionTemplateSectionDetails { get; set; }
        public List<QuestionAnswerListLibraryDbo> QuestionAnswerListLibraries { get; set; }
        public List<InspectionTemplateScale> InspectionTemplateScale { get; set; }
        public List<InspectionAttributeLookup> InspectionAttributeLookup { get; set; }
        public List<VESAttributeLookup> VESAttributeLookup { get; set; }
        public List<VESInspectionSection> VESInspSectionDetails { get; set; }
        public List<VESInspectionSectionDetails> VESInspSectionDeDetails { get; set; }
        public List<DocAttachment> DocDetails { get; set; }
        public List<RiskManDefic> RiskManDeficDetails { get; set; }
    }
}
