/*
 * Builds a horizontal row for one scale value: a small circle whose background color is bound to
 * LookupAttribute.Name, then a label that reads the item's ScaleValue and Description. Styles are
 * found by key in the view's own resources first and then in the application's, so a local style
 * overrides an app-wide one.
 */
using Xamarin.Forms;

namespace Inspection.Management.Views
{
    public partial class QuestionsTabItemPage : ContentView
    {
        private View LoadScaleValueDataTemplate()
        {
            var layout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Spacing = 16d,
                WidthRequest = 175d
            };

            var circle = new BoxView
            {
                Style = FindStaticStyle("SmallCircleStyle")
            };
            // This binding and the span bindings resolve against the binding context the returned
            // row is given, so one built layout can serve any item.
            circle.SetBinding(VisualElement.BackgroundColorProperty, "LookupAttribute.Name");
            layout.Children.Add(circle);

            var label = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                LineBreakMode = LineBreakMode.WordWrap,
                Style = FindStaticStyle("PickerLabelStyle")
            };

            var formattedText = new FormattedString();

            var scaleValueSpan = new Span();
            scaleValueSpan.SetBinding(Span.TextProperty, "ScaleValue");
            formattedText.Spans.Add(scaleValueSpan);

            // The fixed separator makes, for example, ScaleValue 3 and Description Good read as "3
            // - Good".
            formattedText.Spans.Add(new Span { Text = " - " });

            var descriptionSpan = new Span();
            descriptionSpan.SetBinding(Span.TextProperty, "Description");
            formattedText.Spans.Add(descriptionSpan);

            label.FormattedText = formattedText;
            layout.Children.Add(label);

            return layout;
        }

        private Style FindStaticStyle(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var localValue))
            {
                // A key found locally ends the search even when its value is not a Style; the cast
                // then returns null and the application resources are not checked.
                return localValue as Style;
            }

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var appValue))
            {
                return appValue as Style;
            }

            // With null, the element keeps no explicit style.
            return null;
        }
    }
}
