/*
 * Checks how RestServiceCall turns HTTP outcomes into results or exceptions. Each test uses a
 * throwaway HttpListener on a free loopback port that answers exactly one request. Serve returns
 * the URL at once, together with a task that completes with the request's headers after the reply
 * is sent. Each test awaits that task to inspect what the client sent and to make sure the
 * listener has stopped. A 401 maps to SecurityException with code Sec0001, 404 to
 * HttpNotFoundException, and 403 and 503 to the custom WebException. A refused connection surfaces
 * as HttpRequestException, and an unparsable body as a Json exception.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Inspection.Management.Models.Enums;
using Inspection.Management.Services.Helpers;
using Inspection.Management.Services.Helpers.CustomExceptions;
using Xunit;

namespace Inspection.Management.Tests
{
    public class RestServiceCallTests
    {
        private static int FreePort()
        {
            // Binding port 0 lets the operating system pick a free port, which is read back and
            // released for the test to use.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>Answers one request on this machine with the given status and body; gives the request's headers.</summary>
        private static (string url, Task<NameValueCollection> served) Serve(HttpStatusCode status, string body)
        {
            // HttpListener prefixes must end with a slash, and callers append their path after it.
            var url = $"http://localhost:{FreePort()}/";
            var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            // The listener waits in the background so the client call can run on the test's own
            // flow.
            var served = Task.Run(async () =>
            {
                var context = await listener.GetContextAsync();
                context.Response.StatusCode = (int)status;
                var bytes = Encoding.UTF8.GetBytes(body);
                await context.Response.OutputStream.WriteAsync(bytes, 0, bytes.Length);
                context.Response.Close();
                // Stopping after one reply releases the port. A second request to the same URL
                // would find nothing listening.
                listener.Stop();
                return context.Request.Headers;
            });
            return (url, served);
        }

        [Fact]
        public async Task An_expired_session_answered_with_401_becomes_the_security_exception_the_session_renewal_catches()
        {
            var (url, served) = Serve(HttpStatusCode.Unauthorized, "token expired");

            var error = await Assert.ThrowsAsync<SecurityException>(() =>
                RestServiceCall.GetObject<Dictionary<string, string>>(url + "api/GetCurrentUser", CancellationToken.None,
                    token: new Dictionary<string, string> { { "Bearer", "old" } }));
            // Awaiting the server task makes sure the listener has finished and stopped before the
            // test ends.
            await served;

            Assert.Equal(HttpResponseCode.Sec0001, error.HttpResponseCode);
            // The response body text becomes the inner exception's message.
            Assert.Equal("token expired", error.InnerException.Message);
        }

        [Fact]
        public async Task Each_call_sends_only_its_own_token_and_headers()
        {
            var (url, served) = Serve(HttpStatusCode.OK, "{}");
            await RestServiceCall.GetObject<Dictionary<string, string>>(url, CancellationToken.None,
                new Dictionary<string, string> { { "X-Vessel", "V1" } }, new Dictionary<string, string> { { "Bearer", "first" } });
            // The token dictionary's key and value form the header, so the key Bearer and the
            // value first give "Bearer first".
            Assert.Equal("Bearer first", (await served)["Authorization"]);

            (url, served) = Serve(HttpStatusCode.OK, "{}");
            // No token this time: a missing Authorization header shows the first call's token was
            // not carried over, while the extra header is still sent.
            await RestServiceCall.GetObject<Dictionary<string, string>>(url, CancellationToken.None, new Dictionary<string, string> { { "X-Vessel", "V1" } });
            var second = await served;
            Assert.Null(second["Authorization"]);
            Assert.Equal("V1", second["X-Vessel"]);
        }

        [Fact]
        public async Task An_unreachable_server_or_an_unreadable_answer_reaches_the_caller_as_an_error()
        {
            // Nothing listens on the fresh port, so the connection is refused.
            await Assert.ThrowsAsync<HttpRequestException>(() =>
                RestServiceCall.GetObject<Dictionary<string, string>>($"http://localhost:{FreePort()}/api/GetCurrentUser", CancellationToken.None));

            var (url, served) = Serve(HttpStatusCode.OK, "not json");
            // ThrowsAnyAsync also accepts types derived from JsonException.
            await Assert.ThrowsAnyAsync<Newtonsoft.Json.JsonException>(() =>
                RestServiceCall.GetObject<Dictionary<string, string>>(url + "api/GetCurrentUser", CancellationToken.None));
            await served;
        }

        [Theory]
        [InlineData(HttpStatusCode.NotFound, typeof(HttpNotFoundException))]
        [InlineData(HttpStatusCode.Forbidden, typeof(Inspection.Management.Services.Helpers.CustomExceptions.WebException))]
        [InlineData(HttpStatusCode.ServiceUnavailable, typeof(Inspection.Management.Services.Helpers.CustomExceptions.WebException))]
        public async Task Other_server_errors_become_their_own_exceptions(HttpStatusCode status, Type expected)
        {
            var (url, served) = Serve(status, "nope");
            // The exception is recorded rather than asserted at once, so the server task can be
            // awaited first. IsType then demands the exact type, not a subclass.
            var error = await Record.ExceptionAsync(() =>
                RestServiceCall.PostFetchObject<Dictionary<string, string>>(url + "api/jwttoken", HttpContentType.Json, new { a = 1 }, CancellationToken.None));
            await served;
            Assert.IsType(expected, error);
        }
    }
}
