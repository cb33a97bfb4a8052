// Stand-in for Telerik UI for Xamarin (not served): the item style, expand indicator, data item and event arguments of RadTreeView.
using System;
using Telerik.XamarinForms.Common;
using Xamarin.Forms;

namespace Telerik.XamarinForms.DataControls.TreeView
{
    /// <summary>Background and border of tree items.</summary>
    public class TreeViewItemStyle : ItemStyleBase
    {
    }

    /// <summary>The expand/collapse glyph of a tree item: a <see cref="Label"/> with the two symbols it switches between.</summary>
    public class ExpandCollapseIndicator : Label
    {
        public static readonly BindableProperty ExpandedSymbolProperty =
            BindableProperty.Create(nameof(ExpandedSymbol), typeof(string), typeof(ExpandCollapseIndicator), "\u25BE");

        public static readonly BindableProperty CollapsedSymbolProperty =
            BindableProperty.Create(nameof(CollapsedSymbol), typeof(string), typeof(ExpandCollapseIndicator), "\u25B8");

        public string ExpandedSymbol
        {
            get => (string)GetValue(ExpandedSymbolProperty);
            set => SetValue(ExpandedSymbolProperty, value);
        }

        public string CollapsedSymbol
        {
            get => (string)GetValue(CollapsedSymbolProperty);
            set => SetValue(CollapsedSymbolProperty, value);
        }
    }

    /// <summary>A node of a RadTreeView: the data item, its depth (0 for roots) and whether it is expanded.</summary>
    public class TreeViewDataItem
    {
        private readonly RadTreeView _owner;

        internal TreeViewDataItem(RadTreeView owner, object item, int level)
        {
            _owner = owner;
            Item = item;
            Level = level;
        }

        public object Item { get; }

        public int Level { get; internal set; }

        public bool IsExpanded => _owner.IsExpanded(Item);

        public override string ToString() => Convert.ToString(Item);
    }

    /// <summary>The data item a tree event is about.</summary>
    public class TreeViewItemEventArgs : EventArgs
    {
        public TreeViewItemEventArgs(object item)
        {
            Item = item;
        }

        public object Item { get; }
    }
}
