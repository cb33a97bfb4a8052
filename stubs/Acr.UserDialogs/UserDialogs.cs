// Stand-in for Acr.UserDialogs (not served): the IUserDialogs contract and the settable UserDialogs.Instance, which defaults to the console implementation.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    public interface IUserDialogs
    {
        /// <summary>
        /// Asks for a date. The result has <c>Ok</c> false when the user cancels (the config's <c>CancelText</c> action).
        /// Cancelling <paramref name="cancelToken"/> dismisses the prompt and faults the task with <see cref="OperationCanceledException"/>.
        /// </summary>
        Task<DatePromptResult> DatePromptAsync(DatePromptConfig config, CancellationToken? cancelToken = null);

        /// <summary>Shows a short, non-blocking message.</summary>
        void Toast(string message);
    }

    public static class UserDialogs
    {
        private static IUserDialogs _instance = new ConsoleUserDialogs();

        /// <summary>The dialogs in use; a host program may put its own in. Setting null restores the console one.</summary>
        public static IUserDialogs Instance
        {
            get => Volatile.Read(ref _instance);
            set => Volatile.Write(ref _instance, value ?? new ConsoleUserDialogs());
        }
    }
}
