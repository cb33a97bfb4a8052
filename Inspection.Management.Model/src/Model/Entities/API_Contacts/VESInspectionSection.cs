/*
 * Holds one section row of a visit, tied to a template section by SEC_ID, with a remark, ratings,
 * audit data and flags.
 */
using System;

namespace Inspection.Management.Model.Entities.API_Contacts
{
    public class VESInspectionSection
    {
        public string VST_ID { get; set; }
        public string SEC_ID { get; set; }
        public string PTR_ID { get; set; }
        public string VIS_Remark { get; set; }
        /// <summary>
        /// Unlike SEC_Sequence on template rows, this decimal is not nullable, so it is 0 when
        /// unset.
        /// </summary>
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
        /// <summary>
        /// Both the row and its parent are identified twice, once by app reference ID and once by
        /// VIS_ID.
        /// </summary>
        public string VIS_App_RefID { get; set; }
        public string VIS_App_RefID_Parent { get; set; }
        public string VIS_ID { get; set; }
        public string VIS_ID_Parent { get; set; }
        public decimal? VIS_RiskRatingValue { get; set; }
    }
}
