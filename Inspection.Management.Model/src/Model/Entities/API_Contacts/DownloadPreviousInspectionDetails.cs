/*
 * Bundles a single previous inspection header with its section rows, finding rows and
 * section-detail rows into one download result.
 */
using System.Collections.Generic;

namespace Inspection.Management.Model.Entities.API_Contacts
{
    public class DownloadPreviousInspectionDetails
    {
        public PreviousInspection PreviousInspection { get; set; }
        public List<VESInspectionSection> VesInspectionSectionList { get; set; }
        public List<RISKMANDEFIC> FindingsList { get; set; }
        public List<VESInspectionSectionDetails> PrevInspectionQuestionansList { get; set; }
    }
}
