// Stand-in for Acr.UserDialogs (not served): the default IUserDialogs on the console; Toast writes the text to Console.Out and DatePromptAsync writes a prompt and parses a date from one line of Console.In.
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    public class ConsoleUserDialogs : IUserDialogs
    {
        private static readonly string[] ExactFormats = { "yyyy-MM-dd", "yyyy-M-d", "yyyyMMdd", "dd.MM.yyyy", "d.M.yyyy" };
        private static readonly object ReadGate = new object();
        // A read left running by a cancelled prompt; the next prompt takes its line instead of starting a second reader.
        private static Task<string> _pendingRead;

        public void Toast(string message)
        {
            Console.Out.WriteLine(message ?? string.Empty);
            Console.Out.Flush();
        }

        public async Task<DatePromptResult> DatePromptAsync(DatePromptConfig config, CancellationToken? cancelToken = null)
        {
            if (config == null)
                throw new ArgumentNullException(nameof(config));
            var token = cancelToken ?? CancellationToken.None;
            token.ThrowIfCancellationRequested();

            var fallback = config.SelectedDate ?? default(DateTime);
            Console.Out.WriteLine(PromptText(config));
            Console.Out.Flush();

            var read = StartRead();
            if (token.CanBeCanceled)
            {
                var cancelled = new TaskCompletionSource<bool>();
                using (token.Register(() => cancelled.TrySetResult(true)))
                {
                    if (await Task.WhenAny(read, cancelled.Task).ConfigureAwait(false) != read)
                        throw new OperationCanceledException(token);
                }
            }
            string line;
            try
            {
                line = await read.ConfigureAwait(false);
            }
            finally
            {
                lock (ReadGate)
                {
                    if (ReferenceEquals(_pendingRead, read))
                        _pendingRead = null;
                }
            }

            if (line == null || line.Trim().Length == 0)
                return new DatePromptResult(false, fallback);

            if (!TryParseDate(line.Trim(), out var date))
            {
                Console.Out.WriteLine($"'{line.Trim()}' is not a date.");
                return new DatePromptResult(false, fallback);
            }
            // A date before MinimumDate is refused only after it is typed, giving a not-Ok result
            // with the fallback date. The library's native picker instead keeps earlier dates from
            // being chosen at all.
            if (config.MinimumDate.HasValue && date.Date < config.MinimumDate.Value.Date)
            {
                Console.Out.WriteLine($"{date:yyyy-MM-dd} is before the earliest allowed date {config.MinimumDate.Value:yyyy-MM-dd}.");
                return new DatePromptResult(false, fallback);
            }
            return new DatePromptResult(true, date.Date);
        }

        private static Task<string> StartRead()
        {
            lock (ReadGate)
            {
                if (_pendingRead == null)
                    _pendingRead = Task.Run(() => Console.In.ReadLine());
                return _pendingRead;
            }
        }

        private static string PromptText(DatePromptConfig config)
        {
            var text = "Date (yyyy-MM-dd";
            if (config.SelectedDate.HasValue)
                text += $", current {config.SelectedDate.Value:yyyy-MM-dd}";
            if (config.MinimumDate.HasValue)
                text += $", from {config.MinimumDate.Value:yyyy-MM-dd}";
            text += $"); a date then Enter = {config.OkText ?? "Ok"}";
            text += $", empty line = {config.CancelText ?? "Cancel"}";
            return text + ":";
        }

        private static bool TryParseDate(string text, out DateTime date)
        {
            return DateTime.TryParseExact(text, ExactFormats, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out date)
                || DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.AllowWhiteSpaces, out date)
                || DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out date);
        }
    }
}
