// Stand-in for Telerik Document Processing (not served): exports a fixed document as PDF (through PDFsharp) or as plain text.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using Telerik.Documents.Core.Fonts;
using Telerik.Windows.Documents.Fixed.Model;
using Telerik.Windows.Documents.Fixed.Model.ColorSpaces;

namespace Telerik.Windows.Documents.Fixed.FormatProviders.Pdf
{
    public sealed class PdfFormatProvider
    {
        // Writes the PDF to output and leaves the stream open. Page coordinates are DIP, drawn 1:1 in PDFsharp's Presentation unit.
        public void Export(RadFixedDocument document, Stream output)
        {
            if (document == null)
            {
                throw new ArgumentNullException(nameof(document));
            }
            if (output == null)
            {
                throw new ArgumentNullException(nameof(output));
            }
            using (var pdf = new PdfDocument())
            {
                foreach (RadFixedPage page in document.Pages)
                {
                    PdfPage pdfPage = pdf.AddPage();
                    pdfPage.Width = XUnit.FromPresentation(page.Width);
                    pdfPage.Height = XUnit.FromPresentation(page.Height);
                    using (XGraphics graphics = XGraphics.FromPdfPage(pdfPage, XGraphicsUnit.Presentation))
                    {
                        foreach (PageContent item in page.Content)
                        {
                            Draw(graphics, item);
                        }
                    }
                }
                if (pdf.PageCount == 0)
                {
                    pdf.AddPage();
                }
                pdf.Save(output, false);
            }
        }

        private static void Draw(XGraphics graphics, PageContent item)
        {
            switch (item)
            {
                case RectContent rect:
                    graphics.DrawRectangle(new XSolidBrush(ToXColor(rect.Fill)), rect.X, rect.Y, rect.Width, rect.Height);
                    break;
                case LineContent line:
                    graphics.DrawLine(new XPen(ToXColor(line.Color), line.Thickness), line.X1, line.Y1, line.X2, line.Y2);
                    break;
                case TextContent text:
                    // This stub always draws text in black, whereas Telerik fills text with the
                    // fill colour set in the editor's graphic properties.
                    graphics.DrawString(text.Text, PdfFonts.Get(text.Font), XBrushes.Black, text.X, text.Y, XStringFormats.TopLeft);
                    break;
            }
        }

        private static XColor ToXColor(RgbColor color) => XColor.FromArgb(color.R, color.G, color.B);
    }
}

namespace Telerik.Windows.Documents.Fixed.FormatProviders.Text
{
    public sealed class TextFormatProviderSettings
    {
        public TextFormatProviderSettings(string linesSeparator, string pagesSeparator)
        {
            LinesSeparator = linesSeparator ?? Environment.NewLine;
            PagesSeparator = pagesSeparator ?? Environment.NewLine;
        }

        internal string LinesSeparator { get; }

        internal string PagesSeparator { get; }
    }

    public sealed class TextFormatProvider
    {
        // Text read top to bottom, left to right: pieces on the same line are joined (with a space where there is a gap),
        // lines by the settings' line separator and pages by its page separator.
        public string Export(RadFixedDocument document, TextFormatProviderSettings settings)
        {
            if (document == null)
            {
                throw new ArgumentNullException(nameof(document));
            }
            settings = settings ?? new TextFormatProviderSettings(null, null);
            var pages = new List<string>();
            foreach (RadFixedPage page in document.Pages)
            {
                IEnumerable<string> lines = page.Content.OfType<TextContent>()
                    .GroupBy(t => Math.Round(t.Y))
                    .OrderBy(g => g.Key)
                    .Select(g => JoinLine(g.OrderBy(t => t.X)));
                pages.Add(string.Join(settings.LinesSeparator, lines));
            }
            return string.Join(settings.PagesSeparator, pages);
        }

        private static string JoinLine(IEnumerable<TextContent> pieces)
        {
            var line = new StringBuilder();
            double end = double.NegativeInfinity;
            foreach (TextContent piece in pieces)
            {
                if (line.Length > 0 && piece.X - end > 1)
                {
                    line.Append(' ');
                }
                line.Append(piece.Text);
                end = piece.X + piece.Width;
            }
            return line.ToString().Trim();
        }
    }
}
