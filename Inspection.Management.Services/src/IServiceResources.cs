/*
 * Exposes client credentials, an authorization header, and settable endpoint and API addresses for
 * the token, data, maintainer, security and document services. SetConfigutation is the only method
 * and is asynchronous.
 */
using System.Threading.Tasks;


namespace Inspection.Management.Services
{
    public interface IServiceResources
    {
        
        /// <summary>
        /// Read-only, unlike the endpoint and URL properties, so callers cannot replace these
        /// values.
        /// </summary>
        string AuthorisationHeader { get; }
        string ClientSecret { get; }
        string ClientId { get; }
        string TokenServiceEndpoint { get; set; }
        string DataServiceEndpoint { get; set; }
        string MaintainerServiceEndpoint { get; set; }
        string VSecurityServiceEndpoint { get; set; }
        string DocumentServiceEndpoint { get; set; }
        Task SetConfigutation();
        string TokenApiUrl { get; set; }
        string DocumentApiUrl { get; set; }
    }
}
