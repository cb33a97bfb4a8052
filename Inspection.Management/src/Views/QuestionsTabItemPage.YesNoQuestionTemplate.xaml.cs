/*
 * Builds, in code, the list cell for each yes/no question: a question-details header, a pair of
 * Yes/No answer buttons, and a comments area holding a read-only label and an editor.
 * LoadDataTemplate assembles the tree from the top down. ForPlatform picks margins and visibility
 * for each platform. FindResource looks up styles, fonts and converters through the ancestor
 * objects in parentValues, then falls back to the application. FindReference finds the element
 * named Parent, so some bindings read IsSynced from that element's binding context instead of from
 * the question item. parentValues must be filled before LoadDataTemplate runs; otherwise resource
 * lookups go straight to the application and reference lookups return null.
 */
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Inspection.Management.Controls;
using Inspection.Management.Model.Enums;
using InputKit = Plugin.InputKit.Shared.Controls;

namespace Inspection.Management.Views
{
    public partial class QuestionsTabItemPage : global::Xamarin.Forms.ContentView
    {
        private sealed partial class YesNoQuestionTemplate
        {
            /// <summary>
            /// Ancestor objects supplied by the caller. Both lookups below scan them in array
            /// order, so a resource or name in an earlier entry wins over a later one. The field
            /// may be null, and both lookups check for that.
            /// </summary>
            internal object[] parentValues;
            /// <summary>
            /// Returns a new ViewCell with a view tree built on every call, so no control is shared
            /// between cells. Several resources below are unboxed to double or Color, so those keys
            /// must resolve; if they don't, FindResource returns null and the cast throws.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var cell = new ViewCell();
                // Gives the cell a fresh, empty name scope of its own. FindReference never
                // searches this scope; it searches only the scopes of parentValues.
                global::Xamarin.Forms.Internals.NameScope.SetNameScope(cell, new global::Xamarin.Forms.Internals.NameScope());

                var root = new StackLayout();
                root.BackgroundColor = Color.White;

                var container = new StackLayout();
                container.BackgroundColor = Color.White;
                container.Padding = new Thickness(0);
                container.HorizontalOptions = LayoutOptions.FillAndExpand;
                // Only UWP gets a 20-unit right margin; iOS and Android get 15 on top only. On any
                // other platform ForPlatform yields default(Thickness), which means no margin at
                // all.
                container.Margin = ForPlatform(new Thickness(0, 15, 0, 0), new Thickness(0, 15, 0, 0), new Thickness(0, 15, 20, 0));

                var details = new ContentView();
                details.ControlTemplate = (ControlTemplate)FindResource("QuestionDetailsTemplate");
                // Binds the header to the item's Entity rather than the item itself, so
                // QuestionDetailsTemplate sees the question entity as its context.
                details.SetBinding(BindableObject.BindingContextProperty, new Binding("Entity"));
                details.HorizontalOptions = LayoutOptions.FillAndExpand;
                container.Children.Add(details);

                var body = new StackLayout();
                body.Margin = new Thickness(15, 0, 0, 0);
                body.Spacing = 0;

                var answerLayout = new StackLayout();
                answerLayout.HorizontalOptions = LayoutOptions.Start;
                answerLayout.Orientation = StackOrientation.Horizontal;
                answerLayout.Margin = new Thickness(7, 4, 0, 0);
                // The source is the Parent element, so the path starts at that element's
                // BindingContext rather than at the question. Its IsSynced value passes through
                // InvertBooleanConverterKey before it sets whether the answers can be changed.
                answerLayout.SetBinding(VisualElement.IsEnabledProperty, new Binding(
                    "BindingContext.IsSynced",
                    converter: (IValueConverter)FindResource("InvertBooleanConverterKey"),
                    source: FindReference("Parent")));

                var formsAnswers = new StackLayout();
                formsAnswers.Orientation = StackOrientation.Horizontal;
                formsAnswers.Padding = new Thickness(0);
                formsAnswers.Spacing = 0;
                // There are two copies of the Yes/No controls. This Xamarin.Forms set is visible
                // only on UWP, and the plugin set below is visible only on iOS and Android. Both
                // sets bind TwoWay to the same YesAnswer and NoAnswer properties, so the visible
                // set writes to the same data. On a platform ForPlatform doesn't name, both sets
                // are hidden.
                formsAnswers.IsVisible = ForPlatform(false, false, true);

                var yesRadio = new RadioButton();
                yesRadio.StyleId = "YesRadioButton";
                // The binding is TwoWay, so checking the button writes back to YesAnswer. NoAnswer
                // is bound separately, and nothing in this template sets one from the other.
                yesRadio.SetBinding(RadioButton.IsCheckedProperty, new Binding("YesAnswer", BindingMode.TwoWay));
                yesRadio.ControlTemplate = (ControlTemplate)FindResource("RadioButtonTemplate");
                yesRadio.TextColor = Color.Black;
                yesRadio.BackgroundColor = Color.White;
                yesRadio.VerticalOptions = LayoutOptions.Center;
                yesRadio.BorderColor = Color.White;
                formsAnswers.Children.Add(yesRadio);

                var yesLabel = new Label();
                yesLabel.Text = "Yes";
                yesLabel.VerticalOptions = LayoutOptions.Center;
                yesLabel.Style = (Style)FindResource("LabelDataStyle");
                // The gap between button and label differs by platform: 8 on iOS and UWP, 5 on
                // Android.
                yesLabel.Margin = ForPlatform(new Thickness(8, 0, 0, 0), new Thickness(5, 0, 0, 0), new Thickness(8, 0, 0, 0));
                formsAnswers.Children.Add(yesLabel);

                var noRadio = new RadioButton();
                noRadio.StyleId = "NoRadioButton";
                noRadio.SetBinding(RadioButton.IsCheckedProperty, new Binding("NoAnswer", BindingMode.TwoWay));
                noRadio.ControlTemplate = (ControlTemplate)FindResource("RadioButtonTemplate");
                noRadio.TextColor = Color.Black;
                noRadio.BackgroundColor = Color.White;
                noRadio.BorderColor = Color.White;
                noRadio.Margin = new Thickness(10, 0, 0, 0);
                formsAnswers.Children.Add(noRadio);

                var noLabel = new Label();
                noLabel.Text = "No";
                noLabel.VerticalOptions = LayoutOptions.Center;
                noLabel.Style = (Style)FindResource("LabelDataStyle");
                noLabel.Margin = ForPlatform(new Thickness(8, 0, 0, 0), new Thickness(5, 0, 0, 0), new Thickness(8, 0, 0, 0));
                formsAnswers.Children.Add(noLabel);

                answerLayout.Children.Add(formsAnswers);

                var pluginAnswers = new StackLayout();
                pluginAnswers.Spacing = 12;
                pluginAnswers.Margin = new Thickness(10, 3, 0, 4);
                pluginAnswers.IsVisible = ForPlatform(true, true, false);

                var answerGroup = new InputKit.RadioButtonGroupView();
                // Sets the group's orientation through StackLayout's bindable property, using
                // SetValue rather than a typed setter.
                answerGroup.SetValue(StackLayout.OrientationProperty, StackOrientation.Horizontal);

                var yesOption = new InputKit.RadioButton();
                yesOption.StyleId = "YesRadioButton";
                yesOption.SetBinding(InputKit.RadioButton.IsCheckedProperty, new Binding("YesAnswer", BindingMode.TwoWay));
                yesOption.SetValue(InputKit.RadioButton.TextColorProperty, Color.Black);
                yesOption.BackgroundColor = Color.White;
                yesOption.VerticalOptions = LayoutOptions.Center;
                yesOption.HeightRequest = 17;
                yesOption.WidthRequest = 22;
                answerGroup.Children.Add(yesOption);

                var yesOptionLabel = new Label();
                yesOptionLabel.Text = "Yes";
                yesOptionLabel.VerticalOptions = LayoutOptions.Center;
                yesOptionLabel.Style = (Style)FindResource("LabelDataStyle");
                // Only Android pads these plugin labels by 5 on the left; iOS and UWP get zero.
                yesOptionLabel.Margin = ForPlatform(new Thickness(0), new Thickness(5, 0, 0, 0), new Thickness(0));
                answerGroup.Children.Add(yesOptionLabel);

                var noOption = new InputKit.RadioButton();
                noOption.StyleId = "NoRadioButton";
                noOption.SetBinding(InputKit.RadioButton.IsCheckedProperty, new Binding("NoAnswer", BindingMode.TwoWay));
                noOption.SetValue(InputKit.RadioButton.TextColorProperty, Color.Black);
                noOption.BackgroundColor = Color.White;
                noOption.Margin = new Thickness(10, 0, 0, 0);
                noOption.HeightRequest = 17;
                noOption.WidthRequest = 22;
                answerGroup.Children.Add(noOption);

                var noOptionLabel = new Label();
                noOptionLabel.Text = "No";
                noOptionLabel.VerticalOptions = LayoutOptions.Center;
                noOptionLabel.Style = (Style)FindResource("LabelDataStyle");
                noOptionLabel.Margin = ForPlatform(new Thickness(0), new Thickness(5, 0, 0, 0), new Thickness(0));
                answerGroup.Children.Add(noOptionLabel);

                pluginAnswers.Children.Add(answerGroup);
                answerLayout.Children.Add(pluginAnswers);
                body.Children.Add(answerLayout);

                var commentsHeader = new StackLayout();
                commentsHeader.Margin = new Thickness(0, 4, 0, 0);
                commentsHeader.Orientation = StackOrientation.Horizontal;
                commentsHeader.Spacing = 0;

                var commentsLabel = new Label();
                commentsLabel.Text = "Comments";
                commentsLabel.Style = (Style)FindResource("LabelSubHeaderDataStyle");
                // The binding is OneTime: QuestionAnswerType is read once when the context
                // arrives, and a later change won't relabel the header. When the value matches the
                // string Text, the header reads Details instead of Comments.
                var commentsTrigger = new DataTrigger(typeof(Label));
                commentsTrigger.Binding = new Binding("QuestionAnswerType", BindingMode.OneTime);
                commentsTrigger.Value = "Text";
                commentsTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = "Details" });
                commentsLabel.Triggers.Add(commentsTrigger);
                commentsHeader.Children.Add(commentsLabel);

                var mandatoryMarker = new Label();
                mandatoryMarker.Text = "*";
                // The red asterisk appears only while the item's IsCommentsMandatory is true.
                mandatoryMarker.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsCommentsMandatory"));
                mandatoryMarker.FontSize = (double)FindResource("SubHeaderFontSize");
                mandatoryMarker.FontFamily = (string)FindResource("SemiBoldFontFamily");
                mandatoryMarker.TextColor = Color.Red;
                mandatoryMarker.VerticalOptions = LayoutOptions.Start;
                mandatoryMarker.Margin = new Thickness(1, 0, 0, 0);
                commentsHeader.Children.Add(mandatoryMarker);

                body.Children.Add(commentsHeader);

                var commentsFrame = new Frame();
                commentsFrame.Margin = new Thickness(0, 4, 0, 0);
                commentsFrame.Padding = new Thickness(0);
                commentsFrame.HasShadow = false;
                commentsFrame.BorderColor = (Color)FindResource("LightGrayColor");
                commentsFrame.CornerRadius = 5f;

                var commentsScroll = new ScrollView();
                // The window is a fixed 40 units high. With AutoSize set to TextChanges, the
                // editor grows with its text, and this scroll view, with its bar always shown, is
                // what lets longer comments be read.
                commentsScroll.HeightRequest = 40;
                commentsScroll.VerticalScrollBarVisibility = ScrollBarVisibility.Always;
                commentsScroll.HorizontalOptions = LayoutOptions.FillAndExpand;
                commentsScroll.Margin = new Thickness(8);

                var commentsContent = new StackLayout();
                commentsContent.Spacing = 0;
                commentsContent.Padding = new Thickness(0);
                commentsContent.HorizontalOptions = LayoutOptions.FillAndExpand;

                var commentText = new Label();
                commentText.Margin = new Thickness(1);
                commentText.LineBreakMode = LineBreakMode.WordWrap;
                // This label is the read-only view of the comment. Its visibility follows Parent's
                // BindingContext.IsSynced directly. The editor below binds the same value through
                // InvertBooleanConverterKey.
                commentText.SetBinding(VisualElement.IsVisibleProperty, new Binding(
                    "BindingContext.IsSynced",
                    source: FindReference("Parent")));
                commentText.FontSize = (double)FindResource("SubSectionFontSize");
                commentText.FontFamily = (string)FindResource("RegularFontFamily");
                // Shows Details.Comment by default. The trigger swaps the binding to
                // Details.TextAnswer when QuestionAnswerType matches Text.
                commentText.SetBinding(Label.TextProperty, new Binding("Details.Comment"));
                var commentTextTrigger = new DataTrigger(typeof(Label));
                commentTextTrigger.Binding = new Binding("QuestionAnswerType", BindingMode.OneTime);
                commentTextTrigger.Value = "Text";
                // A Binding used as a Setter value is applied as a binding, so the label keeps
                // following TextAnswer instead of taking a one-off copy.
                commentTextTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = new Binding("Details.TextAnswer") });
                commentText.Triggers.Add(commentTextTrigger);
                commentsContent.Children.Add(commentText);

                var commentEditor = new CustomEditor();
                // The 1000 in the placeholder matches MaxLength below, so change the two together.
                commentEditor.Placeholder = "Comment (max 1000 character)";
                commentEditor.HorizontalOptions = LayoutOptions.FillAndExpand;
                commentEditor.AutoSize = EditorAutoSizeOption.TextChanges;
                // The negative margins pull the editor 4 units outward on the left, top and bottom
                // inside the scroll view.
                commentEditor.Margin = new Thickness(-4, -4, 0, -4);
                commentEditor.MaxLength = 1000;
                commentEditor.SetBinding(VisualElement.IsVisibleProperty, new Binding(
                    "BindingContext.IsSynced",
                    converter: (IValueConverter)FindResource("InvertBooleanConverterKey"),
                    source: FindReference("Parent")));
                commentEditor.FontSize = (double)FindResource("SubSectionFontSize");
                commentEditor.FontFamily = (string)FindResource("RegularFontFamily");
                commentEditor.SetBinding(Editor.TextProperty, new Binding("Details.Comment"));
                var commentEditorTrigger = new DataTrigger(typeof(Editor));
                commentEditorTrigger.Binding = new Binding("QuestionAnswerType", BindingMode.OneTime);
                // Unlike the label's trigger, this one compares against the enum value
                // QuestionAnswerType.Text, not the string "Text".
                commentEditorTrigger.Value = QuestionAnswerType.Text;
                // In Text mode the editor edits Details.TextAnswer; otherwise it edits
                // Details.Comment. Editor.Text binds TwoWay by default, so typing writes back to
                // whichever property is active.
                commentEditorTrigger.Setters.Add(new Setter { Property = Editor.TextProperty, Value = new Binding("Details.TextAnswer") });
                commentEditor.Triggers.Add(commentEditorTrigger);
                commentsContent.Children.Add(commentEditor);

                commentsScroll.Content = commentsContent;
                commentsFrame.Content = commentsScroll;
                body.Children.Add(commentsFrame);

                container.Children.Add(body);
                root.Children.Add(container);
                cell.View = root;
                return cell;
            }

            /// <summary>
            /// Picks one of three values by Device.RuntimePlatform. Any other platform gets
            /// default(T), such as false for bool or a zero Thickness, so callers must accept that
            /// fallback. Example: ForPlatform(false, false, true) returns true only on UWP.
            /// </summary>
            private static T ForPlatform<T>(T iOS, T android, T uwp)
            {
                switch (Device.RuntimePlatform)
                {
                    case Device.iOS:
                        return iOS;
                    case Device.Android:
                        return android;
                    case Device.UWP:
                        return uwp;
                    default:
                        return default(T);
                }
            }

            /// <summary>
            /// Returns the value from the first VisualElement in parentValues whose Resources
            /// contain the key, skipping entries that aren't VisualElements. If none matches, it
            /// tries Application.Current.Resources. It returns null when no dictionary has the key
            /// or no application exists.
            /// </summary>
            private object FindResource(string key)
            {
                if (parentValues != null)
                {
                    foreach (var item in parentValues)
                    {
                        if (item is VisualElement provider && provider.Resources.TryGetValue(key, out var value))
                            return value;
                    }
                }
                var application = Application.Current;
                if (application != null && application.Resources.TryGetValue(key, out var applicationValue))
                    return applicationValue;
                return null;
            }

            /// <summary>
            /// Checks the name scope attached to each BindableObject in parentValues, in order, and
            /// returns the first element registered under the name. Returns null when parentValues
            /// is null or no scope holds the name.
            /// </summary>
            private object FindReference(string name)
            {
                if (parentValues == null)
                    return null;
                foreach (var item in parentValues)
                {
                    if (item is BindableObject bindable)
                    {
                        var found = global::Xamarin.Forms.Internals.NameScope.GetNameScope(bindable)?.FindByName(name);
                        if (found != null)
                            return found;
                    }
                }
                return null;
            }
        }
    }
}
