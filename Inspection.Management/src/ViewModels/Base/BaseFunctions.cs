using System;
using System.Net;
using System.Text.RegularExpressions;

namespace Inspection.Management.ViewModels
{
    /// <summary>
    /// Helpers the view models call by this name (ViewQuestionListViewModel, QuestionsTabItemViewModel).
    /// </summary>
    public static class BaseFunctions
    {
        /// <summary>The text of an HTML fragment: line breaks kept as new lines, tags dropped, entities decoded.</summary>
        public static string HtmlToPlainText(string html)
        {
            if (string.IsNullOrWhiteSpace(html))
            {
                return html;
            }
            var text = Regex.Replace(html, @"<(br|BR)\s{0,1}\/{0,1}>", Environment.NewLine);
            text = Regex.Replace(text, "<[^>]*(>|$)", string.Empty);
            return WebUtility.HtmlDecode(text);
        }
    }
}
