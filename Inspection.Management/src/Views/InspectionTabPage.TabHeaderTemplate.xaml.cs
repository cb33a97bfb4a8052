/*
 * Builds in code the visual tree for one tab header: a 68-unit-high vertical stack holding a
 * 22-unit icon cell with a small status dot over it, a centered caption, and a gray line at the
 * bottom. Each changing value comes by template binding from the templated parent's properties, so
 * one template serves every header. Colors and converters are looked up by key, first in the
 * owning page's resources and then in the application's. When the header is not selected, data
 * triggers swap in a different icon and caption color.
 */
namespace Inspection.Management.Views
{
    using Inspection.Management.Views.CustomPages;
    using Xamarin.Forms;

    public partial class InspectionTabPage : VContentPage
    {
        // Tab header layout: icon with status dot, header name and bottom divider
        private sealed class TabHeaderTemplate
        {
            /// <summary>
            /// The page whose resources are searched first; if it is null, lookup goes straight to
            /// application resources.
            /// </summary>
            private readonly InspectionTabPage page;

            public TabHeaderTemplate(InspectionTabPage page)
            {
                this.page = page;
            }

            /// <summary>
            /// Builds a new tree on every call, so each header gets its own controls.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var container = new StackLayout
                {
                    BackgroundColor = Color.Transparent,
                    HeightRequest = 68d,
                    Spacing = 0d,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                // Binding the container's enabled state to the parent's IsEnabled applies it to
                // every child at once.
                container.SetBinding(VisualElement.IsEnabledProperty, new TemplateBinding("IsEnabled"));

                var iconGrid = new Grid
                {
                    HeightRequest = 22d,
                    WidthRequest = 22d
                };

                var headerIcon = new Image
                {
                    HeightRequest = 22d,
                    WidthRequest = 22d
                };
                headerIcon.SetBinding(Image.SourceProperty, new TemplateBinding("HeaderIcon"));
                // While IsSelected matches "False", the setter overrides the HeaderIcon binding
                // with UnSelectedHeaderIconName; when the condition no longer holds, the override
                // is removed and HeaderIcon shows again.
                var iconTrigger = new DataTrigger(typeof(Image))
                {
                    Binding = new TemplateBinding("IsSelected"),
                    Value = "False"
                };
                iconTrigger.Setters.Add(new Setter
                {
                    Property = Image.SourceProperty,
                    Value = new TemplateBinding("UnSelectedHeaderIconName")
                });
                headerIcon.Triggers.Add(iconTrigger);
                iconGrid.Children.Add(headerIcon);

                // A radius of 4 on a 7-by-7 box makes a round dot, and the 15-unit left margin
                // shifts it toward the icon's top-right corner.
                var statusDot = new BoxView
                {
                    CornerRadius = new CornerRadius(4d),
                    HeightRequest = 7d,
                    WidthRequest = 7d,
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.Center,
                    Margin = new Thickness(15d, 0d, 0d, 0d)
                };
                // One TabStatus value drives both the dot's visibility and its color, each through
                // its own converter.
                statusDot.SetBinding(VisualElement.IsVisibleProperty,
                    new TemplateBinding("TabStatus", converter: (IValueConverter)FindResource("NullVisibilityConverter")));
                statusDot.SetBinding(VisualElement.BackgroundColorProperty,
                    new TemplateBinding("TabStatus", converter: (IValueConverter)FindResource("TabStatusToColorConverter")));
                iconGrid.Children.Add(statusDot);
                container.Children.Add(iconGrid);

                var headerLabel = new Label
                {
                    FontSize = 10d,
                    TextColor = (Color)FindResource("MainThemeBlueColor"),
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    HeightRequest = 14d,
                    Margin = new Thickness(0d, 5d, 0d, 10d)
                };
                headerLabel.SetBinding(Label.TextProperty, new TemplateBinding("HeaderName"));
                var labelTrigger = new DataTrigger(typeof(Label))
                {
                    Binding = new TemplateBinding("IsSelected"),
                    Value = "False"
                };
                labelTrigger.Setters.Add(new Setter
                {
                    Property = Label.TextColorProperty,
                    Value = FindResource("DarkerGrayColor")
                });
                headerLabel.Triggers.Add(labelTrigger);
                container.Children.Add(headerLabel);

                var divider = new BoxView
                {
                    BackgroundColor = (Color)FindResource("LightGrayColor"),
                    VerticalOptions = LayoutOptions.End,
                    Margin = new Thickness(0d, 0d, -10d, 0d),
                    HeightRequest = 2d
                };
                container.Children.Add(divider);

                return container;
            }

            /// <summary>
            /// Page resources override application resources that have the same key; if neither has
            /// the key, the result is null.
            /// </summary>
            private object FindResource(string key)
            {
                object value;
                if (page != null && page.Resources != null && page.Resources.TryGetValue(key, out value))
                {
                    return value;
                }

                if (Application.Current != null && Application.Current.Resources != null
                    && Application.Current.Resources.TryGetValue(key, out value))
                {
                    return value;
                }

                return null;
            }
        }
    }
}
