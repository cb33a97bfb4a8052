/*
 * Adds DefSirNo to the three IDs that InspectionFindingDetail holds; SyncResponse carries a list
 * of these.
 */
namespace Inspection.Management.Model.Entities.API_Contacts
{
    public class VESInspectionFindingDetails
    {
        public string DefSirNo { get; set; }
        public string FindingId { get; set; }
        public string VisID { get; set; }
        public string VisAppRefID { get; set; }
    }
}
