/*
 * Builds a DataTemplate for question cells that carry comments but no answer picker. Each cell
 * stacks the shared question-details view, bound to the item's Entity, over an indented section
 * with a "Comments"/"Details" caption, a conditional red asterisk and a fixed-height scrolling
 * comment box. Resources are fetched through FindResource. The IsSynced flag comes from the
 * BindingContext of the element found under the name "Parent". When that flag is true the comment
 * is shown as a label, otherwise as an editor capped at 1000 characters. For text-answer
 * questions, both show Details.TextAnswer instead of Details.Comment.
 */
using System.ComponentModel;
using Telerik.XamarinForms.Input;
using Inspection.Management.Model;
using Inspection.Management.Common;
using Plugin.Clipboard;
using Inspection.Management.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Inspection.Management.Resources;
using Inspection.Management.Converters;
using Inspection.Management.Model.Enums;

namespace Inspection.Management.Views
{
    public partial class QuestionsTabItemPage : ContentView
    {
#pragma warning disable

        /// <summary>
        /// The factory runs per created cell, so the "Parent" lookup, the resource lookups and the
        /// platform margin are repeated for each cell.
        /// </summary>
        private DataTemplate CreateQuestionCommentTemplate()
        {
            return new DataTemplate(() =>
            {
                // Searches this view's XAML name scope for an element named "Parent"; it serves as
                // the binding source for both IsSynced bindings below.
                var parentReference = this.FindByName<object>("Parent");

                var detailsView = new ContentView
                {
                    ControlTemplate = (ControlTemplate)FindResource("QuestionDetailsTemplate"),
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                // The details view binds against the item's Entity, not the item itself.
                detailsView.SetBinding(BindableObject.BindingContextProperty, "Entity");

                var commentsLabel = new Label
                {
                    Text = "Comments",
                    Style = (Style)FindResource("LabelSubHeaderDataStyle")
                };
                // OneTime binding: QuestionAnswerType is read once, and a value of "Text" renames
                // the caption to "Details".
                var commentsTrigger = new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("QuestionAnswerType", BindingMode.OneTime),
                    Value = "Text"
                };
                commentsTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = "Details" });
                commentsLabel.Triggers.Add(commentsTrigger);

                var mandatoryLabel = new Label { Text = "*" };
                // The asterisk appears only while the item's IsCommentsMandatory is true.
                mandatoryLabel.SetBinding(VisualElement.IsVisibleProperty, "IsCommentsMandatory");
                mandatoryLabel.FontSize = (double)FindResource("SubHeaderFontSize");
                mandatoryLabel.FontFamily = (string)FindResource("SemiBoldFontFamily");
                mandatoryLabel.TextColor = Color.Red;
                mandatoryLabel.VerticalOptions = LayoutOptions.Start;
                mandatoryLabel.Margin = new Thickness(1, 0, 0, 0);

                var headerLayout = new StackLayout
                {
                    Margin = new Thickness(0, 4, 0, 0),
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 0,
                    Children = { commentsLabel, mandatoryLabel }
                };

                var commentLabel = new Label
                {
                    Margin = new Thickness(1),
                    LineBreakMode = LineBreakMode.WordWrap
                };
                // The label shows only while the referenced element's BindingContext.IsSynced is
                // true. The editor binds the same flag through the InvertBooleanConverterKey
                // converter, so the two take turns.
                commentLabel.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("BindingContext.IsSynced", source: parentReference));
                commentLabel.FontSize = (double)FindResource("SubSectionFontSize");
                commentLabel.FontFamily = (string)FindResource("RegularFontFamily");
                commentLabel.SetBinding(Label.TextProperty, "Details.Comment");
                // While the question's answer type is "Text", this trigger's setter binds the
                // label to Details.TextAnswer in place of Details.Comment.
                var commentLabelTrigger = new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("QuestionAnswerType", BindingMode.OneTime),
                    Value = "Text"
                };
                commentLabelTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = new Binding("Details.TextAnswer") });
                commentLabel.Triggers.Add(commentLabelTrigger);

                // The 1000 limit matches the placeholder text; AutoSize grows the editor with its
                // text inside the 40-high scroll view.
                var commentEditor = new CustomEditor
                {
                    Placeholder = "Comment (max 1000 character)",
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    AutoSize = EditorAutoSizeOption.TextChanges,
                    Margin = new Thickness(-4, -4, 0, -4),
                    MaxLength = 1000
                };
                commentEditor.SetBinding(VisualElement.IsVisibleProperty,
                    new Binding("BindingContext.IsSynced",
                        converter: (IValueConverter)FindResource("InvertBooleanConverterKey"),
                        source: parentReference));
                commentEditor.FontSize = (double)FindResource("SubSectionFontSize");
                commentEditor.FontFamily = (string)FindResource("RegularFontFamily");
                commentEditor.SetBinding(Editor.TextProperty, "Details.Comment");
                // Fires for text-answer questions and switches the editor to Details.TextAnswer.
                // Editor.Text binds two-way by default, so typed text then goes to that property
                // and not to Details.Comment.
                var commentEditorTrigger = new DataTrigger(typeof(Editor))
                {
                    Binding = new Binding("QuestionAnswerType", BindingMode.OneTime),
                    Value = QuestionAnswerType.Text
                };
                commentEditorTrigger.Setters.Add(new Setter { Property = Editor.TextProperty, Value = new Binding("Details.TextAnswer") });
                commentEditor.Triggers.Add(commentEditorTrigger);

                var commentContentLayout = new StackLayout
                {
                    Spacing = 0,
                    Padding = new Thickness(0),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Children = { commentLabel, commentEditor }
                };

                // A fixed height of 40 with an always-visible scroll bar; longer comments scroll
                // inside the box rather than enlarging the cell.
                var commentScrollView = new ScrollView
                {
                    HeightRequest = 40,
                    VerticalScrollBarVisibility = ScrollBarVisibility.Always,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Margin = new Thickness(5),
                    Content = commentContentLayout
                };

                var commentFrame = new Frame
                {
                    Margin = new Thickness(0, 4, 0, 0),
                    Padding = new Thickness(0),
                    HasShadow = false,
                    BorderColor = (Color)FindResource("LightGrayColor"),
                    CornerRadius = 5,
                    Content = commentScrollView
                };

                var commentsSection = new StackLayout
                {
                    Margin = new Thickness(15, 0, 0, 0),
                    Spacing = 0,
                    Children = { headerLayout, commentFrame }
                };

                Thickness questionMargin;
                // iOS and Android get 15 above; UWP gets 15 above and 20 on the right; every other
                // platform gets zero through the explicit default case.
                switch (Device.RuntimePlatform)
                {
                    case Device.iOS:
                    case Device.Android:
                        questionMargin = new Thickness(0, 15, 0, 0);
                        break;
                    case Device.UWP:
                        questionMargin = new Thickness(0, 15, 20, 0);
                        break;
                    default:
                        questionMargin = default(Thickness);
                        break;
                }

                var questionLayout = new StackLayout
                {
                    Padding = new Thickness(0),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Margin = questionMargin,
                    Children = { detailsView, commentsSection }
                };

                var rootLayout = new StackLayout
                {
                    BackgroundColor = Color.White,
                    Children = { questionLayout }
                };

                // The nesting is: a white root stack, then the platform-margined question stack
                // holding the details view and the comments section indented 15 on the left.
                return new ViewCell { View = rootLayout };
            });
        }
    }
}
