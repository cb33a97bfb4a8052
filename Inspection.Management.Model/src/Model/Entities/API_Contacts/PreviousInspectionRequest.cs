/*
 * Request keyed by four string IDs and a FromDate.
 */
using System;

namespace Inspection.Management.Model.Entities.API_Contacts
{
    public class PreviousInspectionRequest
    {
        public string Vst_ID { get; set; }
        public string Ves_ID { get; set; }
        public string Tpl_ID { get; set; }
        /// <summary>
        /// Not nullable, so an unset value is DateTime.MinValue.
        /// </summary>
        public DateTime FromDate { get; set; }
        public string Vrp_ID { get; set; }
    }
}
