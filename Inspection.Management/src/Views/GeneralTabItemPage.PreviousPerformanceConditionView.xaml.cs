/*
 * Builds the display view for the previous performance condition: a padded, tappable row with the
 * colour circle and scale value from SelectedPreviousPerformanceCondition, and no arrow. The
 * pieces are created first and only then assembled, with the gesture attached to the root grid.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    public partial class GeneralTabItemPage : ContentView
    {
        private View CreatePreviousPerformanceConditionView()
        {
            // The binding is a TemplateBinding, so ToggleCommand resolves only once the view sits
            // inside the picker's template.
            var toggleGesture = new TapGestureRecognizer();
            toggleGesture.SetBinding(TapGestureRecognizer.CommandProperty, new TemplateBinding("ToggleCommand"));

            var conditionCircle = new BoxView
            {
                InputTransparent = true,
                Style = (Style)FindResource("SmallCircleStyle")
            };
            conditionCircle.SetBinding(VisualElement.BackgroundColorProperty, "SelectedPreviousPerformanceCondition.LookupAttribute.Name");

            var scaleLabel = new Label();
            scaleLabel.SetBinding(Label.TextProperty, "SelectedPreviousPerformanceCondition.ScaleValue");
            scaleLabel.VerticalOptions = LayoutOptions.Center;
            scaleLabel.Style = (Style)FindResource("LabelDataStyle");
            scaleLabel.FontSize = (double)FindResource("SubHeaderFontSize");

            var conditionStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal
            };
            conditionStack.Children.Add(conditionCircle);
            // Circle first, then label, so the colour sits to the left of the value in the
            // horizontal stack.
            conditionStack.Children.Add(scaleLabel);

            var rootGrid = new Grid
            {
                Padding = new Thickness(16d, 0d)
            };
            rootGrid.GestureRecognizers.Add(toggleGesture);
            rootGrid.Children.Add(conditionStack);

            return rootGrid;
        }
    }
}
