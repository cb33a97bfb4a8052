/*
 * Builds the grid cell editor for numeric answers: an entry bound to StrNumericAnswer, turned off
 * while the row's IsEditable matches "False", which saves the row when it loses focus.
 * FindResource supplies the font values from the page's resources, then the application's, and
 * returns null when neither holds the key.
 */
using Inspection.Management.Effects;
using Prism.Behaviors;
using Telerik.XamarinForms.Input;
using Xamarin.Forms;

namespace Inspection.Management.Views {
    public partial class MainSectionQuestionGridviewPage : global::Inspection.Management.Views.CustomPages.VContentPage {

        private DataTemplate CreateNumericAnswerTemplate() {
            return new DataTemplate(() => {
                // The (double) cast unboxes the resource, so SubSectionFontSize must be stored as
                // a double. A missing key gives null, and unboxing null throws.
                var numericEntry = new Entry {
                    Keyboard = Keyboard.Numeric,
                    Margin = new Thickness(1),
                    MaxLength = 20,
                    TextColor = Color.Black,
                    WidthRequest = 100,
                    FontSize = (double)FindResource("SubSectionFontSize"),
                    FontFamily = (string)FindResource("RegularFontFamily")
                };
                numericEntry.SetBinding(Entry.TextProperty, "StrNumericAnswer");

                // The setter applies only while the bound IsEditable equals "False". When the
                // value changes back, the entry is enabled again.
                var notEditableTrigger = new DataTrigger(typeof(Entry)) {
                    Binding = new Binding("IsEditable"),
                    Value = "False"
                };
                notEditableTrigger.Setters.Add(new Setter { Property = VisualElement.IsEnabledProperty, Value = false });
                numericEntry.Triggers.Add(notEditableTrigger);

                numericEntry.Effects.Add(new BorderLessEffect());

                // On Unfocused, the behavior runs SaveInspectionDetailsCommand from the
                // BindingContext of the element named Parent. The row item, bound with ".", is
                // passed as the parameter.
                var saveOnUnfocused = new EventToCommandBehavior { EventName = "Unfocused" };
                saveOnUnfocused.SetBinding(EventToCommandBehavior.CommandProperty,
                    new Binding("BindingContext.SaveInspectionDetailsCommand", source: this.FindByName<Element>("Parent")));
                saveOnUnfocused.SetBinding(EventToCommandBehavior.CommandParameterProperty, new Binding("."));
                numericEntry.Behaviors.Add(saveOnUnfocused);

                return numericEntry;
            });
        }

        /// <summary>
        /// Unlike the ItemName lookup, a missing key returns null here. The caller's cast then
        /// either throws or gives null.
        /// </summary>
        private object FindResource(string key) {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}
