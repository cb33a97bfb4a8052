/*
 * Builds, in code, the data template for a user-defined answer cell. The template is a
 * single-select combo box bound two-way to the row's UserDefinedAnsList and
 * SelectedUserDefinedAns. It is disabled when the BindingContext of the element named Parent
 * reports IsSynced, or when the row's IsEditable is false. It calls the save command whenever it
 * loses focus.
 */
using Prism.Behaviors;
using Telerik.XamarinForms.Input;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;

namespace Inspection.Management.Views
{
    public partial class MainSectionQuestionGridviewPage : Inspection.Management.Views.CustomPages.VContentPage
    {
        private DataTemplate CreateUserDefinedAnswerTemplate()
        {
            return new DataTemplate(() =>
            {
                var comboBox = new RadComboBox
                {
                    DisplayMemberPath = "QalName",
                    Placeholder = "Enter",
                    SelectionMode = ComboBoxSelectionMode.Single,
                    BorderColor = Color.White,
                    FontFamily = (string)FindStaticResource("RegularFontFamily"),
                    FontSize = 12,
                    Margin = new Thickness(0, 5, 0, 0)
                };
                // Border thickness is set through RadBorder's attached property so the combo box
                // shows no border line.
                comboBox.SetValue(RadBorder.BorderThicknessProperty, new Thickness(0));

                comboBox.SetBinding(RadComboBox.ItemsSourceProperty, new Binding("UserDefinedAnsList", BindingMode.TwoWay));
                comboBox.SetBinding(RadComboBox.SelectedItemProperty, new Binding("SelectedUserDefinedAns", BindingMode.TwoWay));

                // Bindings that use this source read IsSynced and the save command from the
                // BindingContext of the element named Parent, not from the row.
                var parent = FindByName<object>("Parent");

                // While synced, the box is made both disabled and non-editable.
                var syncedTrigger = new DataTrigger(typeof(RadComboBox))
                {
                    Binding = new Binding("BindingContext.IsSynced", source: parent),
                    Value = "True"
                };
                syncedTrigger.Setters.Add(new Setter { Property = VisualElement.IsEnabledProperty, Value = false });
                syncedTrigger.Setters.Add(new Setter { Property = RadComboBox.IsEditableProperty, Value = false });
                comboBox.Triggers.Add(syncedTrigger);

                // A row whose IsEditable is false is only disabled; its editable setting is left
                // unchanged.
                var notEditableTrigger = new DataTrigger(typeof(RadComboBox))
                {
                    Binding = new Binding("IsEditable"),
                    Value = "False"
                };
                notEditableTrigger.Setters.Add(new Setter { Property = VisualElement.IsEnabledProperty, Value = false });
                comboBox.Triggers.Add(notEditableTrigger);

                var unfocusedBehavior = new EventToCommandBehavior
                {
                    EventName = "Unfocused"
                };
                // When focus leaves the box, the Parent's save command runs with the row's own
                // binding context as the parameter, so each row saves its chosen answer.
                unfocusedBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("BindingContext.SaveInspectionDetailsCommand", source: parent));
                unfocusedBehavior.SetBinding(EventToCommandBehavior.CommandParameterProperty, new Binding("."));
                comboBox.Behaviors.Add(unfocusedBehavior);

                comboBox.ItemTemplate = CreateUserDefinedAnswerItemTemplate();
                comboBox.SelectedItemTemplate = CreateUserDefinedAnswerSelectedItemTemplate();

                return comboBox;
            });
        }

        /// <summary>
        /// Looks in the page's Resources first and then the application's, and returns null if
        /// neither has the key, which would leave FontFamily null.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }

            return null;
        }
    }
}
