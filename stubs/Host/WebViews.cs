// Host stand-in (a platform head, headless): web views, as a platform's renderer runs them: each address a shown WebView goes to passes its Navigating event (the app may cancel it) and is loaded by the Essentials stand-in's console browser; a page prints one line and the next input line says where the user goes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Inspection.Management.Host
{
    /// <summary>
    /// A WebView on a shown page whose Source is a new address is loaded: Navigating (cancelled: nothing is
    /// loaded), the page or a redirect (which navigates again), Navigated, then the question
    /// <c>web-view: page URL (STATUS) "TEXT" [form: FIELDS] ; ...</c>, answered with an address or the form's fields
    /// (<c>name=value&amp;...</c>). An empty line leaves the page as it is: the web view then waits for the user,
    /// and the console takes commands again (e.g. <c>tap</c> a close button of the page).
    /// </summary>
    public sealed class WebViews
    {
        private readonly ConditionalWeakTable<WebView, string> _loaded = new ConditionalWeakTable<WebView, string>();
        private readonly HashSet<WebView> _waiting = new HashSet<WebView>();

        /// <summary>Whether a shown web view waits for the user (its last question was answered with an empty line).</summary>
        public bool WaitForUser { get; private set; }

        /// <summary>After the UI thread's work: starts loading the shown web views' new addresses. On the UI thread.</summary>
        public void Refresh()
        {
            var shown = PageTracker.VisibleChain(PageTracker.TopLevelPage()).SelectMany(p => p.Descendants()).OfType<WebView>().ToList();
            _waiting.RemoveWhere(v => !shown.Contains(v));
            foreach (var view in shown)
            {
                var url = (view.Source as UrlWebViewSource)?.Url;
                if (url == null || (_loaded.TryGetValue(view, out var last) && last == url))
                    continue;
                _loaded.AddOrUpdate(view, url);
                _waiting.Remove(view);
                _ = BrowseAsync(view, url);
            }
            WaitForUser = _waiting.Count > 0;
        }

        private async Task BrowseAsync(WebView view, string address)
        {
            var controller = (IWebViewController)view;
            while (address != null)
            {
                var source = new UrlWebViewSource { Url = address };
                var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, source, address);
                controller.SendNavigating(navigating);
                if (navigating.Cancel)
                    return;
                var page = await HostBrowser.LoadAsync(address);
                if (page.Location != null)
                {
                    address = page.Location;
                    continue;
                }
                controller.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, source, address,
                    page.Status >= 200 && page.Status < 400 ? WebNavigationResult.Success : WebNavigationResult.Failure));
                address = null;
                while (address == null)
                {
                    HostConsole.Say($"web-view: {HostBrowser.Describe(page)} ; type an address to go to or the form's fields as name=value&name=value (empty line = stay on the page):");
                    var line = (await HostPlatform.ReadAnswerAsync())?.Trim();
                    if (string.IsNullOrEmpty(line))
                    {
                        _waiting.Add(view);
                        return;
                    }
                    address = HostBrowser.Next(page, line, out var problem);
                    if (address == null)
                        HostConsole.Say("web-view: " + problem);
                }
            }
        }
    }
}
