/*
 * Builds, in code, the item template for the page's update list and looks up theme colors for it.
 * Each item is a list cell holding a stack with a blue version label above an indented
 * release-notes label. Colors come from the page's own resources when they hold the key, otherwise
 * from the application's resources.
 */
using Inspection.Management.Common;
using Inspection.Management.Views.CustomPages;
using Prism.Navigation;
using System;
using Telerik.XamarinForms.DataControls.ListView;
using EvraTo.DeviceInfoDetails;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DashboardUwpPage : VContentPage
    {
        // Item layout of the update list: version number and its release notes.
        private DataTemplate CreateUpdateListItemTemplate()
        {
            // The factory runs once for each cell the list creates, so each item gets its own
            // labels and repeats the resource lookups.
            return new DataTemplate(() =>
            {
                var versionLabel = new Label
                {
                    StyleId = "UpdateVersionNumber",
                    FontSize = 13,
                    TextColor = (Color)FindPageResource("MainThemeBlueColor")
                };
                // The format keeps a leading space, so AppVersionNumber 2.3 shows as " Version
                // 2.3".
                versionLabel.SetBinding(Label.TextProperty, new Binding("AppVersionNumber", stringFormat: " Version {0}"));

                var releaseNotesLabel = new Label
                {
                    StyleId = "UpdateReleaseNotes",
                    Margin = new Thickness(10, 0, 0, 0),
                    FontSize = 12
                };
                releaseNotesLabel.SetBinding(Label.TextProperty, new Binding("ReleaseNotes"));

                var itemStack = new StackLayout
                {
                    Padding = new Thickness(0),
                    BackgroundColor = (Color)FindPageResource("WhiteColor"),
                    Spacing = 2,
                    Margin = new Thickness(0, 0, 0, 10)
                };
                itemStack.Children.Add(versionLabel);
                itemStack.Children.Add(releaseNotesLabel);

                return new ListViewTemplateCell { View = itemStack };
            });
        }

        private object FindPageResource(string key)
        {
            // Page-level entries win over application-level ones that share a key.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            // The dictionary indexer throws when the application lacks the key as well.
            return Application.Current.Resources[key];
        }
    }
}
