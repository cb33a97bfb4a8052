/*
 * Builds the display template for the previous general condition: a tappable row with the colour
 * circle and scale value of SelectedPreviousGeneralCondition. Unlike the current condition views
 * it has no arrow. The constructor assigns this template directly rather than wrapping a method.
 */
using Inspection.Management.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    public partial class GeneralTabItemPage : ContentView
    {
        private ControlTemplate CreatePreviousGeneralConditionTemplate()
        {
            return new ControlTemplate(() =>
            {
                var grid = new Grid { Padding = new Thickness(16, 0) };

                var tapGesture = new TapGestureRecognizer();
                // The tap still runs the picker's ToggleCommand through the template binding, even
                // with no arrow to signal it.
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new TemplateBinding("ToggleCommand"));
                grid.GestureRecognizers.Add(tapGesture);

                var stack = new StackLayout { Orientation = StackOrientation.Horizontal };

                // The circle lets taps through to the grid and takes its colour from the previous
                // condition's lookup attribute name.
                var circle = new BoxView
                {
                    InputTransparent = true,
                    Style = (Style)FindResource("SmallCircleStyle")
                };
                circle.SetBinding(VisualElement.BackgroundColorProperty, "SelectedPreviousGeneralCondition.LookupAttribute.Name");
                stack.Children.Add(circle);

                var scaleLabel = new Label();
                scaleLabel.SetBinding(Label.TextProperty, "SelectedPreviousGeneralCondition.ScaleValue");
                scaleLabel.VerticalOptions = LayoutOptions.Center;
                scaleLabel.Style = (Style)FindResource("LabelDataStyle");
                scaleLabel.FontSize = (double)FindResource("SubHeaderFontSize");
                stack.Children.Add(scaleLabel);

                grid.Children.Add(stack);
                return grid;
            });
        }
    }
}
