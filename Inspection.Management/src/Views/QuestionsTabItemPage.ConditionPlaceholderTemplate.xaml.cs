/*
 * Builds in code the view tree for a tappable "Pick" row. A padded outer grid runs the templated
 * parent's ToggleCommand on tap and holds a two-column grid with the label and a rotated arrow
 * icon. The icon's visibility follows the inverted IsSynced value of the element named "Parent".
 */
using Inspection.Management.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
	public partial class QuestionsTabItemPage : ContentView
	{
		object LoadDataTemplate ()
		{
			var grid1 = new Grid ();
			grid1.Padding = new Thickness (10, 0, 0, 0);
			var tapGestureRecognizer1 = new TapGestureRecognizer ();
			// A TemplateBinding resolves ToggleCommand against the templated parent, so a tap
			// anywhere in the padded grid runs that command.
			tapGestureRecognizer1.SetBinding (TapGestureRecognizer.CommandProperty, new TemplateBinding ("ToggleCommand"));
			grid1.GestureRecognizers.Add (tapGestureRecognizer1);

			var grid2 = new Grid ();
			grid2.ColumnDefinitions.Add (new ColumnDefinition ());
			// The first, star-sized column gives the label the remaining width, and this auto
			// column shrinks to fit the icon.
			grid2.ColumnDefinitions.Add (new ColumnDefinition {
				Width = GridLength.Auto
			});

			var label1 = new Label ();
			label1.SetValue (Label.TextProperty, "Pick");
			label1.SetValue (View.VerticalOptionsProperty, LayoutOptions.Center);
			label1.SetDynamicResource (VisualElement.StyleProperty, "LabelNameStyle");
			label1.SetDynamicResource (Label.FontSizeProperty, "SubHeaderFontSize");
			grid2.Children.Add (label1);

			var image1 = new Image ();
			image1.SetDynamicResource (VisualElement.StyleProperty, "DropdownDownArrowStyle");
			image1.SetValue (View.MarginProperty, new Thickness (10, 0, 10, 0));
			// A 90 degree turn makes the "next" icon point downward like a dropdown arrow.
			image1.SetValue (VisualElement.RotationProperty, 90.0);
			image1.Source = (ImageSource)((IMarkupExtension)new Converters.ImageSourceConverter {
				StrSource = IconResources.Ic_Next
			}).ProvideValue (null);

			object invertBooleanConverter;
			// The application's resources are searched only when this view's own dictionary lacks
			// the key.
			if (!Resources.TryGetValue ("InvertBooleanConverterKey", out invertBooleanConverter) && Application.Current != null)
				Application.Current.Resources.TryGetValue ("InvertBooleanConverterKey", out invertBooleanConverter);

			// The inverting converter shows the arrow only while IsSynced is false.
			image1.SetBinding (VisualElement.IsVisibleProperty, new Binding {
				Source = FindByName ("Parent"),
				Path = "BindingContext.IsSynced",
				Converter = (IValueConverter)invertBooleanConverter
			});
			// Column 1 places the icon in the auto-width column to the right of the label.
			image1.SetValue (Grid.ColumnProperty, 1);
			grid2.Children.Add (image1);

			grid1.Children.Add (grid2);
			return grid1;
		}
	}
}
