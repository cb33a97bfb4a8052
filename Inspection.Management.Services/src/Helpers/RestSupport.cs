/*
 * Holds shared REST settings: fixed message texts, the JSON settings RestServiceCall uses for
 * request bodies and responses, and a factory that turns a failed response into an exception. The
 * factory reads the body synchronously and returns a non-null exception in every branch. For a 400
 * it tries an OAuth error shape first, then a dictionary of field names to message lists, and
 * finally falls back to the raw text.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Inspection.Management.Services.Helpers.CustomExceptions;
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace Inspection.Management.Services.Helpers
{
	public static class RestSupport
	{
		public const String AuthorizationTokenType = "Bearer";
		public const String ServiceSecWarning = "User session has expired";
		public const String ServiceUnavailable = "The web service is currently unavailable";
		public const String ServiceResourceNotFound = "The web service resource not found on server";
		public const String ServiceForbidden = "You do not have right to performs this action";
        public const String UnknownException = "Unknown Exception";
        public const String BadRequest = "Bad Request";

        /// <summary>
        /// Nulls are left out when writing, JSON members with no matching property are skipped when
        /// reading, a property named VesselId is written as vesselId, and dates follow the given
        /// pattern with milliseconds and no offset.
        /// </summary>
        public static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
		{
			NullValueHandling = NullValueHandling.Ignore,
			MissingMemberHandling = MissingMemberHandling.Ignore,
			ContractResolver = new CamelCasePropertyNamesContractResolver(),
			DateFormatString = "yyyy-MM-ddTHH:mm:ss.fff"
		};

		public static Exception CreateExceptionFromResponseErrors(HttpResponseMessage response)
		{
            var rawContent = response.Content.ReadAsStringAsync().Result;
            HttpHelper.OAuthErrorResponse err = null;
            if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
            {
                try
                {
                    // Failures while parsing are swallowed, and an unrecognised error name also
                    // makes this step fail, so err stays null and the next shape is tried.
                    err = JsonConvert.DeserializeObject<HttpHelper.OAuthErrorResponse>(rawContent);
                }
                catch { }
                // Only a parsed error value selects OAuthException, whose message is
                // error_description; a body such as {"Name":["Required"]} parses but leaves error
                // null, so it moves on to the dictionary attempt.
                if (err != null && err.error.HasValue)
                {
                    return new Helpers.CustomExceptions.OAuthException(err.error_description);
                }
                else
                {
                    IDictionary<String, List<String>> errors = null;
                    try
                    {
                        // Expects every JSON property to be a list of strings, such as
                        // {"Name":["Required"]}; a value of any other shape makes parsing fail and
                        // leaves errors null.
                        errors = JsonConvert.DeserializeObject<IDictionary<String, List<String>>>(rawContent);
                    }
                    catch { }
                    Exception generalEx = null;
                    if (errors != null)
                    {
                        generalEx = new Exception(BadRequest);
                        foreach (var key in errors.Keys)
                        {
                            // Each field's message list is stored in Exception.Data under its
                            // field name, so {"Name":["Required"]} gives Message "Bad Request" and
                            // Data["Name"] = ["Required"].
                            generalEx.Data.Add(key, errors[key]);
                        }
                    }
                    // Without a parsed dictionary, the raw body becomes the message, or "Unknown
                    // Exception" when the body is empty.
                    return generalEx == null ? new Exception(String.IsNullOrEmpty(rawContent) ? UnknownException : rawContent) : generalEx;
                }
            }
            else
            {
                // Every status other than 400 wraps the raw body, or "Unknown Exception" for an
                // empty body, in a plain Exception.
                return new Exception(String.IsNullOrEmpty(rawContent) ? UnknownException : rawContent);
            }
        }
    }
}
