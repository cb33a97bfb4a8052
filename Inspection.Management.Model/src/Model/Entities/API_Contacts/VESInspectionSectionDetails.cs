/*
 * Holds one answer to a section-detail question within a visit. The text, numeric, boolean and
 * date answer slots sit side by side.
 */
using System;

namespace Inspection.Management.Model.Entities.API_Contacts
{
    public class VESInspectionSectionDetails
    {
        public string VSD_ID { get; set; }
        public string SDL_ID { get; set; }
        public string VSD_Description { get; set; }
        public string IAL_ID_Type { get; set; }
        public string IAL_ID_QuestionType { get; set; }
        /// <summary>
        /// Not nullable, so it is 0 when unset.
        /// </summary>
        public decimal VSD_Sequence { get; set; }
        /// <summary>
        /// Text is a reference type and the other three slots are nullable, so each of them can be
        /// null on its own.
        /// </summary>
        public string VSD_TextAnswer { get; set; }
        public decimal? VSD_NumericAnswer { get; set; }
        public bool? VSD_BoleanAnswer { get; set; }
        public DateTime? VSD_DateAnswer { get; set; }
        public string VSD_Comment { get; set; }
        public bool VSD_Deleted { get; set; }
        public string VSD_CreatedBy { get; set; }
        /// <summary>
        /// The created and updated dates are not nullable, so they read DateTime.MinValue when
        /// unset.
        /// </summary>
        public DateTime VSD_CreatedOn { get; set; }
        public string VSD_UpdatedBy { get; set; }
        public DateTime VSD_UpdatedOn { get; set; }
        public string VSD_App_RefID { get; set; }
        /// <summary>
        /// Shares VIS_App_RefID with VESInspectionSection rows.
        /// </summary>
        public string VIS_App_RefID { get; set; }
        public string SCL_ID_ConditonRating { get; set; }
        public string VSD_QuestionReferenceNumber { get; set; }
        public string UserDefAnsId { get; set; }
    }
}
