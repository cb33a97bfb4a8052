// Stand-in for Prism (not served): the page dialog service (alerts and action sheets on the page currently shown) and action-sheet buttons.
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Prism.Services
{
    public interface IPageDialogService
    {
        Task DisplayAlertAsync(string title, string message, string cancelButton);

        Task<bool> DisplayAlertAsync(string title, string message, string acceptButton, string cancelButton);

        Task DisplayActionSheetAsync(string title, params IActionSheetButton[] buttons);
    }

    public interface IActionSheetButton
    {
        string Text { get; }

        void PressButton();
    }

    public class ActionSheetButton : IActionSheetButton
    {
        private readonly Action _action;

        private ActionSheetButton(string text, Action action)
        {
            Text = text;
            _action = action;
        }

        public string Text { get; }

        public void PressButton() => _action?.Invoke();

        public static IActionSheetButton CreateButton(string text, Action action) => new ActionSheetButton(text, action);
    }

    /// <summary>
    /// Shows alerts and action sheets through Page.DisplayAlert / Page.DisplayActionSheet of the
    /// page currently shown: the top of the modal stack if any, else Application.Current.MainPage.
    /// Xamarin.Forms delivers them as MessagingCenter messages (Page.AlertSignalName,
    /// Page.ActionSheetSignalName) once that page IsPlatformEnabled; a platform (or a headless
    /// host) answers them by completing the arguments' Result.
    /// </summary>
    public class PageDialogService : IPageDialogService
    {
        public Task DisplayAlertAsync(string title, string message, string cancelButton)
            => CurrentPage().DisplayAlert(title, message, cancelButton);

        public Task<bool> DisplayAlertAsync(string title, string message, string acceptButton, string cancelButton)
            => CurrentPage().DisplayAlert(title, message, acceptButton, cancelButton);

        /// <summary>Shows the buttons' texts (no cancel or destruction button) and presses the button whose text was chosen, if any.</summary>
        public async Task DisplayActionSheetAsync(string title, params IActionSheetButton[] buttons)
        {
            var shown = (buttons ?? new IActionSheetButton[0]).Where(b => b != null).ToArray();
            var chosen = await CurrentPage().DisplayActionSheet(title, null, null, shown.Select(b => b.Text).ToArray());
            if (chosen != null) shown.FirstOrDefault(b => b.Text == chosen)?.PressButton();
        }

        private static Page CurrentPage()
        {
            var main = Application.Current?.MainPage
                ?? throw new InvalidOperationException("There is no page to show the dialog on: Application.Current.MainPage is not set.");
            var modals = main.Navigation.ModalStack;
            return modals.Count > 0 ? modals[modals.Count - 1] : main;
        }
    }
}
