/*
 * Holds an NTY_ID with its category name and two grouping strings; RISKMANDEFIC rows also carry
 * NTY_ID.
 */
namespace Inspection.Management.Model.Entities.API_Contacts
{
    public class VESCRITNOTECAT
    {
        public string NTY_ID { get; set; }
        public string NTY_CritNoteCat { get; set; }
        public string VesGenType { get; set; }
        public string IalIdSystemAreaGroup { get; set; }
    }
}
