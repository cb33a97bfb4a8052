/*
 * Builds the item template for a list or picker of lookup values in code. Each item is a
 * horizontal row with a small circle, whose color is bound to LookupAttribute.Name, and a label
 * that reads "ScaleValue - Description". A helper finds styles and fonts in the page's resources
 * first, then the application's, and throws if the key is in neither.
 */
using Inspection.Management.Views.CustomPages;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Inspection.Management.Views
{
    public partial class MainSectionGridviewPage : VContentPage
    {
        private DataTemplate CreateLookupValueItemTemplate()
        {
            // The factory runs once per item, so each row gets its own views, bound to that item's
            // data.
            return new DataTemplate(() =>
            {
                var itemLayout = new StackLayout
                {
                    Padding = new Thickness(10, 5),
                    HorizontalOptions = LayoutOptions.Center,
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 16d,
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 175d
                };

                var colorCircle = new BoxView();
                // No converter is set, so the bound name goes straight to BackgroundColor.
                colorCircle.SetBinding(VisualElement.BackgroundColorProperty, new Binding("LookupAttribute.Name"));
                colorCircle.Style = (Style)FindLookupTemplateResource("SmallCircleStyle");
                itemLayout.Children.Add(colorCircle);

                var valueLabel = new Label();
                valueLabel.FontFamily = (string)FindLookupTemplateResource("RegularFontFamily");
                // Values set directly on the label override any matching setter in the style set
                // below.
                valueLabel.FontSize = 12d;
                valueLabel.LineBreakMode = LineBreakMode.TailTruncation;
                valueLabel.Style = (Style)FindLookupTemplateResource("PickerLabelStyle");
                valueLabel.VerticalOptions = LayoutOptions.Center;

                // For ScaleValue 3 and Description "Good" the label shows "3 - Good". The " - "
                // separator is fixed text, so it still shows when a bound value is empty.
                var formattedText = new FormattedString();
                var scaleValueSpan = new Span();
                scaleValueSpan.SetBinding(Span.TextProperty, new Binding("ScaleValue"));
                formattedText.Spans.Add(scaleValueSpan);
                formattedText.Spans.Add(new Span { Text = " - " });
                var descriptionSpan = new Span();
                descriptionSpan.SetBinding(Span.TextProperty, new Binding("Description"));
                formattedText.Spans.Add(descriptionSpan);
                valueLabel.FormattedText = formattedText;

                itemLayout.Children.Add(valueLabel);
                return itemLayout;
            });
        }

        private object FindLookupTemplateResource(string key)
        {
            // A key in both dictionaries resolves to the page's value.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            // This runs when an item is built from the template, not when
            // CreateLookupValueItemTemplate is called, so a missing key fails while rendering
            // rows.
            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }
    }
}
