/*
 * Reports one sync result: an ID, a success flag, error and status messages, the inspection
 * details, and section-detail and finding rows.
 */
using System.Collections.Generic;

namespace Inspection.Management.Model.Entities.API_Contacts
{
    public class SyncResponse
    {
        public string SyncId { get; set; }
        /// <summary>
        /// A plain bool, false unless set.
        /// </summary>
        public bool IsSyncSuccessful { get; set; }
        public string ErrorMessage { get; set; }
        public string SyncMessage { get; set; }
        public Dbo.InspectionDetails InspectionDetails { get; set; }
        public List<VESInspectionSectionDetails> VESInspectionSectionDetailsList { get; set; }
        public List<VESInspectionFindingDetails> InspectionFindingDetailList { get; set; }
    }
}
