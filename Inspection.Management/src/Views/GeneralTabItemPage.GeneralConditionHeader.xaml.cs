/*
 * Builds the view the general condition picker shows once a condition is chosen: a tappable row
 * with a colour circle, the chosen scale value, and a dropdown arrow shown while the record is
 * unsynced. The constructor wraps this method in a ControlTemplate, so each use builds a fresh
 * view.
 */
using Inspection.Management.Common;
using Inspection.Management.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
	public partial class GeneralTabItemPage : ContentView
	{
		private View CreateGeneralConditionHeader ()
		{
			var grid = new Grid { Padding = new Thickness (16, 0) };
			var tapGesture = new TapGestureRecognizer ();
			// The command comes from the picker's ToggleCommand through the template, so a tap
			// anywhere on the padded grid runs it.
			tapGesture.SetBinding (TapGestureRecognizer.CommandProperty, new TemplateBinding ("ToggleCommand"));
			grid.GestureRecognizers.Add (tapGesture);

			var stack = new StackLayout { Orientation = StackOrientation.Horizontal };

			// InputTransparent lets taps on the circle reach the grid's gesture.
			var circle = new BoxView {
				InputTransparent = true,
				Style = (Style)FindStaticResource ("SmallCircleStyle")
			};
			circle.SetBinding (VisualElement.BackgroundColorProperty, "SelectedGeneralCondition.LookupAttribute.Name");
			stack.Children.Add (circle);

			var scaleLabel = new Label { VerticalOptions = LayoutOptions.Center };
			scaleLabel.SetBinding (Label.TextProperty, "SelectedGeneralCondition.ScaleValue");
			scaleLabel.Style = (Style)FindStaticResource ("LabelDataStyle");
			scaleLabel.FontSize = (double)FindStaticResource ("SubHeaderFontSize");
			stack.Children.Add (scaleLabel);

			var arrow = new Image { Style = (Style)FindStaticResource ("DropdownDownArrowStyle") };
			// The inverted binding hides the arrow once IsSynced becomes true, leaving the value
			// shown without the dropdown cue.
			arrow.SetBinding (VisualElement.IsVisibleProperty, new Binding ("IsSynced", converter: (IValueConverter)FindStaticResource ("InvertBooleanConverterKey")));
			arrow.Margin = new Thickness (6, 0, 0, 0);
			var imageSource = new Converters.ImageSourceConverter { StrSource = IconResources.Ic_Next };
			arrow.Source = (ImageSource)((IMarkupExtension)imageSource).ProvideValue (null);
			arrow.Rotation = 90;
			stack.Children.Add (arrow);

			grid.Children.Add (stack);
			return grid;
		}

		private object FindStaticResource (string key)
		{
			if (Resources != null && Resources.TryGetValue (key, out var value))
				return value;
			return Application.Current.Resources[key];
		}
	}
}
