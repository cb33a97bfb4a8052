/*
 * Builds the grid cell template that shows a row's Description as word-wrapped black semibold text
 * at size 12. The font family is looked up in the page resources first and then in the application
 * resources.
 */
using Inspection.Management.ViewModels;
using Telerik.XamarinForms.DataGrid;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    public partial class MainSectionGridviewPage : Inspection.Management.Views.CustomPages.VContentPage
    {
        private DataTemplate CreateDescriptionTemplate()
        {
            // The factory runs once per created cell, so every cell gets its own span, label and
            // layout. The span binds to Description on that cell's binding context.
            return new DataTemplate(() =>
            {
                var descriptionSpan = new Span();
                descriptionSpan.SetBinding(Span.TextProperty, "Description");

                var formattedDescription = new FormattedString();
                formattedDescription.Spans.Add(descriptionSpan);

                // The cast to string throws if the resolved SemiBoldFontFamily resource holds a
                // value of another type.
                var descriptionLabel = new Label
                {
                    FontFamily = (string)FindSemiBoldFontFamily(),
                    FontSize = 12,
                    LineBreakMode = LineBreakMode.WordWrap,
                    TextColor = Color.Black,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Start,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    FormattedText = formattedDescription
                };

                var descriptionLayout = new StackLayout
                {
                    Padding = new Thickness(10, 5),
                    HorizontalOptions = LayoutOptions.Start,
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 16,
                    VerticalOptions = LayoutOptions.Center
                };
                descriptionLayout.Children.Add(descriptionLabel);

                return descriptionLayout;
            });
        }

        /// <summary>
        /// Returns the page-level SemiBoldFontFamily when the page has one. Otherwise it reads the
        /// application dictionary by indexer, which throws KeyNotFoundException when the key is
        /// absent there too, unlike the TryGetValue path above it.
        /// </summary>
        private object FindSemiBoldFontFamily()
        {
            if (Resources != null && Resources.TryGetValue("SemiBoldFontFamily", out var pageValue))
            {
                return pageValue;
            }

            return Application.Current.Resources["SemiBoldFontFamily"];
        }
    }
}
