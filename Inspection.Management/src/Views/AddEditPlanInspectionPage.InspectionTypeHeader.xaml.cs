/*
 * Builds, in code, the header view for an inspection-type selector: a grid with the selected
 * type's description and an arrow icon. Tapping the grid runs the ToggleCommand of the control
 * hosting the template. Styles, font size and the visibility converter come from FindResource,
 * which checks page resources before application resources.
 */
using Inspection.Management.Common;
using Inspection.Management.ViewModels;
using Inspection.Management.Views.CustomPages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddEditPlanInspectionPage : VContentPage
    {
        public AddEditPlanInspectionPage() : base(false)
        {

            InitializeComponent();

        }

        private DataTemplate CreateInspectionTypeHeaderTemplate()
        {
            return new DataTemplate(() =>
            {
                var grid = new Grid { Padding = new Thickness(10, 0, 0, 0) };

                var tapGesture = new TapGestureRecognizer();
                // TemplateBinding resolves against the templated parent, so taps do nothing unless
                // the host exposes ToggleCommand.
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new TemplateBinding("ToggleCommand"));
                grid.GestureRecognizers.Add(tapGesture);

                grid.ColumnDefinitions.Add(new ColumnDefinition());
                // The first, star-width column takes the remaining space and tail-truncates long
                // descriptions, so the auto-width arrow column stays visible.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                var descriptionLabel = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    Style = (Style)FindResource("LabelDataStyle"),
                    FontSize = (double)FindResource("SubHeaderFontSize"),
                    LineBreakMode = LineBreakMode.TailTruncation
                };
                descriptionLabel.SetBinding(Label.TextProperty, "SelectedInspectionType.Description");
                grid.Children.Add(descriptionLabel);

                var arrowImage = new Image
                {
                    Style = (Style)FindResource("DropdownDownArrowStyle"),
                    Margin = new Thickness(5, 0, 5, 0),
                    Rotation = 90
                };
                // The inverting converter shows the arrow only while IsInEditMode is false.
                arrowImage.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsInEditMode", converter: (IValueConverter)FindResource("InvertBooleanConverterKey")));
                Grid.SetColumn(arrowImage, 1);
                var imageSourceConverter = new Converters.ImageSourceConverter { StrSource = IconResources.Ic_Next };
                // ProvideValue is called directly with a null service provider to obtain the icon
                // outside XAML.
                arrowImage.Source = (ImageSource)((IMarkupExtension)imageSourceConverter).ProvideValue(null);
                grid.Children.Add(arrowImage);

                return grid;
            });
        }

        private object FindResource(string key)
        {
            // Page-level keys override application-wide ones; a key absent from both is not caught
            // here.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            return Application.Current.Resources[key];
        }
    }
}
