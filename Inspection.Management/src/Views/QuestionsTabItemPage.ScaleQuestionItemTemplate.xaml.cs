/*
 * Sets up the page's XAML-compiled constructor and a DataTemplate for scale questions in a list.
 * Each cell stacks the shared question-details view, bound to the item's Entity, above a section
 * with a condition picker, a "Comments" caption with a conditional red asterisk, and a
 * fixed-height scrolling comment box. Bindings without an explicit source resolve against the list
 * item. Bindings with source Parent read the BindingContext of the view's Parent, which supplies
 * the scale list and the IsSynced flag. When IsSynced is true the picker row is disabled and the
 * comment shows as plain text; otherwise an editor takes its place.
 */
using Inspection.Management.Controls;
using Telerik.XamarinForms.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuestionsTabItemPage : ContentView
    {

        public QuestionsTabItemPage()
        {
            // Loads the compiled XAML for this partial class; the template below reads its styles
            // and converters from Application.Current.Resources, not from this view's own
            // dictionary.
            InitializeComponent();
        }

        private DataTemplate CreateQuestionItemTemplate()
        {
            // The factory runs for every cell the list creates, so each cell gets fresh controls
            // and reads Parent and the platform at that moment.
            return new DataTemplate(() =>
            {
                var itemMargin = default(Thickness);
                // Per-platform spacing above each question: iOS and Android get 15 on top, and UWP
                // gets 15 on top and 20 on the right. Any other platform keeps the zero thickness,
                // since the switch has no default case.
                switch (Device.RuntimePlatform)
                {
                    case Device.iOS:
                    case Device.Android:
                        itemMargin = new Thickness(0, 15, 0, 0);
                        break;
                    case Device.UWP:
                        itemMargin = new Thickness(0, 15, 20, 0);
                        break;
                }

                // The ControlTemplate comes from the application resource
                // "QuestionDetailsTemplate"; if that key is absent, the dictionary indexer throws
                // while the cell is being built.
                var questionDetails = new ContentView
                {
                    ControlTemplate = (ControlTemplate)Application.Current.Resources["QuestionDetailsTemplate"],
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                // Sets the details view's BindingContext to the item's Entity, so the details
                // template binds against that object rather than the whole question item.
                questionDetails.SetBinding(BindableObject.BindingContextProperty, "Entity");

                // The four Create…Template helpers are called once per cell and supply the
                // placeholder, display, item and selected-item views of the picker.
                var conditionPicker = new RadListPicker
                {
                    Style = (Style)Application.Current.Resources["PickerStyle"],
                    ItemStyle = (Style)Application.Current.Resources["PickerItemStyle"],
                    SelectedItemStyle = (Style)Application.Current.Resources["PickerSelectedItemStyle"],
                    SelectionHighlightStyle = (Style)Application.Current.Resources["PickerSelectionHighlightStyle"],
                    WidthRequest = 190,
                    PlaceholderTemplate = CreateConditionPlaceholderTemplate(),
                    DisplayTemplate = CreateConditionDisplayTemplate(),
                    ItemTemplate = CreateConditionItemTemplate(),
                    SelectedItemTemplate = CreateConditionSelectedItemTemplate(),
                    SelectorSettings = new PickerPopupSelectorSettings
                    {
                        HeaderLabelText = "Select Condition",
                    }
                };
                // The choices come from BindingContext.InspectionScaleList on the Parent element,
                // not from the list item, so every scale question cell is offered the same list.
                conditionPicker.SetBinding(RadListPicker.ItemsSourceProperty, new Binding(path: "BindingContext.InspectionScaleList", source: Parent));
                // TwoWay keeps the picker and the item's SelectedCondition in step in both
                // directions: a pick writes back to the item, and a value already on the item
                // shows as the selection.
                conditionPicker.SetBinding(RadListPicker.SelectedItemProperty, new Binding(path: "SelectedCondition", mode: BindingMode.TwoWay));

                var conditionLayout = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.Start,
                    Margin = new Thickness(0, 4, 0, 0),
                    Children = {
                        new Frame
                        {
                            CornerRadius = 5,
                            Padding = 0,
                            Margin = new Thickness(0),
                            HasShadow = false,
                            BorderColor = (Color)Application.Current.Resources["LightGrayColor"],
                            HorizontalOptions = LayoutOptions.Start,
                            Content = conditionPicker
                        }
                    }
                };//Condition Picker
                // IsEnabled is the parent context's IsSynced passed through the converter keyed
                // InvertBooleanConverterKey. The comment label and editor below use the raw and
                // the converted value of the same flag, so the three change together.
                conditionLayout.SetBinding(VisualElement.IsEnabledProperty, new Binding(path: "BindingContext.IsSynced", converter: (IValueConverter)Application.Current.Resources["InvertBooleanConverterKey"], source: Parent));

                var commentsMandatoryMark = new Label
                {
                    Text = "*",
                    FontSize = (double)Application.Current.Resources["SubHeaderFontSize"],
                    FontFamily = (string)Application.Current.Resources["SemiBoldFontFamily"],
                    TextColor = Color.Red,
                    VerticalOptions = LayoutOptions.Start,
                    Margin = new Thickness(1, 0, 0, 0)
                };
                // The red asterisk is shown only while the item's IsCommentsMandatory is true.
                commentsMandatoryMark.SetBinding(VisualElement.IsVisibleProperty, "IsCommentsMandatory");

                var commentsHeader = new StackLayout
                {
                    Margin = new Thickness(0, 4, 0, 0),
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 0,
                    Children = {
                        new Label{
                            Text = "Comments",
                            Style = (Style)Application.Current.Resources ["LabelSubHeaderDataStyle"],
                            Triggers = {
                                new DataTrigger (typeof (Label)) {
                                    // OneTime means QuestionAnswerType is read once when the
                                    // binding applies. If it equals "Text", the caption reads
                                    // "Details" instead of "Comments", and a later change to the
                                    // answer type does not switch it again.
                                    Binding = new Binding (mode: BindingMode.OneTime, path: "QuestionAnswerType"),
                                    Value = "Text",
                                    Setters = {
                                        new Setter {
                                            Property = Label.TextProperty,
                                            Value = "Details"
                                        }
                                    }
                                }
                            }
                        },
                        commentsMandatoryMark
                    }
                };//Comments title with mandatory mark

                // This is the read-only form of the comment, shown in place of the editor when the
                // inspection is synced.
                var commentLabel = new Label
                {
                    Margin = 1,
                    LineBreakMode = LineBreakMode.WordWrap,
                    FontSize = (double)Application.Current.Resources["SubSectionFontSize"],
                    FontFamily = (string)Application.Current.Resources["RegularFontFamily"],
                    Triggers = {
                        new DataTrigger (typeof (Label)) {
                            // For text-answer questions, the trigger's setter binds Text to
                            // Details.TextAnswer in place of the Details.Comment binding, so the
                            // label shows the typed answer rather than a comment.
                            Binding = new Binding (mode: BindingMode.OneTime, path: "QuestionAnswerType"),
                            Value = "Text",
                            Setters = {
                                new Setter {
                                    Property = Label.TextProperty,
                                    Value = new Binding("Details.TextAnswer")
                                }
                            }
                        }
                    }
                };//Text Details Text Value
                // Visible exactly when the parent's IsSynced is true; the editor below is bound to
                // the converted value of the same flag.
                commentLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding(path: "BindingContext.IsSynced", source: Parent));
                commentLabel.SetBinding(Label.TextProperty, "Details.Comment");

                // MaxLength 1000 enforces the limit stated in the placeholder. AutoSize lets the
                // editor grow with its text inside the fixed-height scroll view below. The
                // negative margin pulls it 4 units outward on the left, top and bottom.
                var commentEditor = new CustomEditor
                {
                    Placeholder = "Comment (max 1000 character)",
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    AutoSize = EditorAutoSizeOption.TextChanges,
                    Margin = new Thickness(-4, -4, 0, -4),
                    MaxLength = 1000,
                    FontSize = (double)Application.Current.Resources["SubSectionFontSize"],
                    FontFamily = (string)Application.Current.Resources["RegularFontFamily"],
                    Triggers = {
                        new DataTrigger (typeof (Editor)) {
                            Binding = new Binding (mode: BindingMode.OneTime, path: "QuestionAnswerType"),
                            Value = "Text",
                            Setters = {
                                new Setter {
                                    // As with the label, a text-answer question edits
                                    // Details.TextAnswer instead of Details.Comment while this
                                    // trigger holds.
                                    Property = Editor.TextProperty,
                                    Value = new Binding("Details.TextAnswer")
                                }
                            }
                        }
                    }
                };//Editor Details Text Value
                commentEditor.SetBinding(VisualElement.IsVisibleProperty, new Binding(path: "BindingContext.IsSynced", converter: (IValueConverter)Application.Current.Resources["InvertBooleanConverterKey"], source: Parent));
                commentEditor.SetBinding(Editor.TextProperty, "Details.Comment");

                // HeightRequest 40 and an always-visible vertical scroll bar keep every comment
                // box the same height; longer comments scroll inside it rather than enlarging the
                // cell.
                var commentsFrame = new Frame
                {
                    Margin = new Thickness(0, 4, 0, 0),
                    Padding = 0,
                    HasShadow = false,
                    BorderColor = (Color)Application.Current.Resources["LightGrayColor"],
                    CornerRadius = 5,
                    Content = new ScrollView
                    {
                        HeightRequest = 40,
                        VerticalScrollBarVisibility = ScrollBarVisibility.Always,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Margin = 8,
                        Content = new StackLayout
                        {
                            Spacing = 0,
                            Padding = 0,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Children = {
                                commentLabel,
                                commentEditor
                            }
                        }
                    }
                };//CS Comments

                // The cell is a white outer stack holding one stack whose platform margin spaces
                // the questions apart. Inside it come the details view and then a section indented
                // 15 on the left, holding picker, caption and comment box in that order.
                return new ViewCell
                {
                    View = new StackLayout
                    {
                        BackgroundColor = Color.White,
                        Children = {
                            new StackLayout
                            {
                                BackgroundColor = Color.White,
                                Padding = 0,
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                Margin = itemMargin,
                                Children = {
                                    questionDetails,
                                    new StackLayout
                                    {
                                        Margin = new Thickness(15, 0, 0, 0),
                                        Spacing = 0,
                                        Children = {
                                            conditionLayout,
                                            commentsHeader,
                                            commentsFrame
                                        }
                                    }
                                }
                            }
                        }
                    }
                };
            });
        }
    }
}
