// Stand-in for Telerik UI for Xamarin (not served): RadTabView with its TabViewItems and header items; one tab is selected at a time.
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Telerik.XamarinForms.Common.Internal;
using Xamarin.Forms;

namespace Telerik.XamarinForms.Primitives
{
    /// <summary>Where the tab headers sit.</summary>
    public enum TabViewHeaderPosition
    {
        Top,
        Bottom,
    }

    /// <summary>The header of a tab. <see cref="IsSelected"/> follows the tab view's selection; setting it to true selects the tab.</summary>
    public class TabViewHeaderItem : ContentView
    {
        public static readonly BindableProperty IsSelectedProperty =
            BindableProperty.Create(nameof(IsSelected), typeof(bool), typeof(TabViewHeaderItem), false);

        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
        }

        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(TabViewHeaderItem), Color.Default);

        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }
    }

    /// <summary>One tab: a header and the content shown while the tab is selected.</summary>
    [ContentProperty(nameof(Content))]
    public class TabViewItem : BindableObject
    {
        public static readonly BindableProperty HeaderProperty =
            BindableProperty.Create(nameof(Header), typeof(TabViewHeaderItem), typeof(TabViewItem), null,
                propertyChanged: (b, o, n) => ((TabViewItem)b).OnPartChanged((View)n));

        public static readonly BindableProperty ContentProperty =
            BindableProperty.Create(nameof(Content), typeof(View), typeof(TabViewItem), null,
                propertyChanged: (b, o, n) => ((TabViewItem)b).OnPartChanged((View)n));

        public static readonly BindableProperty IsSelectedProperty =
            BindableProperty.Create(nameof(IsSelected), typeof(bool), typeof(TabViewItem), false);

        internal RadTabView Owner { get; set; }

        /// <summary>Header and content take the tab's BindingContext even while the tab is not shown.</summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (Header != null) SetInheritedBindingContext(Header, BindingContext);
            if (Content != null) SetInheritedBindingContext(Content, BindingContext);
        }

        private void OnPartChanged(View part)
        {
            if (part != null) SetInheritedBindingContext(part, BindingContext);
            Owner?.Rebuild();
        }

        public TabViewHeaderItem Header
        {
            get => (TabViewHeaderItem)GetValue(HeaderProperty);
            set => SetValue(HeaderProperty, value);
        }

        public View Content
        {
            get => (View)GetValue(ContentProperty);
            set => SetValue(ContentProperty, value);
        }

        /// <summary>Whether this is the tab view's selected tab (set by the tab view).</summary>
        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            internal set => SetValue(IsSelectedProperty, value);
        }
    }

    /// <summary>
    /// Tabs with headers. The headers sit in a row and the selected tab's content below (or above, for
    /// <see cref="TabViewHeaderPosition.Bottom"/>); all are real child views, so bindings and layout work. The first
    /// tab is selected when none is.
    /// </summary>
    [ContentProperty(nameof(Items))]
    public class RadTabView : ContentView
    {
        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(nameof(SelectedItem), typeof(TabViewItem), typeof(RadTabView), null, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((RadTabView)b).Rebuild());

        public static readonly BindableProperty HeaderPositionProperty =
            BindableProperty.Create(nameof(HeaderPosition), typeof(TabViewHeaderPosition), typeof(RadTabView), TabViewHeaderPosition.Top,
                propertyChanged: (b, o, n) => ((RadTabView)b).Rebuild());

        private readonly StackLayout _headers = new StackLayout { Orientation = StackOrientation.Horizontal, Spacing = 0 };
        private readonly ContentView _body = new ContentView();
        private readonly Grid _layout = new Grid { RowSpacing = 0 };
        private bool _rebuilding;

        public RadTabView()
        {
            Items = new OwnedCollection<TabViewItem>(this, OnItemAdded, OnItemRemoved);
            Items.CollectionChanged += (s, e) => Rebuild();
            Content = _layout;
            Rebuild();
        }

        public ObservableCollection<TabViewItem> Items { get; }

        public TabViewItem SelectedItem
        {
            get => (TabViewItem)GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public TabViewHeaderPosition HeaderPosition
        {
            get => (TabViewHeaderPosition)GetValue(HeaderPositionProperty);
            set => SetValue(HeaderPositionProperty, value);
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            ((OwnedCollection<TabViewItem>)Items).PropagateBindingContext();
        }

        private void OnItemAdded(TabViewItem item)
        {
            if (item != null) item.Owner = this;
        }

        private void OnItemRemoved(TabViewItem item)
        {
            if (item == null) return;
            item.Owner = null;
            if (ReferenceEquals(SelectedItem, item)) SelectedItem = null;
        }

        /// <summary>
        /// A header selects its tab here only when code or a binding sets its IsSelected to true,
        /// because the stub's headers have no tap handling, whereas tapping a header in Telerik's
        /// tab view selects that tab.
        /// </summary>
        private void OnHeaderPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_rebuilding || e.PropertyName != TabViewHeaderItem.IsSelectedProperty.PropertyName) return;
            var header = (TabViewHeaderItem)sender;
            if (!header.IsSelected) return;
            var item = Items.FirstOrDefault(i => ReferenceEquals(i.Header, header));
            if (item != null) SelectedItem = item;
        }

        internal void Rebuild()
        {
            if (_rebuilding || Items == null) return;
            _rebuilding = true;
            try
            {
                if (SelectedItem == null || !Items.Contains(SelectedItem))
                {
                    var first = Items.FirstOrDefault();
                    if (!ReferenceEquals(SelectedItem, first)) SetValue(SelectedItemProperty, first);
                }

                foreach (var view in _headers.Children.OfType<TabViewHeaderItem>())
                    view.PropertyChanged -= OnHeaderPropertyChanged;
                _headers.Children.Clear();
                foreach (var item in Items)
                {
                    var selected = ReferenceEquals(item, SelectedItem);
                    item.IsSelected = selected;
                    // An item without a Header gets no header in this stub, and the stub has no
                    // HeaderText, from which Telerik's TabViewItem builds a header itself.
                    if (item.Header == null) continue;
                    item.Header.IsSelected = selected;
                    item.Header.PropertyChanged += OnHeaderPropertyChanged;
                    _headers.Children.Add(item.Header);
                }

                _body.Content = SelectedItem?.Content;

                _layout.Children.Clear();
                _layout.RowDefinitions.Clear();
                var top = HeaderPosition == TabViewHeaderPosition.Top;
                _layout.RowDefinitions.Add(new RowDefinition { Height = top ? GridLength.Auto : GridLength.Star });
                _layout.RowDefinitions.Add(new RowDefinition { Height = top ? GridLength.Star : GridLength.Auto });
                _layout.Children.Add(_headers, 0, top ? 0 : 1);
                _layout.Children.Add(_body, 0, top ? 1 : 0);
            }
            finally
            {
                _rebuilding = false;
            }
        }
    }
}
