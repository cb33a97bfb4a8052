/*
 * Builds the page's header template in code: a two-column grid with a "Select Inspection Type"
 * label and a rotated arrow icon, where a tap anywhere on the grid runs the templated parent's
 * ToggleCommand.
 */
using Prism.Navigation;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Telerik.XamarinForms.Primitives;
using Inspection.Management.Model;
using Inspection.Management.Services;
using Inspection.Management.ViewModels;
using Acr.UserDialogs;
using Rg.Plugins.Popup.Services;
using Inspection.Management.Views.CustomPages;

namespace Inspection.Management.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddEditPlanInspectionPage : VContentPage
    {

        #region constructors 

        public AddEditPlanInspectionPage()
        {
            InitializeComponent();

            var factory = new DataTemplate(() => {
                var grid = new Grid() { Padding = new Thickness(10, 0, 0, 0) };
                var tapGesture = new TapGestureRecognizer();
                // TemplateBinding resolves ToggleCommand against the control that hosts this
                // template, not the page's BindingContext.
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new TemplateBinding("ToggleCommand"));
                grid.GestureRecognizers.Add(tapGesture);
                // This first column uses the default star width, so the label takes whatever width
                // the arrow leaves.
                grid.ColumnDefinitions.Add(new ColumnDefinition());

                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") });
                // With no column index given, the label lands in column 0, row 0.
                grid.Children.Add(new Label {
                    Text = "Select Inspection Type",
                    VerticalOptions = LayoutOptions.Center,
                    Style = (Style)App.Current.Resources["LabelNameStyle"],
                    FontSize = (double)App.Current.Resources["SubHeaderFontSize"]
                });               
                // Rotating the next icon by 90 degrees makes it point down; ProvideValue(null)
                // runs the markup extension directly without a service provider.
                grid.Children.Add(new Image { Margin = new Thickness(5, 0, 5, 0), Rotation = 90, Style = (Style)Application.Current.Resources["DropdownDownArrowStyle"], Source = (ImageSource)((IMarkupExtension)new Converters.ImageSourceConverter { StrSource = Common.IconResources.Ic_Next }).ProvideValue(null) }, 1, 0);
             
                return grid;
            });

        }
        #endregion constructors        
    }
}
