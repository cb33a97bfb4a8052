// Stand-in for Telerik UI for Xamarin (not served): RadTreeView, a view that holds a tree of items, expands, collapses, selects and runs its commands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Telerik.XamarinForms.Common;
using Telerik.XamarinForms.Common.Internal;
using Telerik.XamarinForms.DataControls.TreeView;
using Telerik.XamarinForms.DataControls.TreeView.Commands;
using Xamarin.Forms;

namespace Telerik.XamarinForms.DataControls
{
    /// <summary>
    /// A tree. The roots are the <see cref="ItemsSource"/> items; the children of an item come from the first
    /// <see cref="Descriptors"/> entry whose TargetType the item is (its ItemsSourcePath property). Items start
    /// collapsed. Expanding an item that has no children yet runs the LoadChildrenOnDemand commands. SelectedItem binds
    /// two-way. Nothing is rendered; a host drives taps with <see cref="SimulateItemTap"/> and reads
    /// <see cref="GetDisplayedItems"/>.
    /// </summary>
    public class RadTreeView : RadDataControlBase
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(RadTreeView));

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(RadTreeView));

        public static readonly BindableProperty ItemStyleProperty =
            BindableProperty.Create(nameof(ItemStyle), typeof(TreeViewItemStyle), typeof(RadTreeView), null,
                propertyChanged: (b, o, n) => BindingContextFlow.Inherit(n as BindableObject, b.BindingContext));

        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(RadTreeView), null, BindingMode.TwoWay);

        public static readonly BindableProperty SelectionModeProperty =
            BindableProperty.Create(nameof(SelectionMode), typeof(SelectionMode), typeof(RadTreeView), SelectionMode.Single,
                propertyChanged: (b, o, n) => { if ((SelectionMode)n == SelectionMode.None) ((RadTreeView)b).SelectedItem = null; });

        private readonly HashSet<object> _expanded = new HashSet<object>(ReferenceComparer.Instance);
        private readonly ConditionalWeakTable<object, TreeViewDataItem> _dataItems = new ConditionalWeakTable<object, TreeViewDataItem>();
        private readonly OwnedCollection<ControlCommandBase<RadTreeView>> _commands;
        private readonly OwnedCollection<TreeViewDescriptor> _descriptors;

        public RadTreeView()
        {
            _commands = new OwnedCollection<ControlCommandBase<RadTreeView>>(this,
                c => { if (c != null) c.Owner = this; },
                c => { if (c != null && ReferenceEquals(c.Owner, this)) c.Owner = null; });
            _descriptors = new OwnedCollection<TreeViewDescriptor>(this);
        }

        public event EventHandler<TreeViewItemEventArgs> ItemTapped;
        public event EventHandler<TreeViewItemEventArgs> ItemExpanded;
        public event EventHandler<TreeViewItemEventArgs> ItemCollapsed;

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public TreeViewItemStyle ItemStyle
        {
            get => (TreeViewItemStyle)GetValue(ItemStyleProperty);
            set => SetValue(ItemStyleProperty, value);
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public SelectionMode SelectionMode
        {
            get => (SelectionMode)GetValue(SelectionModeProperty);
            set => SetValue(SelectionModeProperty, value);
        }

        /// <summary>Where the children of each item type are (each takes the tree's BindingContext).</summary>
        public ObservableCollection<TreeViewDescriptor> Descriptors => _descriptors;

        /// <summary>The tree's commands (each takes the tree's BindingContext).</summary>
        public ObservableCollection<ControlCommandBase<RadTreeView>> Commands => _commands;

        /// <summary>Expands the data item (see the class summary for load on demand) and raises <see cref="ItemExpanded"/>.</summary>
        public void Expand(object item)
        {
            item = Unwrap(item);
            if (item == null || !_expanded.Add(item)) return;
            if (!GetChildren(item).Cast<object>().Any())
            {
                var context = new TreeViewLoadOnDemandCommandContext(item);
                RunCommands(TreeViewCommandId.LoadChildrenOnDemand, context, out _);
            }
            ItemExpanded?.Invoke(this, new TreeViewItemEventArgs(item));
        }

        /// <summary>Collapses the data item and raises <see cref="ItemCollapsed"/>.</summary>
        public void Collapse(object item)
        {
            item = Unwrap(item);
            if (item == null || !_expanded.Remove(item)) return;
            ItemCollapsed?.Invoke(this, new TreeViewItemEventArgs(item));
        }

        /// <summary>Whether the data item is expanded.</summary>
        public bool IsExpanded(object item)
        {
            item = Unwrap(item);
            return item != null && _expanded.Contains(item);
        }

        /// <summary>Stand-in only: the nodes a person would see, top to bottom (children follow only expanded items).</summary>
        public IReadOnlyList<TreeViewDataItem> GetDisplayedItems()
        {
            var result = new List<TreeViewDataItem>();
            if (ItemsSource != null)
                foreach (var root in ItemsSource) AddDisplayed(root, 0, result);
            return result;
        }

        /// <summary>
        /// Stand-in only: a tap on an item (data item or <see cref="TreeViewDataItem"/>). Raises <see cref="ItemTapped"/>,
        /// runs the ItemTap commands with the item's <see cref="TreeViewDataItem"/>, then, unless a custom command ran
        /// or a user command with SuppressDefaultCommand did, selects the item (unless SelectionMode is None) and
        /// toggles it between expanded and collapsed. Ignored while the tree is disabled.
        /// </summary>
        public void SimulateItemTap(object item)
        {
            item = Unwrap(item);
            if (!IsEnabled || item == null) return;
            ItemTapped?.Invoke(this, new TreeViewItemEventArgs(item));
            RunCommands(TreeViewCommandId.ItemTap, GetDataItem(item, null), out var suppressDefault);
            if (suppressDefault) return;
            if (SelectionMode != SelectionMode.None) SelectedItem = item;
            if (IsExpanded(item)) Collapse(item);
            else Expand(item);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            _commands.PropagateBindingContext();
            _descriptors.PropagateBindingContext();
            BindingContextFlow.Inherit(ItemStyle, BindingContext);
        }

        private void RunCommands(TreeViewCommandId id, object parameter, out bool suppressDefault)
        {
            suppressDefault = false;
            foreach (var command in _commands.OfType<TreeViewCommand>().Where(c => c.Id == id).ToList())
            {
                if (!command.CanExecute(parameter)) continue;
                command.Execute(parameter);
                if (!(command is TreeViewUserCommand user) || user.SuppressDefaultCommand) suppressDefault = true;
            }
        }

        private void AddDisplayed(object item, int level, List<TreeViewDataItem> result)
        {
            result.Add(GetDataItem(item, level));
            if (!IsExpanded(item)) return;
            foreach (var child in GetChildren(item)) AddDisplayed(child, level + 1, result);
        }

        /// <summary>The node of an item (one per item); a known level (from a walk of the tree) is recorded on it.</summary>
        private TreeViewDataItem GetDataItem(object item, int? level)
        {
            var dataItem = _dataItems.GetValue(item, i => new TreeViewDataItem(this, i, level ?? 0));
            if (level.HasValue) dataItem.Level = level.Value;
            return dataItem;
        }

        private IEnumerable GetChildren(object item)
        {
            if (item == null) return Enumerable.Empty<object>();
            var descriptor = _descriptors.FirstOrDefault(d => d != null && (d.TargetType == null || d.TargetType.IsInstanceOfType(item)));
            if (descriptor == null || string.IsNullOrEmpty(descriptor.ItemsSourcePath)) return Enumerable.Empty<object>();
            var children = PropertyPathReader.Read(item, descriptor.ItemsSourcePath);
            return children is IEnumerable enumerable && !(children is string) ? enumerable : Enumerable.Empty<object>();
        }

        private static object Unwrap(object item) => item is TreeViewDataItem dataItem ? dataItem.Item : item;

        private sealed class ReferenceComparer : IEqualityComparer<object>
        {
            public static readonly ReferenceComparer Instance = new ReferenceComparer();
            public new bool Equals(object x, object y) => ReferenceEquals(x, y);
            public int GetHashCode(object obj) => RuntimeHelpers.GetHashCode(obj);
        }
    }
}
