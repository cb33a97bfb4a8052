/*
 * Models an OAuth-style error body: an error enum read from its string name, plus a description
 * and a URI; RestSupport parses it from 400 responses.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Net.Http;

namespace Inspection.Management.Services.Helpers.HttpHelper
{
    public class OAuthErrorResponse
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public OAuthErrorResponseType? error { get; set; }
        public string error_description { get; set; }
        public string error_uri { get; set; }
    }
}
