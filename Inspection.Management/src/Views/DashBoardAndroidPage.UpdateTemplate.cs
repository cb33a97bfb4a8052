/*
 * Builds the Telerik list view cell for each available update: a blue version label above an
 * indented bold release-notes label, both bound to the item's data context.
 */
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Inspection.Management.Views
{
    public partial class DashBoardAndroidPage
    {
        // Item layout for an available app update: version number and release notes.
        private DataTemplate CreateUpdateItemTemplate()
        {
            // The factory lambda runs for each realized cell, so every cell gets its own labels
            // and name scope instead of sharing controls.
            return new DataTemplate(() =>
            {
                var cell = new ListViewTemplateCell();
                // A new name scope for each cell lets the same registered names repeat across
                // cells without clashing.
                var nameScope = new NameScope();
                NameScope.SetNameScope(cell, nameScope);

                var updateVersionNumber = new Label
                {
                    StyleId = "UpdateVersionNumber",
                    FontSize = 16,
                    TextColor = (Color)FindStaticResource("MainThemeBlueColor")
                };
                // With an AppVersionNumber of 3.2, the format yields " Version 3.2", leading space
                // included.
                updateVersionNumber.SetBinding(Label.TextProperty, new Binding("AppVersionNumber", stringFormat: " Version {0}"));
                ((INameScope)nameScope).RegisterName("UpdateVersionNumber", updateVersionNumber);

                var updateReleaseNotes = new Label
                {
                    StyleId = "UpdateReleaseNotes",
                    Margin = new Thickness(10, 0, 0, 0),
                    FontSize = 14,
                    FontAttributes = FontAttributes.Bold
                };
                updateReleaseNotes.SetBinding(Label.TextProperty, new Binding("ReleaseNotes"));
                ((INameScope)nameScope).RegisterName("UpdateReleaseNotes", updateReleaseNotes);

                // The bottom margin of 10 separates consecutive updates in the list.
                var stack = new StackLayout
                {
                    Padding = new Thickness(0),
                    BackgroundColor = (Color)FindStaticResource("WhiteColor"),
                    Spacing = 2,
                    Margin = new Thickness(0, 0, 0, 10)
                };
                stack.Children.Add(updateVersionNumber);
                stack.Children.Add(updateReleaseNotes);

                cell.View = stack;
                return cell;
            });
        }
    }
}
