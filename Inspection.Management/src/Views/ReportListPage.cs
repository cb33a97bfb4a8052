/*
 * Builds a report list page in code: a header showing the bound report count and a Telerik grid
 * list bound to the view model's items and loading flags. On each appearance the page hands itself
 * to the view model and requests reports.
 */
using System;
using System.Timers;

using Xamarin.Forms;

using Inspection.Management.Resources;
using Inspection.Management.Resources.AppIcons;
using Inspection.Management.Model;
using Inspection.Management.Services;
using Inspection.Management.Views.CustomViews;

using Telerik.XamarinForms.Common;
using Telerik.XamarinForms.DataControls;
using Telerik.XamarinForms.DataControls.ListView;
using Telerik.XamarinForms.Input;

namespace Inspection.Management.Views
{
    public partial class ReportListPage : CustomPages.VContentPage
    {
        ServerApiClass _svApi;

        new ReportListPage Parent;
        RadListView RadListViewPlanInspection;

        public ReportListPage()
        {
            InitializeComponent();

            _svApi = new ServerApiClass();
        }

        bool _HasSwitchPage = false;

        /// <summary>
        /// Requires BindingContext to already be a ReportListViewModel; the casts throw otherwise.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

           
            ((ReportListViewModel)this.BindingContext).Page = this;
            ((ReportListViewModel)this.BindingContext).GetReport();
           
            _HasSwitchPage = false;
           

        }

        void InitializeComponent()
        {
            Parent = this;

            var reportListTemplate = new DataTemplate(LoadDataTemplate);

            Resources = new ResourceDictionary();
            Resources.MergedDictionaries.Add(new BaseResources());
            Resources.Add("ReportListTemplate", reportListTemplate);
            Resources.Add("blue", Color.FromHex("#21C5FE"));
            Resources.Add("lightBlue", Color.FromHex("#6DFAED"));
            Resources.Add("green", Color.FromHex("#8ED60A"));
            Resources.Add("lightGreen", Color.FromHex("#E6FC00"));
            Resources.Add("orange", Color.FromHex("#FD9900"));
            Resources.Add("lightOrange", Color.FromHex("#F8D70B"));
            Resources.Add("gray", Color.FromHex("#DDDDDD"));
            Resources.Add("black", Color.FromHex("#000000"));
            Resources.Add("disabledAnimations", new AnimationSettings { Enabled = false });

            this.SetBinding(TitleProperty, "Title");
            this.SetBinding(IsBusyProperty, "IsBusy");

            var headerLabel = new Label
            {
                Style = (Style)FindStaticResource("HeaderLabelStyle"),
                FontSize = 16,
                FontFamily = (string)FindStaticResource("BoldFontFamily"),
                TextColor = Color.Black,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(10, 10, 0, 10)
            };

            var countSpan = new Span();
            countSpan.SetBinding(Span.TextProperty, new Binding("ReportCounts")
            {
                FallbackValue = FindStaticResource("ZeroFallbackValue"),
                TargetNullValue = FindStaticResource("ZeroTargetNullValue")
            });

            var formattedTitle = new FormattedString();
            formattedTitle.Spans.Add(new Span { Text = "Inspection Report" });
            formattedTitle.Spans.Add(new Span { Text = "(" });
            formattedTitle.Spans.Add(countSpan);
            formattedTitle.Spans.Add(new Span { Text = ")" });
            headerLabel.FormattedText = formattedTitle;

            var header = new StackLayout
            {
                Margin = new Thickness(0, 10, 0, 0),
                HeightRequest = 30,
                Spacing = 0,
                Padding = new Thickness(0)
            };
            header.Children.Add(headerLabel);

            RadListViewPlanInspection = new RadListView
            {
                ItemTemplate = reportListTemplate,
                Margin = new Thickness(15, 0, 15, 0),
                WidthRequest = 750,
                IsPullToRefreshEnabled = false,
                HorizontalOptions = LayoutOptions.Start,
                ItemStyle = new ListViewItemStyle
                {
                    BorderColor = Color.White,
                    BorderLocation = Location.Top,
                    BorderWidth = 0
                },
                SelectedItemStyle = new ListViewItemStyle
                {
                    BackgroundColor = Color.White,
                    BorderColor = Color.White,
                    BorderLocation = Location.Top,
                    BorderWidth = 0
                },
                LayoutDefinition = new ListViewGridLayout
                {
                    ItemLength = 120,
                    SpanCount = Device.RuntimePlatform == Device.UWP ? 2 : 1,
                    HorizontalItemSpacing = 5,
                    VerticalItemSpacing = Device.RuntimePlatform == Device.UWP ? 35 : 5
                }
            };
            RadListViewPlanInspection.SetBinding(RadListView.ItemsSourceProperty, "ItemSource");
            RadListViewPlanInspection.SetBinding(RadListView.IsPullToRefreshActiveProperty, "IsRefreshing");
            RadListViewPlanInspection.SetBinding(RadListView.IsLoadOnDemandEnabledProperty, "CanLoadMoreData");
            RadListViewPlanInspection.SetBinding(RadListView.IsLoadOnDemandActiveProperty, "IsDataLoading");
            Grid.SetRow(RadListViewPlanInspection, 0);

            var mainGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0),
                Margin = new Thickness(0)
            };
            mainGrid.Children.Add(RadListViewPlanInspection);

            var contentView = new VContentView();
            contentView.SetValue(VContentView.HeaderContentProperty, header);
            contentView.SetValue(VContentView.MainContentProperty, mainGrid);

            Content = contentView;
        }

        /// <summary>
        /// Checks the page dictionary, including merged BaseResources, before application
        /// resources; a key missing from both throws.
        /// </summary>
        object FindStaticResource(string key)
        {
            if (Resources.TryGetValue(key, out var value))
                return value;

            return Application.Current.Resources[key];
        }

    }
}
