// Stand-in for Telerik Document Processing (not served): the fixed document, its pages, and the drawing records a page keeps.
using System.Collections;
using System.Collections.Generic;
using Telerik.Documents.Core.Fonts;
using Telerik.Windows.Documents.Fixed.Model.ColorSpaces;

namespace Telerik.Windows.Documents.Fixed.Model
{
    public sealed class RadFixedDocument
    {
        public RadFixedDocument()
        {
            Pages = new PageCollection();
        }

        public PageCollection Pages { get; }
    }

    public sealed class PageCollection : IEnumerable<RadFixedPage>
    {
        private readonly List<RadFixedPage> pages = new List<RadFixedPage>();

        internal PageCollection()
        {
        }

        public int Count => pages.Count;

        public RadFixedPage this[int index] => pages[index];

        public RadFixedPage AddPage()
        {
            var page = new RadFixedPage();
            pages.Add(page);
            return page;
        }

        public int IndexOf(RadFixedPage page) => pages.IndexOf(page);

        public IEnumerator<RadFixedPage> GetEnumerator() => pages.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    // A Letter page, 816 x 1056 DIP (8.5 x 11 inch); what is drawn on it is kept in order, in page coordinates (DIP, y down).
    public sealed class RadFixedPage
    {
        internal RadFixedPage()
        {
        }

        /// <summary>
        /// In this stub every page is fixed at 816 x 1056 and cannot be resized, unlike Telerik's
        /// RadFixedPage, whose Size property can be set.
        /// </summary>
        internal double Width => 816;

        internal double Height => 1056;

        internal List<PageContent> Content { get; } = new List<PageContent>();
    }

    internal abstract class PageContent
    {
    }

    // One line (or line piece) of text; X/Y is its top-left corner.
    internal sealed class TextContent : PageContent
    {
        internal TextContent(double x, double y, double width, string text, FontSpec font)
        {
            X = x;
            Y = y;
            Width = width;
            Text = text;
            Font = font;
        }

        internal double X { get; }

        internal double Y { get; }

        internal double Width { get; }

        internal string Text { get; }

        internal FontSpec Font { get; }
    }

    internal sealed class RectContent : PageContent
    {
        internal RectContent(double x, double y, double width, double height, RgbColor fill)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
            Fill = fill;
        }

        internal double X { get; }

        internal double Y { get; }

        internal double Width { get; }

        internal double Height { get; }

        internal RgbColor Fill { get; }
    }

    internal sealed class LineContent : PageContent
    {
        internal LineContent(double x1, double y1, double x2, double y2, double thickness, RgbColor color)
        {
            X1 = x1;
            Y1 = y1;
            X2 = x2;
            Y2 = y2;
            Thickness = thickness;
            Color = color;
        }

        internal double X1 { get; }

        internal double Y1 { get; }

        internal double X2 { get; }

        internal double Y2 { get; }

        internal double Thickness { get; }

        internal RgbColor Color { get; }
    }
}
