/*
 * Wires a base data service for authenticated calls: every request sends form-URL-encoded bodies
 * and attaches the bearer token header, and the settings service is kept in a field of this class.
 */
using System.Net.Http;
 
using Inspection.Management.Models.Enums; 
using Inspection.Management.Data.LocalDBOEntities;
 
namespace Inspection.Management.Services.DataService
{
    public class AuthenticatedDataService : BaseDataService
    {
        private ISettingService _SettingService;

        public AuthenticatedDataService(

            IServiceResources serviceResources,
            ISettingService settingService,
            ISecurityService securityService) :
            base(serviceResources, securityService, HttpContentType.FORM_URL_ENCODED, requiresAuthentication: true)
        {
            // Held only in this class's own field; the base class's protected _settingService is a
            // different field and is not set by this constructor.
            _SettingService = settingService;
        }
         
    }
}
