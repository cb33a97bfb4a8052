/*
 * Holds VSD and QAL IDs, audit fields, a deleted flag and a nullable risk rating value for one
 * user-defined answer.
 */
using System;

namespace Inspection.Management.Model.Entities.API_Contacts
{
    public class UserDefinedQuestionAnswer
    {
        public string VSD_ID { get; set; }
        public string QAL_ID { get; set; }
        public string VSD_App_RefID { get; set; }
        public bool VLA_IsDeleted { get; set; }
        public string VLA_CreatedBy { get; set; }
        /// <summary>
        /// The created and updated dates are non-nullable, so they read DateTime.MinValue when
        /// unset.
        /// </summary>
        public DateTime VLA_CreatedOn { get; set; }
        public string VLA_UpdatedBy { get; set; }
        public DateTime VLA_UpdatedOn { get; set; }
        public decimal? VLA_RiskRatingValue { get; set; }
    }
}
