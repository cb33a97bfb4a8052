/*
 * Builds the Yes/No answer control that the answer column shows for yes-or-no questions. It is a
 * single-selection combo box whose index is two-way bound to SelectedYesNoIndex, disabled by a
 * trigger when the row is not editable, and wired so that every selection change invokes a save
 * command. Resource and named-element lookups walk parentValues, which the page constructor fills
 * with the page itself before calling LoadDataTemplate.
 */
using Prism.Behaviors;
using Telerik.XamarinForms.Input;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Inspection.Management.Views
{
    public partial class MainSectionQuestionGridviewPage : global::Inspection.Management.Views.CustomPages.VContentPage
    {
        private sealed partial class YesNoAnswerTemplate
        {
            /// <summary>
            /// Must be set before LoadDataTemplate runs, since both lookups enumerate it. The page
            /// passes a one-element array holding itself.
            /// </summary>
            internal object[] parentValues;
            internal object LoadDataTemplate()
            {
                var comboBox = new RadComboBox
                {
                    Placeholder = "Select",
                    SelectionMode = ComboBoxSelectionMode.Single,
                    BorderColor = Color.White
                };
                comboBox.SetBinding(RadComboBox.SelectedIndexProperty, new Binding("SelectedYesNoIndex", BindingMode.TwoWay));
                comboBox.SetValue(RadBorder.BorderThicknessProperty, new Thickness(0));
                comboBox.FontFamily = (string)FindStaticResource("RegularFontFamily");
                comboBox.FontSize = 12;
                comboBox.Margin = new Thickness(0, 5, 0, 0);

                // While the row's IsEditable matches False, the box is disabled; the trigger
                // undoes the setter once the condition stops holding.
                var notEditableTrigger = new DataTrigger(typeof(RadComboBox))
                {
                    Binding = new Binding("IsEditable"),
                    Value = "False"
                };
                notEditableTrigger.Setters.Add(new Setter
                {
                    Property = VisualElement.IsEnabledProperty,
                    Value = false
                });
                comboBox.Triggers.Add(notEditableTrigger);

                var saveBehavior = new EventToCommandBehavior
                {
                    EventName = "SelectionChanged"
                };
                // The command comes from the binding context of the element named Parent in the
                // page's name scope. The parameter is the row item itself, so each save receives
                // the whole question row after a pick.
                saveBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("BindingContext.SaveInspectionDetailsCommand", source: FindReference("Parent")));
                saveBehavior.SetBinding(EventToCommandBehavior.CommandParameterProperty, new Binding("."));
                comboBox.Behaviors.Add(saveBehavior);

                // Index 0 is Yes and index 1 is No, and these are the values SelectedYesNoIndex
                // holds.
                comboBox.ItemsSource = new[]
                {
                    "Yes",
                    "No"
                };
                return comboBox;
            }

            /// <summary>
            /// Returns the first match among the parent elements' resources, then falls back to the
            /// application resources, or returns null when nothing has the key.
            /// </summary>
            private object FindStaticResource(string key)
            {
                foreach (var parent in parentValues)
                {
                    if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value))
                        return value;
                }

                object applicationValue = null;
                Application.Current?.Resources?.TryGetValue(key, out applicationValue);
                return applicationValue;
            }

            private object FindReference(string name)
            {
                foreach (var parent in parentValues)
                {
                    var scope = parent is BindableObject bindable ? NameScope.GetNameScope(bindable) : null;
                    var found = scope?.FindByName(name);
                    if (found != null)
                        return found;
                }
                return null;
            }
        }

        private sealed partial class ep
        {
            internal object[] parentValues;
            internal MainSectionQuestionGridviewPage root;
        }
    }
}
