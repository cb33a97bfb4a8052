/*
 * Builds the list cell for a date question. The question's details appear on top, through the
 * "QuestionDetailsTemplate" control template, with a tappable date field and a comments box below.
 * The row item supplies Entity, Details, QuestionAnswerType and IsCommentsMandatory. The view
 * model of the page's element named "Parent" supplies IsSynced, which switches the row between
 * editable (calendar icon, enabled field, editor) and read-only (plain comment label). Resources
 * and names are looked up first through parentValues, which the constructor sets to the page
 * itself, and then in the application's resources. For text-answer rows, triggers change the
 * comments title to "Details" and rebind the comment views to Details.TextAnswer.
 */
#pragma warning disable RCS1036 // Remove redundant empty line.

namespace Inspection.Management.Views
{
    using System.Collections.Generic;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    public partial class QuestionsTabItemPage : ContentView
    {
        private sealed partial class DateQuestionTemplate
        {
            /// <summary>
            /// The objects that FindResource and FindByName search, in array order. It must be
            /// assigned before LoadDataTemplate runs, because a null array makes both loops throw.
            /// </summary>
            internal object[] parentValues;
            /// <summary>
            /// Returns a new ViewCell on every call, so each row gets its own views, bindings and
            /// trigger instances.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var entityView = new ContentView
                {
                    ControlTemplate = (ControlTemplate)FindResource("QuestionDetailsTemplate"),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                };
                // The details view sees only the item's Entity as its binding context, while the
                // rest of the cell binds to the item itself.
                entityView.SetBinding(BindableObject.BindingContextProperty, "Entity");

                var dateLabel = new Label
                {
                    Style = (Style)FindResource("BasePlaceHolderStyle"),
                    VerticalOptions = LayoutOptions.Center,
                    FontSize = (double)FindResource("SubSectionFontSize"),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalTextAlignment = TextAlignment.Center,
                };
                // TargetNullValue shows "Enter Date" when DateAnswer is null. FallbackValue shows
                // it when the path cannot be resolved, for example when Details itself is null.
                // Otherwise the date is formatted with the "DateFormat" resource, which is read
                // once here.
                dateLabel.SetBinding(
                    Label.TextProperty,
                    new Binding("Details.DateAnswer", stringFormat: (string)FindResource("DateFormat"))
                    {
                        TargetNullValue = "Enter Date",
                        FallbackValue = "Enter Date",
                    });

                var calendarImage = new Image
                {
                    Source = (ImageSource)((IMarkupExtension)new Inspection.Management.Converters.ImageSourceConverter
                    {
                        StrSource = Inspection.Management.Common.IconResources.Ic_Calender,
                    }).ProvideValue(null),
                    HorizontalOptions = LayoutOptions.End,
                };
                // The calendar icon hides once synced. FindByName returns the page's element named
                // "Parent", its BindingContext supplies IsSynced, and the converter inverts the
                // flag.
                calendarImage.SetBinding(
                    VisualElement.IsVisibleProperty,
                    new Binding(
                        "BindingContext.IsSynced",
                        converter: (IValueConverter)FindResource("InvertBooleanConverterKey"),
                        source: FindByName("Parent")));

                // On iOS the border color comes from the "BorderGrayColor" resource and the corner
                // radius is 5. Other platforms use a fixed hex color and a radius of 4.
                var dateFrame = new Frame
                {
                    BorderColor = Device.RuntimePlatform == Device.iOS
                        ? (Color)FindResource("BorderGrayColor")
                        : Color.FromHex("#e9e9e9"),
                    CornerRadius = Device.RuntimePlatform == Device.iOS ? 5f : 4f,
                    HasShadow = false,
                    Padding = new Thickness(10, 0, 10, 0),
                    Margin = new Thickness(0, 0, 0, 0),
                    HeightRequest = 45,
                    WidthRequest = 120,
                    Content = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Children = { dateLabel, calendarImage },
                    },
                };
                var dateTap = new TapGestureRecognizer();
                // Binds relative to the row item, so the tap runs the item's SelectDateCommand.
                dateTap.SetBinding(TapGestureRecognizer.CommandProperty, "SelectDateCommand");
                dateFrame.GestureRecognizers.Add(dateTap);

                var dateContainer = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.Start,
                    Margin = new Thickness(0, 4, 0, 0),
                    Children = { dateFrame },
                };
                // The whole date field is disabled while the "Parent" element's view model reports
                // IsSynced true.
                dateContainer.SetBinding(
                    VisualElement.IsEnabledProperty,
                    new Binding(
                        "BindingContext.IsSynced",
                        converter: (IValueConverter)FindResource("InvertBooleanConverterKey"),
                        source: FindByName("Parent")));

                var commentsTitle = new Label
                {
                    Text = "Comments",
                    Style = (Style)FindResource("LabelSubHeaderDataStyle"),
                };
                // With OneTime, QuestionAnswerType is read when the binding context is set and
                // later change notifications are not followed. When it matches "Text", the title
                // reads "Details" instead of "Comments".
                var detailsTitleTrigger = new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("QuestionAnswerType", BindingMode.OneTime),
                    Value = "Text",
                };
                detailsTitleTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = "Details" });
                commentsTitle.Triggers.Add(detailsTitleTrigger);

                var mandatoryMark = new Label
                {
                    Text = "*",
                    FontSize = (double)FindResource("SubHeaderFontSize"),
                    FontFamily = (string)FindResource("SemiBoldFontFamily"),
                    TextColor = Color.Red,
                    VerticalOptions = LayoutOptions.Start,
                    Margin = new Thickness(1, 0, 0, 0),
                };
                // The red asterisk appears only while the item's IsCommentsMandatory is true.
                mandatoryMark.SetBinding(VisualElement.IsVisibleProperty, "IsCommentsMandatory");

                var commentsHeader = new StackLayout
                {
                    Margin = new Thickness(0, 4, 0, 0),
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 0,
                    Children = { commentsTitle, mandatoryMark },
                };

                var commentLabel = new Label
                {
                    Margin = new Thickness(1),
                    LineBreakMode = LineBreakMode.WordWrap,
                    FontSize = (double)FindResource("SubSectionFontSize"),
                    FontFamily = (string)FindResource("RegularFontFamily"),
                };
                // The read-only label shows while IsSynced is true, and the editor below shows
                // while it is false through the inverting converter, so the two appear in turn.
                commentLabel.SetBinding(
                    VisualElement.IsVisibleProperty,
                    new Binding("BindingContext.IsSynced", source: FindByName("Parent")));
                commentLabel.SetBinding(Label.TextProperty, "Details.Comment");
                var commentLabelTrigger = new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("QuestionAnswerType", BindingMode.OneTime),
                    Value = "Text",
                };
                // A Binding used as a setter value is applied as a binding. While the trigger
                // holds, the label shows Details.TextAnswer instead of Details.Comment, and the
                // original binding returns when it stops holding.
                commentLabelTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = new Binding("Details.TextAnswer") });
                commentLabel.Triggers.Add(commentLabelTrigger);

                // MaxLength stops input beyond 1000 characters, matching the placeholder text. The
                // negative margins pull the editor 4 units outward on the left, top and bottom.
                var commentEditor = new Inspection.Management.Controls.CustomEditor
                {
                    Placeholder = "Comment (max 1000 character)",
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    AutoSize = EditorAutoSizeOption.TextChanges,
                    Margin = new Thickness(-4, -4, 0, -4),
                    MaxLength = 1000,
                };
                commentEditor.SetBinding(
                    VisualElement.IsVisibleProperty,
                    new Binding(
                        "BindingContext.IsSynced",
                        converter: (IValueConverter)FindResource("InvertBooleanConverterKey"),
                        source: FindByName("Parent")));
                commentEditor.FontSize = (double)FindResource("SubSectionFontSize");
                commentEditor.FontFamily = (string)FindResource("RegularFontFamily");
                // Editor.Text binds two-way by default, so typing writes back into
                // Details.Comment.
                commentEditor.SetBinding(Editor.TextProperty, "Details.Comment");
                var commentEditorTrigger = new DataTrigger(typeof(Editor))
                {
                    Binding = new Binding("QuestionAnswerType", BindingMode.OneTime),
                    Value = Inspection.Management.Model.Enums.QuestionAnswerType.Text,
                };
                // For text questions, the setter's binding makes the editor read and write
                // Details.TextAnswer instead of Details.Comment.
                commentEditorTrigger.Setters.Add(new Setter { Property = Editor.TextProperty, Value = new Binding("Details.TextAnswer") });
                commentEditor.Triggers.Add(commentEditorTrigger);

                // The inner ScrollView is fixed at a height of 40 with its scroll bar always
                // shown. Text that makes the auto-sizing editor grow past that height scrolls
                // inside the frame.
                var commentsFrame = new Frame
                {
                    Margin = new Thickness(0, 4, 0, 0),
                    Padding = new Thickness(0),
                    HasShadow = false,
                    BorderColor = (Color)FindResource("LightGrayColor"),
                    CornerRadius = 5f,
                    Content = new ScrollView
                    {
                        HeightRequest = 40,
                        VerticalScrollBarVisibility = ScrollBarVisibility.Always,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Margin = new Thickness(8),
                        Content = new StackLayout
                        {
                            Spacing = 0,
                            Padding = new Thickness(0),
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Children = { commentLabel, commentEditor },
                        },
                    },
                };

                var content = new StackLayout
                {
                    Margin = new Thickness(15, 0, 0, 0),
                    Spacing = 0,
                    Children = { dateContainer, commentsHeader, commentsFrame },
                };

                // OnPlatform gives a top margin of 15 on iOS and Android, and on UWP also a right
                // margin of 20. The cast takes the value for the running platform.
                var body = new StackLayout
                {
                    BackgroundColor = Color.White,
                    Padding = new Thickness(0),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Margin = (Thickness)new OnPlatform<Thickness>
                    {
                        Platforms =
                        {
                            new On { Platform = new List<string> { "iOS" }, Value = new Thickness(0, 15, 0, 0) },
                            new On { Platform = new List<string> { "Android" }, Value = new Thickness(0, 15, 0, 0) },
                            new On { Platform = new List<string> { "UWP" }, Value = new Thickness(0, 15, 20, 0) },
                        },
                    },
                    Children = { entityView, content },
                };

                return new ViewCell
                {
                    View = new StackLayout
                    {
                        BackgroundColor = Color.White,
                        Children = { body },
                    },
                };
            }

            /// <summary>
            /// Searches the own Resources of each VisualElement in parentValues, not their
            /// ancestors, in array order, then the application's resources. If none has the key it
            /// throws KeyNotFoundException naming the key, so an absent resource fails while the
            /// cell is being built.
            /// </summary>
            private object FindResource(string key)
            {
                foreach (var parent in parentValues)
                {
                    if (parent is VisualElement element && element.Resources.TryGetValue(key, out var value))
                    {
                        return value;
                    }
                }

                if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var appValue))
                {
                    return appValue;
                }

                throw new KeyNotFoundException($"StaticResource not found for key {key}");
            }

            /// <summary>
            /// Returns the first non-null match for the name among the name scopes of the
            /// parentValues objects, or null when none has it. The result is passed straight in as
            /// the source of the IsSynced bindings.
            /// </summary>
            private object FindByName(string name)
            {
                foreach (var parent in parentValues)
                {
                    if (parent is BindableObject bindable)
                    {
                        var value = Xamarin.Forms.Internals.NameScope.GetNameScope(bindable)?.FindByName(name);
                        if (value != null)
                        {
                            return value;
                        }
                    }
                }

                return null;
            }
        }
    }
}
