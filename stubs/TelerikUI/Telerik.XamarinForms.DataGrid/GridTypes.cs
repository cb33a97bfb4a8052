// Stand-in for Telerik UI for Xamarin (not served): RadDataGrid's enums, row types and event arguments.
using System;
using Xamarin.Forms;

namespace Telerik.XamarinForms.DataGrid
{
    public enum DataGridSelectionMode
    {
        None,
        Single,
        Multiple,
    }

    /// <summary>Whether a selection highlights the whole row or the tapped cell.</summary>
    public enum DataGridSelectionHighlightMode
    {
        Row,
        Cell,
    }

    /// <summary>How the grid fits its columns into its width.</summary>
    public enum DataGridColumnWidthMode
    {
        Stretch,
        Fit,
    }

    /// <summary>When group rows are shown.</summary>
    public enum DataGridGroupDisplayMode
    {
        Auto,
        Always,
    }

    /// <summary>Whether the user may group rows by dragging column headers.</summary>
    public enum DataGridUserGroupMode
    {
        Auto,
        Enabled,
        Disabled,
    }

    /// <summary>How many columns the user may sort by.</summary>
    public enum DataGridSortingMode
    {
        None,
        Single,
        Multiple,
    }

    /// <summary>A realized row of a grid (no rows are realized here: nothing is rendered).</summary>
    public class DataGridRow : ContentView
    {
        /// <summary>The data item the row shows.</summary>
        public object Item { get; internal set; }
    }

    /// <summary>A realized group row of a grid.</summary>
    public class GroupRow : DataGridRow
    {
    }

    /// <summary>Raised when the grid has rebuilt its data view from its items and descriptors.</summary>
    public class DataBindingCompleteEventArgs : EventArgs
    {
    }

    /// <summary>A cell of the grid: the data item behind it and its column (null for a whole row).</summary>
    public class DataGridCellInfo
    {
        public DataGridCellInfo(object boundObject, DataGridColumn column)
        {
            BoundObject = boundObject;
            Column = column;
        }

        public object BoundObject { get; }
        public DataGridColumn Column { get; }
    }
}

namespace Telerik.XamarinForms.DataGrid.Events
{
    /// <summary>A row whose item appeared in the grid's data view for the first time.</summary>
    public class RowLoadedEventArgs : EventArgs
    {
        public RowLoadedEventArgs(DataGridCellInfo cell)
        {
            Cell = cell;
        }

        public DataGridCellInfo Cell { get; }
    }
}
