/*
 * Holds a PGR_ID and a display name as one lookup row.
 */
namespace Inspection.Management.Model.Entities.API_Contacts
{
    public class PPMVESCOMPONENT
    {
        public string PGR_ID { get; set; }
        public string PVC_Name { get; set; }
    }
}
