/*
 * Builds the data templates for the question grid's reference-number and question-description
 * cells. The page constructor assigns them to ReferenceNumberColumn and QuestionColumn. Each
 * template's factory runs once for every cell it creates, so every cell gets its own layout and
 * label.
 */
using System;

using Prism.Commands;
using Prism.Navigation;
using Prism.Services;

using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;

using Telerik.XamarinForms.Common;
using Telerik.XamarinForms.DataControls;
using Inspection.Management.Common;
using Inspection.Management.Controls;

using Inspection.Management.Model;
using Inspection.Management.Services;
using Inspection.Management.Views.CustomPages;
using Inspection.Management.Data;
using Inspection.Management.Resources;
using Inspection.Management.ViewModels;
using Inspection.Management.Converters.TemplateSelector;

namespace Inspection.Management.Views
{
    public partial class MainSectionQuestionGridviewPage : VContentPage
    {
        /// <summary>
        /// The cell binds through the row item's Details property. The fixed 100-unit width with
        /// word wrap makes a long reference number wrap onto more lines instead of widening the
        /// column.
        /// </summary>
        private static DataTemplate CreateQuestionReferenceNumberTemplate()
        {
            return new DataTemplate(() =>
            {
                var layout = new StackLayout
                {
                    InputTransparent = false,
                    Padding = new Thickness(0),
                    VerticalOptions = LayoutOptions.Center
                };

                var referenceLabel = new Label
                {
                    WidthRequest = 100,
                    FontSize = 12,
                    TextColor = Color.Black,
                    Margin = new Thickness(10, 5, 5, 5),
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalTextAlignment = TextAlignment.Center,
                    LineBreakMode = LineBreakMode.WordWrap
                };
                referenceLabel.SetBinding(Label.TextProperty, "Details.QuestionReferenceNumber");

                layout.Children.Add(referenceLabel);
                return layout;
            });
        }

        /// <summary>
        /// This template binds through the row's Entity property rather than Details, so the row
        /// item must expose both for the two columns to fill.
        /// </summary>
        private static DataTemplate CreateQuestionDescriptionTemplate()
        {
            return new DataTemplate(() =>
            {
                var layout = new StackLayout
                {
                    InputTransparent = false,
                    VerticalOptions = LayoutOptions.Center
                };

                var descriptionLabel = new Label
                {
                    WidthRequest = 300,
                    FontSize = 12,
                    TextColor = Color.Black,
                    Margin = new Thickness(10, 5, 5, 5),
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalTextAlignment = TextAlignment.Center,
                    LineBreakMode = LineBreakMode.WordWrap
                };

                // The description and the mandatory marker are two spans of one formatted label.
                // The red marker therefore follows the last word of the description and wraps with
                // it rather than sitting in a column of its own.
                var descriptionSpan = new Span();
                descriptionSpan.SetBinding(Span.TextProperty, "Entity.Description");

                var mandatorySpan = new Span { TextColor = Color.Red };
                mandatorySpan.SetBinding(Span.TextProperty, "Entity.MandatorySymbolString");

                var formattedText = new FormattedString();
                formattedText.Spans.Add(descriptionSpan);
                formattedText.Spans.Add(mandatorySpan);
                descriptionLabel.FormattedText = formattedText;

                layout.Children.Add(descriptionLabel);
                return layout;
            });
        }
    }
}
