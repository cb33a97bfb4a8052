/*
 * Holds a DTP_ID with its name; RISKMANDEFIC rows also carry DTP_ID.
 */
namespace Inspection.Management.Model.Entities.API_Contacts
{
    public class RSKMANITEMTYPE
    {
        public string DTP_ID { get; set; }
        public string DTP_Name { get; set; }
    }
}
