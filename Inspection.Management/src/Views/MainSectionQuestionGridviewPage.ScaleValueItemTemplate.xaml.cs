/*
 * Builds the item template that the constructor registers as the page resource
 * ScaleValueItemTemplate. Each item is a horizontal row of a small colored circle and a label
 * reading the scale value, a dash and its description, for example 3 - Good. GetPageResource
 * supplies the circle style and the font, looking in the page's resources before the
 * application's.
 */
using Inspection.Management.Common;
using Inspection.Management.GridGroupDiscriptor;
using Inspection.Management.Model;
using Inspection.Management.Resources.AppIcons;
using Inspection.Management.Views.CustomPages;
using Inspection.Management.Views.CustomViews;

using Prism.Events;

using Telerik.XamarinForms.Common;
using Telerik.XamarinForms.Common.Data;
using Telerik.XamarinForms.DataControls.ListView.Commands;
using Telerik.XamarinForms.DataGrid;
using Telerik.XamarinForms.DataGrid.Fluent;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    public partial class MainSectionQuestionGridviewPage : VContentPage
    {
        private DataTemplate CreateScaleValueItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var circle = new BoxView
                {
                    Style = (Style)GetPageResource("SmallCircleStyle")
                };
                // The circle's fill is taken from the item's LookupAttribute.Name, not from a
                // separate color field.
                circle.SetBinding(VisualElement.BackgroundColorProperty, "LookupAttribute.Name");

                var scaleValueSpan = new Span();
                scaleValueSpan.SetBinding(Span.TextProperty, "ScaleValue");

                var separatorSpan = new Span { Text = " - " };

                var descriptionSpan = new Span();
                descriptionSpan.SetBinding(Span.TextProperty, "Description");

                var formattedText = new FormattedString();
                formattedText.Spans.Add(scaleValueSpan);
                formattedText.Spans.Add(separatorSpan);
                formattedText.Spans.Add(descriptionSpan);

                // Tail truncation keeps each entry on one line inside the fixed 175-unit row, so a
                // long description is cut at the end instead of growing the row.
                var label = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    FontFamily = (string)GetPageResource("RegularFontFamily"),
                    FontSize = 12,
                    FormattedText = formattedText
                };

                var layout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Spacing = 16,
                    Padding = new Thickness(10, 5),
                    WidthRequest = 175
                };
                layout.Children.Add(circle);
                layout.Children.Add(label);

                return layout;
            });
        }

        /// <summary>
        /// Resolves a key from the page's own resources first, then from the application's, and
        /// returns null when neither has it. Callers cast the result, so a missing style or font
        /// leaves that property at its default.
        /// </summary>
        private object GetPageResource(string key)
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
