// Stand-in for Prism (not served): dialogs — a registered view and its IDialogAware view model shown on a modal page until the view model asks to close.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Prism.Common;
using Prism.Ioc;
using Prism.Navigation;
using Prism.Navigation.Xaml;
using Xamarin.Forms;

namespace Prism.Services.Dialogs
{
    public interface IDialogParameters : IEnumerable<KeyValuePair<string, object>>
    {
        void Add(string key, object value);

        bool ContainsKey(string key);

        T GetValue<T>(string key);

        object this[string key] { get; }
    }

    public class DialogParameters : ParametersBase, IDialogParameters
    {
        public DialogParameters() { }

        public DialogParameters(string query) : base(query) { }
    }

    public interface IDialogResult
    {
        IDialogParameters Parameters { get; }

        Exception Exception { get; }
    }

    public class DialogResult : IDialogResult
    {
        public DialogResult(IDialogParameters parameters, Exception exception = null)
        {
            Parameters = parameters ?? new DialogParameters();
            Exception = exception;
        }

        public IDialogParameters Parameters { get; }

        public Exception Exception { get; }
    }

    public interface IDialogAware
    {
        bool CanCloseDialog();

        void OnDialogClosed();

        void OnDialogOpened(IDialogParameters parameters);

        event Action<IDialogParameters> RequestClose;
    }

    public interface IDialogService
    {
        void ShowDialog(string name, IDialogParameters parameters, Action<IDialogResult> callback);
    }

    /// <summary>The modal page a dialog view (a Xamarin.Forms View) is shown on.</summary>
    public class DialogHostPage : ContentPage
    {
        public DialogHostPage(View dialogView)
        {
            Content = dialogView;
            BackgroundColor = Color.Transparent;
        }
    }

    /// <summary>
    /// ShowDialog creates the registered view (a View is hosted on a <see cref="DialogHostPage"/>,
    /// a Page is used as is) and view model (resolved with a navigation service bound to that
    /// page), sets the view's BindingContext, pushes the page modally and calls
    /// OnDialogOpened(parameters). When the view model raises RequestClose(parameters) and
    /// CanCloseDialog() is true, the page is popped, OnDialogClosed() runs and the callback gets
    /// those parameters (empty ones for null). A failure reaches the callback as the result's
    /// Exception.
    /// </summary>
    public class DialogService : IDialogService
    {
        private readonly IContainerProvider _container;

        public DialogService(IContainerProvider container)
        {
            _container = container ?? throw new ArgumentNullException(nameof(container));
        }

        public void ShowDialog(string name, IDialogParameters parameters, Action<IDialogResult> callback)
        {
            _ = ShowDialogAsync(name, parameters ?? new DialogParameters(), callback);
        }

        private async Task ShowDialogAsync(string name, IDialogParameters parameters, Action<IDialogResult> callback)
        {
            IDialogAware aware = null;
            Action<IDialogParameters> onRequestClose = null;
            try
            {
                var entry = ViewRegistry.Of(_container).GetDialog(name);
                var view = (BindableObject)ViewRegistry.CreateView(_container, entry.ViewType);
                var page = view as Page ?? new DialogHostPage((View)view);
                var navigationService = new PageNavigationService(_container) { Page = page };
                PageNavigation.SetNavigationService(page, navigationService);
                if (entry.ViewModelType != null && PageNavigationService.OwnViewModel(view)?.GetType() != entry.ViewModelType)
                    view.BindingContext = _container.Resolve(entry.ViewModelType, (typeof(INavigationService), (object)navigationService));
                if (page != view) page.BindingContext = view.BindingContext;

                aware = view.BindingContext as IDialogAware
                    ?? throw new InvalidOperationException($"The view model of the dialog '{name}' ({view.BindingContext?.GetType().Name ?? "none"}) does not implement IDialogAware.");

                var closing = false;
                void Complete(Task pop, IDialogParameters closeParameters)
                {
                    if (pop.IsFaulted || pop.IsCanceled)
                    {
                        callback?.Invoke(new DialogResult(closeParameters, pop.Exception?.GetBaseException() ?? new TaskCanceledException(pop)));
                        return;
                    }
                    aware.OnDialogClosed();
                    callback?.Invoke(new DialogResult(closeParameters));
                }
                async Task CompleteLater(Task pop, IDialogParameters closeParameters)
                {
                    try { await pop; } catch { /* reported through the result */ }
                    Complete(pop, closeParameters);
                }
                // Synchronous whenever the pop completes at once, so the close (and the callback)
                // has happened when RequestClose returns.
                onRequestClose = closeParameters =>
                {
                    if (closing || !aware.CanCloseDialog()) return;
                    closing = true;
                    aware.RequestClose -= onRequestClose;
                    Task pop;
                    try { pop = CloseAsync(page); }
                    catch (Exception ex) { pop = Task.FromException(ex); }
                    if (pop.IsCompleted) Complete(pop, closeParameters);
                    else _ = CompleteLater(pop, closeParameters);
                };
                aware.RequestClose += onRequestClose;

                var main = PageNavigationService.RequireApplication().MainPage
                    ?? throw new InvalidOperationException("A dialog needs Application.Current.MainPage to be set.");
                await main.Navigation.PushModalAsync(page, false);
                aware.OnDialogOpened(parameters);
            }
            catch (Exception ex)
            {
                if (aware != null && onRequestClose != null) aware.RequestClose -= onRequestClose;
                callback?.Invoke(new DialogResult(null, ex));
            }
        }

        private static async Task CloseAsync(Page page)
        {
            var main = Application.Current?.MainPage;
            var modals = main?.Navigation.ModalStack;
            if (modals == null || !Contains(modals, page)) return;
            if (modals[modals.Count - 1] != page)
                throw new InvalidOperationException("The dialog can't be closed while another modal page is shown above it.");
            await main.Navigation.PopModalAsync(false);
        }

        private static bool Contains(IReadOnlyList<Page> pages, Page page)
        {
            foreach (var p in pages) if (p == page) return true;
            return false;
        }
    }
}
