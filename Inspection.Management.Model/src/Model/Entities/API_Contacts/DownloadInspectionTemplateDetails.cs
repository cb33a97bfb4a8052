/*
 * Carries one template download as a set of separate row lists. The rows are linked through shared
 * ID properties: TPL_ID appears on template, scale and section rows, and SEC_ID appears on section
 * and section-detail rows.
 */
using System.Collections.Generic;

namespace Inspection.Management.Model.Entities.API_Contacts
{
    public class DownloadInspectionTemplateDetails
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
        /// <summary>
        /// These rows carry QAL_ID and QAL_ID_Parent, and section-detail rows also carry a QAL_ID.
        /// </summary>
        public List<QuestionAnswerListLibrary> UserDefinedQuestionAnswerListLibrary { get; set; }
    }
}
