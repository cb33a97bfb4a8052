// Stand-in for Telerik UI for Xamarin (not served): RadComboBox, a view that holds its items and keeps SelectedItem and SelectedIndex in step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using Telerik.XamarinForms.Common.Internal;
using Xamarin.Forms;

namespace Telerik.XamarinForms.Input
{
    /// <summary>How many items a combo box lets a person pick.</summary>
    public enum ComboBoxSelectionMode
    {
        Single,
        Multiple,
    }

    /// <summary>How typed text is matched against the items of an editable combo box.</summary>
    public enum SearchMode
    {
        StartsWith,
        Contains,
    }

    /// <summary>What a change of a combo box's selection added and removed.</summary>
    public class ComboBoxSelectionChangedEventArgs : EventArgs
    {
        public ComboBoxSelectionChangedEventArgs(IList<object> addedItems, IList<object> removedItems)
        {
            AddedItems = addedItems;
            RemovedItems = removedItems;
        }

        public IList<object> AddedItems { get; }
        public IList<object> RemovedItems { get; }
    }

    /// <summary>
    /// A drop-down list. <see cref="SelectedItem"/> and <see cref="SelectedIndex"/> bind two-way by default and follow
    /// each other (the index is the item's position in <see cref="ItemsSource"/>, -1 for none; an index bound before
    /// the items arrive is applied when they do). Each change of the selected item raises <see cref="SelectionChanged"/>.
    /// <see cref="Text"/> is the DisplayMemberPath text of the selected item.
    /// </summary>
    public class RadComboBox : View
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(RadComboBox), null,
                propertyChanged: (b, o, n) => ((RadComboBox)b).OnItemsSourceChanged((IEnumerable)o, (IEnumerable)n));

        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(RadComboBox), null, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((RadComboBox)b).OnSelectedItemChanged(o, n));

        public static readonly BindableProperty SelectedIndexProperty =
            BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(RadComboBox), -1, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((RadComboBox)b).OnSelectedIndexChanged((int)n));

        public static readonly BindableProperty DisplayMemberPathProperty =
            BindableProperty.Create(nameof(DisplayMemberPath), typeof(string), typeof(RadComboBox), null,
                propertyChanged: (b, o, n) => ((RadComboBox)b).UpdateText());

        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(RadComboBox), null, BindingMode.TwoWay);

        public static readonly BindableProperty PlaceholderProperty =
            BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(RadComboBox));

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(RadComboBox));

        public static readonly BindableProperty SelectedItemTemplateProperty =
            BindableProperty.Create(nameof(SelectedItemTemplate), typeof(DataTemplate), typeof(RadComboBox));

        /// <summary>
        /// SelectionMode is only stored. Even with Multiple, this stub keeps a single SelectedItem,
        /// and each SelectionChanged reports at most one added and one removed item. The library's
        /// combo box collects multiple picks in its SelectedItems collection instead.
        /// </summary>
        public static readonly BindableProperty SelectionModeProperty =
            BindableProperty.Create(nameof(SelectionMode), typeof(ComboBoxSelectionMode), typeof(RadComboBox), ComboBoxSelectionMode.Single);

        /// <summary>
        /// IsEditable, OpenOnFocus and SearchMode are only stored here. Typing into Text never
        /// filters the items and never selects an item in this stub. The library's editable combo
        /// box matches the typed text against the items using SearchMode.
        /// </summary>
        public static readonly BindableProperty IsEditableProperty =
            BindableProperty.Create(nameof(IsEditable), typeof(bool), typeof(RadComboBox), false);

        public static readonly BindableProperty OpenOnFocusProperty =
            BindableProperty.Create(nameof(OpenOnFocus), typeof(bool), typeof(RadComboBox), true);

        public static readonly BindableProperty SearchModeProperty =
            BindableProperty.Create(nameof(SearchMode), typeof(SearchMode), typeof(RadComboBox), SearchMode.StartsWith);

        public static readonly BindableProperty HighlightTextColorProperty =
            BindableProperty.Create(nameof(HighlightTextColor), typeof(Color), typeof(RadComboBox), Color.Default);

        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(RadComboBox), Color.Default);

        public static readonly BindableProperty FontFamilyProperty =
            BindableProperty.Create(nameof(FontFamily), typeof(string), typeof(RadComboBox));

        public static readonly BindableProperty FontSizeProperty =
            BindableProperty.Create(nameof(FontSize), typeof(double), typeof(RadComboBox), 14d);

        public static readonly BindableProperty FontAttributesProperty =
            BindableProperty.Create(nameof(FontAttributes), typeof(FontAttributes), typeof(RadComboBox), FontAttributes.None);

        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(RadComboBox), Color.Default);

        public static readonly BindableProperty BorderThicknessProperty =
            BindableProperty.Create(nameof(BorderThickness), typeof(Thickness), typeof(RadComboBox), default(Thickness));

        private bool _syncing;

        public event EventHandler<ComboBoxSelectionChangedEventArgs> SelectionChanged;

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        public string DisplayMemberPath
        {
            get => (string)GetValue(DisplayMemberPathProperty);
            set => SetValue(DisplayMemberPathProperty, value);
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public string Placeholder
        {
            get => (string)GetValue(PlaceholderProperty);
            set => SetValue(PlaceholderProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public DataTemplate SelectedItemTemplate
        {
            get => (DataTemplate)GetValue(SelectedItemTemplateProperty);
            set => SetValue(SelectedItemTemplateProperty, value);
        }

        public ComboBoxSelectionMode SelectionMode
        {
            get => (ComboBoxSelectionMode)GetValue(SelectionModeProperty);
            set => SetValue(SelectionModeProperty, value);
        }

        public bool IsEditable
        {
            get => (bool)GetValue(IsEditableProperty);
            set => SetValue(IsEditableProperty, value);
        }

        public bool OpenOnFocus
        {
            get => (bool)GetValue(OpenOnFocusProperty);
            set => SetValue(OpenOnFocusProperty, value);
        }

        public SearchMode SearchMode
        {
            get => (SearchMode)GetValue(SearchModeProperty);
            set => SetValue(SearchModeProperty, value);
        }

        public Color HighlightTextColor
        {
            get => (Color)GetValue(HighlightTextColorProperty);
            set => SetValue(HighlightTextColorProperty, value);
        }

        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }

        public string FontFamily
        {
            get => (string)GetValue(FontFamilyProperty);
            set => SetValue(FontFamilyProperty, value);
        }

        public double FontSize
        {
            get => (double)GetValue(FontSizeProperty);
            set => SetValue(FontSizeProperty, value);
        }

        public FontAttributes FontAttributes
        {
            get => (FontAttributes)GetValue(FontAttributesProperty);
            set => SetValue(FontAttributesProperty, value);
        }

        public Color BorderColor
        {
            get => (Color)GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }

        public Thickness BorderThickness
        {
            get => (Thickness)GetValue(BorderThicknessProperty);
            set => SetValue(BorderThicknessProperty, value);
        }

        /// <summary>Stand-in only: the rows its drop-down lists, its items.</summary>
        public IReadOnlyList<object> GetDisplayedItems()
        {
            var items = new List<object>();
            foreach (var item in ItemsSource ?? new object[0]) items.Add(item);
            return items;
        }

        /// <summary>Stand-in only: a tap on a row of the drop-down picks its item. Ignored while disabled.</summary>
        public void SimulateItemTap(object item)
        {
            if (IsEnabled) SelectedItem = item;
        }

        private void OnItemsSourceChanged(IEnumerable oldItems, IEnumerable newItems)
        {
            if (oldItems is INotifyCollectionChanged oldNotify) oldNotify.CollectionChanged -= OnItemsChanged;
            if (newItems is INotifyCollectionChanged newNotify) newNotify.CollectionChanged += OnItemsChanged;
            Resync();
        }

        private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e) => Resync();

        /// <summary>After the items change: an index waiting for items picks its item, else the index follows the item.</summary>
        private void Resync()
        {
            if (SelectedItem == null && SelectedIndex >= 0)
            {
                var item = ItemAt(SelectedIndex);
                if (item != null) SelectedItem = item;
                return;
            }
            SyncIndexFromItem();
        }

        private void OnSelectedItemChanged(object oldItem, object newItem)
        {
            SyncIndexFromItem();
            UpdateText();
            var added = newItem == null ? new List<object>() : new List<object> { newItem };
            var removed = oldItem == null ? new List<object>() : new List<object> { oldItem };
            SelectionChanged?.Invoke(this, new ComboBoxSelectionChangedEventArgs(added, removed));
        }

        private void OnSelectedIndexChanged(int index)
        {
            if (_syncing) return;
            var item = ItemAt(index);
            // An index with no items yet is kept and applied when the items arrive.
            if (item == null && index >= 0 && ItemsSource == null) return;
            _syncing = true;
            try { SelectedItem = item; }
            finally { _syncing = false; }
        }

        private void SyncIndexFromItem()
        {
            if (_syncing) return;
            var index = IndexOf(SelectedItem);
            if (index < 0 && SelectedItem == null && ItemsSource == null) return;
            _syncing = true;
            try { SelectedIndex = index; }
            finally { _syncing = false; }
        }

        private void UpdateText() => Text = SelectedItem == null ? null : PropertyPathReader.Display(SelectedItem, DisplayMemberPath);

        private object ItemAt(int index)
        {
            if (index < 0 || ItemsSource == null) return null;
            var i = 0;
            foreach (var item in ItemsSource)
            {
                if (i++ == index) return item;
            }
            return null;
        }

        private int IndexOf(object value)
        {
            if (value == null || ItemsSource == null) return -1;
            var i = 0;
            foreach (var item in ItemsSource)
            {
                if (Equals(item, value)) return i;
                i++;
            }
            return -1;
        }
    }
}
