/*
 * Gathers one visit's executive summary, VST_VesRating2, user ID, inspection details and four row
 * lists into a single object.
 */
using System.Collections.Generic;

namespace Inspection.Management.Model.Entities.API_Contacts
{
    public class VesInspectionReport
    {
        public string VST_ID { get; set; }
        public string VST_ExecutiveSummary { get; set; }
        /// <summary>
        /// Nullable, so a report may carry no value here.
        /// </summary>
        public decimal? VST_VesRating2 { get; set; }
        public string USR_ID { get; set; }
        public Dbo.InspectionDetails InspectionDetails { get; set; }
        public List<VESInspectionSection> VESInspectionSectionList { get; set; }
        public List<VESInspectionSectionDetails> VESInspectionSectionDetailsList { get; set; }
        public List<UserDefinedQuestionAnswer> UserDefinedQuestionAnswerList { get; set; }
        public List<RISKMANDEFIC> RISKMANDEFICList { get; set; }
    }
}
