/*
 * Holds three endpoint strings that SetUrlConfig copies into the matching AppConfiguration
 * properties.
 */
namespace Inspection.Management.Model.Entities.API_Contacts
{
    public class UrlConfigs
    {
        public string dataServiceEndpoint { get; set; }
        public string documentServiceEndpoint { get; set; }
        public string maintainerServiceEndpoint { get; set; }
    }
}
