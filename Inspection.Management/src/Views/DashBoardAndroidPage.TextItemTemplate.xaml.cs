/*
 * Supplies a data template that shows each item as a single disabled label in MainThemeBlueColor
 * text on a white grid.
 */
using Inspection.Management.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    public partial class DashBoardAndroidPage : CustomPages.VContentPage
    {
        private DataTemplate CreateTextItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var label = new Label
                {
                    IsEnabled = false,
                    Margin = new Thickness(0, 0, 0, 0),
                    HorizontalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = TextAlignment.Start,
                    Style = (Style)FindStaticResource("LabelDataStyle"),
                    TextColor = (Color)FindStaticResource("MainThemeBlueColor")
                };
                // The path "." binds the item itself, so the label shows the item's string form.
                label.SetBinding(Label.TextProperty, ".");

                var grid = new Grid
                {
                    BackgroundColor = (Color)FindStaticResource("WhiteColor"),
                    IsEnabled = false
                };
                grid.Children.Add(label);
                return grid;
            });
        }

        /// <summary>
        /// Checks the page resources first, then the application's through the indexer, which
        /// throws when the key is missing.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }
            return Application.Current.Resources[key];
        }
    }
}
