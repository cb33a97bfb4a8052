/*
 * Builds the performance condition picker's placeholder, shown until a condition is picked: a
 * fixed "Pick" label and a dropdown arrow hidden once the record is synced. The constructor passes
 * this template's CreateContent as a ControlTemplate factory, so each placeholder gets its own
 * grid and gesture.
 */
using Inspection.Management.Common;
using Inspection.Management.Converters;
using Prism.Events;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    public partial class GeneralTabItemPage : ContentView
    {
        private DataTemplate CreatePickTemplate()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    Padding = new Thickness(10, 0, 0, 0)
                };

                var tapGesture = new TapGestureRecognizer();
                // TemplateBinding resolves ToggleCommand on the picker that owns the placeholder,
                // so tapping the placeholder runs the same command as tapping a chosen value.
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new TemplateBinding("ToggleCommand"));
                grid.GestureRecognizers.Add(tapGesture);

                var stack = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal
                };

                // The text is a fixed literal, so the placeholder reads "Pick" in every language.
                // Its style and size come from FindStaticResource, which throws on a missing key.
                var pickLabel = new Label
                {
                    Text = "Pick",
                    VerticalOptions = LayoutOptions.Center,
                    Style = (Style)FindStaticResource("LabelNameStyle"),
                    FontSize = (double)FindStaticResource("SubHeaderFontSize")
                };
                stack.Children.Add(pickLabel);

                var arrowImage = new Image
                {
                    Style = (Style)FindStaticResource("DropdownDownArrowStyle")
                };
                arrowImage.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("IsSynced", converter: (IValueConverter)FindStaticResource("InvertBooleanConverterKey")));
                arrowImage.Margin = new Thickness(10, 0, 0, 0);
                arrowImage.Source = (ImageSource)((IMarkupExtension)new Converters.ImageSourceConverter { StrSource = IconResources.Ic_Next }).ProvideValue(null);
                arrowImage.Rotation = 90;
                stack.Children.Add(arrowImage);

                grid.Children.Add(stack);
                return grid;
            });
        }
    }
}
