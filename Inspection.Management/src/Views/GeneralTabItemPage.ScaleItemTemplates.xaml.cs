/*
 * Builds the rows listed in the condition pickers' popups, each a colour circle beside "scale -
 * description" text. The plain and bold templates share one builder and differ only in label style
 * and weight; the constructor uses the bold one for the selected item. Styles come from a lookup
 * that returns null when the key is missing or holds something other than a Style.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    public partial class GeneralTabItemPage : ContentView
    {
        private DataTemplate CreateScaleItemTemplate()
        {
            return new DataTemplate(() => CreateScaleItemView("PickerLabelStyle", false));
        }

        private DataTemplate CreateBoldScaleItemTemplate()
        {
            return new DataTemplate(() => CreateScaleItemView("PickerLabelBoldfontStyle", true));
        }

        private View CreateScaleItemView(string labelStyleKey, bool bold)
        {
            var circle = new BoxView
            {
                Style = FindStyle("SmallCircleStyle")
            };
            circle.SetBinding(VisualElement.BackgroundColorProperty, "LookupAttribute.Name");

            // The spans join into one line of text: ScaleValue 3 with Description Good shows as "3
            // - Good".
            var formattedText = new FormattedString();
            var scaleSpan = new Span();
            scaleSpan.SetBinding(Span.TextProperty, "ScaleValue");
            formattedText.Spans.Add(scaleSpan);
            formattedText.Spans.Add(new Span { Text = " - " });
            var descriptionSpan = new Span();
            descriptionSpan.SetBinding(Span.TextProperty, "Description");
            formattedText.Spans.Add(descriptionSpan);

            var label = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                LineBreakMode = LineBreakMode.WordWrap,
                Style = FindStyle(labelStyleKey)
            };
            if (bold)
            {
                // Set locally, so it overrides any font weight the style gives.
                label.FontAttributes = FontAttributes.Bold;
            }
            label.FormattedText = formattedText;

            // The fixed 175-unit width, together with WordWrap on the label, makes long
            // descriptions wrap instead of widening the row.
            var layout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Spacing = 16d,
                WidthRequest = 175d
            };
            layout.Children.Add(circle);
            layout.Children.Add(label);
            return layout;
        }

        private Style FindStyle(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
            {
                // The as cast yields null instead of throwing when the key holds a different type.
                return value as Style;
            }
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value as Style;
            }
            return null;
        }
    }
}
