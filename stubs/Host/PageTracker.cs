// Host stand-in (a platform head, headless): which pages are shown; marks them platform-enabled (so alerts are delivered) and sends Appearing/Disappearing as a platform's renderers do.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Inspection.Management.Host
{
    /// <summary>
    /// After the UI thread's work, the host looks at the page tree (MainPage, its modal stack and, when the
    /// Rg.Plugins.Popup stand-in is loaded, its popup stack), marks every page IsPlatformEnabled (as a renderer
    /// does, which lets Page.DisplayAlert/DisplayActionSheet/DisplayPromptAsync deliver their messages) and
    /// sends Appearing to the pages that became visible and Disappearing to those that stopped being visible.
    /// </summary>
    public sealed class PageTracker
    {
        private List<Page> _visible = new List<Page>();

        /// <summary>The page the user looks at: the top popup, else the top modal page, else MainPage, each down to its current inner page.</summary>
        public static Page CurrentPage()
        {
            var top = TopLevelPage();
            return top == null ? null : Leaf(top);
        }

        /// <summary>The top popup, else the top modal page, else MainPage (without going into containers).</summary>
        public static Page TopLevelPage()
        {
            var app = Application.Current;
            var main = app?.MainPage;
            if (main == null)
                return null;
            var popup = PopupStack().LastOrDefault();
            if (popup != null)
                return popup;
            var modals = main.Navigation.ModalStack;
            return modals.Count > 0 ? modals[modals.Count - 1] : main;
        }

        /// <summary>The innermost current page of a container page (itself for a plain page).</summary>
        public static Page Leaf(Page page)
        {
            while (true)
            {
                Page inner = null;
                switch (page)
                {
                    case NavigationPage navigation:
                        inner = navigation.CurrentPage;
                        break;
                    case FlyoutPage flyout:
                        inner = flyout.Detail;
                        break;
                    case TabbedPage tabbed:
                        inner = tabbed.CurrentPage;
                        break;
                    case CarouselPage carousel:
                        inner = carousel.CurrentPage;
                        break;
                }
                if (inner == null || inner == page)
                    return page;
                page = inner;
            }
        }

        /// <summary>
        /// A platform renders a new MainPage as soon as it is set, so an alert raised on it at once is shown even when
        /// another MainPage replaces it before the host looks again: its pages are enabled when it is set.
        /// </summary>
        public static void Follow(Application app) => app.PropertyChanged += (sender, e) =>
        {
            if (e.PropertyName == nameof(Application.MainPage) && app.MainPage != null)
                foreach (var page in AllPages(app.MainPage).Where(p => !p.IsPlatformEnabled).ToList())
                    page.IsPlatformEnabled = true;
        };

        /// <summary>Marks the pages and sends Appearing/Disappearing; returns true when something changed.</summary>
        public bool Refresh()
        {
            var app = Application.Current;
            var main = app?.MainPage;
            if (main == null)
            {
                var changed = _visible.Count > 0;
                Disappear(_visible);
                _visible = new List<Page>();
                return changed;
            }

            var roots = new List<Page> { main };
            roots.AddRange(main.Navigation.ModalStack);
            roots.AddRange(PopupStack());
            var enabled = false;
            foreach (var page in roots.SelectMany(AllPages).Distinct().ToList())
            {
                if (!page.IsPlatformEnabled)
                {
                    enabled = true;
                    Guard(() => page.IsPlatformEnabled = true);
                }
            }

            var visible = VisibleChain(TopLevelPage());
            var gone = _visible.Where(p => !visible.Contains(p)).ToList();
            var come = visible.Where(p => !_visible.Contains(p)).ToList();
            _visible = visible;
            gone.Reverse();
            Disappear(gone);
            foreach (var page in come)
                Guard(page.SendAppearing);
            return enabled || gone.Count > 0 || come.Count > 0;
        }

        /// <summary>Reports an exception of the app's page code (OnAppearing...) and goes on.</summary>
        public Action<Exception> Failed { get; set; }

        private void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                if (Failed != null)
                    Failed(e);
                else
                    HostConsole.Log(e.ToString());
            }
        }

        private void Disappear(IEnumerable<Page> pages)
        {
            foreach (var page in pages)
                Guard(page.SendDisappearing);
        }

        /// <summary>The flyout (drawer) page's view model: the first FlyoutPage under MainPage, its Flyout's BindingContext (else its own).</summary>
        public static object FlyoutViewModel()
        {
            var main = Application.Current?.MainPage;
            var flyout = AllPages(main).OfType<FlyoutPage>().FirstOrDefault();
            return flyout?.Flyout?.BindingContext ?? flyout?.BindingContext;
        }

        /// <summary>The pages on screen, outermost first: the page, then its current child, and so on (a shown flyout too).</summary>
        public static List<Page> VisibleChain(Page page)
        {
            var chain = new List<Page>();
            while (page != null && !chain.Contains(page))
            {
                chain.Add(page);
                switch (page)
                {
                    case NavigationPage navigation:
                        page = navigation.CurrentPage;
                        break;
                    case FlyoutPage flyout:
                        if (flyout.Flyout != null && (flyout.IsPresented || Device.Idiom != TargetIdiom.Phone))
                            chain.Add(flyout.Flyout);
                        page = flyout.Detail;
                        break;
                    case TabbedPage tabbed:
                        page = tabbed.CurrentPage;
                        break;
                    case CarouselPage carousel:
                        page = carousel.CurrentPage;
                        break;
                    default:
                        page = null;
                        break;
                }
            }
            return chain;
        }

        /// <summary>A page and every page inside it (navigation stacks, flyout and detail, tabs).</summary>
        private static IEnumerable<Page> AllPages(Page page)
        {
            if (page == null)
                yield break;
            yield return page;
            IEnumerable<Page> children;
            switch (page)
            {
                case NavigationPage navigation:
                    children = navigation.Navigation.NavigationStack;
                    break;
                case FlyoutPage flyout:
                    children = new[] { flyout.Flyout, flyout.Detail };
                    break;
                case TabbedPage tabbed:
                    children = tabbed.Children;
                    break;
                case CarouselPage carousel:
                    children = carousel.Children;
                    break;
                default:
                    children = Enumerable.Empty<Page>();
                    break;
            }
            foreach (var child in children.ToList())
            {
                foreach (var inner in AllPages(child))
                    yield return inner;
            }
        }

        // ---- Rg.Plugins.Popup (a stand-in, if the app loads one): PopupNavigation.Instance.PopupStack / PopAsync(bool).

        private static PropertyInfo _popupInstance;
        private static int _assembliesSeen;

        private static object PopupNavigation()
        {
            if (_popupInstance == null)
            {
                // Looked up again only when more assemblies are loaded.
                var assemblies = AppDomain.CurrentDomain.GetAssemblies();
                if (assemblies.Length != _assembliesSeen)
                {
                    _assembliesSeen = assemblies.Length;
                    var type = assemblies
                        .Where(a => a.GetName().Name?.StartsWith("Rg.Plugins.Popup", StringComparison.Ordinal) == true)
                        .Select(a => a.GetType("Rg.Plugins.Popup.Services.PopupNavigation", false))
                        .FirstOrDefault(t => t != null);
                    _popupInstance = type?.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static);
                }
            }
            try
            {
                return _popupInstance?.GetValue(null);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>The popup pages shown (bottom first), or none.</summary>
        public static IReadOnlyList<Page> PopupStack()
        {
            var navigation = PopupNavigation();
            if (navigation == null)
                return Array.Empty<Page>();
            try
            {
                var stack = navigation.GetType().GetProperty("PopupStack")?.GetValue(navigation) as IEnumerable;
                return stack == null ? (IReadOnlyList<Page>)Array.Empty<Page>() : stack.OfType<Page>().ToList();
            }
            catch (Exception)
            {
                return Array.Empty<Page>();
            }
        }

        /// <summary>Pops the top popup through the popup stand-in.</summary>
        public static Task PopPopupAsync()
        {
            var navigation = PopupNavigation();
            var pop = navigation?.GetType().GetMethods().FirstOrDefault(m => m.Name == "PopAsync"
                && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType == typeof(bool));
            if (pop == null)
                throw new InvalidOperationException("The popup stand-in has no PopAsync(bool).");
            return (Task)pop.Invoke(navigation, new object[] { false });
        }
    }
}
