/*
 * Gives the page a parameterless constructor that only loads the XAML. It also builds a
 * placeholder template that shows a fixed "--Select--" label beside an arrow turned down. Resource
 * lookups go through FindResource, which checks the page dictionary before the application one.
 */
using Inspection.Management.Common;
using Inspection.Management.Converters;
using Inspection.Management.Data;
using Inspection.Management.Model;
using Inspection.Management.Views.CustomPages;
using Inspection.Management.Views.CustomViews;
using Plugin.Clipboard;
using System.Net.Http;
using Telerik.XamarinForms.Common.DataConversion;
using Telerik.XamarinForms.DataControls;
using Telerik.XamarinForms.DataControls.ListView;
using Telerik.XamarinForms.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ManageFindingsPage : VContentPage
    {
        public ManageFindingsPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Every time the template is applied, the lambda builds a new grid, with the label in
        /// star-width column 0 and the arrow in auto-width column 1. The tap gesture covers the
        /// whole grid and binds to ToggleCommand on whichever control applies the template, so a
        /// tap anywhere on it runs that command.
        /// </summary>
        private ControlTemplate CreateSelectHeaderTemplate()
        {
            return new ControlTemplate(() =>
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

                var label = new Label
                {
                    FontSize = (double)FindResource("SubHeaderFontSize"),
                    Style = (Style)FindResource("LabelNameStyle"),
                    Text = "--Select--",
                    VerticalOptions = LayoutOptions.Center
                };
                grid.Children.Add(label);

                var arrowImage = new Image
                {
                    Margin = new Thickness(5, 0, 5, 0),
                    Rotation = 90,
                    Style = (Style)FindResource("DropdownDownArrowStyle"),
                    Source = new OnPlatform<ImageSource>
                    {
                        WinPhone = ImageSource.FromFile("Assets/ic_next.png")
                    }
                };
                Grid.SetColumn(arrowImage, 1);
                grid.Children.Add(arrowImage);

                return grid;
            });
        }

        /// <summary>
        /// Looks in this page's Resources first, so a page-level key hides an application-level key
        /// of the same name. A key missing from both dictionaries reaches the application
        /// dictionary's indexer, which throws instead of returning null.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            return Application.Current.Resources[key];
        }
    }
}
