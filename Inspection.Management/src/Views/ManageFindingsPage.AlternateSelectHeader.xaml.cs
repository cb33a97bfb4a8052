/*
 * Builds, in code, a select-style header: a two-column grid holding a "--Select--" label and a
 * rotated arrow image, where tapping anywhere on the grid runs the templated parent's
 * ToggleCommand. Font size and styles are looked up through FindStaticResource, which checks the
 * page's resources before the application's.
 */
using Inspection.Management.Resources;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ManageFindingsPage : CustomPages.VContentPage
    {
        private View CreateSelectHeaderTemplate()
        {
            var toggleTap = new TapGestureRecognizer();
            // A TemplateBinding resolves against the templated parent, so the tap only runs a
            // command when this view sits inside a control template whose owner exposes
            // ToggleCommand.
            toggleTap.SetBinding(TapGestureRecognizer.CommandProperty, new TemplateBinding("ToggleCommand"));

            var grid = new Grid
            {
                Padding = new Thickness(10, 0, 0, 0)
            };
            grid.GestureRecognizers.Add(toggleTap);
            // The default star column fills the remaining width for the label, while the Auto
            // column shrinks to the arrow.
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

            var arrowImage = new Image();
            Grid.SetColumn(arrowImage, 1);
            arrowImage.Margin = new Thickness(5, 0, 5, 0);
            arrowImage.Rotation = 90;
            arrowImage.Style = (Style)FindStaticResource("DropdownDownArrowStyle");
            // Only the WinPhone value is set, so on other platforms the image gets the default
            // value, null.
            arrowImage.Source = new OnPlatform<ImageSource>
            {
                WinPhone = "Assets/ic_next.png"
            };
            grid.Children.Add(arrowImage);

            return grid;
        }

        private object FindStaticResource(string key)
        {
            // Page resources win over application resources; a key missing from both makes the
            // application dictionary's indexer throw.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            return Application.Current.Resources[key];
        }
    }
}
