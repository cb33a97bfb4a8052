/*
 * Holds three string IDs with no behaviour; any of them may be null.
 */
namespace Inspection.Management.Model.Entities.API_Contacts
{
    public class InspectionFindingDetail
    {
        public string FindingId { get; set; }
        public string VisID { get; set; }
        public string VisAppRefID { get; set; }
    }
}
