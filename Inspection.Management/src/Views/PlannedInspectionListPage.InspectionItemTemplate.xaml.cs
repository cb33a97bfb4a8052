/*
 * Builds one list cell for a planned inspection. A FlexLayout shows the inspection type with a
 * round "P" badge, followed by rows for vessel, from-date and to-date. Beside it, a delete icon
 * runs the page view model's DeleteReportCommand for that item. Tablet and phone idioms use
 * different label widths, paddings, flex bases and outer padding. Resources are found through
 * FindResource, which checks the page dictionary first.
 */
using Xamarin.Forms;
using Telerik.XamarinForms.DataControls.ListView;
using Telerik.XamarinForms.DataControls.ListView.Commands;
using Inspection.Management.Model;
using Prism.Navigation;
using Inspection.Management.ViewModels;
using Xamarin.Forms.Internals;
using Inspection.Management.Common;
using Inspection.Management.Services;
using Inspection.Management.Views.CustomPages;

namespace Inspection.Management.Views
{
    public partial class PlannedInspectionListPage : VContentPage
    {
        /// <summary>
        /// A page-level key takes precedence over an application-level one; a key in neither
        /// reaches the application indexer, which throws, so every key used below must exist.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }

        /// <summary>
        /// Returns a ListViewTemplateCell typed as object, and builds a new view tree on every
        /// call.
        /// </summary>
        private object LoadInspectionItemTemplate()
        {
            // The idiom sets the sizes once per call: the name-label width is 50 on a tablet and
            // 45 on a phone, and row padding is 4 versus 2.
            var isTablet = Device.Idiom == TargetIdiom.Tablet;
            var nameLabelWidth = isTablet ? 50d : 45d;
            var rowPadding = new Thickness(isTablet ? 4 : 2);

            // FillAndExpand lets the type label take the remaining width, which pushes the badge
            // to the right end.
            var headerLabel = new Label
            {
                Style = (Style)FindResource("HeaderLabelStyle"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                FontSize = 14,
                Margin = new Thickness(0, 0, 0, 5)
            };
            headerLabel.SetBinding(Label.TextProperty, "Entity.VrpInspectionType");

            // A 20-by-20 frame with a corner radius of 10 is drawn as a circle. On UWP the letter
            // inside gets extra top and bottom padding.
            var statusFrame = new Frame
            {
                HeightRequest = 20,
                WidthRequest = 20,
                CornerRadius = 10,
                Padding = new Thickness(0),
                Margin = new Thickness(5, 0, 5, 5),
                HorizontalOptions = LayoutOptions.End,
                HasShadow = false,
                BackgroundColor = (Color)FindResource("PlannedStatusColor"),
                Content = new Label
                {
                    Text = "P",
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    BackgroundColor = Color.Transparent,
                    TextColor = Color.White,
                    Padding = Device.RuntimePlatform == Device.UWP ? new Thickness(0, 4, 0, 5) : new Thickness(0)
                }
            };

            var headerLayout = new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0),
                Children = { headerLabel, statusFrame }
            };
            // Relative bases are fractions of the line width, and the header takes the whole line.
            // On a tablet, vessel, from and to each take 0.33, 0.99 in total, so they fit on one
            // line. On a phone, vessel takes 0.99 by itself, and from and to take 0.49 each, 0.98
            // together.
            FlexLayout.SetBasis(headerLayout, new FlexBasis(1f, true));

            var vesselNameLabel = new Label
            {
                Text = "Vessel",
                Style = (Style)FindResource("LabelNameStyle"),
                HeightRequest = 10,
                WidthRequest = nameLabelWidth
            };
            var vesselValueLabel = new Label
            {
                Style = (Style)FindResource("LabelDataStyle"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                HorizontalTextAlignment = TextAlignment.Start
            };
            vesselValueLabel.SetBinding(Label.TextProperty, "Entity.VesName");

            var vesselLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = rowPadding,
                Children = { vesselNameLabel, vesselValueLabel }
            };
            FlexLayout.SetBasis(vesselLayout, new FlexBasis(isTablet ? 0.33f : 0.99f, true));

            var fromLabel = new Label
            {
                Text = "From ",
                Style = (Style)FindResource("LabelNameStyle"),
                HeightRequest = 10,
                WidthRequest = nameLabelWidth
            };
            var fromValueLabel = new Label
            {
                Style = (Style)FindResource("LabelDataStyle")
            };
            // A null date shows as empty text; any other value is formatted with the DateFormat
            // resource.
            fromValueLabel.SetBinding(Label.TextProperty, new Binding("Entity.VstFromDate", stringFormat: (string)FindResource("DateFormat")) { TargetNullValue = "" });

            var fromLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = rowPadding,
                Children = { fromLabel, fromValueLabel }
            };
            FlexLayout.SetBasis(fromLayout, new FlexBasis(isTablet ? 0.33f : 0.49f, true));

            var toLabel = new Label
            {
                Text = "To",
                Style = (Style)FindResource("LabelNameStyle"),
                HeightRequest = 10,
                WidthRequest = nameLabelWidth
            };
            var toValueLabel = new Label
            {
                Style = (Style)FindResource("LabelDataStyle")
            };
            toValueLabel.SetBinding(Label.TextProperty, new Binding("Entity.VstTodate", stringFormat: (string)FindResource("DateFormat")) { TargetNullValue = "" });

            var toLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = rowPadding,
                Children = { toLabel, toValueLabel }
            };
            FlexLayout.SetBasis(toLayout, new FlexBasis(isTablet ? 0.33f : 0.49f, true));

            var detailsLayout = new FlexLayout
            {
                Style = (Style)FindResource("FlexlayoutStyle"),
                VerticalOptions = isTablet ? LayoutOptions.Center : LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, 8, 0, 8),
                Children = { headerLayout, vesselLayout, fromLayout, toLayout }
            };

            // The command is read from the BindingContext of the element named Parent in the
            // page's name scope. The parameter "." is the row's own binding context, so the
            // command receives the inspection to delete.
            var deleteTap = new TapGestureRecognizer();
            deleteTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.DeleteReportCommand", source: FindByName("Parent")));
            deleteTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));

            // UWP loads the icon from an asset path; other platforms use IconResources.Ic_Delete.
            var deleteImage = new Image
            {
                HeightRequest = 20,
                WidthRequest = 20,
                Margin = new Thickness(8, 6, 10, 0),
                VerticalOptions = LayoutOptions.Start,
                Source = Device.RuntimePlatform == Device.UWP ? "Assets/ic_delete.png" : IconResources.Ic_Delete
            };
            deleteImage.GestureRecognizers.Add(deleteTap);

            // The details fill the star column, and the delete icon sits in the auto column, so
            // the icon keeps its size however wide the details grow.
            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.Children.Add(detailsLayout);
            grid.Children.Add(deleteImage);
            Grid.SetColumn(deleteImage, 1);

            // Tablet rows get 18 units of top and bottom padding; phone rows get none but have
            // wider side padding.
            var rootLayout = new StackLayout
            {
                Padding = isTablet ? new Thickness(5, 18, 5, 18) : new Thickness(10, 0, 10, 0),
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(2),
                Children = { grid }
            };

            return new ListViewTemplateCell { View = rootLayout };
        }
    }
}
