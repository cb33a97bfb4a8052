/*
 * Builds two template views for the AddFindings page in code: a bold label bound to AttributeName,
 * and a tappable "--Select--" row with an arrow image. Both templates take their styles and sizes
 * through FindStaticResource, so the keys must exist in the page or application resources.
 */
using Inspection.Management.Common;
using Inspection.Management.Model;
using Inspection.Management.ViewModels;
using Inspection.Management.Views.CustomPages;
using Rg.Plugins.Popup.Services;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    public partial class AddFindings : VContentPage
    {
        /// <summary>
        /// Looks in the page's own resources first, then falls back to the application dictionary,
        /// whose indexer throws if the key is in neither.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }

        private View CreateAttributeNameTemplateView()
        {
            var layout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Spacing = 10d,
                WidthRequest = 200d
            };

            var attributeLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                LineBreakMode = LineBreakMode.WordWrap,
                Style = (Style)FindStaticResource("PickerLabelBoldfontStyle")
            };
            attributeLabel.SetBinding(Label.TextProperty, "AttributeName");
            // A value set directly on the label takes precedence over the same property in its
            // Style, so the text stays bold.
            attributeLabel.FontAttributes = FontAttributes.Bold;
            layout.Children.Add(attributeLabel);

            return layout;
        }

        private View CreateSelectDropdownTemplateView()
        {
            var grid = new Grid
            {
                Padding = new Thickness(10d, 0d, 0d, 0d)
            };

            var tapGesture = new TapGestureRecognizer();
            // The TemplateBinding resolves ToggleCommand on the templated parent, so a tap
            // anywhere on the row runs that parent's command.
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new TemplateBinding("ToggleCommand"));
            grid.GestureRecognizers.Add(tapGesture);

            // The first column is star-sized and fills the remaining width; the Auto column is
            // only as wide as the arrow.
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var selectLabel = new Label
            {
                Text = "--Select--",
                VerticalOptions = LayoutOptions.Center,
                Style = (Style)FindStaticResource("LabelNameStyle"),
                FontSize = (double)FindStaticResource("SubHeaderFontSize")
            };
            // The label has no column set, so it goes in column 0.
            grid.Children.Add(selectLabel);

            var arrowImage = new Image
            {
                Style = (Style)FindStaticResource("DropdownDownArrowStyle"),
                Margin = new Thickness(5d, 0d, 5d, 0d),
                Rotation = 90d
            };
            Grid.SetColumn(arrowImage, 1);

            ImageSource nextIcon = null;
            if (Device.RuntimePlatform == Device.iOS || Device.RuntimePlatform == Device.Android)
                nextIcon = IconResources.Ic_Next;
            else if (Device.RuntimePlatform == "WinPhone")
                nextIcon = "Assets/ic_next.png";
            // On any platform other than iOS, Android or "WinPhone", the source is null and no
            // arrow image is shown.
            arrowImage.Source = nextIcon;
            grid.Children.Add(arrowImage);

            return grid;
        }
    }
}
