// Stand-in for Telerik Document Processing (not served): the content editor, text blocks and the line layout that wraps their text.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Telerik.Documents.Core.Fonts;
using Telerik.Documents.Primitives;
using Telerik.Windows.Documents.Fixed.Model.ColorSpaces;
using Telerik.Windows.Documents.Fixed.Model.Editing.Flow;
using Telerik.Windows.Documents.Fixed.Model.Editing.Tables;

namespace Telerik.Windows.Documents.Fixed.Model.Editing
{
    // Draws onto one page. Everything drawn is placed relative to Position, which Translate sets (not adds to).
    public sealed class FixedContentEditor
    {
        private readonly RadFixedPage page;

        public FixedContentEditor(RadFixedPage page)
        {
            this.page = page ?? throw new ArgumentNullException(nameof(page));
        }

        public EditorPosition Position { get; } = new EditorPosition();

        public void DrawBlock(Block block)
        {
            if (block == null)
            {
                throw new ArgumentNullException(nameof(block));
            }
            List<TextLine> lines = block.Layout(double.PositiveInfinity);
            if (block.BackgroundColor != null)
            {
                page.Content.Add(new RectContent(Position.X, Position.Y, TextLine.MaxWidth(lines), TextLine.TotalHeight(lines), block.BackgroundColor));
            }
            block.Draw(page.Content, lines, Position.X, Position.Y, double.PositiveInfinity);
        }

        public void DrawTable(Table table, Size availableSize)
        {
            if (table == null)
            {
                throw new ArgumentNullException(nameof(table));
            }
            table.Draw(page.Content, Position.X, Position.Y, availableSize.Width);
        }

        public void DrawLine(Point point1, Point point2)
        {
            page.Content.Add(new LineContent(Position.X + point1.X, Position.Y + point1.Y, Position.X + point2.X, Position.Y + point2.Y, 1, new RgbColor(0, 0, 0)));
        }
    }

    public sealed class EditorPosition
    {
        internal EditorPosition()
        {
        }

        internal double X { get; private set; }

        internal double Y { get; private set; }

        public void Translate(double offsetX, double offsetY)
        {
            X = offsetX;
            Y = offsetY;
        }
    }

    public sealed class Border
    {
        public Border(double thickness, RgbColor color)
        {
            Thickness = thickness;
            Color = color;
        }

        internal double Thickness { get; }

        internal RgbColor Color { get; }
    }

    // The font used by Block.InsertText(string) and the size used by every InsertText.
    public sealed class TextProperties
    {
        private FontFamily family = new FontFamily("Calibri");
        private FontWeight weight = FontWeights.Normal;

        internal TextProperties()
        {
        }

        public double FontSize { get; set; } = 12;

        /// <summary>
        /// In this stub TrySetFont ignores fontStyle, so italic text is drawn upright, and it
        /// returns false only for a null family. Telerik's TextProperties applies the requested
        /// style.
        /// </summary>
        public bool TrySetFont(FontFamily fontFamily, FontStyle fontStyle, FontWeight fontWeight)
        {
            if (fontFamily == null)
            {
                return false;
            }
            family = fontFamily;
            weight = fontWeight;
            return true;
        }

        internal FontSpec Font(FontFamily fontFamily, FontWeight fontWeight) => new FontSpec(fontFamily ?? family, FontSize, fontWeight);

        internal FontSpec Font() => new FontSpec(family, FontSize, weight);
    }

    // Text runs laid out top to bottom; '\n' starts a new line and text wraps at word boundaries when the width is bounded.
    public sealed class Block
    {
        private static readonly Regex Words = new Regex(@"\S+\s*|\s+");
        private readonly List<KeyValuePair<string, FontSpec>> runs = new List<KeyValuePair<string, FontSpec>>();

        public TextProperties TextProperties { get; } = new TextProperties();

        public HorizontalAlignment HorizontalAlignment { get; set; }

        /// <summary>
        /// In this stub VerticalAlignment is stored but never read by Layout or Draw. Telerik's
        /// Block uses it to place its text vertically within the size it is drawn into.
        /// </summary>
        public VerticalAlignment VerticalAlignment { get; set; }

        public RgbColor BackgroundColor { get; set; }

        /// <summary>
        /// The fontStyle argument is ignored here, so a run never becomes italic. Telerik's Block
        /// gives the inserted run the style passed in.
        /// </summary>
        public void InsertText(FontFamily fontFamily, FontStyle fontStyle, FontWeight fontWeight, string text)
        {
            runs.Add(new KeyValuePair<string, FontSpec>(text ?? "", TextProperties.Font(fontFamily, fontWeight)));
        }

        public void InsertText(string text)
        {
            runs.Add(new KeyValuePair<string, FontSpec>(text ?? "", TextProperties.Font()));
        }

        public Size Measure()
        {
            List<TextLine> lines = Layout(double.PositiveInfinity);
            return new Size(TextLine.MaxWidth(lines), TextLine.TotalHeight(lines));
        }

        // A block with no text inserted has no lines (height 0); inserted empty text still makes one line.
        internal List<TextLine> Layout(double maxWidth)
        {
            var lines = new List<TextLine>();
            foreach (KeyValuePair<string, FontSpec> run in runs)
            {
                string[] parts = run.Key.Replace("\r\n", "\n").Split('\n');
                for (int i = 0; i < parts.Length; i++)
                {
                    if (lines.Count == 0 || i > 0)
                    {
                        lines.Add(new TextLine());
                    }
                    lines[lines.Count - 1].Touch(run.Value);
                    foreach (Match word in Words.Matches(parts[i]))
                    {
                        AddWord(lines, word.Value, run.Value, maxWidth);
                    }
                }
            }
            foreach (TextLine line in lines)
            {
                line.TrimEnd();
            }
            return lines;
        }

        internal void Draw(List<PageContent> content, List<TextLine> lines, double x, double y, double width)
        {
            double top = y;
            foreach (TextLine line in lines)
            {
                double left = x;
                if (HorizontalAlignment == HorizontalAlignment.Center && !double.IsInfinity(width))
                {
                    left += (width - line.Width) / 2;
                }
                foreach (TextPiece piece in line.Pieces.Where(p => p.Text.Trim().Length > 0))
                {
                    content.Add(new TextContent(left + piece.X, top, piece.Width, piece.Text, piece.Font));
                }
                top += line.Height;
            }
        }

        private static void AddWord(List<TextLine> lines, string word, FontSpec font, double maxWidth)
        {
            TextLine line = lines[lines.Count - 1];
            if (line.Width > 0 && line.Width + PdfFonts.Width(word.TrimEnd(), font) > maxWidth)
            {
                if (word.Trim().Length == 0)
                {
                    return;
                }
                lines.Add(line = new TextLine());
                line.Touch(font);
            }
            // A word longer than a whole line is cut where it stops fitting.
            while (line.Width == 0 && word.Length > 1 && PdfFonts.Width(word.TrimEnd(), font) > maxWidth)
            {
                int fit = Fit(word, font, maxWidth);
                line.Add(word.Substring(0, fit), font);
                word = word.Substring(fit);
                lines.Add(line = new TextLine());
                line.Touch(font);
            }
            line.Add(word, font);
        }

        private static int Fit(string word, FontSpec font, double maxWidth)
        {
            int low = 1;
            int high = word.Length - 1;
            while (low < high)
            {
                int middle = (low + high + 1) / 2;
                if (PdfFonts.Width(word.Substring(0, middle), font) <= maxWidth)
                {
                    low = middle;
                }
                else
                {
                    high = middle - 1;
                }
            }
            return low;
        }
    }

    internal sealed class TextPiece
    {
        internal string Text;
        internal FontSpec Font;
        internal double X;
        internal double Width;
    }

    // One laid-out line: its pieces (x relative to the line start), width and height (1.2 x the largest font size on it).
    internal sealed class TextLine
    {
        private const double LineSpacing = 1.2;

        internal List<TextPiece> Pieces { get; } = new List<TextPiece>();

        internal double Width { get; private set; }

        internal double Height { get; private set; }

        internal static double MaxWidth(List<TextLine> lines) => lines.Count == 0 ? 0 : lines.Max(l => l.Width);

        internal static double TotalHeight(List<TextLine> lines) => lines.Sum(l => l.Height);

        internal void Touch(FontSpec font)
        {
            Height = Math.Max(Height, font.Size * LineSpacing);
        }

        internal void Add(string text, FontSpec font)
        {
            double width = PdfFonts.Width(text, font);
            TextPiece last = Pieces.Count > 0 ? Pieces[Pieces.Count - 1] : null;
            if (last != null && last.Font.SameAs(font))
            {
                last.Text += text;
                last.Width += width;
            }
            else
            {
                Pieces.Add(new TextPiece { Text = text, Font = font, X = Width, Width = width });
            }
            Width += width;
        }

        // Trailing blanks take no room, so centring and widths ignore them.
        internal void TrimEnd()
        {
            if (Pieces.Count == 0)
            {
                return;
            }
            TextPiece last = Pieces[Pieces.Count - 1];
            string trimmed = last.Text.TrimEnd();
            if (trimmed.Length == last.Text.Length)
            {
                return;
            }
            double width = PdfFonts.Width(trimmed, last.Font);
            Width -= last.Width - width;
            last.Text = trimmed;
            last.Width = width;
        }
    }
}

namespace Telerik.Windows.Documents.Fixed.Model.Editing.Flow
{
    /// <summary>
    /// This stub offers only Left and Center, while Telerik's HorizontalAlignment also has Right.
    /// </summary>
    public enum HorizontalAlignment
    {
        Left,
        Center,
    }

    public enum VerticalAlignment
    {
        Top,
        Center,
    }

    // Named by a using alias in the app but never used.
    public sealed class Group
    {
        private Group()
        {
        }
    }

    // Named by a using alias in the app but never used.
    public sealed class Paragraph
    {
        private Paragraph()
        {
        }
    }
}
