/*
 * Carries the token reply of a login call, read from JSON whose snake_case names the JsonProperty
 * attributes map onto these properties.
 */
using System;
using Newtonsoft.Json;
namespace Inspection.Management.Models
{
    public class LoginResponse
    {
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        [JsonProperty("token_type")]
        public string TokenType { get; set; }

        /// <summary>
        /// expires_in is an integer count, kept separately from the absolute expires_in_datetime
        /// below.
        /// </summary>
        [JsonProperty("expires_in")]
        public int Expires { get; set; }

        [JsonProperty("expires_in_datetime")]
        public DateTime ExpiresDateTime { get; set; }

        [JsonProperty("refresh_token")]
        public string RefreshToken { get; set; }

        [JsonProperty("identity_token")]
        public string IdentityToken { get; set; }
    }
}
