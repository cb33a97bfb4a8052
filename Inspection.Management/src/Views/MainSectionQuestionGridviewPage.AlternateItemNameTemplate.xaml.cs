/*
 * Builds a grid cell template that shows a row's ItemName on one unwrapped line in black at size
 * 12. The font and style come from page resources first, then from application resources, and
 * become null if neither has them.
 */
using Prism.Navigation;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainSectionQuestionGridviewPage : CustomPages.VContentPage
    {
        /// <summary>
        /// Each cell from the factory gets its own span, bound to ItemName on that cell's context.
        /// </summary>
        private DataTemplate CreateItemNameTemplate()
        {
            return new DataTemplate(() =>
            {
                var itemLayout = new StackLayout
                {
                    Padding = new Thickness(10, 5),
                    HorizontalOptions = LayoutOptions.Start,
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 16,
                    VerticalOptions = LayoutOptions.Center
                };

                var itemNameSpan = new Span();
                itemNameSpan.SetBinding(Span.TextProperty, "ItemName");

                var itemNameText = new FormattedString();
                itemNameText.Spans.Add(itemNameSpan);

                // The as casts give null for a missing or wrongly typed resource, so the label
                // keeps its default font or style instead of failing.
                var itemNameLabel = new Label
                {
                    FontFamily = FindResource("RegularFontFamily") as string,
                    FontSize = 12,
                    LineBreakMode = LineBreakMode.NoWrap,
                    Style = FindResource("PickerLabelStyle") as Style,
                    TextColor = Color.Black,
                    VerticalOptions = LayoutOptions.Center,
                    FormattedText = itemNameText
                };

                itemLayout.Children.Add(itemNameLabel);
                return itemLayout;
            });
        }

        /// <summary>
        /// Returns the page's value, else the application's, else null. Every step is guarded, so
        /// an absent Application.Current or dictionary also yields null.
        /// </summary>
        private object FindResource(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value;
            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}
