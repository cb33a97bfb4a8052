// Host stand-in (a platform head, headless): answers Page.DisplayAlert / DisplayActionSheet / DisplayPromptAsync on the console, as a platform shows them on screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Inspection.Management.Host
{
    /// <summary>
    /// Xamarin.Forms sends the page's alerts, action sheets and prompts as MessagingCenter messages; a platform
    /// subscribes and shows them. Here each prints one line and, when there is a choice to make, reads the
    /// answer line from standard input (the next line, before any command).
    /// <list type="bullet">
    /// <item>one-button alert: <c>alert: TITLE | MESSAGE | [CANCEL]</c>; nothing to answer, it is dismissed.</item>
    /// <item>two-button alert: <c>alert: TITLE | MESSAGE | [ACCEPT] [CANCEL] ?</c>; answer the accept text,
    /// <c>yes</c> or <c>y</c> for true, anything else for false.</item>
    /// <item>action sheet: <c>action-sheet: TITLE | [0] A | [1] B | ... ?</c> (destruction first, cancel last);
    /// answer a button's text or number; an empty or unknown answer is the cancel button (or null).</item>
    /// <item>prompt: <c>prompt: TITLE | MESSAGE | [ACCEPT] [CANCEL] ?</c> (with <c>| initial: X</c> when given);
    /// answer the text; the end of input cancels (null).</item>
    /// </list>
    /// </summary>
    public sealed class Dialogs
    {
        private readonly LineSource _lines;

        public Dialogs(LineSource lines)
        {
            _lines = lines;
        }

        public void Subscribe()
        {
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, args) => _ = AlertAsync(args));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, args) => _ = ActionSheetAsync(args));
            MessagingCenter.Subscribe<Page, PromptArguments>(this, Page.PromptSignalName, (page, args) => _ = PromptAsync(args));
        }

        private async Task AlertAsync(AlertArguments args)
        {
            try
            {
                if (string.IsNullOrEmpty(args.Accept))
                {
                    HostConsole.Say($"alert: {args.Title} | {args.Message} | [{args.Cancel}]");
                    args.SetResult(false);
                    return;
                }
                HostConsole.Say($"alert: {args.Title} | {args.Message} | [{args.Accept}] [{args.Cancel}] ?");
                var answer = (await _lines.ReadAnswerAsync())?.Trim();
                var accepted = answer != null
                    && (string.Equals(answer, args.Accept.Trim(), StringComparison.OrdinalIgnoreCase)
                        || string.Equals(answer, "yes", StringComparison.OrdinalIgnoreCase)
                        || string.Equals(answer, "y", StringComparison.OrdinalIgnoreCase));
                args.SetResult(accepted);
            }
            catch (Exception e)
            {
                args.Result.TrySetException(e);
            }
        }

        private async Task ActionSheetAsync(ActionSheetArguments args)
        {
            try
            {
                var choices = new List<string>();
                if (args.Destruction != null)
                    choices.Add(args.Destruction);
                choices.AddRange((args.Buttons ?? Enumerable.Empty<string>()).Where(b => b != null));
                if (args.Cancel != null)
                    choices.Add(args.Cancel);
                var listed = string.Concat(choices.Select((c, i) => $" | [{i}] {c}"));
                HostConsole.Say($"action-sheet: {args.Title}{listed} ?");
                var answer = (await _lines.ReadAnswerAsync())?.Trim();
                string chosen = null;
                if (!string.IsNullOrEmpty(answer))
                {
                    chosen = choices.FirstOrDefault(c => string.Equals(c.Trim(), answer, StringComparison.Ordinal))
                        ?? choices.FirstOrDefault(c => string.Equals(c.Trim(), answer, StringComparison.OrdinalIgnoreCase));
                    if (chosen == null && int.TryParse(answer, NumberStyles.Integer, CultureInfo.InvariantCulture, out var number)
                        && number >= 0 && number < choices.Count)
                        chosen = choices[number];
                    if (chosen == null)
                        HostConsole.Say($"action-sheet: no such choice '{answer}', taken as {args.Cancel ?? "cancel"}");
                }
                args.SetResult(chosen ?? args.Cancel);
            }
            catch (Exception e)
            {
                args.Result.TrySetException(e);
            }
        }

        private async Task PromptAsync(PromptArguments args)
        {
            try
            {
                var initial = string.IsNullOrEmpty(args.InitialValue) ? string.Empty : $" | initial: {args.InitialValue}";
                HostConsole.Say($"prompt: {args.Title} | {args.Message} | [{args.Accept}] [{args.Cancel}]{initial} ?");
                var answer = await _lines.ReadAnswerAsync();
                if (answer != null && args.MaxLength >= 0 && answer.Length > args.MaxLength)
                    answer = answer.Substring(0, args.MaxLength);
                args.SetResult(answer);
            }
            catch (Exception e)
            {
                args.Result.TrySetException(e);
            }
        }
    }
}
