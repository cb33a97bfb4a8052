/*
 * Builds a tappable header row in code for choosing an activity: a grid whose stretching first
 * column holds a title label and whose auto-sized second column holds an arrow icon. A tap
 * anywhere on the grid runs the ToggleCommand of the templated parent. Styles and font sizes are
 * looked up in the page's resources first, then in the application's.
 */
using Inspection.Management.Common;
using Inspection.Management.Controls;
using Inspection.Management.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Telerik.XamarinForms.Input;
using Xamarin.Essentials;

namespace Inspection.Management.Views
{
    public partial class AddEditPlanInspectionPage : CustomPages.VContentPage
    {
        private View CreateSelectActivityHeader()
        {
            var header = new Grid
            {
                Padding = new Thickness(10, 0, 0, 0)
            };

            var toggleTap = new TapGestureRecognizer();
            // This binding only has a source when the header sits inside a control template whose
            // parent exposes a ToggleCommand; otherwise taps do nothing.
            toggleTap.SetBinding(TapGestureRecognizer.CommandProperty, new TemplateBinding("ToggleCommand"));
            header.GestureRecognizers.Add(toggleTap);

            header.ColumnDefinitions.Add(new ColumnDefinition());
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var titleLabel = new Label
            {
                Text = "Select Activity",
                VerticalOptions = LayoutOptions.Center,
                Style = (Style)FindStaticResource("LabelNameStyle"),
                FontSize = (double)FindStaticResource("SubHeaderFontSize")
            };
            header.Children.Add(titleLabel);

            ImageSource nextIcon;
            switch (Device.RuntimePlatform)
            {
                case Device.iOS:
                case Device.Android:
                    nextIcon = IconResources.Ic_Next;
                    break;
                case "WinPhone":
                    nextIcon = "Assets/ic_next.png";
                    break;
                default:
                    // On any other platform the arrow image is left without a source, so it shows
                    // nothing.
                    nextIcon = null;
                    break;
            }

            var arrowImage = new Image
            {
                Style = (Style)FindStaticResource("DropdownDownArrowStyle"),
                Margin = new Thickness(5, 0, 5, 0),
                Rotation = 90,
                Source = nextIcon
            };
            Grid.SetColumn(arrowImage, 1);
            header.Children.Add(arrowImage);

            return header;
        }

        private object FindStaticResource(string key)
        {
            // Page-level resources take precedence over application-level entries with the same
            // key.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            // If the key is missing here too, the indexer throws.
            return Application.Current.Resources[key];
        }
    }
}
