/*
 * Builds the "--Select--" placeholder template from a named method. Also provides
 * FindStaticResource, which checks page resources, then application resources, and returns null
 * instead of throwing when neither dictionary has the key.
 */
using Inspection.Management.Common;
using Inspection.Management.ViewModels;
using Inspection.Management.Views.CustomPages;
using Prism.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Telerik.XamarinForms.DataGrid.DataGridSortingMode;
using Inspection.Management.Resources;
using static Telerik.XamarinForms.DataControls.RadDataControlBase;
using Inspection.Management.Data;
using Inspection.Management.Model.Entities.Shared;
using Inspection.Management.Model;
using Telerik.XamarinForms.DataControls;
using Telerik.XamarinForms.DataGrid;



namespace Inspection.Management.Views
{
    public partial class ManageFindingsPage : VContentPage
    {
        private ControlTemplate CreateSelectHeaderTemplate()
        {
            // Passing the method group makes the template call CreateSelectHeaderView for every
            // instance, so each picker gets its own grid, label and arrow.
            return new ControlTemplate(CreateSelectHeaderView);
        }

        private View CreateSelectHeaderView()
        {
            var tapGesture = new TapGestureRecognizer();
            tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new TemplateBinding("ToggleCommand"));

            var grid = new Grid
            {
                Padding = new Thickness(10, 0, 0, 0)
            };
            grid.GestureRecognizers.Add(tapGesture);
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var selectLabel = new Label
            {
                FontSize = (double)FindStaticResource("SubHeaderFontSize"),
                Style = (Style)FindStaticResource("LabelNameStyle"),
                Text = "--Select--",
                VerticalOptions = LayoutOptions.Center
            };
            grid.Children.Add(selectLabel);

            // The WinPhone entry is a plain string, which converts implicitly to a file-based
            // ImageSource.
            var arrowImage = new Image
            {
                Margin = new Thickness(5, 0, 5, 0),
                Rotation = 90,
                Style = (Style)FindStaticResource("DropdownDownArrowStyle"),
                Source = new OnPlatform<ImageSource>
                {
                    WinPhone = "Assets/ic_next.png"
                }
            };
            Grid.SetColumn(arrowImage, 1);
            grid.Children.Add(arrowImage);

            return grid;
        }

        /// <summary>
        /// Each step guards against null: a missing page dictionary, a missing current Application
        /// or an absent key all fall through to null. Callers cast the result, and a null cannot be
        /// unboxed by a (double) cast, so keys such as SubHeaderFontSize must exist.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;

            return null;
        }
    }
}
