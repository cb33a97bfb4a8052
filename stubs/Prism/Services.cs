// Stand-in for Prism.Services: the page dialog service contract and action-sheet buttons.
using System;
using System.Threading.Tasks;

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
}
