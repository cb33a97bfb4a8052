/*
 * Builds a group header template with one label, bound to Key, on a white layout with no padding
 * or margin. The constructor installs it as the group header of OngoingInspectionList. Resources
 * come from a typed lookup that checks page resources first and falls back to the application's.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Inspection.Management.Common;
using Acr.UserDialogs;

namespace Inspection.Management.Views
{
    public partial class DashboardiPadPage : Inspection.Management.Views.CustomPages.VContentPageDrawer
    {
        private DataTemplate CreateKeyItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var layout = new StackLayout
                {
                    BackgroundColor = GetStaticResource<Color>("WhiteColor"),
                    Spacing = 0,
                    Margin = new Thickness(0),
                    Padding = new Thickness(0)
                };

                var keyLabel = new Label
                {
                    Margin = new Thickness(0, 0, 0, 0),
                    Padding = new Thickness(0),
                    HorizontalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = TextAlignment.Start,
                    Style = GetStaticResource<Style>("LabelDataStyle")
                };
                // The path reads Key from the header's own binding context, not from any item
                // property.
                keyLabel.SetBinding(Label.TextProperty, "Key");
                keyLabel.TextColor = GetStaticResource<Color>("MainThemeBlueColor");

                layout.Children.Add(keyLabel);

                return new ViewCell { View = layout };
            });
        }

        /// <summary>
        /// The application indexer throws KeyNotFoundException when the key is missing from both
        /// dictionaries, and the cast to T throws if the stored value has another type.
        /// </summary>
        private T GetStaticResource<T>(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return (T)value;

            return (T)Application.Current.Resources[key];
        }
    }

}
