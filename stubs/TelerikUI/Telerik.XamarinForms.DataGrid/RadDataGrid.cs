// Stand-in for Telerik UI for Xamarin (not served): RadDataGrid, a view that holds its items, columns and groups and exposes its data view.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Telerik.XamarinForms.Common.Data;
using Telerik.XamarinForms.Common.Internal;
using Telerik.XamarinForms.DataGrid.Events;
using Xamarin.Forms;

namespace Telerik.XamarinForms.DataGrid
{
    /// <summary>
    /// A grid of items. Its data view (<see cref="GetDataView"/>) is the <see cref="ItemsSource"/> grouped level by
    /// level by <see cref="GroupDescriptors"/> (Telerik.XamarinForms.Common.Data descriptors, groups ordered by key
    /// in each descriptor's SortDirection when the keys are comparable). It is rebuilt when the source (also through
    /// INotifyCollectionChanged), the descriptors or a descriptor's property change; each rebuild raises
    /// <see cref="DataBindingComplete"/>, then <see cref="RowLoaded"/> for every item seen for the first time.
    /// Groups keep their expanded state across rebuilds. With <see cref="AutoGenerateColumns"/> and no columns, a
    /// text column per public readable property of the first item is added. Columns take the grid's BindingContext.
    /// Nothing is rendered; a host taps rows with <see cref="SimulateRowTap"/> and reads <see cref="GetDisplayedItems"/>.
    /// </summary>
    public class RadDataGrid : View
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(RadDataGrid), null,
                propertyChanged: (b, o, n) => ((RadDataGrid)b).OnItemsSourceChanged((IEnumerable)o, (IEnumerable)n));

        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(RadDataGrid), null, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((RadDataGrid)b).OnSelectedItemChanged(n));

        public static readonly BindableProperty SelectionModeProperty =
            BindableProperty.Create(nameof(SelectionMode), typeof(DataGridSelectionMode), typeof(RadDataGrid), DataGridSelectionMode.Single);

        public static readonly BindableProperty SelectionHighlightModeProperty =
            BindableProperty.Create(nameof(SelectionHighlightMode), typeof(DataGridSelectionHighlightMode), typeof(RadDataGrid), DataGridSelectionHighlightMode.Row);

        public static readonly BindableProperty AutoGenerateColumnsProperty =
            BindableProperty.Create(nameof(AutoGenerateColumns), typeof(bool), typeof(RadDataGrid), true);

        public static readonly BindableProperty ColumnWidthModeProperty =
            BindableProperty.Create(nameof(ColumnWidthMode), typeof(DataGridColumnWidthMode), typeof(RadDataGrid), DataGridColumnWidthMode.Stretch);

        public static readonly BindableProperty GroupDisplayModeProperty =
            BindableProperty.Create(nameof(GroupDisplayMode), typeof(DataGridGroupDisplayMode), typeof(RadDataGrid), DataGridGroupDisplayMode.Auto);

        public static readonly BindableProperty UserRowGroupModeProperty =
            BindableProperty.Create(nameof(UserRowGroupMode), typeof(DataGridUserGroupMode), typeof(RadDataGrid), DataGridUserGroupMode.Auto);

        public static readonly BindableProperty GridLinesColorProperty =
            BindableProperty.Create(nameof(GridLinesColor), typeof(Color), typeof(RadDataGrid), Color.Default);

        public static readonly BindableProperty RowHeightProperty =
            BindableProperty.Create(nameof(RowHeight), typeof(double), typeof(RadDataGrid), -1d);

        public static readonly BindableProperty HeaderRowTemplateProperty =
            BindableProperty.Create(nameof(HeaderRowTemplate), typeof(DataTemplate), typeof(RadDataGrid));

        public static readonly BindableProperty FooterRowTemplateProperty =
            BindableProperty.Create(nameof(FooterRowTemplate), typeof(DataTemplate), typeof(RadDataGrid));

        public static readonly BindableProperty GroupRowTemplateProperty =
            BindableProperty.Create(nameof(GroupRowTemplate), typeof(DataTemplate), typeof(RadDataGrid));

        public static readonly BindableProperty RowTemplateProperty =
            BindableProperty.Create(nameof(RowTemplate), typeof(DataTemplate), typeof(RadDataGrid));

        /// <summary>The view of a group's header row; its BindingContext is the group's <see cref="GroupHeaderContext"/>.</summary>
        public static readonly BindableProperty GroupHeaderTemplateProperty =
            BindableProperty.Create(nameof(GroupHeaderTemplate), typeof(DataTemplate), typeof(RadDataGrid));

        private readonly DataViewEngine _view = new DataViewEngine();
        private readonly ConditionalWeakTable<DataGroup, GroupHeaderContext> _headers = new ConditionalWeakTable<DataGroup, GroupHeaderContext>();
        private readonly OwnedCollection<DataGridColumn> _columns;
        private readonly OwnedCollection<GroupDescriptorBase> _groupDescriptors;
        private readonly HashSet<object> _loadedItems = new HashSet<object>();
        private readonly SelectionSync _selection = new SelectionSync();

        public RadDataGrid()
        {
            _columns = new OwnedCollection<DataGridColumn>(this);
            _groupDescriptors = new OwnedCollection<GroupDescriptorBase>(this,
                d => { if (d != null) d.PropertyChanged += OnDescriptorPropertyChanged; },
                d => { if (d != null) d.PropertyChanged -= OnDescriptorPropertyChanged; });
            _groupDescriptors.CollectionChanged += (s, e) => RefreshView();
            SelectedItems = new ObservableCollection<object>();
            SelectedItems.CollectionChanged += OnSelectedItemsChanged;
            _view.Refresh(null, null, null);
        }

        /// <summary>Raised after every rebuild of the data view.</summary>
        public event EventHandler<DataBindingCompleteEventArgs> DataBindingComplete;

        /// <summary>Raised for each item that appears in the data view for the first time.</summary>
        public event EventHandler<RowLoadedEventArgs> RowLoaded;

        /// <summary>Raised when <see cref="SelectedItems"/> changes (the arguments are its collection change).</summary>
        public event EventHandler<NotifyCollectionChangedEventArgs> SelectionChanged;

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public ObservableCollection<DataGridColumn> Columns => _columns;

        public ObservableCollection<GroupDescriptorBase> GroupDescriptors => _groupDescriptors;

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public ObservableCollection<object> SelectedItems { get; }

        public DataGridSelectionMode SelectionMode
        {
            get => (DataGridSelectionMode)GetValue(SelectionModeProperty);
            set => SetValue(SelectionModeProperty, value);
        }

        public DataGridSelectionHighlightMode SelectionHighlightMode
        {
            get => (DataGridSelectionHighlightMode)GetValue(SelectionHighlightModeProperty);
            set => SetValue(SelectionHighlightModeProperty, value);
        }

        public bool AutoGenerateColumns
        {
            get => (bool)GetValue(AutoGenerateColumnsProperty);
            set => SetValue(AutoGenerateColumnsProperty, value);
        }

        public DataGridColumnWidthMode ColumnWidthMode
        {
            get => (DataGridColumnWidthMode)GetValue(ColumnWidthModeProperty);
            set => SetValue(ColumnWidthModeProperty, value);
        }

        public DataGridGroupDisplayMode GroupDisplayMode
        {
            get => (DataGridGroupDisplayMode)GetValue(GroupDisplayModeProperty);
            set => SetValue(GroupDisplayModeProperty, value);
        }

        public DataGridUserGroupMode UserRowGroupMode
        {
            get => (DataGridUserGroupMode)GetValue(UserRowGroupModeProperty);
            set => SetValue(UserRowGroupModeProperty, value);
        }

        public Color GridLinesColor
        {
            get => (Color)GetValue(GridLinesColorProperty);
            set => SetValue(GridLinesColorProperty, value);
        }

        public double RowHeight
        {
            get => (double)GetValue(RowHeightProperty);
            set => SetValue(RowHeightProperty, value);
        }

        public DataTemplate HeaderRowTemplate
        {
            get => (DataTemplate)GetValue(HeaderRowTemplateProperty);
            set => SetValue(HeaderRowTemplateProperty, value);
        }

        public DataTemplate FooterRowTemplate
        {
            get => (DataTemplate)GetValue(FooterRowTemplateProperty);
            set => SetValue(FooterRowTemplateProperty, value);
        }

        public DataTemplate GroupRowTemplate
        {
            get => (DataTemplate)GetValue(GroupRowTemplateProperty);
            set => SetValue(GroupRowTemplateProperty, value);
        }

        public DataTemplate RowTemplate
        {
            get => (DataTemplate)GetValue(RowTemplateProperty);
            set => SetValue(RowTemplateProperty, value);
        }

        public DataTemplate GroupHeaderTemplate
        {
            get => (DataTemplate)GetValue(GroupHeaderTemplateProperty);
            set => SetValue(GroupHeaderTemplateProperty, value);
        }

        /// <summary>The current view of the items: grouped, with each group's expanded state.</summary>
        public IDataViewCollection GetDataView() => _view;

        /// <summary>
        /// Stand-in only: what a person would see, top to bottom. A group row is its <see cref="GroupHeaderContext"/> and
        /// is followed by its rows (or sub-groups) only while it is expanded; without grouping, just the items.
        /// </summary>
        public IReadOnlyList<object> GetDisplayedItems() =>
            _view.GetDisplayedEntries().Select(e => e is DataGroup g ? GetHeaderContext(g) : e).ToList();

        /// <summary>Stand-in only: the group row context of a group of the data view.</summary>
        public GroupHeaderContext GetGroupHeaderContext(IDataGroup group) => group is DataGroup g ? GetHeaderContext(g) : null;

        /// <summary>
        /// Stand-in only: a tap on the row of <paramref name="item"/>: selects it as SelectionMode allows (Single: it
        /// becomes SelectedItem; Multiple: it is toggled in SelectedItems). Ignored while the grid is disabled.
        /// </summary>
        public void SimulateRowTap(object item)
        {
            if (!IsEnabled) return;
            switch (SelectionMode)
            {
                case DataGridSelectionMode.Single:
                    SelectedItem = item;
                    break;
                case DataGridSelectionMode.Multiple:
                    if (SelectedItems.Contains(item)) SelectedItems.Remove(item);
                    else SelectedItems.Add(item);
                    break;
            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            _columns.PropagateBindingContext();
            _groupDescriptors.PropagateBindingContext();
        }

        private GroupHeaderContext GetHeaderContext(DataGroup group) => _headers.GetValue(group, g => new GroupHeaderContext(_view, g));

        private void OnItemsSourceChanged(IEnumerable oldItems, IEnumerable newItems)
        {
            if (oldItems is INotifyCollectionChanged oldNotify) oldNotify.CollectionChanged -= OnSourceCollectionChanged;
            if (newItems is INotifyCollectionChanged newNotify) newNotify.CollectionChanged += OnSourceCollectionChanged;
            _loadedItems.Clear();
            RefreshView();
        }

        private void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => RefreshView();

        private void OnDescriptorPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != BindingContextProperty.PropertyName) RefreshView();
        }

        private void RefreshView()
        {
            _view.Refresh(ItemsSource,
                _groupDescriptors.Where(d => d != null)
                    .Select(d => new GroupLevel(d.GetKey, d.SortDirection)).ToList(),
                null);
            var items = _view.Items;
            if (AutoGenerateColumns && _columns.Count == 0 && items.Count > 0) GenerateColumns(items[0]);
            DataBindingComplete?.Invoke(this, new DataBindingCompleteEventArgs());
            foreach (var item in items.ToList())
            {
                if (item == null || !_loadedItems.Add(item)) continue;
                RowLoaded?.Invoke(this, new RowLoadedEventArgs(new DataGridCellInfo(item, null)));
            }
        }

        private void GenerateColumns(object sample)
        {
            if (sample == null) return;
            foreach (var property in sample.GetType().GetRuntimeProperties())
            {
                if (property.GetMethod == null || !property.GetMethod.IsPublic || property.GetMethod.IsStatic || property.GetIndexParameters().Length != 0) continue;
                _columns.Add(new DataGridTextColumn { PropertyName = property.Name, Header = property.Name });
            }
        }

        private void OnSelectedItemChanged(object item) => _selection.ItemChanged(item, SelectionMode == DataGridSelectionMode.Multiple, SelectedItems);

        private void OnSelectedItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            _selection.ItemsChanged(e, SelectedItems, () => SelectedItem, item => SelectedItem = item);
            SelectionChanged?.Invoke(this, e);
        }
    }
}
