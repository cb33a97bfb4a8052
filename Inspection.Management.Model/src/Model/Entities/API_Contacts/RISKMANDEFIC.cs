/*
 * Holds one finding row, the element type of FindingsList and RISKMANDEFICList. It has string IDs,
 * detail text, dates, clearing data and flags.
 */
using System;

namespace Inspection.Management.Model.Entities.API_Contacts
{
    public class RISKMANDEFIC
    {
        public string VES_ID { get; set; }
        public string VST_ID { get; set; }
        public string RMC_ID { get; set; }
        public string NTY_ID { get; set; }
        public string DTP_ID { get; set; }
        public string DEF_SirNo { get; set; }
        public string DEF_Details { get; set; }
        /// <summary>
        /// The date fields are nullable, so an unset date is null rather than DateTime.MinValue.
        /// </summary>
        public DateTime? DEF_UpdatedOn { get; set; }
        public string DEF_UpdatedBy { get; set; }
        public DateTime? DEF_DueDate { get; set; }
        public DateTime? DEF_DatIss { get; set; }
        /// <summary>
        /// Non-nullable bools, false unless set.
        /// </summary>
        public bool DEF_Deleted { get; set; }
        public string PGR_ID { get; set; }
        public string PTR_ID { get; set; }
        public bool DEF_RaiseTechnicalDefect { get; set; }
        /// <summary>
        /// Each row carries two kinds of ID: DEF_ID beside DEF_App_RefID for itself, and VIS_ID
        /// beside VIS_App_RefID for its section.
        /// </summary>
        public string DEF_App_RefID { get; set; }
        public string DEF_ID { get; set; }
        public string VIS_App_RefID { get; set; }
        public string VIS_ID { get; set; }
        public DateTime? ClearedOn { get; set; }
        public string ClearedBy { get; set; }
    }
}
