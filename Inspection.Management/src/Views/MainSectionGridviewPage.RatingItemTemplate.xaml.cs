/*
 * Builds the item template that the page constructor adds to the page resources as
 * RatingItemTemplate. Each rating entry shows a small circle, whose BackgroundColor binds to
 * LookupAttribute.Name and is styled by SmallCircleStyle. Next to it is a truncating label reading
 * "ScaleValue - Description". GetResourceStyle resolves the two styles from the page's resources,
 * then the application's, and gives null when a key is missing or does not hold a Style.
 */
using System;
using Xamarin.Forms;
using Inspection.Management.Model;
using Inspection.Management.Views.CustomPages;
using Telerik.XamarinForms.DataGrid;
using Telerik.XamarinForms.DataGridInternals;
using Telerik.XamarinForms.DataGrid.Commands;

namespace Inspection.Management.Views
{
    public partial class MainSectionGridviewPage : VContentPage
    {
        private DataTemplate CreateScaleValueItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var layout = new StackLayout
                {
                    Padding = new Thickness(10, 5),
                    HorizontalOptions = LayoutOptions.Center,
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 16,
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 175
                };

                var circle = new BoxView();
                // The circle's BackgroundColor binds straight to LookupAttribute.Name, with no
                // converter set.
                circle.SetBinding(VisualElement.BackgroundColorProperty, "LookupAttribute.Name");
                circle.Style = GetResourceStyle("SmallCircleStyle");
                layout.Children.Add(circle);

                // The three spans form a single line; for example, ScaleValue 4 with Description
                // "Meets" reads "4 - Meets", cut at the tail if it exceeds the width.
                var formattedText = new FormattedString();
                var scaleValueSpan = new Span();
                scaleValueSpan.SetBinding(Span.TextProperty, "ScaleValue");
                formattedText.Spans.Add(scaleValueSpan);
                formattedText.Spans.Add(new Span { Text = " - " });
                var descriptionSpan = new Span();
                descriptionSpan.SetBinding(Span.TextProperty, "Description");
                formattedText.Spans.Add(descriptionSpan);

                var label = new Label
                {
                    LineBreakMode = LineBreakMode.TailTruncation,
                    Style = GetResourceStyle("PickerLabelStyle"),
                    TextColor = Color.Black,
                    VerticalOptions = LayoutOptions.Center,
                    FormattedText = formattedText
                };
                layout.Children.Add(label);

                return layout;
            });
        }

        /// <summary>
        /// The `as` casts mean a key that holds some other type yields null, just like a missing
        /// key, and the control is then left without that style.
        /// </summary>
        private Style GetResourceStyle(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
            {
                return value as Style;
            }

            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value as Style;
            }

            return null;
        }
    }
}
