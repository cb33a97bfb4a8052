// Stand-in for Rg.Plugins.Popup (not served): PopupNavigation.Instance, which shows a popup by pushing it as a modal page on Application.Current.MainPage.Navigation and hides it by popping that modal page.
namespace Rg.Plugins.Popup.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Rg.Plugins.Popup.Contracts;
    using Rg.Plugins.Popup.Pages;
    using Xamarin.Forms;

    /// <summary>The popup stack of the application.</summary>
    public static class PopupNavigation
    {
        private static IPopupNavigation _instance;

        /// <summary>The popup stack (by default <see cref="ModalPopupNavigation"/>); a host may set its own.</summary>
        public static IPopupNavigation Instance
        {
            get => _instance ?? (_instance = new ModalPopupNavigation());
            set => _instance = value;
        }
    }

    /// <summary>
    /// Popups as modal pages: <see cref="PushAsync"/> pushes the popup on the modal stack of
    /// <c>Application.Current.MainPage</c>, <see cref="PopAsync"/> pops it again. A popup that left the modal stack
    /// by other means (a host's back button popping modal pages) also leaves <see cref="PopupStack"/>.
    /// </summary>
    public sealed class ModalPopupNavigation : IPopupNavigation
    {
        private sealed class Shown
        {
            public PopupPage Page;
            public INavigation Navigation;
            // True while PushModalAsync runs: the page may not be on the modal stack yet.
            public bool Pushing;
        }

        private readonly object _gate = new object();
        private readonly List<Shown> _shown = new List<Shown>();

        public IReadOnlyList<PopupPage> PopupStack
        {
            get
            {
                lock (_gate)
                {
                    Prune();
                    return _shown.Select(s => s.Page).ToList();
                }
            }
        }

        public async Task PushAsync(PopupPage page, bool animate = true)
        {
            if (page == null)
                throw new ArgumentNullException(nameof(page));
            var navigation = Application.Current?.MainPage?.Navigation
                ?? throw new InvalidOperationException("A popup needs Application.Current.MainPage to be shown over.");
            Shown shown;
            lock (_gate)
            {
                Prune();
                if (_shown.Any(s => ReferenceEquals(s.Page, page)))
                    throw new InvalidOperationException("This popup is already shown.");
                shown = new Shown { Page = page, Navigation = navigation, Pushing = true };
                _shown.Add(shown);
            }
            try
            {
                await navigation.PushModalAsync(page, animate);
            }
            catch
            {
                lock (_gate)
                    _shown.Remove(shown);
                throw;
            }
            finally
            {
                lock (_gate)
                    shown.Pushing = false;
            }
        }

        public async Task PopAsync(bool animate = true)
        {
            Shown top;
            lock (_gate)
            {
                Prune();
                if (_shown.Count == 0)
                    throw new InvalidOperationException("No popup is shown.");
                top = _shown[_shown.Count - 1];
            }
            await Hide(top, animate);
        }

        public async Task PopAllAsync(bool animate = true)
        {
            while (true)
            {
                Shown top;
                lock (_gate)
                {
                    Prune();
                    if (_shown.Count == 0)
                        return;
                    top = _shown[_shown.Count - 1];
                }
                await Hide(top, animate);
            }
        }

        private async Task Hide(Shown shown, bool animate)
        {
            var modals = shown.Navigation.ModalStack;
            if (modals.Count == 0 || !ReferenceEquals(modals[modals.Count - 1], shown.Page))
                throw new InvalidOperationException("The popup is covered by another modal page; pop that page first.");
            try
            {
                await shown.Navigation.PopModalAsync(animate);
            }
            finally
            {
                lock (_gate)
                    Prune();
            }
        }

        // Forgets popups that are no longer on their modal stack (not those being pushed).
        private void Prune()
        {
            _shown.RemoveAll(s => !s.Pushing && !s.Navigation.ModalStack.Contains(s.Page));
        }
    }
}
