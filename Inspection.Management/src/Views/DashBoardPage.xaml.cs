/*
 * Builds a Telerik list view data template whose cells show an item's AppVersionNumber above its
 * ReleaseNotes, on a white background. The factory lambda creates a new layout and labels for each
 * cell, and both bindings resolve against that cell's item.
 */
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;

namespace Inspection.Management.Views
{
    public partial class DashBoardPage
    {
        private object LoadDataTemplate()
        {
            return new DataTemplate(() =>
            {
                // The 10-unit bottom margin separates consecutive entries, since Spacing only
                // applies between the two labels.
                var inner = new StackLayout() { Padding = new Thickness(0), Spacing = 2, Margin = new Thickness(0, 0, 0, 10) };
                inner.BackgroundColor = (Color)Application.Current.Resources["WhiteColor"];
                var UpdateVersionNumber = new Label { StyleId = "UpdateVersionNumber" };
                Label UpdateReleaseNotes = null;

                UpdateReleaseNotes = new Label { StyleId = "UpdateReleaseNotes", Margin = new Thickness(10, 0, 0, 0) };

                // The format string adds a prefix to the bound value, so a version of 2.1 displays
                // as " Version 2.1", including the leading space.
                UpdateVersionNumber.SetBinding(Label.TextProperty, "AppVersionNumber", BindingMode.Default, null, " Version {0}");
                UpdateVersionNumber.FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("16");
                UpdateVersionNumber.TextColor = (Color)Application.Current.Resources["MainThemeBlueColor"];
                UpdateReleaseNotes.SetBinding(Label.TextProperty, "ReleaseNotes");
                UpdateReleaseNotes.FontSize = (double)new FontSizeConverter().ConvertFromInvariantString("14");
                inner.Children.Add(UpdateVersionNumber);
                UpdateReleaseNotes.SetValue(Label.FontAttributesProperty, FontAttributes.Bold);
                inner.Children.Add(UpdateReleaseNotes);
                // Both labels sit in a ListViewTemplateCell, the cell type the Telerik list view
                // expects from its item template.
                return new ListViewTemplateCell { View = inner };
            });
        }
    }
}
