/*
 * Sends GET, POST and DELETE requests through one lazily created HttpClient that the whole process
 * shares, and turns the responses into typed results or exceptions. Each public method builds its
 * request from the escaped URL, adds any extra headers and an Authorization header built from the
 * first token entry, and checks cancellation before and after sending. A non-2xx response goes to
 * HandleUnsuccessFullHttpResponse, which always throws for it. Otherwise every method except Get
 * parses the body with HandleSuccessfullHttpRequest, using RestSupport.JsonSettings. POST bodies
 * are form-urlencoded pairs, JSON text, or multipart form data that carries a file.
 */
using Inspection.Management.Model.Entities.Shared;
using Inspection.Management.Models.Enums;
using Inspection.Management.Models.Helper;
using Newtonsoft.Json;
using Inspection.Management.Services.Helpers.CustomExceptions;
using Inspection.Management.Services.Helpers.HttpHelper;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Inspection.Management.Services.Helpers
{
    public static class RestServiceCall
    {
        static RestServiceCall() { }
        /// <summary>
        /// Every call in the process shares this client; the Client getter creates it on first
        /// access and never replaces it.
        /// </summary>
        private static HttpClient _Client;
        /// <summary>
        /// An optional logger set from outside; when it is null, failed responses are still mapped
        /// to exceptions but nothing is logged.
        /// </summary>
        public static IExceptionService ExceptionService { get; set; }
        public static HttpClient Client
        {
            get
            {
                // Created on first access with a 120-second timeout, which limits each SendAsync
                // call on top of the caller's cancellation token.
                _Client = _Client ?? new HttpClient(new HttpClientHandler()) { Timeout = TimeSpan.FromSeconds(120) };
                // DefaultRequestHeaders.Add appends rather than replaces, so the Contains check
                // stops Accept: application/json from being added again on every access.
                if (!_Client.DefaultRequestHeaders.Contains("Accept"))
                {
                    _Client.DefaultRequestHeaders.Add("Accept", "application/json");
                }

                // Set on every access, so each request through this client carries Connection:
                // close and asks the server not to keep the connection open.
                _Client.DefaultRequestHeaders.ConnectionClose = true;
                return _Client;
            }
        }
        /// <summary>
        /// Posts toPost and parses the JSON response body as a list of T; a 204 response or a blank
        /// body returns null.
        /// </summary>
        public static async Task<List<T>> PostFetchList<T>(string url, HttpContentType contentType, object toPost, CancellationToken cancellationToken, Dictionary<string, string> headers = null, Dictionary<string, string> token = null)
        {
            HttpContent content = default;
            // Form encoding needs flat string pairs, so KeyValuePair with any other object throws
            // InvalidDataException before a request is built; e.g. {"a":"1","b":"2"} is sent as
            // a=1&b=2.
            if (contentType == HttpContentType.KeyValuePair)
            {
                if (!(toPost is Dictionary<string, string>))
                    throw new InvalidDataException($"Invalid Content Type exception -  Dictionary<string,string> expected");
                var dictioaryObject = toPost as Dictionary<string, string>;
                content = new FormUrlEncodedContent(dictioaryObject);
            }
            else
            {
                // Every other content type is serialized as JSON with RestSupport.JsonSettings, so
                // names are camelCase and null properties are left out; the media type is whatever
                // GetEnumKeyValue returns for contentType.
                content = new StringContent(JsonConvert.SerializeObject(toPost, RestSupport.JsonSettings), Encoding.UTF8, contentType.GetEnumKeyValue());
            }

            if (!object.Equals(headers, null))
            {
                foreach (var header in headers)
                {
                    // In the POST methods extra headers go on the content, not the request, so
                    // they must be content header names; HttpContentHeaders.Add throws
                    // InvalidOperationException for request-only names such as Authorization.
                    content.Headers.Add(header.Key, header.Value);
                }
            }
            var request = new HttpRequestMessage(HttpMethod.Post, new Uri(Uri.EscapeUriString(url))) { Content = content };
            if (!object.Equals(token, null))
            {
                // Only the first token entry is used, its key as the scheme and its value as the
                // credentials, so {"Bearer":"abc"} gives Authorization: Bearer abc; an empty
                // dictionary makes First() throw InvalidOperationException.
                request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue(token.First().Key, token.First().Value);
            }
            // Checking before sending and again after SendAsync returns means a token cancelled
            // during the exchange stops the method before the body is read.
            cancellationToken.ThrowIfCancellationRequested();
            HttpResponseMessage response;
            response = await Client.SendAsync(request, cancellationToken);
            cancellationToken.ThrowIfCancellationRequested();
            if (!response.IsSuccessStatusCode)
            {
                //If status code not 200 then handle all unsuccessful response here 
                HandleUnsuccessFullHttpResponse(response);
            }
            // Only success codes reach this line, because the failure handler throws for every
            // non-2xx status.
            return await HandleSuccessfullHttpRequest<List<T>>(response, cancellationToken);
        }

        /// <summary>
        /// Follows the same flow as PostFetchList but parses the body into a single T.
        /// </summary>
        public static async Task<T> PostFetchObject<T>(string url, HttpContentType contentType, object toPost, CancellationToken cancellationToken, Dictionary<string, string> headers = null, Dictionary<string, string> token = null)
        {
            HttpContent content = default;
            if (contentType == HttpContentType.KeyValuePair)
            {
                if (!(toPost is Dictionary<string, string>))
                    throw new InvalidDataException($"Invalid Content Type exception -  Dictionary<string,string> expected");
                var dictioaryObject = toPost as Dictionary<string, string>;
                content = new FormUrlEncodedContent(dictioaryObject);
            }
            else
            {
                content = new StringContent(JsonConvert.SerializeObject(toPost, RestSupport.JsonSettings), Encoding.UTF8, contentType.GetEnumKeyValue());
            }

            if (!object.Equals(headers, null))
            {
                foreach (var header in headers)
                {
                    content.Headers.Add(header.Key, header.Value);
                }
            }
            var request = new HttpRequestMessage(HttpMethod.Post, new Uri(Uri.EscapeUriString(url))) { Content = content };
            if (!object.Equals(token, null))
            {
                request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue(token.First().Key, token.First().Value);
            }
            cancellationToken.ThrowIfCancellationRequested();
            HttpResponseMessage response;
            response = await Client.SendAsync(request, cancellationToken);
            cancellationToken.ThrowIfCancellationRequested();
            if (!response.IsSuccessStatusCode)
            {
                //If status code not 200 then handle all unsuccessful response here 
                HandleUnsuccessFullHttpResponse(response);
            }
            return await HandleSuccessfullHttpRequest<T>(response, cancellationToken);
        }
        /// <summary>
        /// Follows the same flow as PostFetchObject but parses the body as a JSON string, so the
        /// server must return a quoted literal such as "ok"; an unquoted body makes parsing throw.
        /// </summary>
        public static async Task<string> PostFetchString<T>(string url, HttpContentType contentType, object toPost, CancellationToken cancellationToken, Dictionary<string, string> headers = null, Dictionary<string, string> token = null)
        {
            HttpContent content = default;
            if (contentType == HttpContentType.KeyValuePair)
            {
                if (!(toPost is Dictionary<string, string>))
                    throw new InvalidDataException($"Invalid Content Type exception -  Dictionary<string,string> expected");
                var dictioaryObject = toPost as Dictionary<string, string>;
                content = new FormUrlEncodedContent(dictioaryObject);
            }
            else
            {
                content = new StringContent(JsonConvert.SerializeObject(toPost, RestSupport.JsonSettings), Encoding.UTF8, contentType.GetEnumKeyValue());
            }

            if (!object.Equals(headers, null))
            {
                foreach (var header in headers)
                {
                    content.Headers.Add(header.Key, header.Value);
                }
            }
            var request = new HttpRequestMessage(HttpMethod.Post, new Uri(Uri.EscapeUriString(url))) { Content = content };
            if (!object.Equals(token, null))
            {
                request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue(token.First().Key, token.First().Value);
            }

            cancellationToken.ThrowIfCancellationRequested();
            HttpResponseMessage response;
            response = await Client.SendAsync(request, cancellationToken);
            cancellationToken.ThrowIfCancellationRequested();
            if (!response.IsSuccessStatusCode)
            {
                //If status code not 200 then handle all unsuccessful response here 
                HandleUnsuccessFullHttpResponse(response);
            }
            return await HandleSuccessfullHttpRequest<string>(response, cancellationToken);
        }
        /// <summary>
        /// Sends a GET and returns the body parsed as a JSON string, so a body of "abc" with its
        /// quotes yields abc, and a 204 or blank body yields null.
        /// </summary>
        public static async Task<string> GetString(string url, CancellationToken cancellationToken, Dictionary<string, string> headers = null, Dictionary<string, string> token = null)
        {
            var request = new HttpRequestMessage(HttpMethod.Get, new Uri(Uri.EscapeUriString(url)));
            if (!object.Equals(headers, null))
            {
                foreach (var header in headers)
                {
                    // The GET and DELETE methods add extra headers to the request itself, unlike
                    // the POST methods, so here HttpRequestHeaders.Add rejects content header
                    // names such as Content-Type.
                    request.Headers.Add(header.Key, header.Value);
                }
            }
            if (!object.Equals(token, null))
            {
                request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue(token.First().Key, token.First().Value);
            }
            cancellationToken.ThrowIfCancellationRequested();
            HttpResponseMessage response;
            response = await Client.SendAsync(request, cancellationToken);
            cancellationToken.ThrowIfCancellationRequested();
            if (!response.IsSuccessStatusCode)
            {
                //If status code not 200 then handle all unsuccessful response here 
                HandleUnsuccessFullHttpResponse(response);
            }
            return await HandleSuccessfullHttpRequest<string>(response, cancellationToken);
        }
        /// <summary>
        /// Sends a GET and parses the JSON body into T; send failures and cancellation reach the
        /// caller unchanged.
        /// </summary>
        public static async Task<T> GetObject<T>(string url, CancellationToken cancellationToken, Dictionary<string, string> headers = null, Dictionary<string, string> token = null)
        {
            var request = new HttpRequestMessage(HttpMethod.Get, new Uri(Uri.EscapeUriString(url)));
            if (!object.Equals(headers, null))
            {
                foreach (var header in headers)
                {
                    request.Headers.Add(header.Key, header.Value);
                }
            }
            HttpResponseMessage response = new HttpResponseMessage();
            if (!object.Equals(token, null))
            {
                request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue(token.First().Key, token.First().Value);
            }
            try
            {
                cancellationToken.ThrowIfCancellationRequested();
                response = await Client.SendAsync(request, cancellationToken);
                cancellationToken.ThrowIfCancellationRequested();
            }
            catch (Exception)
            {
                throw;
            }

            if (!response.IsSuccessStatusCode)
            {
                //If status code not 200 then handle all unsuccessful response here 
                HandleUnsuccessFullHttpResponse(response);
            }
            return await HandleSuccessfullHttpRequest<T>(response, cancellationToken);
        }

        /// <summary>
        /// Sends a DELETE and parses any returned JSON into T, giving default(T) for a 204 or an
        /// empty body.
        /// </summary>
        public static async Task<T> DeleteObject<T>(string url, CancellationToken cancellationToken, Dictionary<string, string> headers = null, Dictionary<string, string> token = null)
        {
            var request = new HttpRequestMessage(HttpMethod.Delete, new Uri(Uri.EscapeUriString(url)));
            if (!object.Equals(headers, null))
            {
                foreach (var header in headers)
                {
                    request.Headers.Add(header.Key, header.Value);
                }
            }
            if (!object.Equals(token, null))
            {
                request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue(token.First().Key, token.First().Value);
            }
            cancellationToken.ThrowIfCancellationRequested();
            HttpResponseMessage response;
            response = await Client.SendAsync(request, cancellationToken);
            cancellationToken.ThrowIfCancellationRequested();
            if (!response.IsSuccessStatusCode)
            {
                //If status code not 200 then handle all unsuccessful response here 
                HandleUnsuccessFullHttpResponse(response);
            }
            return await HandleSuccessfullHttpRequest<T>(response, cancellationToken);
            
        }
        /// <summary>
        /// Sends a GET and parses a JSON array body into a list of T; a body that holds a JSON
        /// object instead of an array makes parsing throw.
        /// </summary>
        public static async Task<List<T>> GetList<T>(string url, CancellationToken cancellationToken, Dictionary<string, string> headers = null, Dictionary<string, string> token = null)
        {
            var request = new HttpRequestMessage(HttpMethod.Get, new Uri(Uri.EscapeUriString(url)));
            if (!object.Equals(headers, null))
            {
                foreach (var header in headers)
                {
                    request.Headers.Add(header.Key, header.Value);
                }
            }

            if (!object.Equals(token, null))
            {
                request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue(token.First().Key, token.First().Value);
            }
            cancellationToken.ThrowIfCancellationRequested();
            HttpResponseMessage response;
            response = await Client.SendAsync(request, cancellationToken);

            cancellationToken.ThrowIfCancellationRequested();
            if (!response.IsSuccessStatusCode)
            {
                //If status code not 200 then handle all unsuccessful response here 
                HandleUnsuccessFullHttpResponse(response);
            }
            return await HandleSuccessfullHttpRequest<List<T>>(response, cancellationToken);

        }

        /// <summary>
        /// Method responsible to upload the file using the HTTP client service.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="url"></param>
        /// <param name="cancellationToken"></param>
        /// <param name="file"></param>
        /// <param name="filename"></param>
        /// <param name="toPost"></param>
        /// <param name="headers"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public static async Task<T> PostFileFetchObject<T>(string url, CancellationToken cancellationToken, Stream file, string filename, Dictionary<string, string> toPost = null, Dictionary<string, string> headers = null, Dictionary<string, string> token = null)
        {
            // Builds a multipart request with two parts: the file, named FileDetails, and its
            // metadata as JSON, named CloudDetailsData. Setting MediaType keeps the boundary
            // parameter that MultipartFormDataContent generated.
            MultipartFormDataContent formData = new MultipartFormDataContent();
            formData.Headers.ContentType.MediaType = "multipart/form-data";
            var request = new HttpRequestMessage(HttpMethod.Post, new Uri(Uri.EscapeUriString(url))) { Content = formData };
            if (!object.Equals(token, null))
            {
                request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue(token.First().Key, token.First().Value);
            }
            if (!object.Equals(headers, null))
            {
                foreach (var header in headers)
                {
                    // Extra headers are added to the multipart content's headers, so they must be
                    // content header names.
                    formData.Headers.Add(header.Key, header.Value);
                }
            }
            // The caller's stream is read from its current position when the request is sent.
            StreamContent fileContent = new StreamContent(file);
            formData.Add(fileContent, "FileDetails", filename);
            // When toPost is given, its indexer throws KeyNotFoundException unless it holds all of
            // VesselId, CreatedBy, MatchedId, FileDescription and DocumentCategory; when it is
            // null, every metadata field stays null. CreatedBy fills both CreatedBy and UpdatedBy,
            // DocumentCategory fills EtxTableName, and reading file.Length means the stream must
            // support Length.
            CloudFileRequest cloudFileRequest = new CloudFileRequest() { FileName = filename, VesselId = toPost?["VesselId"]?.ToString(), UpdatedBy = toPost?["CreatedBy"]?.ToString(), CreatedBy = toPost?["CreatedBy"]?.ToString(), MatchedId = toPost?["MatchedId"]?.ToString(), FileDescription = toPost?["FileDescription"]?.ToString(), EtxTableName = toPost?["DocumentCategory"]?.ToString(), DocumentFileSize = (int)file.Length };
            // Serialized with Newtonsoft's default settings rather than RestSupport.JsonSettings,
            // so property names keep their declared casing and null fields are written as null.
            formData.Add(new StringContent(JsonConvert.SerializeObject(cloudFileRequest)), "CloudDetailsData");
            cancellationToken.ThrowIfCancellationRequested();
            HttpResponseMessage response;
            response = await Client.SendAsync(request, cancellationToken);
            cancellationToken.ThrowIfCancellationRequested();
            if (!response.IsSuccessStatusCode)
            {
                HandleUnsuccessFullHttpResponse(response);
            }
            return await HandleSuccessfullHttpRequest<T>(response, cancellationToken);

        }

        /// <summary>
        /// Sends a GET for its effect alone: the body of a successful response is never read, and a
        /// failed one throws through HandleUnsuccessFullHttpResponse.
        /// </summary>
        public static async Task Get(string url, CancellationToken cancellationToken, Dictionary<string, string> headers = null, Dictionary<string, string> token = null)
        {
            var request = new HttpRequestMessage(HttpMethod.Get, new Uri(Uri.EscapeUriString(url)));
            if (!object.Equals(headers, null))
            {
                foreach (var header in headers)
                {
                    request.Headers.Add(header.Key, header.Value);
                }
            }
            if (!object.Equals(token, null))
            {
                request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue(token.First().Key, token.First().Value);
            }
            cancellationToken.ThrowIfCancellationRequested();
            HttpResponseMessage response;
            response = await Client.SendAsync(request, cancellationToken);

            cancellationToken.ThrowIfCancellationRequested();
            if (!response.IsSuccessStatusCode)
            {
                //If status code not 200 then handle all unsuccessful response here 
                HandleUnsuccessFullHttpResponse(response);
            }

        }

        //Handle Unsuccess  Http Request
        private static void HandleUnsuccessFullHttpResponse(HttpResponseMessage response)
        {

            // Reads the body synchronously with .Result; a missing body, or one that is empty or
            // only whitespace, becomes "Unspecified Error." for logging and inner exceptions.
            var innerException = response?.Content?.ReadAsStringAsync()?.Result;
            if (string.IsNullOrWhiteSpace(innerException))
                innerException = "Unspecified Error.";
            // Logging happens before the mapping below, so ExceptionService, when set, receives
            // the body text even for statuses whose thrown exception leaves the body out.
            ExceptionService?.Error("Server Side Error", new Exception(innerException), true, null, "Error");
            // Maps the listed statuses to HttpException subclasses with fixed codes and messages;
            // e.g. a 401 with body {"message":"expired"} throws SecurityException with code
            // Sec0001 and message "User session has expired", whose InnerException message is that
            // body text.
            switch (response.StatusCode)
            {
                case (System.Net.HttpStatusCode.Unauthorized):
                    throw new SecurityException(HttpResponseCode.Sec0001, "User session has expired", new Exception(innerException));

                case (System.Net.HttpStatusCode.NotFound):
                    // For 404 the body text, or "Unspecified Error.", becomes the exception
                    // message itself, with no inner exception.
                    throw new HttpNotFoundException(HttpResponseCode.Fnf0001, innerException);

                case (System.Net.HttpStatusCode.Forbidden):
                    // For 403 the exception holds only the fixed message; the body reaches
                    // ExceptionService but is not attached to the exception.
                    throw new WebException(HttpResponseCode.Forb0001, "You do not have right to performs this action");

                case (System.Net.HttpStatusCode.InternalServerError):
                    // For 500 the fixed unavailable message is used and the body is carried as the
                    // inner exception, whereas 502 and 503 below share one code and leave the body
                    // out.
                    throw new WebException(HttpResponseCode.Irn0001, "The web service is currently unavailable", new Exception(innerException));

                case (System.Net.HttpStatusCode.BadGateway):
                case (System.Net.HttpStatusCode.ServiceUnavailable):
                    throw new WebException(HttpResponseCode.Brg0001, "The web service is currently unavailable", new Exception("The web service is currently unavailable"));


            }

            // Any other failing status, such as 400 or 409, falls through to RestSupport, which
            // returns a non-null exception in every branch, so this method throws for every non-OK
            // status it receives.
            if (response.StatusCode != System.Net.HttpStatusCode.OK)
            {
                var e =RestSupport.CreateExceptionFromResponseErrors(response);
                if (e != null)
                    throw e;
            }
        }
        /// <summary>
        /// Turns a successful response into T: a 204, or a body that is missing, empty or only
        /// whitespace, gives default(T), which is null for reference types and lists. Any other
        /// body is parsed with RestSupport.JsonSettings, so JSON members with no matching property
        /// are skipped.
        /// </summary>
        private static async Task<T> HandleSuccessfullHttpRequest<T>(HttpResponseMessage response, CancellationToken cancellationToken)
        {
            if (response.StatusCode == System.Net.HttpStatusCode.NoContent)
            {
                return default(T);
            }
            try
            {
                string jsonContent = await response.Content?.ReadAsStringAsync();
                // Checking after the read means a token cancelled during the read stops the method
                // before parsing.
                cancellationToken.ThrowIfCancellationRequested();
                if (string.IsNullOrWhiteSpace(jsonContent))
                {
                    return default(T);
                }

                cancellationToken.ThrowIfCancellationRequested();
                try
                {
                    // Malformed JSON, or a shape that doesn't fit T, makes DeserializeObject
                    // throw, and the surrounding catch blocks pass that exception to the caller
                    // unchanged.
                    return JsonConvert.DeserializeObject<T>(jsonContent, RestSupport.JsonSettings);
                }
                catch (Exception)
                {
                    //Deserialization Exception here
                    throw;
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
    /// <summary>
    /// Holds a single string value; under the camelCase settings its JSON name stays stringValue.
    /// </summary>
    public class InspectionResponse
    {
        public string stringValue { get; set; }
    }
}
