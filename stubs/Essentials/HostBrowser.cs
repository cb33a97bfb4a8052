// Stand-in for Xamarin.Essentials (platform part, this machine): the browser behind the web authenticator (and the host's web views): loads an address, stops at a redirect, reads a page's text and its form, and sends the form with the fields the user typed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// A text browser for the console: <see cref="LoadAsync"/> gets an address (redirects are given back, not
    /// followed, so the caller sees each address the browser goes to), <see cref="Describe"/> is the page in one
    /// line, and <see cref="Next"/> turns what the user typed into the next address: an absolute address as typed,
    /// or <c>name=value&amp;name=value</c> (values URL-encoded; a # may stay as it is) to send the page's GET form.
    /// </summary>
    internal static class HostBrowser
    {
        private static readonly HttpClient Http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });

        internal sealed class Page
        {
            public string Url;
            public int Status;
            public string Location;
            public string Text;
            public string FormAction;
            public string FormMethod;
            public List<KeyValuePair<string, string>> FormFields = new List<KeyValuePair<string, string>>();
        }

        internal static async Task<Page> LoadAsync(string url)
        {
            var page = new Page { Url = url };
            if (System.IO.Path.IsPathRooted(url) && System.IO.File.Exists(url))
            {
                // A local page (e.g. the app's help), as a browser shows a file.
                page.Status = 200;
                Read(page, System.IO.File.ReadAllText(url));
                return page;
            }
            try
            {
                using (var response = await Http.GetAsync(url).ConfigureAwait(false))
                {
                    page.Status = (int)response.StatusCode;
                    if (page.Status >= 300 && page.Status < 400 && response.Headers.TryGetValues("Location", out var locations))
                    {
                        page.Location = Resolve(url, locations.First());
                        return page;
                    }
                    Read(page, await response.Content.ReadAsStringAsync().ConfigureAwait(false));
                }
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException || e is ArgumentException || e is InvalidOperationException)
            {
                page.Text = "(the page could not be loaded: " + e.Message + ")";
            }
            return page;
        }

        /// <summary>The page in one line: address, status, text and the fields its form asks for.</summary>
        internal static string Describe(Page page)
        {
            var asked = page.FormFields.Where(f => f.Value == null).Select(f => f.Key).ToList();
            var form = page.FormAction == null ? "" : $" [form: {string.Join(" ", asked)}]";
            return $"page {page.Url} ({page.Status}) \"{page.Text}\"{form}";
        }

        /// <summary>The address the typed line leads to, or null (with the reason) when it leads nowhere.</summary>
        internal static string Next(Page page, string line, out string problem)
        {
            problem = null;
            line = line.Trim();
            if (Regex.IsMatch(line, "^[A-Za-z][A-Za-z0-9+.-]*:") && Uri.TryCreate(line, UriKind.Absolute, out _))
                return line;
            if (page?.FormAction == null || !string.Equals(page.FormMethod, "get", StringComparison.OrdinalIgnoreCase))
            {
                problem = "not an address, and the page has no form sent with GET";
                return null;
            }
            var typed = line.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(pair => pair.Split(new[] { '=' }, 2))
                .ToDictionary(pair => Uri.UnescapeDataString(pair[0]), pair => pair.Length > 1 ? Uri.UnescapeDataString(pair[1]) : "");
            var fields = page.FormFields.Select(f => f.Key + "=" + Uri.EscapeDataString(typed.TryGetValue(f.Key, out var value) ? value : f.Value ?? ""));
            return page.FormAction + (page.FormAction.Contains("?") ? "&" : "?") + string.Join("&", fields);
        }

        private static void Read(Page page, string html)
        {
            var form = Regex.Match(html, "<form\\b([^>]*)>(.*?)</form>", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            if (form.Success)
            {
                page.FormAction = Resolve(page.Url, WebUtility.HtmlDecode(Attribute(form.Groups[1].Value, "action") ?? page.Url));
                page.FormMethod = Attribute(form.Groups[1].Value, "method") ?? "get";
                foreach (Match input in Regex.Matches(form.Groups[2].Value, "<input\\b([^>]*)>", RegexOptions.IgnoreCase))
                {
                    var name = Attribute(input.Groups[1].Value, "name");
                    if (name == null)
                        continue;
                    var hidden = string.Equals(Attribute(input.Groups[1].Value, "type"), "hidden", StringComparison.OrdinalIgnoreCase);
                    // A hidden field is sent as it is; the others are what the user fills in (null until then).
                    page.FormFields.Add(new KeyValuePair<string, string>(WebUtility.HtmlDecode(name),
                        hidden ? WebUtility.HtmlDecode(Attribute(input.Groups[1].Value, "value") ?? "") : null));
                }
            }
            var text = Regex.Replace(html, "<(script|style|title)\\b.*?</\\1>", " ", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            text = WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", " "));
            text = Regex.Replace(text, "\\s+", " ").Trim();
            page.Text = text.Length > 400 ? text.Substring(0, 400) + "..." : text;
        }

        private static string Attribute(string tag, string name)
        {
            var match = Regex.Match(tag, "\\b" + name + "\\s*=\\s*(\"([^\"]*)\"|'([^']*)'|([^\\s>]+))", RegexOptions.IgnoreCase);
            return !match.Success ? null : match.Groups[2].Success ? match.Groups[2].Value : match.Groups[3].Success ? match.Groups[3].Value : match.Groups[4].Value;
        }

        private static string Resolve(string baseUrl, string address) =>
            Uri.TryCreate(address, UriKind.Absolute, out var absolute) && !address.StartsWith("/", StringComparison.Ordinal) ? address : new Uri(new Uri(baseUrl), address).AbsoluteUri;
    }
}
