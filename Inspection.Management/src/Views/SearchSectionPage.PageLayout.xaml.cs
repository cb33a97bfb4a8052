/*
 * Builds the search section page in code. It defines resources, lays out a header with a search
 * entry, a clear icon and a Search button, and adds a section list with a "No Records" label shown
 * when ItemHasDaTa is false. Resources must be added before styles read them. Named elements are
 * registered last, so row templates can find "Parent".
 */
using System.Collections.Generic;
using Inspection.Management.Common;
using Inspection.Management.Controls;
using Inspection.Management.Resources;
using Inspection.Management.Views.CustomViews;
using Telerik.XamarinForms.Common;
using Telerik.XamarinForms.DataControls.ListView;
using Telerik.XamarinForms.DataControls.ListView.Commands;
using Telerik.XamarinForms.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    public partial class SearchSectionPage : Inspection.Management.Views.CustomPages.VContentPage
    {
        private SearchSectionPage Parent;
        private Frame RadEntrySearchlocationBorder;
        private RadEntry RadEntrySearchSection;
        private Image ImageClearIcon;
        private Label LabelSearch;
        private VListView VListViewSectionList;

        private void InitializeComponent()
        {
            Parent = this;

            Resources = new ResourceDictionary();
            Resources.MergedDictionaries.Add(new BaseResources());

            var noRecordMessageLabelStyle = new Style(typeof(Label));
            noRecordMessageLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = GetStaticResource("PlaceHolderTextColor") });
            noRecordMessageLabelStyle.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = GetStaticResource("RegularFontFamily") });
            noRecordMessageLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = GetStaticResource("HeaderFontSize") });
            noRecordMessageLabelStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center });
            noRecordMessageLabelStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
            Resources.Add("NoRecordMessageLabelStyle", noRecordMessageLabelStyle);

            Resources.Add("InvertBooleanConverter", new Converters.InvertBooleanConverter());

            Resources.Add("RadEntrySearchlocationMargin", new Thickness(0));

            Resources.Add("RadEntrySearchLocationBorderFramePadding", new Thickness(
                new OnIdiom<double> { Phone = 10, Tablet = 20 },
                new OnIdiom<double> { Phone = 0, Tablet = 0 },
                new OnIdiom<double> { Phone = 5, Tablet = 10 },
                new OnIdiom<double> { Phone = 0, Tablet = 0 }));

            Resources.Add("RadEntrySearchlocationBorderFrameMargin", new Thickness(
                new OnIdiom<double> { Phone = 0, Tablet = 0 },
                new OnIdiom<double> { Phone = 12, Tablet = 23 },
                new OnIdiom<double> { Phone = 0, Tablet = 0 },
                new OnIdiom<double> { Phone = 11, Tablet = 22 }));

            var searchBorderFrameStyle = new Style(typeof(Frame))
            {
                BasedOn = (Style)GetStaticResource("BaseFrameStyle")
            };
            searchBorderFrameStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = GetStaticResource("BaseRadEntryHeight") });
            searchBorderFrameStyle.Setters.Add(new Setter { Property = Xamarin.Forms.Layout.PaddingProperty, Value = GetStaticResource("RadEntrySearchLocationBorderFramePadding") });
            searchBorderFrameStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = GetStaticResource("RadEntrySearchlocationBorderFrameMargin") });
            searchBorderFrameStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.FillAndExpand });
            Resources.Add("RadEntrySearchLocationBorderFrameStyle", searchBorderFrameStyle);

            var sectionListItemTemplate = new DataTemplate(CreateSectionItemCell);
            Resources.Add("SectionListItemTemplate", sectionListItemTemplate);

            SetBinding(TitleProperty, new Binding("Title"));

            var headerLayout = new StackLayout
            {
                Padding = new OnIdiom<Thickness> { Phone = new Thickness(20, 7, 20, 0), Tablet = new Thickness(32, 15, 32, 0) },
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var headerGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0)
            };
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var searchRow = new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(0),
                Margin = new Thickness(0, 8, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal
            };

            RadEntrySearchlocationBorder = new Frame
            {
                BorderColor = Color.FromRgb(113, 113, 113),
                Style = (Style)GetStaticResource("RadEntrySearchLocationBorderFrameStyle"),
                VerticalOptions = LayoutOptions.FillAndExpand,
                CornerRadius = 8,
                Margin = PlatformValue(new Thickness(0), new Thickness(0), new Thickness(20, 0, 10, 0)),
                HorizontalOptions = PlatformValue(LayoutOptions.FillAndExpand, LayoutOptions.FillAndExpand, LayoutOptions.StartAndExpand),
                WidthRequest = PlatformValue(default(double), default(double), 570d)
            };
            Grid.SetColumn(RadEntrySearchlocationBorder, 0);

            var searchEntryLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                Padding = new Thickness(0),
                WidthRequest = PlatformValue(default(double), default(double), 550d),
                HorizontalOptions = PlatformValue(LayoutOptions.FillAndExpand, LayoutOptions.FillAndExpand, LayoutOptions.StartAndExpand)
            };

            RadEntrySearchSection = new RadEntry
            {
                WatermarkText = "Search by section name",
                FontFamily = (string)GetStaticResource("SemiBoldFontFamily"),
                FontSize = 12,
                TextColor = Color.Black,
                BorderStyle = (BorderStyle)GetStaticResource("EntryTransparentBorderStyle"),
                HorizontalOptions = PlatformValue(LayoutOptions.FillAndExpand, LayoutOptions.FillAndExpand, LayoutOptions.FillAndExpand)
            };
            RadEntrySearchSection.SetBinding(RadEntry.TextProperty, new Binding("SearchsectionText", BindingMode.TwoWay));
            searchEntryLayout.Children.Add(RadEntrySearchSection);

            ImageClearIcon = new Image
            {
                HeightRequest = 14,
                WidthRequest = 14,
                HorizontalOptions = LayoutOptions.End,
                Source = (ImageSource)((IMarkupExtension)new Converters.ImageSourceConverter { StrSource = IconResources.Ic_Close }).ProvideValue(null),
                Margin = PlatformValue(new Thickness(5, 0, 5, 0), new Thickness(5, 0, 8, 0), new Thickness(5, 0, 5, 0))
            };
            ImageClearIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsClearSearchVisible"));
            var clearSearchTap = new TapGestureRecognizer();
            clearSearchTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("ClearSearchCommand"));
            ImageClearIcon.GestureRecognizers.Add(clearSearchTap);
            searchEntryLayout.Children.Add(ImageClearIcon);

            RadEntrySearchlocationBorder.Content = searchEntryLayout;
            searchRow.Children.Add(RadEntrySearchlocationBorder);

            LabelSearch = new Label
            {
                Text = "Search",
                FontSize = 12,
                FontFamily = (string)GetStaticResource("RegularFontFamily"),
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = (Color)GetStaticResource("MainThemeBlueColor"),
                TextColor = (Color)GetStaticResource("WhiteColor"),
                Padding = new Thickness(15, 10),
                HorizontalOptions = PlatformValue(LayoutOptions.End, LayoutOptions.End, LayoutOptions.Center),
                Margin = PlatformValue(new Thickness(10, 5, 0, 5), new Thickness(10, 5, 0, 5), new Thickness(10, 5, 0, 5))
            };
            var searchTap = new TapGestureRecognizer();
            searchTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("SearchlistCommand"));
            LabelSearch.GestureRecognizers.Add(searchTap);
            searchRow.Children.Add(LabelSearch);

            headerGrid.Children.Add(searchRow);
            headerLayout.Children.Add(headerGrid);

            var mainGrid = new Grid
            {
                Padding = new OnIdiom<Thickness> { Phone = new Thickness(20, 0, 20, 0), Tablet = new Thickness(32, 0, 32, 0) },
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            VListViewSectionList = new VListView
            {
                ItemTemplate = (DataTemplate)GetStaticResource("SectionListItemTemplate"),
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            VListViewSectionList.SetBinding(VisualElement.IsVisibleProperty, new Binding("ItemHasDaTa"));
            VListViewSectionList.SetBinding(VListView.ItemsSourceProperty, new Binding("ItemSource"));
            VListViewSectionList.SetValue(VListView.NoRecordsMessageProperty, " ");
            VListViewSectionList.SetValue(VListView.ItemStyleProperty, new ListViewItemStyle
            {
                BorderLocation = Location.Top,
                BorderWidth = 0,
                BorderColor = Color.White
            });
            VListViewSectionList.SetValue(VListView.SelectedItemStyleProperty, new ListViewItemStyle
            {
                BorderLocation = Location.Top,
                BorderWidth = 0,
                BorderColor = Color.White,
                BackgroundColor = Color.White
            });

            var refreshCommand = new ListViewUserCommand { Id = CommandId.PullToRefreshRequested };
            refreshCommand.SetBinding(ListViewUserCommand.CommandProperty, new Binding("PortLookup.RefreshCommand"));
            VListViewSectionList.Commands.Add(refreshCommand);

            var loadMoreCommand = new ListViewUserCommand { Id = CommandId.LoadOnDemand };
            loadMoreCommand.SetBinding(ListViewUserCommand.CommandProperty, new Binding("PortLookup.LoadMoreCommand"));
            VListViewSectionList.Commands.Add(loadMoreCommand);

            var itemTapCommand = new ListViewUserCommand { Id = CommandId.ItemTap };
            itemTapCommand.SetBinding(ListViewUserCommand.CommandProperty, new Binding("PortLookup.ItemTapCommand"));
            VListViewSectionList.Commands.Add(itemTapCommand);

            mainGrid.Children.Add(VListViewSectionList);

            var noRecordsLabel = new Label
            {
                Text = "No Records",
                Style = (Style)GetStaticResource("NoRecordMessageLabelStyle")
            };
            noRecordsLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("ItemHasDaTa", converter: (IValueConverter)GetStaticResource("InvertBooleanConverter")));
            mainGrid.Children.Add(noRecordsLabel);

            var contentView = new VContentView();
            contentView.SetValue(VContentView.HeaderContentProperty, headerLayout);
            contentView.SetValue(VContentView.MainContentProperty, mainGrid);

            Content = contentView;

            // The names the page's x:Name attributes give: the row template finds the page as "Parent".
            INameScope nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            foreach (var (name, element) in new (string, Element)[] { ("Parent", this), ("RadEntrySearchlocationBorder", RadEntrySearchlocationBorder),
                ("RadEntrySearchSection", RadEntrySearchSection), ("ImageClearIcon", ImageClearIcon), ("LabelSearch", LabelSearch), ("VListViewSectionList", VListViewSectionList) })
            {
                nameScope.RegisterName(name, element);
                element.StyleId = element.StyleId ?? name;
            }
        }

        /// <summary>
        /// Looks in the page resources first, then the application resources. It throws
        /// KeyNotFoundException when neither has the key.
        /// </summary>
        private object GetStaticResource(string key)
        {
            if (Resources.TryGetValue(key, out object value))
                return value;

            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;

            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }

        /// <summary>
        /// Returns the iOS, Android or UWP value for the running platform, and default(T) on any
        /// other platform.
        /// </summary>
        private static T PlatformValue<T>(T iOSValue, T androidValue, T uwpValue)
        {
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                    return iOSValue;
                case Device.Android:
                    return androidValue;
                case Device.UWP:
                    return uwpValue;
                default:
                    return default(T);
            }
        }
    }
}
