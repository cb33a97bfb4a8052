/*
 * Keeps an attached Editor's text to digits with at most one decimal point. Each text change is
 * checked against a pattern, and a failing change is replaced by the previous text. The handler is
 * hooked on attach and unhooked on detach.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace Inspection.Management.Behaviours
{
    public class NumericValidationBehavior : Behavior<Editor>
    {
        protected override void OnAttachedTo(Editor editor)
        {
            editor.TextChanged += OnEditorTextChanged;
            base.OnAttachedTo(editor);
        }

        protected override void OnDetachingFrom(Editor editor)
        {
            editor.TextChanged -= OnEditorTextChanged;
            base.OnDetachingFrom(editor);
        }

        /// <summary>
        /// Whitespace-only text is left alone. A non-match restores the previous text.
        /// </summary>
        private static void OnEditorTextChanged(object sender, TextChangedEventArgs args)
        {
            if (!string.IsNullOrWhiteSpace(args.NewTextValue))
            {
                // For example, "12.", ".5" and "12.5" match, while "1.2.3" or "1a" fails and is
                // replaced with the old text.
                bool isValid = Regex.IsMatch(args.NewTextValue, @"^[0-9]*(\.[0-9]*)?$");
                ((Editor)sender).Text = isValid ? args.NewTextValue : args.OldTextValue;
            }
        }
    }
}
