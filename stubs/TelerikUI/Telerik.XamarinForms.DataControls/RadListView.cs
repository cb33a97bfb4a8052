// Stand-in for Telerik UI for Xamarin (not served): RadListView, a view that holds, filters, groups and selects its items and runs its commands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Telerik.XamarinForms.Common;
using Telerik.XamarinForms.Common.Data;
using GroupDescriptorBase = Telerik.XamarinForms.DataControls.ListView.GroupDescriptorBase;
using GroupHeaderContext = Telerik.XamarinForms.DataControls.ListView.GroupHeaderContext;
using Telerik.XamarinForms.Common.Internal;
using Telerik.XamarinForms.DataControls.ListView;
using Telerik.XamarinForms.DataControls.ListView.Commands;
using Xamarin.Forms;

namespace Telerik.XamarinForms.DataControls
{
    /// <summary>
    /// A list of items. What it shows is its data view (<see cref="GetDataView"/>): the <see cref="ItemsSource"/>
    /// items every filter in <see cref="FilterDescriptors"/> accepts, grouped level by level by
    /// <see cref="GroupDescriptors"/> (groups of comparable keys in ascending key order, else in order of first
    /// appearance). The view is rebuilt whenever the source (also through INotifyCollectionChanged), a descriptor
    /// collection or a descriptor's property changes; groups keep their expanded state across rebuilds.
    /// GroupDescriptors and FilterDescriptors start as empty collections and bind one-way-to-source by default, so a
    /// view model bound to them receives the list's collections. SelectedItem binds two-way.
    /// Nothing is rendered; a host drives what a person would do with the Simulate* methods and reads
    /// <see cref="GetDisplayedItems"/>.
    /// </summary>
    public class RadListView : RadDataControlBase
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(RadListView), null,
                propertyChanged: (b, o, n) => ((RadListView)b).OnItemsSourceChanged((IEnumerable)o, (IEnumerable)n));

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(RadListView));

        public static readonly BindableProperty GroupHeaderTemplateProperty =
            BindableProperty.Create(nameof(GroupHeaderTemplate), typeof(DataTemplate), typeof(RadListView));

        public static readonly BindableProperty ItemSwipeContentTemplateProperty =
            BindableProperty.Create(nameof(ItemSwipeContentTemplate), typeof(DataTemplate), typeof(RadListView));

        public static readonly BindableProperty GroupDescriptorsProperty =
            BindableProperty.Create(nameof(GroupDescriptors), typeof(ObservableCollection<GroupDescriptorBase>), typeof(RadListView), null,
                BindingMode.OneWayToSource,
                propertyChanged: (b, o, n) => ((RadListView)b).OnDescriptorCollectionChanged((INotifyCollectionChanged)o, (INotifyCollectionChanged)n),
                defaultValueCreator: b => ((RadListView)b).CreateDescriptorCollection<GroupDescriptorBase>());

        public static readonly BindableProperty FilterDescriptorsProperty =
            BindableProperty.Create(nameof(FilterDescriptors), typeof(ObservableCollection<FilterDescriptorBase>), typeof(RadListView), null,
                BindingMode.OneWayToSource,
                propertyChanged: (b, o, n) => ((RadListView)b).OnDescriptorCollectionChanged((INotifyCollectionChanged)o, (INotifyCollectionChanged)n),
                defaultValueCreator: b => ((RadListView)b).CreateDescriptorCollection<FilterDescriptorBase>());

        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(RadListView), null, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((RadListView)b).OnSelectedItemChanged(n));

        public static readonly BindableProperty SelectionModeProperty =
            BindableProperty.Create(nameof(SelectionMode), typeof(SelectionMode), typeof(RadListView), SelectionMode.Single,
                propertyChanged: (b, o, n) => ((RadListView)b).OnSelectionModeChanged((SelectionMode)n));

        public static readonly BindableProperty ItemStyleProperty =
            BindableProperty.Create(nameof(ItemStyle), typeof(ListViewItemStyle), typeof(RadListView), null,
                propertyChanged: InheritContext);

        public static readonly BindableProperty SelectedItemStyleProperty =
            BindableProperty.Create(nameof(SelectedItemStyle), typeof(ListViewItemStyle), typeof(RadListView), null,
                propertyChanged: InheritContext);

        public static readonly BindableProperty LayoutDefinitionProperty =
            BindableProperty.Create(nameof(LayoutDefinition), typeof(ListViewLayoutBase), typeof(RadListView), null,
                propertyChanged: InheritContext, defaultValueCreator: b => new ListViewLinearLayout());

        public static readonly BindableProperty ItemSizeProperty =
            BindableProperty.Create(nameof(ItemSize), typeof(double), typeof(RadListView), -1d);

        public static readonly BindableProperty IsPullToRefreshEnabledProperty =
            BindableProperty.Create(nameof(IsPullToRefreshEnabled), typeof(bool), typeof(RadListView), false);

        public static readonly BindableProperty IsPullToRefreshActiveProperty =
            BindableProperty.Create(nameof(IsPullToRefreshActive), typeof(bool), typeof(RadListView), false, BindingMode.TwoWay);

        public static readonly BindableProperty IsLoadOnDemandEnabledProperty =
            BindableProperty.Create(nameof(IsLoadOnDemandEnabled), typeof(bool), typeof(RadListView), false);

        public static readonly BindableProperty IsLoadOnDemandActiveProperty =
            BindableProperty.Create(nameof(IsLoadOnDemandActive), typeof(bool), typeof(RadListView), false, BindingMode.TwoWay);

        public static readonly BindableProperty LoadOnDemandModeProperty =
            BindableProperty.Create(nameof(LoadOnDemandMode), typeof(LoadOnDemandMode), typeof(RadListView), LoadOnDemandMode.Automatic);

        public static readonly BindableProperty LoadOnDemandBufferItemsCountProperty =
            BindableProperty.Create(nameof(LoadOnDemandBufferItemsCount), typeof(int), typeof(RadListView), 10);

        public static readonly BindableProperty IsItemSwipeEnabledProperty =
            BindableProperty.Create(nameof(IsItemSwipeEnabled), typeof(bool), typeof(RadListView), false);

        public static readonly BindableProperty SwipeOffsetProperty =
            BindableProperty.Create(nameof(SwipeOffset), typeof(Thickness), typeof(RadListView), default(Thickness));

        private readonly DataViewEngine _view = new DataViewEngine();
        private readonly ConditionalWeakTable<DataGroup, GroupHeaderContext> _headers = new ConditionalWeakTable<DataGroup, GroupHeaderContext>();
        private readonly List<BindableObject> _watchedDescriptors = new List<BindableObject>();
        private readonly OwnedCollection<ControlCommandBase<RadListView>> _commands;
        private readonly SelectionSync _selection = new SelectionSync();

        public RadListView()
        {
            _commands = new OwnedCollection<ControlCommandBase<RadListView>>(this,
                c => { if (c != null) c.Owner = this; },
                c => { if (c != null && ReferenceEquals(c.Owner, this)) c.Owner = null; });
            SelectedItems = new ObservableCollection<object>();
            SelectedItems.CollectionChanged += OnSelectedItemsChanged;
            _view.Refresh(null, null, null);
        }

        /// <summary>Raised when <see cref="SelectedItems"/> changes (the arguments are its collection change).</summary>
        public event EventHandler<NotifyCollectionChangedEventArgs> SelectionChanged;

        /// <summary>Raised when an item is tapped.</summary>
        public event EventHandler<ItemTapEventArgs> ItemTapped;

        /// <summary>Raised when a group header is tapped.</summary>
        public event EventHandler<GroupHeaderTapEventArgs> GroupHeaderTapped;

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

        public DataTemplate GroupHeaderTemplate
        {
            get => (DataTemplate)GetValue(GroupHeaderTemplateProperty);
            set => SetValue(GroupHeaderTemplateProperty, value);
        }

        public DataTemplate ItemSwipeContentTemplate
        {
            get => (DataTemplate)GetValue(ItemSwipeContentTemplateProperty);
            set => SetValue(ItemSwipeContentTemplateProperty, value);
        }

        public ObservableCollection<GroupDescriptorBase> GroupDescriptors
        {
            get => (ObservableCollection<GroupDescriptorBase>)GetValue(GroupDescriptorsProperty);
            set => SetValue(GroupDescriptorsProperty, value);
        }

        public ObservableCollection<FilterDescriptorBase> FilterDescriptors
        {
            get => (ObservableCollection<FilterDescriptorBase>)GetValue(FilterDescriptorsProperty);
            set => SetValue(FilterDescriptorsProperty, value);
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        /// <summary>The selected items (at most one unless SelectionMode is Multiple).</summary>
        public ObservableCollection<object> SelectedItems { get; }

        public SelectionMode SelectionMode
        {
            get => (SelectionMode)GetValue(SelectionModeProperty);
            set => SetValue(SelectionModeProperty, value);
        }

        public ListViewItemStyle ItemStyle
        {
            get => (ListViewItemStyle)GetValue(ItemStyleProperty);
            set => SetValue(ItemStyleProperty, value);
        }

        public ListViewItemStyle SelectedItemStyle
        {
            get => (ListViewItemStyle)GetValue(SelectedItemStyleProperty);
            set => SetValue(SelectedItemStyleProperty, value);
        }

        public ListViewLayoutBase LayoutDefinition
        {
            get => (ListViewLayoutBase)GetValue(LayoutDefinitionProperty);
            set => SetValue(LayoutDefinitionProperty, value);
        }

        public double ItemSize
        {
            get => (double)GetValue(ItemSizeProperty);
            set => SetValue(ItemSizeProperty, value);
        }

        public bool IsPullToRefreshEnabled
        {
            get => (bool)GetValue(IsPullToRefreshEnabledProperty);
            set => SetValue(IsPullToRefreshEnabledProperty, value);
        }

        /// <summary>True while a refresh the user pulled for runs; whoever handles it sets it back to false.</summary>
        public bool IsPullToRefreshActive
        {
            get => (bool)GetValue(IsPullToRefreshActiveProperty);
            set => SetValue(IsPullToRefreshActiveProperty, value);
        }

        public bool IsLoadOnDemandEnabled
        {
            get => (bool)GetValue(IsLoadOnDemandEnabledProperty);
            set => SetValue(IsLoadOnDemandEnabledProperty, value);
        }

        /// <summary>True while more items are being loaded; whoever loads them sets it back to false.</summary>
        public bool IsLoadOnDemandActive
        {
            get => (bool)GetValue(IsLoadOnDemandActiveProperty);
            set => SetValue(IsLoadOnDemandActiveProperty, value);
        }

        public LoadOnDemandMode LoadOnDemandMode
        {
            get => (LoadOnDemandMode)GetValue(LoadOnDemandModeProperty);
            set => SetValue(LoadOnDemandModeProperty, value);
        }

        public int LoadOnDemandBufferItemsCount
        {
            get => (int)GetValue(LoadOnDemandBufferItemsCountProperty);
            set => SetValue(LoadOnDemandBufferItemsCountProperty, value);
        }

        public bool IsItemSwipeEnabled
        {
            get => (bool)GetValue(IsItemSwipeEnabledProperty);
            set => SetValue(IsItemSwipeEnabledProperty, value);
        }

        public Thickness SwipeOffset
        {
            get => (Thickness)GetValue(SwipeOffsetProperty);
            set => SetValue(SwipeOffsetProperty, value);
        }

        /// <summary>The list's commands; each takes the list's BindingContext.</summary>
        public ObservableCollection<ControlCommandBase<RadListView>> Commands => _commands;

        /// <summary>The item last passed to <see cref="ScrollItemIntoView"/> (stand-in only: nothing scrolls here).</summary>
        public object LastScrolledItem { get; private set; }

        /// <summary>The current view of the items: filtered, grouped, with each group's expanded state.</summary>
        public IDataViewCollection GetDataView() => _view;

        /// <summary>Would scroll the item (or group) into view; here it only records it in <see cref="LastScrolledItem"/>.</summary>
        public void ScrollItemIntoView(object item) => LastScrolledItem = item;

        /// <summary>
        /// Stand-in only: what a person would see, top to bottom. A group header is its <see cref="GroupHeaderContext"/>
        /// and is followed by its items (or sub-groups) only while it is expanded; without grouping, just the items.
        /// </summary>
        public IReadOnlyList<object> GetDisplayedItems() =>
            _view.GetDisplayedEntries().Select(e => e is DataGroup g ? GetHeaderContext(g) : e).ToList();

        /// <summary>Stand-in only: the header context of a group of the data view.</summary>
        public GroupHeaderContext GetGroupHeaderContext(IDataGroup group) => group is DataGroup g ? GetHeaderContext(g) : null;

        /// <summary>
        /// Stand-in only: a tap on <paramref name="item"/>. Unless a custom ListViewCommand for ItemTap handles it, the
        /// item is selected as SelectionMode allows (Single: it becomes SelectedItem; Multiple: it is toggled in
        /// SelectedItems); then <see cref="ItemTapped"/> is raised and the ItemTap user commands run with an
        /// <see cref="ItemTapCommandContext"/>. Ignored while the list is disabled.
        /// </summary>
        public void SimulateItemTap(object item)
        {
            if (!IsEnabled) return;
            var context = new ItemTapCommandContext(item);
            if (!RunCustomCommands(CommandId.ItemTap, context)) SelectOnTap(item);
            ItemTapped?.Invoke(this, new ItemTapEventArgs(item));
            RunUserCommands(CommandId.ItemTap, context);
        }

        /// <summary>
        /// Stand-in only: a tap on a group header (pass the <see cref="IDataGroup"/> or its <see cref="GroupHeaderContext"/>).
        /// Unless a custom ListViewCommand for GroupHeaderTap handles it, the group is expanded or collapsed; then
        /// <see cref="GroupHeaderTapped"/> is raised (with the state before the tap) and the user commands run with the
        /// header context. Ignored while the list is disabled.
        /// </summary>
        public void SimulateGroupHeaderTap(object group)
        {
            if (!IsEnabled) return;
            var context = group as GroupHeaderContext ?? (group is DataGroup g ? GetHeaderContext(g) : null);
            if (context == null) return;
            var wasExpanded = context.IsExpanded;
            if (!RunCustomCommands(CommandId.GroupHeaderTap, context)) context.IsExpanded = !wasExpanded;
            GroupHeaderTapped?.Invoke(this, new GroupHeaderTapEventArgs(context, wasExpanded));
            RunUserCommands(CommandId.GroupHeaderTap, context);
        }

        /// <summary>
        /// Stand-in only: the list asks for more items (the user scrolled to the end, or tapped "load more"). Does
        /// nothing unless IsLoadOnDemandEnabled. Unless a custom ListViewCommand handles it, IsLoadOnDemandActive
        /// becomes true and, when ItemsSource is a <see cref="ListViewLoadOnDemandCollection"/>, its loader runs (and
        /// IsLoadOnDemandActive goes back to false); then the LoadOnDemand user commands run.
        /// </summary>
        public void SimulateLoadOnDemand()
        {
            if (!IsEnabled || !IsLoadOnDemandEnabled) return;
            if (!RunCustomCommands(CommandId.LoadOnDemand, null))
            {
                IsLoadOnDemandActive = true;
                if (ItemsSource is ListViewLoadOnDemandCollection collection)
                {
                    collection.LoadItemsOnDemand();
                    IsLoadOnDemandActive = false;
                }
            }
            RunUserCommands(CommandId.LoadOnDemand, null);
        }

        /// <summary>
        /// Stand-in only: the user pulls the list down. Does nothing unless IsPullToRefreshEnabled. Unless a custom
        /// ListViewCommand handles it, IsPullToRefreshActive becomes true; then the PullToRefreshRequested user commands run.
        /// </summary>
        public void SimulatePullToRefresh()
        {
            if (!IsEnabled || !IsPullToRefreshEnabled) return;
            if (!RunCustomCommands(CommandId.PullToRefreshRequested, null)) IsPullToRefreshActive = true;
            RunUserCommands(CommandId.PullToRefreshRequested, null);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            var context = BindingContext;
            _commands.PropagateBindingContext();
            BindingContextFlow.Inherit(ItemStyle, context);
            BindingContextFlow.Inherit(SelectedItemStyle, context);
            BindingContextFlow.Inherit(LayoutDefinition, context);
        }

        private static void InheritContext(BindableObject bindable, object oldValue, object newValue) =>
            BindingContextFlow.Inherit(newValue as BindableObject, bindable.BindingContext);

        private GroupHeaderContext GetHeaderContext(DataGroup group) => _headers.GetValue(group, g => new GroupHeaderContext(g));

        // ---- commands ----

        /// <summary>Runs the non-user ListViewCommands for <paramref name="id"/>; true if one of them executed.</summary>
        private bool RunCustomCommands(CommandId id, object parameter)
        {
            var handled = false;
            foreach (var command in _commands.OfType<ListViewCommand>().Where(c => !(c is ListViewUserCommand) && c.Id == id).ToList())
            {
                if (!command.CanExecute(parameter)) continue;
                command.Execute(parameter);
                handled = true;
            }
            return handled;
        }

        private void RunUserCommands(CommandId id, object parameter)
        {
            foreach (var command in _commands.OfType<ListViewUserCommand>().Where(c => c.Id == id).ToList())
            {
                if (command.CanExecute(parameter)) command.Execute(parameter);
            }
        }

        // ---- selection ----

        private void SelectOnTap(object item)
        {
            switch (SelectionMode)
            {
                case SelectionMode.Single:
                    SelectedItem = item;
                    break;
                case SelectionMode.Multiple:
                    if (SelectedItems.Contains(item)) SelectedItems.Remove(item);
                    else SelectedItems.Add(item);
                    break;
            }
        }

        private void OnSelectedItemChanged(object item) => _selection.ItemChanged(item, SelectionMode == SelectionMode.Multiple, SelectedItems);

        private void OnSelectedItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            _selection.ItemsChanged(e, SelectedItems, () => SelectedItem, item => SelectedItem = item);
            SelectionChanged?.Invoke(this, e);
        }

        private void OnSelectionModeChanged(SelectionMode mode)
        {
            if (mode == SelectionMode.None) SelectedItems.Clear();
            else if (mode == SelectionMode.Single && SelectedItems.Count > 1)
            {
                var keep = SelectedItem;
                SelectedItems.Clear();
                if (keep != null) SelectedItems.Add(keep);
            }
        }

        // ---- data view ----

        private ObservableCollection<T> CreateDescriptorCollection<T>()
        {
            var collection = new ObservableCollection<T>();
            collection.CollectionChanged += OnDescriptorsChanged;
            return collection;
        }

        private void OnItemsSourceChanged(IEnumerable oldItems, IEnumerable newItems)
        {
            if (oldItems is INotifyCollectionChanged oldNotify) oldNotify.CollectionChanged -= OnSourceCollectionChanged;
            if (newItems is INotifyCollectionChanged newNotify) newNotify.CollectionChanged += OnSourceCollectionChanged;
            RefreshView();
        }

        private void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => RefreshView();

        private void OnDescriptorCollectionChanged(INotifyCollectionChanged oldCollection, INotifyCollectionChanged newCollection)
        {
            if (oldCollection != null) oldCollection.CollectionChanged -= OnDescriptorsChanged;
            if (newCollection != null)
            {
                newCollection.CollectionChanged -= OnDescriptorsChanged;
                newCollection.CollectionChanged += OnDescriptorsChanged;
            }
            RefreshView();
        }

        private void OnDescriptorsChanged(object sender, NotifyCollectionChangedEventArgs e) => RefreshView();

        private void OnDescriptorPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != BindingContextProperty.PropertyName) RefreshView();
        }

        /// <summary>Rebuilds the data view from ItemsSource and the current descriptors.</summary>
        private void RefreshView()
        {
            var groups = (IEnumerable<GroupDescriptorBase>)GetValue(GroupDescriptorsProperty) ?? Enumerable.Empty<GroupDescriptorBase>();
            var filters = (IEnumerable<FilterDescriptorBase>)GetValue(FilterDescriptorsProperty) ?? Enumerable.Empty<FilterDescriptorBase>();
            var groupList = groups.Where(d => d != null).ToList();
            var filterList = filters.Where(d => d != null).ToList();

            foreach (var watched in _watchedDescriptors) watched.PropertyChanged -= OnDescriptorPropertyChanged;
            _watchedDescriptors.Clear();
            foreach (var descriptor in groupList.Cast<BindableObject>().Concat(filterList))
            {
                BindingContextFlow.Inherit(descriptor, BindingContext);
                descriptor.PropertyChanged += OnDescriptorPropertyChanged;
                _watchedDescriptors.Add(descriptor);
            }

            _view.Refresh(ItemsSource,
                groupList.Select(d => new GroupLevel(d.GetKey, System.ComponentModel.ListSortDirection.Ascending)).ToList(),
                filterList.Select(d => (Func<object, bool>)d.PassesFilter).ToList());
        }
    }
}
