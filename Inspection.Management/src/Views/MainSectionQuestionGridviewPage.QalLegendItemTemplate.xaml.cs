/*
 * Builds the template for one Qal legend entry: a circle set by a style and colored from HexColor,
 * next to a QalName label that is cut at the tail, inside a horizontal row fixed at 175 units
 * wide. FindTemplateResource resolves the circle style and the font family when the template
 * creates each entry. It looks first in the page's Resources, then in the application's, and
 * returns null when neither holds the key. The selected-item template uses the same layout and
 * width, adding only a highlight background and bold text, so changing the size of one leaves the
 * two rows at different widths.
 */
using System;
using Inspection.Management.Common;
using Inspection.Management.Controls;
using Inspection.Management.Converters;
using Inspection.Management.Converters.TemplateSelector;
using Inspection.Management.Data;
using Inspection.Management.GridGroupDiscriptor;
using Inspection.Management.Model.Entities;
using Inspection.Management.Resources;
using Inspection.Management.Services;
using Inspection.Management.Views.CustomPages;
using Inspection.Management.Views.CustomViews;
using Prism;
using Prism.Events;
using Prism.Ioc;
using Prism.Navigation;
using Prism.Services;
using Rg.Plugins.Popup.Services;
using Telerik.XamarinForms.DataGrid;
using Telerik.XamarinForms.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    public partial class MainSectionQuestionGridviewPage : VContentPage
    {
        private DataTemplate CreateQalLegendItemTemplate()
        {
            return new DataTemplate(() =>
            {
                // WidthRequest 175 gives every entry the same width. Names longer than the space
                // left are cut by TailTruncation with an ellipsis.
                var layout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Spacing = 16d,
                    WidthRequest = 175d,
                    Padding = new Thickness(8d, 4d)
                };

                // A null lookup result sets Style to null, so a missing SmallCircleStyle leaves
                // the BoxView unstyled instead of throwing.
                var circle = new BoxView
                {
                    Style = (Style)FindTemplateResource("SmallCircleStyle")
                };
                circle.SetBinding(VisualElement.BackgroundColorProperty, "HexColor");
                layout.Children.Add(circle);

                var qalSpan = new Span();
                qalSpan.SetBinding(Span.TextProperty, "QalName");

                var formattedText = new FormattedString();
                formattedText.Spans.Add(qalSpan);

                var label = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    LineBreakMode = LineBreakMode.TailTruncation,
                    FontFamily = (string)FindTemplateResource("RegularFontFamily"),
                    FontSize = 12d,
                    FormattedText = formattedText
                };
                layout.Children.Add(label);

                return layout;
            });
        }

        /// <summary>
        /// Page resources take precedence over the application's. Both null checks cover a page
        /// without its own dictionary and the case where no application is running.
        /// </summary>
        private object FindTemplateResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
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
