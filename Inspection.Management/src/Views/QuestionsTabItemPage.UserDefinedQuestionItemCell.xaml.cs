/*
 * Builds a single ViewCell for a user-defined question. The shared question-details view sits over
 * an indented section holding an answer picker with an optional risk-rating box, a
 * "Comments"/"Details" caption with a conditional asterisk, and a fixed-height scrolling comment
 * box. Item values (answer list, selected answer, risk flag, comment texts) bind against the
 * cell's BindingContext, while IsNonGradingType and IsSynced are read from this page's
 * BindingContext. Each resource key is looked up first in the page's own Resources and then in the
 * application's. The method returns a finished cell rather than a template, and every call builds
 * a new control tree.
 */
using Inspection.Management.Controls;
using Inspection.Management.Model.Enums;
using Inspection.Management.ViewModels;
using Rg.Plugins.Popup.Services;
using Telerik.XamarinForms.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    public partial class QuestionsTabItemPage : ContentView
    {
        private ViewCell CreateQuestionItemCell()
        {
            // The page's dictionary wins when it holds the key. Otherwise the application
            // dictionary's indexer is used, which throws KeyNotFoundException if the key is
            // missing there too.
            object Resource(string key) =>
                Resources != null && Resources.TryGetValue(key, out var value) ? value : Application.Current.Resources[key];

            var detailsView = new ContentView
            {
                ControlTemplate = (ControlTemplate)Resource("QuestionDetailsTemplate"),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // The inherited BindingContextProperty is the same property as
            // BindableObject.BindingContextProperty, so the details view binds against the item's
            // Entity.
            detailsView.SetBinding(BindingContextProperty, "Entity");

            var answerPicker = new RadListPicker
            {
                Style = (Style)Resource("PickerStyle"),
                ItemStyle = (Style)Resource("PickerItemStyle"),
                SelectedItemStyle = (Style)Resource("PickerSelectedItemStyle"),
                SelectionHighlightStyle = (Style)Resource("PickerSelectionHighlightStyle"),
                WidthRequest = 190
            };
            // Answer choices come from the item's own UserDefinedAnsList, so each question can
            // offer a different set of answers.
            answerPicker.SetBinding(RadListPicker.ItemsSourceProperty, "UserDefinedAnsList");
            // TwoWay keeps the picker selection and the item's SelectedUserDefinedAns in step; the
            // risk-rating label below reads from that selected answer.
            answerPicker.SetBinding(RadListPicker.SelectedItemProperty, new Binding("SelectedUserDefinedAns", BindingMode.TwoWay));

            // With source this, the trigger reads the page's BindingContext. When IsNonGradingType
            // matches "True", the picker narrows from 190 to 125.
            var nonGradingTrigger = new DataTrigger(typeof(RadListPicker))
            {
                Binding = new Binding("BindingContext.IsNonGradingType", source: this),
                Value = "True"
            };
            nonGradingTrigger.Setters.Add(new Setter { Property = WidthRequestProperty, Value = 125d });
            answerPicker.Triggers.Add(nonGradingTrigger);

            // Each template wraps a factory method that is invoked whenever the picker needs a new
            // placeholder, display, item or selected-item view.
            answerPicker.SetValue(RadPickerBase.PlaceholderTemplateProperty, new ControlTemplate(CreateAnswerPlaceholderView));
            answerPicker.SetValue(RadPickerBase.DisplayTemplateProperty, new ControlTemplate(CreateAnswerDisplayView));
            answerPicker.SetValue(RadListPicker.ItemTemplateProperty, new DataTemplate(CreateAnswerItemView));
            answerPicker.SetValue(RadListPicker.SelectedItemTemplateProperty, new DataTemplate(CreateAnswerSelectedItemView));

            var selectorSettings = new PickerPopupSelectorSettings();
            // Sets the popup header through its bindable property, the same as assigning
            // HeaderLabelText.
            selectorSettings.SetValue(PickerPopupSelectorSettings.HeaderLabelTextProperty, "Select Answer");
            answerPicker.SetValue(RadPickerBase.SelectorSettingsProperty, selectorSettings);

            var answerFrame = new Frame
            {
                CornerRadius = 5,
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                HasShadow = false,
                BorderColor = (Color)Resource("LightGrayColor"),
                HorizontalOptions = LayoutOptions.Start,
                Content = answerPicker
            };

            var riskRatingCaption = new Label
            {
                Text = "Risk Rating",
                VerticalOptions = LayoutOptions.Center,
                FontFamily = (string)Resource("SemiBoldFontFamily"),
                Style = (Style)Resource("LabelSubHeaderDataStyle"),
                Margin = new Thickness(10, 0, 5, 0)
            };
            // The caption and the risk-rating frame share the IsRiskRatingApplicable binding, so
            // they appear and disappear together.
            riskRatingCaption.SetBinding(IsVisibleProperty, "IsRiskRatingApplicable");

            var riskRatingLabel = new Label
            {
                Style = (Style)Resource("LabelSubHeaderDataStyle"),
                FontFamily = (string)Resource("SemiBoldFontFamily"),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(10, 0, 0, 0)
            };
            // Shows the selected answer's QALRiskRating with two decimals, e.g. 2.5 becomes
            // "2.50". With no answer selected, the path does not resolve and the label shows
            // nothing.
            riskRatingLabel.SetBinding(Label.TextProperty, new Binding("SelectedUserDefinedAns.QALRiskRating", stringFormat: "{0:0.00}"));

            var riskRatingFrame = new Frame
            {
                CornerRadius = 5,
                Padding = new Thickness(0),
                Margin = new Thickness(0),
                HasShadow = false,
                BorderColor = (Color)Resource("LightGrayColor"),
                HorizontalOptions = LayoutOptions.Start,
                WidthRequest = 75,
                Content = riskRatingLabel
            };
            riskRatingFrame.SetBinding(IsVisibleProperty, "IsRiskRatingApplicable");

            var answerRow = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 4, 0, 0),
                Orientation = StackOrientation.Horizontal
            };
            // Disables the picker and the risk-rating box together, using the page's IsSynced
            // passed through the InvertBooleanConverterKey converter. The same flag also switches
            // between the comment label and the editor below.
            answerRow.SetBinding(IsEnabledProperty, new Binding("BindingContext.IsSynced", converter: (IValueConverter)Resource("InvertBooleanConverterKey"), source: this));
            answerRow.Children.Add(answerFrame);
            answerRow.Children.Add(riskRatingCaption);
            answerRow.Children.Add(riskRatingFrame);

            var commentsCaption = new Label
            {
                Text = "Comments",
                Style = (Style)Resource("LabelSubHeaderDataStyle")
            };
            // OneTime: QuestionAnswerType is read once, and "Text" renames the caption to
            // "Details".
            var commentsCaptionTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("QuestionAnswerType", BindingMode.OneTime),
                Value = "Text"
            };
            commentsCaptionTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = "Details" });
            commentsCaption.Triggers.Add(commentsCaptionTrigger);

            var mandatoryMark = new Label
            {
                Text = "*",
                FontSize = (double)Resource("SubHeaderFontSize"),
                FontFamily = (string)Resource("SemiBoldFontFamily"),
                TextColor = Color.Red,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(1, 0, 0, 0)
            };
            mandatoryMark.SetBinding(IsVisibleProperty, "IsCommentsMandatory");

            var commentsHeader = new StackLayout
            {
                Margin = new Thickness(0, 4, 0, 0),
                Orientation = StackOrientation.Horizontal,
                Spacing = 0
            };
            commentsHeader.Children.Add(commentsCaption);
            commentsHeader.Children.Add(mandatoryMark);

            var commentLabel = new Label
            {
                Margin = new Thickness(1),
                LineBreakMode = LineBreakMode.WordWrap,
                FontSize = (double)Resource("SubSectionFontSize"),
                FontFamily = (string)Resource("RegularFontFamily")
            };
            // Visible while the page's IsSynced is true; the editor below takes the converted
            // value of the same flag.
            commentLabel.SetBinding(IsVisibleProperty, new Binding("BindingContext.IsSynced", source: this));
            commentLabel.SetBinding(Label.TextProperty, "Details.Comment");
            // For text-answer items, this setter binds Text to Details.TextAnswer in place of
            // Details.Comment while the trigger is active.
            var commentLabelTrigger = new DataTrigger(typeof(Label))
            {
                Binding = new Binding("QuestionAnswerType", BindingMode.OneTime),
                Value = "Text"
            };
            commentLabelTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = new Binding("Details.TextAnswer") });
            commentLabel.Triggers.Add(commentLabelTrigger);

            // The 1000 limit matches the placeholder; AutoSize lets the editor grow within the
            // 40-high scroll view.
            var commentEditor = new CustomEditor
            {
                Placeholder = "Comment (max 1000 character)",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                AutoSize = EditorAutoSizeOption.TextChanges,
                Margin = new Thickness(-4, -4, 0, -4),
                MaxLength = 1000,
                FontSize = (double)Resource("SubSectionFontSize"),
                FontFamily = (string)Resource("RegularFontFamily")
            };
            commentEditor.SetBinding(IsVisibleProperty, new Binding("BindingContext.IsSynced", converter: (IValueConverter)Resource("InvertBooleanConverterKey"), source: this));
            commentEditor.SetBinding(Editor.TextProperty, "Details.Comment");
            // Makes the same switch for the editor. Because Editor.Text binds two-way by default,
            // typed text then goes to Details.TextAnswer.
            var commentEditorTrigger = new DataTrigger(typeof(Editor))
            {
                Binding = new Binding("QuestionAnswerType", BindingMode.OneTime),
                Value = QuestionAnswerType.Text
            };
            commentEditorTrigger.Setters.Add(new Setter { Property = Editor.TextProperty, Value = new Binding("Details.TextAnswer") });
            commentEditor.Triggers.Add(commentEditorTrigger);

            var commentStack = new StackLayout
            {
                Spacing = 0,
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            commentStack.Children.Add(commentLabel);
            commentStack.Children.Add(commentEditor);

            // A fixed height of 40 with a scroll bar that is always visible; longer comments
            // scroll instead of growing the cell.
            var commentScroll = new ScrollView
            {
                HeightRequest = 40,
                VerticalScrollBarVisibility = ScrollBarVisibility.Always,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(8),
                Content = commentStack
            };

            var commentFrame = new Frame
            {
                Margin = new Thickness(0, 4, 0, 0),
                Padding = new Thickness(0),
                HasShadow = false,
                BorderColor = (Color)Resource("LightGrayColor"),
                CornerRadius = 5,
                Content = commentScroll
            };

            // The section is indented 15 on the left and holds, in order, the answer row, the
            // comments caption and the comment box.
            var answerSection = new StackLayout
            {
                Margin = new Thickness(15, 0, 0, 0),
                Spacing = 0
            };
            answerSection.Children.Add(answerRow);
            answerSection.Children.Add(commentsHeader);
            answerSection.Children.Add(commentFrame);

            // UWP is tested first and gets 15 above and 20 on the right; iOS and Android get 15
            // above only; any other platform gets zero.
            var questionStack = new StackLayout
            {
                BackgroundColor = Color.White,
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = Device.RuntimePlatform == Device.UWP
                    ? new Thickness(0, 15, 20, 0)
                    : Device.RuntimePlatform == Device.iOS || Device.RuntimePlatform == Device.Android
                        ? new Thickness(0, 15, 0, 0)
                        : default(Thickness)
            };
            questionStack.Children.Add(detailsView);
            questionStack.Children.Add(answerSection);

            var rootStack = new StackLayout
            {
                BackgroundColor = Color.White
            };
            rootStack.Children.Add(questionStack);

            return new ViewCell { View = rootStack };
        }
    }
}
