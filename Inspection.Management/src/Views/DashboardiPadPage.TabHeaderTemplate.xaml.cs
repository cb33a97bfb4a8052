/*
 * Builds the tab header control template: a transparent grid where a title label and a thin blue
 * line share one cell. The line is drawn along the bottom only while the tab is selected. Title
 * and selection come through template bindings, while colour and font size come from a lookup that
 * returns null for a missing key.
 */
using Inspection.Management.Views.CustomPages;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    public partial class DashboardiPadPage : VContentPageDrawer
    {
        private ControlTemplate CreateTabHeaderTemplate()
        {
            return new ControlTemplate(() =>
            {
                var grid = new Grid
                {
                    BackgroundColor = Color.Transparent
                };

                var selectionLine = new BoxView
                {
                    BackgroundColor = (Color)GetStaticResource("MainThemeBlueColor"),
                    HeightRequest = 2d,
                    VerticalOptions = LayoutOptions.End
                };
                // TemplateBinding reads IsSelected from the control using this template, not from
                // a binding context, so the line tracks that tab's selection.
                selectionLine.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding("IsSelected"));
                grid.Children.Add(selectionLine);

                var titleLabel = new Label
                {
                    FontSize = (double)GetStaticResource("SubHeaderFontSize"),
                    HeightRequest = 30d,
                    HorizontalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Start
                };
                // The title likewise comes from the templated control's Text property.
                titleLabel.SetBinding(Label.TextProperty, new TemplateBinding("Text"));
                titleLabel.TextColor = (Color)GetStaticResource("MainThemeBlueColor");
                titleLabel.VerticalOptions = LayoutOptions.Center;
                grid.Children.Add(titleLabel);

                return grid;
            });
        }

        /// <summary>
        /// Calls without a type argument resolve to this overload rather than the generic
        /// GetStaticResource&lt;T&gt;. That overload throws on a missing key, while this one
        /// returns null.
        /// </summary>
        private object GetStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }

            return null;
        }
    }
}
