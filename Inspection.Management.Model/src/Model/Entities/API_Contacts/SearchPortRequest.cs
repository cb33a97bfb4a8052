/*
 * Carries four string criteria for a port search; any of them may be left null.
 */
namespace Inspection.Management.Model.Entities.API_Contacts
{
    public class SearchPortRequest
    {
        public string CountryId { get; set; }
        public string PortName { get; set; }
        public string UNLocode { get; set; }
        public string PlaIdLocationType { get; set; }
    }
}
