// Stand-in for Xamarin.Essentials (platform part, this machine): WebAuthenticator; the sign-in browser on the console: it shows each page, goes where the user types (an address or the page's form fields) and ends at the callback address.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// The platform's sign-in browser: here <see cref="HostBrowser"/> on the console. It opens the address, follows
    /// redirects, prints each page it stops at in one line and reads the next: an address to go to, or the page's
    /// form fields (<c>name=value&amp;name=value</c>) to send it. It ends when it comes to an address that starts
    /// with the callback URL: that address's query and fragment parameters are the result. An empty line (or the
    /// end of input) cancels, as closing the browser does: TaskCanceledException.
    /// </summary>
    public static class WebAuthenticator
    {
        public static async Task<WebAuthenticatorResult> AuthenticateAsync(Uri url, Uri callbackUrl)
        {
            if (url == null)
                throw new ArgumentNullException(nameof(url));
            if (callbackUrl == null)
                throw new ArgumentNullException(nameof(callbackUrl));
            var address = url.AbsoluteUri;
            while (!address.StartsWith(callbackUrl.OriginalString, StringComparison.OrdinalIgnoreCase))
            {
                var page = await HostBrowser.LoadAsync(address).ConfigureAwait(false);
                if (page.Location != null)
                {
                    address = page.Location;
                    continue;
                }
                string next = null;
                while (next == null)
                {
                    HostPlatform.Say($"web-authenticator: {HostBrowser.Describe(page)} ; type an address to go to or the form's fields as name=value&name=value; the sign-in ends at an address starting with {callbackUrl.OriginalString} (empty line = cancel):");
                    var line = (await HostPlatform.ReadAnswerAsync().ConfigureAwait(false))?.Trim();
                    if (string.IsNullOrEmpty(line))
                        throw new TaskCanceledException("The sign-in was cancelled.");
                    next = HostBrowser.Next(page, line, out var problem);
                    if (next == null)
                        HostPlatform.Say("web-authenticator: " + problem);
                }
                address = next;
            }
            return new WebAuthenticatorResult(new Uri(address));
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
