/*
 * Sets up two condition pickers and two pickers that show the previous inspection's values,
 * assigning their placeholder, display, item and selected-item templates in code once the XAML has
 * loaded. The placeholder header is built in code. It takes its styles, font size and converter
 * from a resource search that climbs the element tree before falling back to the application's
 * resources.
 */
using Inspection.Management.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GeneralTabItemPage : ContentView
    {
        public GeneralTabItemPage()
        {
            // This must run first, because the named pickers only exist after the XAML is loaded.
            InitializeComponent();            
            // The pickers show "Pick" until a scale is chosen, then the chosen scale; their popups list the scales.
            GeneralConditionPicker.PlaceholderTemplate = new ControlTemplate(CreatePickHeaderTemplate().CreateContent);
            GeneralConditionPicker.DisplayTemplate = new ControlTemplate(CreateGeneralConditionHeader);
            PerformanceConditionPicker.PlaceholderTemplate = new ControlTemplate(CreatePickTemplate().CreateContent);
            PerformanceConditionPicker.DisplayTemplate = new ControlTemplate(CreatePerformanceConditionView);
            // The chained assignment gives both pickers the same DataTemplate object.
            GeneralConditionPicker.ItemTemplate = PerformanceConditionPicker.ItemTemplate = CreateScaleItemTemplate();
            GeneralConditionPicker.SelectedItemTemplate = PerformanceConditionPicker.SelectedItemTemplate = CreateBoldScaleItemTemplate();
            // The previous inspection's values, shown as the pickers show a chosen scale.
            PreviousGeneralConditionPicker.DisplayTemplate = CreatePreviousGeneralConditionTemplate();
            PreviousPerformanceConditionPicker.DisplayTemplate = new ControlTemplate(CreatePreviousPerformanceConditionView);
        }         

        private DataTemplate CreatePickHeaderTemplate()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    Padding = new Thickness(10, 0, 0, 0)
                };

                var tapGesture = new TapGestureRecognizer();
                // TemplateBinding resolves against the picker the template is applied to, so a tap
                // anywhere on the padded row runs that picker's ToggleCommand.
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new TemplateBinding("ToggleCommand"));
                grid.GestureRecognizers.Add(tapGesture);

                var stack = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal
                };

                var pickLabel = new Label
                {
                    Text = "Pick",
                    VerticalOptions = LayoutOptions.Center,
                    Style = (Style)GetStaticResource("LabelNameStyle"),
                    FontSize = (double)GetStaticResource("SubHeaderFontSize")
                };
                stack.Children.Add(pickLabel);

                var arrowImage = new Image
                {
                    Style = (Style)GetStaticResource("DropdownDownArrowStyle"),
                    Margin = new Thickness(10, 0, 0, 0),
                    Rotation = 90
                };
                // The arrow is visible only while IsSynced is false, because the converter inverts
                // the boolean.
                arrowImage.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("IsSynced", converter: (IValueConverter)GetStaticResource("InvertBooleanConverterKey")));

                var iconSource = new Converters.ImageSourceConverter
                {
                    StrSource = IconResources.Ic_Next
                };
                // The converter is used as a markup extension, called with a null service
                // provider, and its result is cast to ImageSource.
                arrowImage.Source = (ImageSource)((IMarkupExtension)iconSource).ProvideValue(null);
                stack.Children.Add(arrowImage);

                grid.Children.Add(stack);
                return grid;
            });
        }

        /// <summary>
        /// It runs inside template factories, so the search follows the parent chain as it stands
        /// when content is created, not when the constructor ran.
        /// </summary>
        private object GetStaticResource(string key)
        {
            // The first VisualElement whose Resources holds the key wins, so a nearer dictionary
            // overrides outer ones and the application's.
            for (Element element = this; element != null; element = element.Parent)
            {
                if (element is VisualElement visual && visual.Resources != null && visual.Resources.TryGetValue(key, out var value))
                    return value;
            }

            // This is reached only when no ancestor defines the key, and the indexer throws if the
            // application dictionary lacks it too.
            return Application.Current.Resources[key];
        }
    }
}
