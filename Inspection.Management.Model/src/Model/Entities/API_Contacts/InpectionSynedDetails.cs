/*
 * Holds two ID strings and three boolean flags; the flags read false until set.
 */
namespace Inspection.Management.Model.Entities.API_Contacts
{
    public class InpectionSynedDetails
    {
        public string VstId { get; set; }
        public bool IsVesVisitSynced { get; set; }
        public string DatId { get; set; }
        public bool IsDocSynced { get; set; }
        public bool IsDocAvailable { get; set; }

    }
}
