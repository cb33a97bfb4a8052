/*
 * Holds one template row: its ID, name, VRP_ID, version, submission data and flags for which
 * scoring parts apply.
 */
using System;

namespace Inspection.Management.Model.Entities.API_Contacts
{
    public class InspectionTemplate
    {
        public string TPL_ID { get; set; }
        public string TPL_Name { get; set; }
        public string VRP_ID { get; set; }
        public decimal? TPL_VersionNo { get; set; }
        /// <summary>
        /// The bool? flags from here on can be null, which is a third state beside true and false.
        /// </summary>
        public bool? TPL_IsActive { get; set; }
        public bool? TPL_IsDefault { get; set; }
        public string TPL_SubmittedBy { get; set; }
        public DateTime? TPL_SubmittedOn { get; set; }
        public bool? TPL_GradingScaleApplicable { get; set; }
        public bool? TPL_RiskRatingApplicable { get; set; }
        public bool? TPL_PerformanceIndexApplicable { get; set; }
        public bool? TPL_ExecutiveSummaryRequired { get; set; }
    }
}
