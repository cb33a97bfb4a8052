/*
 * Builds the card shown for each installed app: a white rounded panel with a drop shadow, holding
 * the app's name over its package name. The constructor makes it the bindable-layout item template
 * of InstalledAppsLayout. Fonts, style and shadow come from a lookup that throws instead of
 * yielding null.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    public partial class DeviceInfoPage : CustomPages.VContentPage
    {
        private DataTemplate CreateAppInfoTemplate()
        {
            // Each factory call builds a separate card, so no views are shared between apps.
            return new DataTemplate(() =>
            {
                var appNameLabel = new Label
                {
                    Style = (Style)FindResource("LabelDataStyle"),
                    FontFamily = (string)FindResource("BoldFontFamily"),
                    FontSize = 14,
                    HorizontalOptions = LayoutOptions.Start
                };
                // The paths are lower-case, so they must match the item's member names exactly as
                // spelled here.
                appNameLabel.SetBinding(Label.TextProperty, "appName");

                var packageNameLabel = new Label
                {
                    Style = (Style)FindResource("LabelDataStyle"),
                    FontFamily = (string)FindResource("RegularFontFamily"),
                    FontSize = 12,
                    HorizontalOptions = LayoutOptions.Start
                };
                packageNameLabel.SetBinding(Label.TextProperty, "packageName");

                var content = new StackLayout
                {
                    Spacing = 0,
                    Padding = new Thickness(0),
                    BackgroundColor = Color.White,
                    Children = { appNameLabel, packageNameLabel }
                };

                // Card and content are both white, so only the corner radius and shadow set one
                // card apart, and the 10-unit top margin spaces the cards.
                return new PancakeView
                {
                    CornerRadius = new CornerRadius(5),
                    Margin = new Thickness(0, 10, 0, 0),
                    Padding = new Thickness(10),
                    BackgroundColor = Color.White,
                    Shadow = (DropShadow)FindResource("ShadowValue"),
                    Content = content
                };
            });
        }

        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            // Page resources are checked before application resources. A key in neither raises
            // KeyNotFoundException carrying the key, rather than returning null.
            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }
    }
}
