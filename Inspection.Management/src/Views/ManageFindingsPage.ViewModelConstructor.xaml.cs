/*
 * Provides a constructor that creates the page's view model itself, plus a data template for the
 * header of the system-area picker. The optional flag is passed straight to
 * ManageFindingsViewModel, and the navigation service is stored in a field before being handed
 * over. FindResource supplies the template's style and font-size lookups.
 */
using FFImageLoading.Svg.Forms;
using Inspection.Management.Behaviours;
using Inspection.Management.Common;
using Inspection.Management.Model.Entities.Shared;
using Inspection.Management.Resources;
using Inspection.Management.Services;
using Prism.Navigation;
using Telerik.XamarinForms.DataControls;
using Telerik.XamarinForms.DataControls.TreeView;
using Telerik.XamarinForms.DataControls.TreeView.Commands;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Inspection.Management.Views.CustomViews;
using Inspection.Management.Views.CustomPages;

namespace Inspection.Management.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ManageFindingsPage : VContentPage
    {
        /// <summary>
        /// Holds the value read from the base page's NavigationService in the constructor.
        /// </summary>
        INavigationService _navigationService;

        public ManageFindingsPage(bool isFromAddFindingOrToggleCheckbox = false)
        {
            InitializeComponent();
            _navigationService = NavigationService;
            // The binding context is set after InitializeComponent, so XAML bindings resolve
            // against this view model once it is assigned. isFromAddFindingOrToggleCheckbox is
            // false when the page is created without arguments.
            BindingContext = new ManageFindingsViewModel(_navigationService, isFromAddFindingOrToggleCheckbox);
        }

        private DataTemplate CreateSystemAreaTemplate()
        {
            // Each use builds a new grid: a tail-truncated SystemArea.AttributeName label in the
            // star column and an arrow turned 90 degrees in the auto column. The TemplateBinding
            // to ToggleCommand resolves only when this content sits inside a ControlTemplate.
            return new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    Padding = new Thickness(10, 0, 0, 0)
                };

                var tapGesture = new TapGestureRecognizer();
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new TemplateBinding("ToggleCommand"));
                grid.GestureRecognizers.Add(tapGesture);

                grid.ColumnDefinitions.Add(new ColumnDefinition());
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                var nameLabel = new Label
                {
                    FontSize = (double)FindResource("SubHeaderFontSize"),
                    LineBreakMode = LineBreakMode.TailTruncation,
                    Style = (Style)FindResource("LabelDataStyle")
                };
                nameLabel.SetBinding(Label.TextProperty, "SystemArea.AttributeName");
                nameLabel.VerticalOptions = LayoutOptions.Center;
                grid.Children.Add(nameLabel);

                var arrowImage = new Image();
                Grid.SetColumn(arrowImage, 1);
                arrowImage.Margin = new Thickness(5, 0, 5, 0);
                arrowImage.Rotation = 90;
                arrowImage.Style = (Style)FindResource("DropdownDownArrowStyle");
                arrowImage.Source = new OnPlatform<ImageSource>
                {
                    WinPhone = ImageSource.FromFile("Assets/ic_next.png")
                };
                grid.Children.Add(arrowImage);

                return grid;
            });
        }

        /// <summary>
        /// Page resources take precedence over application resources; a key missing from both
        /// reaches the application indexer, which throws.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
