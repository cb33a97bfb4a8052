// Stand-in for Acr.UserDialogs (not served): the date prompt's configuration, its result and the iOS picker style option.
using System;

namespace Acr.UserDialogs
{
    /// <summary>How an iOS date picker is drawn; other implementations may ignore it.</summary>
    public enum iOSPickerStyle
    {
        /// <summary>The platform's default style (used when none is set).</summary>
        Automatic,
        Compact,
        Inline,
    }

    public class DatePromptConfig
    {
        /// <summary>Date shown first; when the prompt is cancelled it is returned unchanged.</summary>
        public DateTime? SelectedDate { get; set; }

        /// <summary>Earliest date that may be chosen, if any.</summary>
        public DateTime? MinimumDate { get; set; }

        public string OkText { get; set; } = "Ok";

        public string CancelText { get; set; } = "Cancel";

        /// <summary>Whether the prompt offers the cancel action (the console prompt always takes an empty line as cancel).</summary>
        public bool IsCancellable { get; set; } = true;

        public iOSPickerStyle iOSPickerStyle { get; set; } = iOSPickerStyle.Automatic;
    }

    public class DatePromptResult
    {
        public DatePromptResult(bool ok, DateTime selectedDate)
        {
            Ok = ok;
            SelectedDate = selectedDate;
        }

        /// <summary>True when a date was confirmed.</summary>
        public bool Ok { get; }

        public DateTime SelectedDate { get; }
    }
}
