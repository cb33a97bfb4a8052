/*
 * Builds the "Select Template" header in code as a two-column grid. Tapping it runs the templated
 * parent's ToggleCommand. It holds a label and an arrow image that is hidden in edit mode. Its
 * style, font size and converter come from resources, looked up on the page first and then on the
 * application.
 */
using Inspection.Management.Common;
using Inspection.Management.Views.CustomPages;
using Xamarin.Forms;

namespace Inspection.Management.Views
{
    public partial class AddEditPlanInspectionPage : VContentPage
    {
        private View CreateSelectTemplateHeader()
        {
            var grid = new Grid
            {
                Padding = new Thickness(10, 0, 0, 0)
            };

            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new TemplateBinding("ToggleCommand"));
            grid.GestureRecognizers.Add(tapGestureRecognizer);

            // The first column takes the remaining width and the second fits the arrow, keeping it
            // at the right edge.
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var label = new Label
            {
                Text = "Select Template",
                VerticalOptions = LayoutOptions.Center,
                Style = (Style)LookupStaticResource("LabelNameStyle"),
                FontSize = (double)LookupStaticResource("SubHeaderFontSize")
            };
            grid.Children.Add(label);

            var image = new Image();
            Grid.SetColumn(image, 1);
            image.Style = (Style)LookupStaticResource("DropdownDownArrowStyle");
            image.Margin = new Thickness(5, 0, 5, 0);
            // The arrow shows only while IsInEditMode is false.
            image.SetBinding(VisualElement.IsVisibleProperty,
                new Binding("IsInEditMode", converter: (IValueConverter)LookupStaticResource("InvertBooleanConverterKey")));
            // This turns the icon a quarter turn clockwise.
            image.Rotation = 90;
            image.Source = new OnPlatform<ImageSource>
            {
                iOS = IconResources.Ic_Next,
                Android = IconResources.Ic_Next,
                WinPhone = "Assets/ic_next.png"
            };
            grid.Children.Add(image);

            return grid;
        }

        private object LookupStaticResource(string key)
        {
            // A page-level resource overrides an application one with the same key.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            // A key missing from both dictionaries fails here.
            return Application.Current.Resources[key];
        }
    }
}
