/*
 * Gives derived services one place to make REST calls through the RestServiceCall helper. Two
 * values fixed at construction decide how each call is made: the content type used for POST bodies
 * and whether a bearer header is attached. Each public method passes its URL, cancellation token
 * and headers straight through to the matching RestServiceCall method, usually adding the result
 * of GetTokenIfRequiresAuthentication. That token is read from the security service at the moment
 * of each call, so a token refreshed after construction is still used.
 */
using Inspection.Management.Models.Enums;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Inspection.Management.Models;
using Inspection.Management.Services.Helpers;
using Inspection.Management.Data.LocalDBOEntities;
using System.IO;

namespace Inspection.Management.Services.DataService
{
    /// <summary>
    /// Derived classes pick the behaviour through the four-argument constructor; the two-argument
    /// one gives JSON without authentication.
    /// </summary>
    public class BaseDataService
    {
        protected readonly IServiceResources _serviceResources;
        /// <summary>
        /// Not assigned by either constructor here, so it stays null unless a derived class sets
        /// it.
        /// </summary>
        protected readonly ISettingService _settingService;
        /// <summary>
        /// Supplies the Token read on every authenticated call; it must be set before the first
        /// call when RequiresAuthentication is true.
        /// </summary>
        protected readonly ISecurityService _securityService;
        /// <summary>
        /// Gets whether the request requires an authorized header or not
        /// </summary>
        public bool RequiresAuthentication { get; private set; }

        /// <summary>
        /// Gets the header content type
        /// </summary>
        public HttpContentType ContentType { get; private set; }
        /// <summary>
        ///  Constructor instantiating the resources, token and content type
        /// </summary>
        /// <param name="serviceResources"></param>
        /// <param name="securityService"></param>
        /// <param name="contentType"></param>
        /// <param name="requiresAuthentication"></param>
        public BaseDataService(

            IServiceResources serviceResources,

            ISecurityService securityService,
            HttpContentType contentType,
            bool requiresAuthentication)
        {
            _serviceResources = serviceResources;

            _securityService = securityService;
            // Used by the POST methods that have no contentType parameter; PostFetchString takes
            // its own.
            ContentType = contentType;
            // Fixed for the object's life because the setter is private; it decides whether
            // GetTokenIfRequiresAuthentication returns a header or null.
            RequiresAuthentication = requiresAuthentication;
        }

        /// <summary>
        ///  constructor
        /// </summary>
        /// <param name="serviceResources"></param>
        /// <param name="securityService"></param>
        public BaseDataService(

            IServiceResources serviceResources,

            ISecurityService securityService)
            :
            this(serviceResources, securityService, HttpContentType.APPLICATION_JSON, false)
        {
        }

        /// <summary>
        /// The auth header comes from GetTokenIfRequiresAuthentication; the token parameter is not
        /// read in this method.
        /// </summary>
        public async Task<T> DeleteRecord<T>(string url, CancellationToken cancellationToken, Dictionary<string, string> headers = null, Dictionary<string, string> token = null)
        {
            return await RestServiceCall.DeleteObject<T>(url, cancellationToken, headers, GetTokenIfRequiresAuthentication());
        }

        /// <summary>
        /// Results are deserialized by RestServiceCall into a list of T; headers may be null.
        /// </summary>
        public async Task<List<T>> GetList<T>(string url, CancellationToken cancellationToken, Dictionary<string, string> headers = null)
        {
            return await RestServiceCall.GetList<T>(url, cancellationToken, headers, GetTokenIfRequiresAuthentication());
        }

        public async Task<T> Get<T>(string url, CancellationToken cancellationToken, Dictionary<string, string> headers = null)
        {
            return await RestServiceCall.GetObject<T>(url, cancellationToken, headers, GetTokenIfRequiresAuthentication());
        }

        public async Task<string> GetString(string url, CancellationToken cancellationToken, Dictionary<string, string> headers = null)
        {
            return await RestServiceCall.GetString(url, cancellationToken, headers, GetTokenIfRequiresAuthentication());
        }

        /// <summary>
        /// URL encoded  request to get a list of objects
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="url"></param>
        /// <param name="toPost"></param>
        /// <param name="cancellationToken"></param>
        /// <param name="headers"></param>
        /// <returns></returns>
        public async Task<List<T>> PostFetchList<T>(string url, object toPost, CancellationToken cancellationToken, Dictionary<string, string> headers = null)
        {
            // The body is encoded using the ContentType chosen at construction, for example
            // FORM_URL_ENCODED for AuthenticatedDataService.
            return await RestServiceCall.PostFetchList<T>(url, ContentType, toPost, cancellationToken, headers, GetTokenIfRequiresAuthentication());
        }

        /// <summary>
        /// URL encoded request to get an object
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="url"></param>
        /// <param name="toPost"></param>
        /// <param name="cancellationToken"></param>
        /// <param name="headers"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public async Task<T> PostFetchObject<T>(string url, object toPost, CancellationToken cancellationToken, Dictionary<string, string> headers = null, Dictionary<string, string> token = null)
        {
            // A token passed by the caller takes precedence; only when it is null is the
            // authentication header built, so a caller can override the stored token for one
            // request.
            return await RestServiceCall.PostFetchObject<T>(url, ContentType, toPost, cancellationToken, headers, token ?? GetTokenIfRequiresAuthentication());
        }

        public async Task<string> PostFetchString<T>(string url, HttpContentType contentType, object toPost, CancellationToken cancellationToken, Dictionary<string, string> headers = null, bool allowEmptyReponse = false)
        {
            // Uses the contentType argument rather than the ContentType property, so one service
            // can post in different formats.
            return await RestServiceCall.PostFetchString<T>(url, contentType, toPost, cancellationToken, headers, GetTokenIfRequiresAuthentication());
        }

        /// <summary>
        /// Uploading File to server
        /// </summary>
        public async Task<T> PostFileFetchObject<T>(string url, Stream file, string fileName, Dictionary<string, string> toPost, CancellationToken cancellationToken, Dictionary<string, string> headers = null, bool allowEmptyReponse = false)
        {
            // Sends a stream plus form fields, with the auth header decided by
            // RequiresAuthentication.
            return await RestServiceCall.PostFileFetchObject<T>(url,  cancellationToken, file, fileName, toPost, headers, GetTokenIfRequiresAuthentication());
        }
        /// <summary>
        /// Uploading File to server
        /// </summary>
        public async Task<T> PostFileFetchObject<T>(string url, Stream file, string fileName, Dictionary<string, string> toPost, CancellationToken cancellationToken, Dictionary<string, string> headers = null, Dictionary<string, string> token = null)
        {
            // Passes the token argument exactly as given and never consults
            // RequiresAuthentication, so the caller controls authentication for this call.
            return await RestServiceCall.PostFileFetchObject<T>(url, cancellationToken, file, fileName, toPost, headers,token);
        }

        /// <summary>
        /// Adds a header token if the request requires authentication
        /// </summary>
        /// <returns></returns>
        private Dictionary<string, string> GetTokenIfRequiresAuthentication()
        {

            // For example, a service built with the two-argument constructor gets null here and
            // sends no auth header.
            if (!RequiresAuthentication)
                return null;

            // A new dictionary per call keeps callers from sharing or mutating one header object
            // between requests.
            var header = new Dictionary<string, string>();
            // The key is "Bearer" and the value is the current token, for example {"Bearer":
            // token} for AuthenticatedDataService.
            header.Add("Bearer", _securityService.Token);
            return header;
        }
    }
}
