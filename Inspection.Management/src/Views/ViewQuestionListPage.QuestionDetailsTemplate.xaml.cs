/*
 * Builds in code the view for one question row: a two-column grid whose left cell is a label
 * combining the question number and description, and whose right cell is an info icon. The icon
 * shows only when the question has remarks, and tapping it runs the parent page's remarks command
 * with the question's remarks. The item bindings are template bindings, so they resolve through
 * the templated parent's BindingContext.
 */
using System;
using Inspection.Management.Common;
using Inspection.Management.Converters;
using Inspection.Management.Resources;
using Inspection.Management.Common;
using Xamarin.Forms;

namespace Inspection.Management.Views
{
    public partial class ViewQuestionListPage : ContentPage
    {
        /// <summary>
        /// Page whose BindingContext supplies the remarks command; its value is captured when the
        /// tap binding is created, so it must be set before the template content is built.
        /// </summary>
        ContentPage Parent;

        private View CreateQuestionDetailsTemplateContent()
        {
            var grid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // The default star width lets the label take the remaining space and wrap, while the
            // auto column sizes to the icon.
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var numberSpan = new Span
            {
                FontFamily = (string)FindResource("SemiBoldFontFamily"),
                FontSize = 12,
                TextColor = Color.Black
            };
            // For example, a QuestionNumber of 3 renders as "3.", followed by the space span and
            // the description.
            numberSpan.SetBinding(Span.TextProperty, new TemplateBinding("BindingContext.QuestionNumber", stringFormat: "{0}."));

            var descriptionSpan = new Span();
            descriptionSpan.SetBinding(Span.TextProperty, new TemplateBinding("BindingContext.Description", stringFormat: "{0}"));

            var formattedText = new FormattedString();
            formattedText.Spans.Add(numberSpan);
            formattedText.Spans.Add(new Span { Text = " " });
            formattedText.Spans.Add(descriptionSpan);

            var questionLabel = new Label
            {
                Margin = new Thickness(0, 0, 5, 0),
                Style = (Style)FindResource("LabelDataStyle"),
                FormattedText = formattedText
            };
            Grid.SetColumn(questionLabel, 0);
            grid.Children.Add(questionLabel);

            var remarksIcon = new Image
            {
                Source = (ImageSource)new Converters.ImageSourceConverter { StrSource = IconResources.Ic_Info }.ProvideValue(null),
                HorizontalOptions = LayoutOptions.End
            };
            remarksIcon.SetBinding(IsVisibleProperty, new TemplateBinding("BindingContext.HasQuestionRemarks"));
            Grid.SetColumn(remarksIcon, 1);

            var remarksTap = new TapGestureRecognizer();
            // The command comes from the page's context rather than the question item, while the
            // parameter below is the item's remarks.
            remarksTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.OpenRemarksPopupCommand", source: Parent));
            remarksTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new TemplateBinding("BindingContext.QudRemarks"));
            remarksIcon.GestureRecognizers.Add(remarksTap);
            grid.Children.Add(remarksIcon);

            return grid;
        }
    }
}
