/*
 * Builds in code the item template for the page's UpdateList, where each entry shows a version
 * line above its release notes. The template binds two labels to the item's AppVersionNumber and
 * ReleaseNotes and stacks them inside a Telerik template cell. Colours come from GetResourceColor,
 * which looks in the page's resources before the application's.
 */
using Inspection.Management.Common;
using Inspection.Management.Controls;
using Inspection.Management.Effects;
using Inspection.Management.Helpers;
using Inspection.Management.Model.Models;
using Inspection.Management.ViewModels;
using Inspection.Management.Views.CustomPages;
using Plugin.Clipboard;
using Prism.Services;
using Rg.Plugins.Popup.Services;
using System;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [XamlFilePath("Views\\LoginPage.xaml")]
    public partial class LoginPage : VContentPage
    {
        public LoginPage()
        {
            InitializeComponent();
            // This runs after InitializeComponent because UpdateList only exists once the markup
            // is loaded, and it replaces any template set in that markup.
            UpdateList.ItemTemplate = CreateUpdateListItemTemplate();
        }

        private DataTemplate CreateUpdateListItemTemplate()
        {
            // The factory runs for each cell the list creates, so every item gets its own labels
            // and stack.
            return new DataTemplate(() =>
            {
                var updateVersionNumber = new Label
                {
                    StyleId = "UpdateVersionNumber"
                };
                // With AppVersionNumber 2.1 the label reads " Version 2.1", including the leading
                // space.
                updateVersionNumber.SetBinding(Label.TextProperty, new Binding("AppVersionNumber", stringFormat: " Version {0}"));
                updateVersionNumber.FontSize = 16;
                updateVersionNumber.TextColor = GetResourceColor("MainThemeBlueColor");

                var updateReleaseNotes = new Label
                {
                    StyleId = "UpdateReleaseNotes"
                };
                updateReleaseNotes.SetBinding(Label.TextProperty, new Binding("ReleaseNotes"));
                updateReleaseNotes.Margin = new Thickness(10, 0, 0, 0);
                updateReleaseNotes.FontSize = 14;
                updateReleaseNotes.FontAttributes = FontAttributes.Bold;

                var stack = new StackLayout
                {
                    Padding = new Thickness(0),
                    BackgroundColor = GetResourceColor("WhiteColor"),
                    Spacing = 2
                };
                stack.Children.Add(updateVersionNumber);
                stack.Children.Add(updateReleaseNotes);

                return new ListViewTemplateCell
                {
                    View = stack
                };
            });
        }

        private Color GetResourceColor(string key)
        {
            // Page resources are checked first, so a page-level key overrides an application-level
            // one with the same name.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return (Color)value;
            }

            // The indexer throws if the key is in neither dictionary, and the cast throws if the
            // value is not a Color.
            return (Color)Application.Current.Resources[key];
        }
    }
}
