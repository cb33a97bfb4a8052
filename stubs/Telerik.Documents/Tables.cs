// Stand-in for Telerik Document Processing (not served): tables, rows and cells, their collections, and the grid layout that measures and draws them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Telerik.Documents.Primitives;
using Telerik.Windows.Documents.Fixed.Model;
using Telerik.Windows.Documents.Fixed.Model.ColorSpaces;
using Telerik.Windows.Documents.Fixed.Model.Editing;
using Telerik.Windows.Documents.Fixed.Model.Editing.Collections;
using Telerik.Windows.Documents.Fixed.Model.Editing.Flow;
using Telerik.Windows.Documents.Fixed.Model.Editing.Tables;

namespace Telerik.Windows.Documents.Fixed.Model.Editing.Tables
{
    /// <summary>
    /// Rows, cells and blocks are made only through their collections, whose constructors are
    /// internal. Measure builds a TableLayout with unlimited width and returns the summed column
    /// widths and row heights. Draw builds a layout at the available width and adds fills, block
    /// backgrounds, borders and text to the page content in that order. TableLayout first gives
    /// each cell its column index from the spans before it. It then widens columns, taking cells
    /// with smaller spans first, so a spanning cell adds only what the columns it covers still
    /// lack. If the total is wider than a positive finite width, every column is scaled by the same
    /// factor: columns of 100 and 300 at a width of 200 become 50 and 150. Each cell's blocks are
    /// then laid out at the cell width minus padding, and the tallest cell in a row sets that row's
    /// height.
    /// </summary>
    public sealed class Table
    {
        public TableRowCollection Rows { get; } = new TableRowCollection();

        public Size Measure()
        {
            var layout = new TableLayout(this, double.PositiveInfinity);
            return new Size(layout.Width, layout.Height);
        }

        internal void Draw(List<PageContent> content, double x, double y, double availableWidth)
        {
            new TableLayout(this, availableWidth).Draw(content, x, y);
        }
    }

    public sealed class TableRow
    {
        internal TableRow()
        {
        }

        public TableCellCollection Cells { get; } = new TableCellCollection();
    }

    public sealed class TableCell
    {
        internal TableCell()
        {
        }

        public BlockCollection Blocks { get; } = new BlockCollection();

        public Thickness Padding { get; set; }

        public double? PreferredWidth { get; set; }

        public TableCellBorders Borders { get; set; }

        public int ColumnSpan { get; set; } = 1;

        public RgbColor Background { get; set; }
    }

    public sealed class TableCellBorders
    {
        public TableCellBorders(Border left, Border top, Border right, Border bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        internal Border Left { get; }

        internal Border Top { get; }

        internal Border Right { get; }

        internal Border Bottom { get; }
    }

    // Cells sit on a column grid: a column is as wide as its widest single-column cell (PreferredWidth, else its text),
    // a spanning cell widens its last column if it needs more, and a row is as tall as its tallest cell.
    internal sealed class TableLayout
    {
        private readonly List<CellLayout> cells = new List<CellLayout>();
        private readonly List<double> columnWidths = new List<double>();
        private readonly List<double> rowHeights = new List<double>();

        internal TableLayout(Table table, double maxWidth)
        {
            foreach (TableRow row in table.Rows.Where(r => r != null))
            {
                int column = 0;
                foreach (TableCell cell in row.Cells.Items)
                {
                    var layout = new CellLayout { Cell = cell, Row = rowHeights.Count, Column = column, Span = Math.Max(1, cell.ColumnSpan) };
                    cells.Add(layout);
                    column += layout.Span;
                }
                rowHeights.Add(0);
            }
            foreach (CellLayout c in cells.OrderBy(c => c.Span))
            {
                while (columnWidths.Count < c.Column + c.Span)
                {
                    columnWidths.Add(0);
                }
                double wanted = c.Cell.PreferredWidth ?? NaturalWidth(c.Cell);
                double have = Sum(columnWidths, c.Column, c.Span);
                if (wanted > have)
                {
                    columnWidths[c.Column + c.Span - 1] += wanted - have;
                }
            }
            double total = columnWidths.Sum();
            if (!double.IsInfinity(maxWidth) && maxWidth > 0 && total > maxWidth)
            {
                for (int i = 0; i < columnWidths.Count; i++)
                {
                    columnWidths[i] *= maxWidth / total;
                }
            }
            foreach (CellLayout c in cells)
            {
                Thickness padding = c.Cell.Padding;
                c.X = Sum(columnWidths, 0, c.Column);
                c.Width = Sum(columnWidths, c.Column, c.Span);
                double contentWidth = Math.Max(0, c.Width - padding.Left - padding.Right);
                c.Blocks = c.Cell.Blocks.Items.Select(b => (b, b.Layout(contentWidth))).ToList();
                c.ContentHeight = c.Blocks.Sum(b => TextLine.TotalHeight(b.Item2));
                rowHeights[c.Row] = Math.Max(rowHeights[c.Row], padding.Top + c.ContentHeight + padding.Bottom);
            }
            foreach (CellLayout c in cells)
            {
                c.Y = Sum(rowHeights, 0, c.Row);
                c.Height = rowHeights[c.Row];
            }
        }

        internal double Width => columnWidths.Sum();

        internal double Height => rowHeights.Sum();

        // Fills first, then borders, then text, so no fill hides a neighbour's border.
        internal void Draw(List<PageContent> content, double x, double y)
        {
            foreach (CellLayout c in cells.Where(c => c.Cell.Background != null))
            {
                content.Add(new RectContent(x + c.X, y + c.Y, c.Width, c.Height, c.Cell.Background));
            }
            foreach (CellLayout c in cells)
            {
                double top = y + ContentTop(c);
                foreach ((Block block, List<TextLine> lines) in c.Blocks)
                {
                    double height = TextLine.TotalHeight(lines);
                    if (block.BackgroundColor != null && height > 0)
                    {
                        content.Add(new RectContent(x + c.X + c.Cell.Padding.Left, top, ContentWidth(c), height, block.BackgroundColor));
                    }
                    top += height;
                }
            }
            foreach (CellLayout c in cells.Where(c => c.Cell.Borders != null))
            {
                double left = x + c.X, top = y + c.Y, right = left + c.Width, bottom = top + c.Height;
                AddBorder(content, c.Cell.Borders.Left, left, top, left, bottom);
                AddBorder(content, c.Cell.Borders.Top, left, top, right, top);
                AddBorder(content, c.Cell.Borders.Right, right, top, right, bottom);
                AddBorder(content, c.Cell.Borders.Bottom, left, bottom, right, bottom);
            }
            foreach (CellLayout c in cells)
            {
                double top = y + ContentTop(c);
                foreach ((Block block, List<TextLine> lines) in c.Blocks)
                {
                    block.Draw(content, lines, x + c.X + c.Cell.Padding.Left, top, ContentWidth(c));
                    top += TextLine.TotalHeight(lines);
                }
            }
        }

        private static double ContentWidth(CellLayout c) => Math.Max(0, c.Width - c.Cell.Padding.Left - c.Cell.Padding.Right);

        // Top of the cell's text: below the top padding, or centred in the row when the first block asks for it.
        private static double ContentTop(CellLayout c)
        {
            double top = c.Y + c.Cell.Padding.Top;
            if (c.Blocks.Count > 0 && c.Blocks[0].Item1.VerticalAlignment == VerticalAlignment.Center)
            {
                top += Math.Max(0, (c.Height - c.Cell.Padding.Top - c.Cell.Padding.Bottom - c.ContentHeight) / 2);
            }
            return top;
        }

        private static void AddBorder(List<PageContent> content, Border border, double x1, double y1, double x2, double y2)
        {
            if (border != null && border.Thickness > 0 && border.Color != null)
            {
                content.Add(new LineContent(x1, y1, x2, y2, border.Thickness, border.Color));
            }
        }

        private static double NaturalWidth(TableCell cell)
        {
            double text = cell.Blocks.Items.Select(b => TextLine.MaxWidth(b.Layout(double.PositiveInfinity))).DefaultIfEmpty(0).Max();
            return text + cell.Padding.Left + cell.Padding.Right;
        }

        private static double Sum(List<double> values, int start, int count) => values.Skip(start).Take(count).Sum();

        private sealed class CellLayout
        {
            internal TableCell Cell;
            internal int Row;
            internal int Column;
            internal int Span;
            internal double X;
            internal double Y;
            internal double Width;
            internal double Height;
            internal double ContentHeight;
            internal List<(Block, List<TextLine>)> Blocks;
        }
    }
}

namespace Telerik.Windows.Documents.Fixed.Model.Editing.Collections
{
    public sealed class TableRowCollection : IEnumerable<TableRow>
    {
        private readonly List<TableRow> rows = new List<TableRow>();

        internal TableRowCollection()
        {
        }

        public TableRow AddTableRow()
        {
            var row = new TableRow();
            rows.Add(row);
            return row;
        }

        // A row may be in several tables at once; the app copies rows into new tables page by page.
        public void Add(TableRow row)
        {
            rows.Add(row);
        }

        public IEnumerator<TableRow> GetEnumerator() => rows.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public sealed class TableCellCollection
    {
        internal TableCellCollection()
        {
        }

        internal List<TableCell> Items { get; } = new List<TableCell>();

        public TableCell AddTableCell()
        {
            var cell = new TableCell();
            Items.Add(cell);
            return cell;
        }
    }

    public sealed class BlockCollection
    {
        internal BlockCollection()
        {
        }

        internal List<Block> Items { get; } = new List<Block>();

        public Block AddBlock()
        {
            var block = new Block();
            Items.Add(block);
            return block;
        }
    }
}
