/*
 * Builds the performance condition picker's display view. It is the same tappable row as the
 * general condition header, but bound to SelectedPerformanceCondition: colour circle, scale value,
 * and a dropdown arrow hidden once synced. Its lookup checks the view's resources, then the
 * application's, and returns null for a key in neither.
 */
using Inspection.Management.Common;
using Inspection.Management.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
	public partial class GeneralTabItemPage : ContentView
	{
		private View CreatePerformanceConditionView()
		{
			var grid = new Grid { Padding = new Thickness(16, 0) };

			var tapGesture = new TapGestureRecognizer();
			tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new TemplateBinding("ToggleCommand"));
			grid.GestureRecognizers.Add(tapGesture);

			var stack = new StackLayout { Orientation = StackOrientation.Horizontal };

			// Taps pass through the circle to the grid's gesture recognizer.
			var circle = new BoxView { InputTransparent = true };
			circle.Style = (Style)FindResource("SmallCircleStyle");
			circle.SetBinding(VisualElement.BackgroundColorProperty, "SelectedPerformanceCondition.LookupAttribute.Name");
			stack.Children.Add(circle);

			var scaleLabel = new Label();
			scaleLabel.SetBinding(Label.TextProperty, "SelectedPerformanceCondition.ScaleValue");
			scaleLabel.VerticalOptions = LayoutOptions.Center;
			scaleLabel.Style = (Style)FindResource("LabelDataStyle");
			scaleLabel.FontSize = (double)FindResource("SubHeaderFontSize");
			stack.Children.Add(scaleLabel);

			var arrow = new Image();
			arrow.Style = (Style)FindResource("DropdownDownArrowStyle");
			arrow.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsSynced", converter: (IValueConverter)FindResource("InvertBooleanConverterKey")));
			arrow.Margin = new Thickness(6, 0, 0, 0);
			var sourceExtension = new Converters.ImageSourceConverter { StrSource = IconResources.Ic_Next };
			// The converter is used directly as a markup extension, and rotating the result 90
			// degrees turns the icon a quarter turn clockwise.
			arrow.Source = (ImageSource)((IMarkupExtension)sourceExtension).ProvideValue(null);
			arrow.Rotation = 90;
			stack.Children.Add(arrow);

			grid.Children.Add(stack);
			return grid;
		}

		private object FindResource(string key)
		{
			if (Resources != null && Resources.TryGetValue(key, out var value))
			{
				return value;
			}

			if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
			{
				return value;
			}

			// A key in neither place yields null, and a null Style cast simply leaves the element
			// unstyled.
			return null;
		}
	}
}
