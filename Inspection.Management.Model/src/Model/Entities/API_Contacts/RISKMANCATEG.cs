/*
 * Holds an RMC_ID with its name as one lookup pair.
 */
namespace Inspection.Management.Model.Entities.API_Contacts
{
    public class RISKMANCATEG
    {
        public string RMC_NAME { get; set; }
        public string RMC_ID { get; set; }
    }
}
