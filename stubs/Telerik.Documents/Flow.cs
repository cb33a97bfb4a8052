// Stand-in for Telerik Document Processing (not served): HTML import into a flow document of paragraphs, and its plain-text export.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Telerik.Windows.Documents.Flow.Model;

namespace Telerik.Windows.Documents.Flow.Model
{
    // Paragraphs of plain text; a paragraph may hold '\n' line breaks (from <br>).
    public sealed class RadFlowDocument
    {
        internal RadFlowDocument(List<string> paragraphs)
        {
            Paragraphs = paragraphs;
        }

        internal List<string> Paragraphs { get; }
    }
}

namespace Telerik.Windows.Documents.Flow.FormatProviders.Html
{
    public sealed class HtmlFormatProvider
    {
        private const char ParagraphBreak = '\u2029';
        private static readonly Regex Invisible = new Regex(@"<(script|style|head|title)\b[^>]*>.*?</\1\s*>|<!--.*?-->", RegexOptions.Singleline | RegexOptions.IgnoreCase);
        private static readonly Regex LineBreak = new Regex(@"<br\b[^>]*>", RegexOptions.IgnoreCase);
        private static readonly Regex BlockTag = new Regex(@"</?(p|div|h[1-6]|li|ul|ol|dl|dt|dd|tr|table|thead|tbody|tfoot|blockquote|pre|hr|section|article|header|footer|nav|address|figure|body|html)\b[^>]*>", RegexOptions.IgnoreCase);
        private static readonly Regex Tag = new Regex(@"<[^>]*>");

        // Source whitespace collapses as in a browser, <br> becomes a line break, block elements separate paragraphs,
        // other tags are dropped and entities decoded.
        public RadFlowDocument Import(string html)
        {
            string text = Invisible.Replace(html ?? "", "");
            text = Regex.Replace(text, @"\s+", " ");
            text = LineBreak.Replace(text, "\n");
            text = BlockTag.Replace(text, ParagraphBreak.ToString());
            text = WebUtility.HtmlDecode(Tag.Replace(text, "")).Replace('\u00A0', ' ');
            List<string> paragraphs = text.Split(ParagraphBreak)
                .Select(p => string.Join("\n", p.Trim().Split('\n').Select(line => line.Trim())))
                .Where(p => p.Length > 0)
                .ToList();
            return new RadFlowDocument(paragraphs);
        }
    }
}

namespace Telerik.Windows.Documents.Flow.FormatProviders.Txt
{
    public sealed class TxtFormatProvider
    {
        // Paragraphs and line breaks both end up as Environment.NewLine.
        public string Export(RadFlowDocument document)
        {
            if (document == null)
            {
                throw new ArgumentNullException(nameof(document));
            }
            return string.Join(Environment.NewLine, document.Paragraphs.Select(p => p.Replace("\n", Environment.NewLine)));
        }
    }
}
