/*
 * AppConfigResult wraps AppConfigResponse, and SetUrlConfig reads its apiUrls; environment is not
 * read there.
 */
namespace Inspection.Management.Model.Entities.API_Contacts
{
    public class AppConfigResponse
    {
        public string environment { get; set; }
        public UrlConfigs apiUrls { get; set; }
    }

    public class AppConfigResult
    {
        public AppConfigResponse result { get; set; }
    }
}
