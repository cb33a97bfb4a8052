// Stand-in for Prism (not served): URI navigation over Xamarin.Forms pages (relative, absolute, "../", NavigationPage and FlyoutPage segments, query strings) with the INavigationAware/IDestructible calls, also when the device's back button pops a page.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Prism.Common;
using Prism.Ioc;
using Prism.Navigation.Xaml;
using Xamarin.Forms;

namespace Prism.Navigation
{
    /// <summary>
    /// Navigates relative to <see cref="Page"/>, the page this service belongs to; when that is
    /// null (the application's own service), relative to the page currently shown (the top modal
    /// page, else the innermost current page of MainPage), or by setting MainPage when there is
    /// none. Failures are returned in the result (Success false, Exception set), never thrown.
    /// </summary>
    public class PageNavigationService : INavigationService
    {
        private readonly IContainerProvider _container;

        public PageNavigationService(IContainerProvider container)
        {
            _container = container ?? throw new ArgumentNullException(nameof(container));
        }

        /// <summary>The page whose view model owns this service; null for the application-level service.</summary>
        public Page Page { get; set; }

        public Task<INavigationResult> NavigateAsync(string name) => NavigateAsync(name, null);

        /// <summary>
        /// <para>"A/B/C" (relative): the segments are shown one after the other from the current
        /// page. A page is pushed onto the NavigationPage the current page is in; a segment
        /// naming a NavigationPage creates one whose root is the next segment (and whose stack
        /// gets the following plain pages); a segment naming a FlyoutPage (or MasterDetailPage)
        /// gets the following segments as its Detail; navigating from a FlyoutPage, or from its
        /// Flyout page, replaces its Detail; anything else (or useModalNavigation true for the
        /// first segment) is pushed modally.</para>
        /// <para>"/A/B" or "app:///A/B" (absolute): the modal pages are popped and MainPage is
        /// replaced by the built chain; every old page is destroyed.</para>
        /// <para>"../A": the current page is left (removed from its navigation stack after A is
        /// pushed, or popped when it is modal or a stack root) and A is shown from the page below.
        /// Several "../" go back several pages; "../" alone is GoBackAsync.</para>
        /// <para>"A?key=value": the pairs are added, as strings, to the parameters that page A gets.</para>
        /// <para>Calls: OnNavigatedFrom(parameters) on the page left (page, then its view model),
        /// OnNavigatedTo(its parameters) on every page created (page, then view model), in order,
        /// and Destroy() on every page removed and its view model.</para>
        /// </summary>
        public async Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters, bool? useModalNavigation = null, bool animated = true)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(name)) throw new ArgumentException("The navigation URI is empty.", nameof(name));
                await NavigateCore(name.Trim(), parameters ?? new NavigationParameters(), useModalNavigation, animated);
                return new NavigationResult(true);
            }
            catch (Exception ex)
            {
                return new NavigationResult(false, ex);
            }
        }

        public Task<INavigationResult> GoBackAsync() => GoBackAsync(null);

        /// <summary>
        /// Pops the current page: out of its NavigationPage when it is not that stack's root,
        /// else the modal page it belongs to. Then OnNavigatedFrom(parameters) on the popped page,
        /// OnNavigatedTo(parameters) (the same instance) on the page now shown, Destroy() on the
        /// popped page(s). Fails (Success false) when there is nothing to go back to.
        /// </summary>
        public async Task<INavigationResult> GoBackAsync(INavigationParameters parameters)
        {
            try
            {
                parameters = parameters ?? new NavigationParameters();
                var current = Leaf(Page ?? DisplayedPage(RequireApplication()));
                if (current == null) throw new InvalidOperationException("There is no page to go back from.");
                var (popped, shown) = await PopAsync(current, 1);
                InvokeAware(LeafOrSelf(popped[0]), parameters, from: true);
                if (shown != null) InvokeAware(shown, parameters, from: false);
                DestroyTree(popped[0], new HashSet<object>());
                return new NavigationResult(true);
            }
            catch (Exception ex)
            {
                return new NavigationResult(false, ex);
            }
        }

        private sealed class Created
        {
            public Created(Page page, INavigationParameters parameters)
            {
                Page = page;
                Parameters = parameters;
            }

            public Page Page { get; }
            public INavigationParameters Parameters { get; }
        }

        private async Task NavigateCore(string uri, INavigationParameters parameters, bool? useModal, bool animated)
        {
            var app = RequireApplication();
            var absolute = false;
            if (uri.StartsWith("app://", StringComparison.OrdinalIgnoreCase))
            {
                uri = uri.Substring("app://".Length);
                absolute = true;
            }
            if (uri.StartsWith("/")) absolute = true;

            var segments = new Queue<string>(uri.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries));
            var created = new List<Created>();
            var removed = new List<Page>();
            var seen = new HashSet<object>();

            if (absolute)
            {
                if (segments.Count == 0) throw new ArgumentException($"The absolute URI '{uri}' names no page.");
                var left = app.MainPage == null ? null : DisplayedPage(app);
                var firstParameters = SegmentParameters(segments.Peek(), parameters);
                var root = await BuildTree(segments, parameters, created);
                if (app.MainPage != null)
                {
                    removed.AddRange(app.MainPage.Navigation.ModalStack);
                    while (app.MainPage.Navigation.ModalStack.Count > 0)
                        await app.MainPage.Navigation.PopModalAsync(false);
                    removed.Add(app.MainPage);
                }
                app.MainPage = root;
                if (segments.Count > 0) await NavigateRelative(Leaf(root), segments, parameters, null, animated, created, removed);
                if (left != null) InvokeAware(left, firstParameters, from: true);
                foreach (var c in created) InvokeAware(c.Page, c.Parameters, from: false);
                foreach (var page in removed) DestroyTree(page, seen);
                return;
            }

            var start = Page ?? (app.MainPage == null ? null : DisplayedPage(app));
            var from = Leaf(start);
            var backSteps = 0;
            while (segments.Count > 0 && segments.Peek() == "..")
            {
                segments.Dequeue();
                backSteps++;
            }
            if (segments.Any(s => s == ".."))
                throw new ArgumentException($"'..' is only understood at the start of a navigation URI: '{uri}'.");

            if (backSteps > 0)
            {
                if (from == null) throw new InvalidOperationException("There is no page to go back from.");
                if (segments.Count == 0)
                {
                    // "../" alone (or "../../") is going back.
                    var (popped, shown) = await PopAsync(from, backSteps);
                    InvokeAware(LeafOrSelf(popped[0]), parameters, from: true);
                    if (shown != null) InvokeAware(shown, parameters, from: false);
                    foreach (var page in popped) DestroyTree(page, seen);
                    return;
                }
                var firstParameters = SegmentParameters(segments.Peek(), parameters);
                var nav = from.Parent as NavigationPage;
                var stack = nav?.Navigation.NavigationStack.ToList();
                var index = stack?.IndexOf(from) ?? -1;
                if (nav != null && index - backSteps >= 0)
                {
                    // Show the new pages from the page below, then take out the pages left.
                    var below = stack[index - backSteps];
                    var leftPages = stack.Skip(index - backSteps + 1).Take(backSteps).ToList();
                    await NavigateRelative(below, segments, parameters, useModal, animated, created, removed);
                    foreach (var page in leftPages)
                        if (nav.Navigation.NavigationStack.Contains(page)) nav.Navigation.RemovePage(page);
                    removed.AddRange(leftPages);
                }
                else
                {
                    var (popped, shown) = await PopAsync(from, backSteps);
                    removed.AddRange(popped);
                    await NavigateRelative(shown, segments, parameters, useModal, animated, created, removed);
                }
                InvokeAware(from, firstParameters, from: true);
            }
            else
            {
                if (segments.Count == 0) throw new ArgumentException($"The URI '{uri}' names no page.");
                var firstParameters = SegmentParameters(segments.Peek(), parameters);
                await NavigateRelative(start, segments, parameters, useModal, animated, created, removed);
                if (from != null) InvokeAware(from, firstParameters, from: true);
            }
            foreach (var c in created) InvokeAware(c.Page, c.Parameters, from: false);
            foreach (var page in removed) DestroyTree(page, seen);
        }

        /// <summary>Shows the segments one after the other starting from <paramref name="current"/> (null: they become MainPage).</summary>
        private async Task NavigateRelative(Page current, Queue<string> segments, INavigationParameters parameters, bool? useModal,
            bool animated, List<Created> created, List<Page> removed)
        {
            var app = RequireApplication();
            var first = true;
            while (segments.Count > 0)
            {
                var modal = first ? useModal : null;
                first = false;
                if (current == null)
                {
                    var root = await BuildTree(segments, parameters, created);
                    app.MainPage = root;
                    current = Leaf(root);
                    continue;
                }

                var flyoutHost = FlyoutHostOf(current);
                var navHost = current.Parent as NavigationPage;
                var nextType = ViewRegistry.Of(_container).FindPageType(SegmentName(segments.Peek()));
                if (modal != true && flyoutHost != null)
                {
                    var detail = await BuildTree(segments, parameters, created);
                    var old = GetDetail(flyoutHost);
                    SetDetail(flyoutHost, detail);
                    if (old != null) removed.Add(old);
                    current = Leaf(detail);
                }
                else if (modal != true && navHost != null && IsPushable(nextType))
                {
                    var page = CreatePage(segments.Dequeue(), parameters, created);
                    await navHost.PushAsync(page, animated);
                    current = page;
                }
                else
                {
                    var tree = await BuildTree(segments, parameters, created);
                    await current.Navigation.PushModalAsync(tree, animated);
                    current = Leaf(tree);
                }
            }
        }

        /// <summary>
        /// Creates the page of the next segment, detached. A NavigationPage takes the next
        /// segment as its root and the following plain pages as its stack; a FlyoutPage takes
        /// the following segments as its Detail.
        /// </summary>
        private async Task<Page> BuildTree(Queue<string> segments, INavigationParameters parameters, List<Created> created)
        {
            var page = CreatePage(segments.Dequeue(), parameters, created);
            if (page is NavigationPage navigationPage)
            {
                var registry = ViewRegistry.Of(_container);
                while (segments.Count > 0 && IsPushable(registry.FindPageType(SegmentName(segments.Peek()))))
                    await navigationPage.PushAsync(CreatePage(segments.Dequeue(), parameters, created), false);
            }
            else if (IsFlyout(page) && segments.Count > 0)
            {
                SetDetail(page, await BuildTree(segments, parameters, created));
            }
            return page;
        }

        private Page CreatePage(string segment, INavigationParameters parameters, List<Created> created)
        {
            var entry = ViewRegistry.Of(_container).GetPage(SegmentName(segment));
            var page = (Page)ViewRegistry.CreateView(_container, entry.ViewType);
            var navigationService = new PageNavigationService(_container) { Page = page };
            PageNavigation.SetNavigationService(page, navigationService);
            if (entry.ViewModelType != null && OwnViewModel(page)?.GetType() != entry.ViewModelType)
                page.BindingContext = _container.Resolve(entry.ViewModelType, (typeof(INavigationService), (object)navigationService));
            created.Add(new Created(page, SegmentParameters(segment, parameters)));
            if (page is NavigationPage navigation)
                navigation.Popped += (s, e) => OnSystemGoBack(navigation, e.Page);
            return page;
        }

        /// <summary>Pops the service does itself (its own calls follow); any other pop is the device's back button.</summary>
        private static int _servicePops;

        /// <summary>As Prism's system go-back: the device's back button popped a page, so OnNavigatedFrom on it, OnNavigatedTo (the same parameters) on the page now shown, Destroy() on it.</summary>
        private static void OnSystemGoBack(NavigationPage navigation, Page popped)
        {
            if (_servicePops > 0) return;
            var parameters = new NavigationParameters();
            InvokeAware(LeafOrSelf(popped), parameters, from: true);
            InvokeAware(Leaf(navigation.CurrentPage), parameters, from: false);
            DestroyTree(popped, new HashSet<object>());
        }

        /// <summary>
        /// Goes back <paramref name="steps"/> times from <paramref name="current"/>, each time popping
        /// the top page of the NavigationPage it is in when that stack has more than one page, else
        /// the modal page it belongs to. Returns the popped pages (first: the page left) and the
        /// page shown afterwards.
        /// </summary>
        private async Task<(List<Page> Popped, Page Shown)> PopAsync(Page current, int steps)
        {
            var popped = new List<Page>();
            Page shown = current;
            for (var i = 0; i < steps; i++)
            {
                var (page, next) = await PopOneAsync(shown, animated: i == steps - 1);
                popped.Add(page);
                shown = next;
            }
            return (popped, shown);
        }

        private async Task<(Page Popped, Page Shown)> PopOneAsync(Page current, bool animated)
        {
            if (current == null) throw new InvalidOperationException("There is no page to go back from.");
            var app = RequireApplication();
            if (current.Parent is NavigationPage nav && nav.Navigation.NavigationStack.Count > 1)
            {
                _servicePops++;
                try
                {
                    var popped = await nav.PopAsync(animated);
                    return (popped, Leaf(nav.CurrentPage));
                }
                finally
                {
                    _servicePops--;
                }
            }

            var top = TopLevel(current);
            var modals = app.MainPage?.Navigation.ModalStack;
            if (modals != null && modals.Contains(top))
            {
                if (modals[modals.Count - 1] != top)
                    throw new InvalidOperationException("The page is under another modal page and can't be popped.");
                var popped = await app.MainPage.Navigation.PopModalAsync(animated);
                return (popped ?? top, DisplayedPage(app));
            }
            throw new InvalidOperationException($"There is no page to go back to from {current.GetType().Name}.");
        }

        internal static Application RequireApplication()
            => Application.Current ?? throw new InvalidOperationException("Application.Current is not set.");

        /// <summary>The page shown: the top modal page, else the innermost current page of MainPage.</summary>
        internal static Page DisplayedPage(Application app)
        {
            var main = app.MainPage;
            if (main == null) return null;
            var modals = main.Navigation.ModalStack;
            return Leaf(modals.Count > 0 ? modals[modals.Count - 1] : main);
        }

        /// <summary>The innermost current page of a container page (itself for a plain page).</summary>
        internal static Page Leaf(Page page)
        {
            while (page != null)
            {
                Page inner;
                switch (page)
                {
                    case NavigationPage navigation: inner = navigation.CurrentPage; break;
                    case FlyoutPage flyout: inner = flyout.Detail; break;
                    case TabbedPage tabbed: inner = tabbed.CurrentPage; break;
                    case CarouselPage carousel: inner = carousel.CurrentPage; break;
                    default: inner = null; break;
                }
                if (inner == null) return page;
                page = inner;
            }
            return null;
        }

        private static Page LeafOrSelf(Page page) => Leaf(page) ?? page;

        /// <summary>The outermost page above <paramref name="page"/> (MainPage or a modal page).</summary>
        private static Page TopLevel(Page page)
        {
            while (page.Parent is Page parent) page = parent;
            return page;
        }

        /// <summary>A FlyoutPage (in Xamarin.Forms 5 MasterDetailPage derives from it).</summary>
        private static bool IsFlyout(Page page) => page is FlyoutPage;

        private static Page FlyoutHostOf(Page page)
        {
            if (IsFlyout(page)) return page;
            if (page.Parent is FlyoutPage flyout && flyout.Flyout == page) return flyout;
            return null;
        }

        private static Page GetDetail(Page host) => ((FlyoutPage)host).Detail;

        private static void SetDetail(Page host, Page detail)
        {
            var flyout = (FlyoutPage)host;
            flyout.Detail = detail;
            if (flyout.Flyout != null && ((IFlyoutPageController)flyout).CanChangeIsPresented && flyout.IsPresented)
                flyout.IsPresented = false;
        }

        /// <summary>Whether a page of this type can be pushed onto a NavigationPage (not a NavigationPage or flyout page; unknown names count as pushable and fail when created).</summary>
        private static bool IsPushable(Type type)
            => type == null || !(typeof(NavigationPage).IsAssignableFrom(type) || typeof(FlyoutPage).IsAssignableFrom(type));

        private static string SegmentName(string segment)
        {
            var query = segment.IndexOf('?');
            return Uri.UnescapeDataString(query < 0 ? segment : segment.Substring(0, query));
        }

        /// <summary>The parameters a segment's page gets: the caller's instance, or a copy with the segment's query pairs added.</summary>
        private static INavigationParameters SegmentParameters(string segment, INavigationParameters parameters)
        {
            var query = segment.IndexOf('?');
            if (query < 0) return parameters;
            var result = new NavigationParameters();
            foreach (var pair in parameters) result.Add(pair.Key, pair.Value);
            foreach (var pair in ParametersBase.ParseQuery(segment.Substring(query + 1))) result.Add(pair.Key, pair.Value);
            return result;
        }

        /// <summary>
        /// The page's own view model: a BindingContext set on the page itself, not one inherited
        /// from a parent (a NavigationPage inside a FlyoutPage inherits the FlyoutPage's).
        /// </summary>
        internal static object OwnViewModel(BindableObject page) => page.GetValue(BindableObject.BindingContextProperty);

        /// <summary>OnNavigatedFrom / OnNavigatedTo on the page, then on its own view model when that is a different object.</summary>
        internal static void InvokeAware(Page page, INavigationParameters parameters, bool from)
        {
            if (page == null) return;
            foreach (var target in new object[] { page, OwnViewModel(page) }.Distinct())
            {
                if (target is INavigationAware aware)
                {
                    if (from) aware.OnNavigatedFrom(parameters);
                    else aware.OnNavigatedTo(parameters);
                }
            }
        }

        /// <summary>Destroy() on every page of the tree (stack pages, tabbed/carousel children, flyout and detail), innermost first, and on their own view models, once each.</summary>
        internal static void DestroyTree(Page page, HashSet<object> seen)
        {
            if (page == null || !seen.Add(page)) return;
            switch (page)
            {
                case NavigationPage navigation:
                    foreach (var child in navigation.Navigation.NavigationStack.Reverse().ToList()) DestroyTree(child, seen);
                    break;
                case FlyoutPage flyout:
                    DestroyTree(flyout.Detail, seen);
                    DestroyTree(flyout.Flyout, seen);
                    break;
                case TabbedPage tabbed:
                    foreach (var child in tabbed.Children.ToList()) DestroyTree(child, seen);
                    break;
                case CarouselPage carousel:
                    foreach (var child in carousel.Children.ToList()) DestroyTree(child, seen);
                    break;
            }
            if (page is IDestructible destructiblePage) destructiblePage.Destroy();
            if (OwnViewModel(page) is IDestructible destructibleViewModel && seen.Add(destructibleViewModel))
                destructibleViewModel.Destroy();
        }
    }
}

namespace Prism.Navigation.Xaml
{
    /// <summary>The navigation service bound to a page, attached to it when the page is created by navigation or shown as a dialog.</summary>
    public static class PageNavigation
    {
        public static readonly BindableProperty NavigationServiceProperty =
            BindableProperty.CreateAttached("NavigationService", typeof(INavigationService), typeof(PageNavigation), null);

        public static INavigationService GetNavigationService(BindableObject page) => (INavigationService)page.GetValue(NavigationServiceProperty);

        public static void SetNavigationService(BindableObject page, INavigationService value) => page.SetValue(NavigationServiceProperty, value);
    }
}
