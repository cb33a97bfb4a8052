// Stand-in for Xamarin.Essentials (platform part, this machine): WebAuthenticator; prints the sign-in address and reads the callback address the browser ended on.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// The platform's sign-in browser: there is none here, so it prints the address to open and reads one line,
    /// the callback address (starting with the callback URL) that the browser was sent to. Its query and
    /// fragment parameters become the result. An empty line (or the end of input) cancels, as closing the
    /// browser does: TaskCanceledException.
    /// </summary>
    public static class WebAuthenticator
    {
        public static async Task<WebAuthenticatorResult> AuthenticateAsync(Uri url, Uri callbackUrl)
        {
            if (url == null)
                throw new ArgumentNullException(nameof(url));
            if (callbackUrl == null)
                throw new ArgumentNullException(nameof(callbackUrl));
            HostPlatform.Say($"web-authenticator: open {url.AbsoluteUri} ; type the address the browser was sent back to, starting with {callbackUrl.OriginalString} (empty line = cancel):");
            var line = (await HostPlatform.ReadAnswerAsync().ConfigureAwait(false))?.Trim();
            if (string.IsNullOrEmpty(line))
                throw new TaskCanceledException("The sign-in was cancelled.");
            if (!Uri.TryCreate(line, UriKind.Absolute, out var answer))
                throw new TaskCanceledException("The sign-in answer was not an address: " + line);
            return new WebAuthenticatorResult(answer);
        }
    }

    /// <summary>The parameters of the callback address.</summary>
    public class WebAuthenticatorResult
    {
        public WebAuthenticatorResult()
        {
        }

        public WebAuthenticatorResult(Uri uri)
        {
            if (uri == null)
                throw new ArgumentNullException(nameof(uri));
            AddParameters(uri.Query);
            AddParameters(uri.Fragment);
        }

        public WebAuthenticatorResult(IDictionary<string, string> properties)
        {
            if (properties != null)
            {
                foreach (var pair in properties)
                    Properties[pair.Key] = pair.Value;
            }
        }

        public DateTimeOffset Timestamp { get; set; } = DateTimeOffset.UtcNow;

        public Dictionary<string, string> Properties { get; set; } = new Dictionary<string, string>();

        public void Put(string key, string value) => Properties[key] = value;

        public string Get(string key) => Properties.TryGetValue(key, out var value) ? value : null;

        public string AccessToken => Get("access_token");

        public string RefreshToken => Get("refresh_token");

        public string IdToken => Get("id_token");

        private void AddParameters(string part)
        {
            if (string.IsNullOrEmpty(part))
                return;
            var text = part[0] == '?' || part[0] == '#' ? part.Substring(1) : part;
            foreach (var pair in text.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var at = pair.IndexOf('=');
                var key = Uri.UnescapeDataString((at < 0 ? pair : pair.Substring(0, at)).Replace('+', ' '));
                var value = at < 0 ? string.Empty : Uri.UnescapeDataString(pair.Substring(at + 1).Replace('+', ' '));
                if (key.Length > 0)
                    Properties[key] = value;
            }
        }
    }
}
