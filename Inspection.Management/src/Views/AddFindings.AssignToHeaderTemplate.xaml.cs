/*
 * Builds two views in code for the AddFindings page: a tappable header row that shows the bound
 * AssignTo.AttributeName next to an arrow icon, and a centered item row that shows AttributeName.
 * Both get their styles and font size through LookupResource, which checks the page's own
 * resources before the application's.
 */
using FFImageLoading.Forms;
using Inspection.Management.Common;
using Inspection.Management.Controls;
using Prism.Events;
using Prism.Navigation;
using Telerik.XamarinForms.Common.Data;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    public partial class AddFindings : CustomPages.VContentPage
    {
        private View CreateAssignToHeaderTemplate()
        {
            var grid = new Grid
            {
                Padding = new Thickness(10, 0, 0, 0)
            };

            var tap = new TapGestureRecognizer();
            // TemplateBinding takes ToggleCommand from the control this template is applied to,
            // not from the row's BindingContext.
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new TemplateBinding("ToggleCommand"));
            grid.GestureRecognizers.Add(tap);

            // The star column takes the leftover width, so a long name truncates at its tail while
            // the Auto column keeps the arrow at its natural size.
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var nameLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            nameLabel.SetBinding(Label.TextProperty, "AssignTo.AttributeName");
            nameLabel.Style = (Style)LookupResource("LabelDataStyle");
            // The unboxing cast needs the resource stored as a double; any other numeric type
            // throws InvalidCastException.
            nameLabel.FontSize = (double)LookupResource("SubHeaderFontSize");
            grid.Children.Add(nameLabel);

            var arrow = new Image
            {
                Style = (Style)LookupResource("DropdownDownArrowStyle"),
                Margin = new Thickness(5, 0, 5, 0),
                Rotation = 90
            };
            Grid.SetColumn(arrow, 1);
            // iOS and Android share IconResources.Ic_Next, while WinPhone loads a file path
            // instead.
            var nextIcon = new OnPlatform<ImageSource>
            {
                iOS = IconResources.Ic_Next,
                Android = IconResources.Ic_Next,
                WinPhone = "Assets/ic_next.png"
            };
            arrow.Source = nextIcon;
            grid.Children.Add(arrow);

            return grid;
        }

        private View CreateAttributeItemTemplate()
        {
            // The fixed 200 width request gives the word-wrapping label a bound to wrap long
            // attribute names within.
            var stack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Spacing = 10,
                WidthRequest = 200
            };

            var attributeLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                LineBreakMode = LineBreakMode.WordWrap
            };
            attributeLabel.SetBinding(Label.TextProperty, "AttributeName");
            attributeLabel.Style = (Style)LookupResource("PickerLabelStyle");
            stack.Children.Add(attributeLabel);

            return stack;
        }

        private object LookupResource(string key)
        {
            // A key on the page shadows the same key in the application; if neither has it, the
            // application indexer throws.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }
            return Xamarin.Forms.Application.Current.Resources[key];
        }
    }
}
