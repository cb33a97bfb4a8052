/*
 * Builds two templates for the section grid: a filter control for the Section column, and a Could
 * Not Inspect cell holding a check box. The check box is two-way bound to the row's
 * CouldNotInspect flag. It is hidden when CanInspect is false and disabled while IsEditable
 * matches "False". GetResourceColor gives both check box colours, looking in the page's resources
 * first, then the application's, and falling back to Color.Default.
 */
using Inspection.Management.ViewModels;
using Inspection.Management.Views.CustomPages;
using Plugin.InputKit.Shared.Controls;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    public partial class MainSectionGridviewPage : CustomPages.VContentPage
    {
        private DataTemplate CreateItemNameFilterTemplate()
        {
            return new DataTemplate(() =>
            {
                // Each time the grid runs this factory, it builds a new filter control with its
                // own name scope, always filtering on ItemName.
                var filterControl = new CustomDataGridFilterControlBase();
                NameScope.SetNameScope(filterControl, new NameScope());
                filterControl.PropertyName = "ItemName";
                return filterControl;
            });
        }

        private DataTemplate CreateCouldNotInspectTemplate()
        {
            return new DataTemplate(() =>
            {
                var layout = new StackLayout
                {
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 0
                };
                // The name scope lets the check box be found as CheckboxCNI inside this one cell,
                // apart from the same name in other rows.
                var nameScope = new NameScope();
                NameScope.SetNameScope(layout, nameScope);

                var checkBox = new RadCheckBox
                {
                    StyleId = "CheckboxCNI",
                    CheckedColor = GetResourceColor("MainThemeBlueColor"),
                    UncheckedColor = GetResourceColor("MainThemeBlueColor"),
                    Margin = new Thickness(0),
                    HorizontalOptions = LayoutOptions.CenterAndExpand
                };
                ((INameScope)nameScope).RegisterName("CheckboxCNI", checkBox);

                // The check box is hidden on rows whose CanInspect is false; the two-way binding
                // writes each toggle back to the row's CouldNotInspect.
                checkBox.SetBinding(VisualElement.IsVisibleProperty, new Binding("CanInspect"));
                checkBox.SetBinding(RadCheckBox.IsCheckedProperty, new Binding("CouldNotInspect", BindingMode.TwoWay));

                // While IsEditable matches "False", this trigger disables the box but leaves it
                // visible; when the condition stops holding, the setter is undone and the box is
                // enabled again.
                var readOnlyTrigger = new MultiTrigger(typeof(RadCheckBox));
                readOnlyTrigger.Conditions.Add(new BindingCondition
                {
                    Binding = new Binding("IsEditable"),
                    Value = "False"
                });
                readOnlyTrigger.Setters.Add(new Setter
                {
                    Property = VisualElement.IsEnabledProperty,
                    Value = false
                });
                checkBox.Triggers.Add(readOnlyTrigger);

                layout.Children.Add(checkBox);
                return layout;
            });
        }

        /// <summary>
        /// A key that is found must hold a Color, or the unboxing cast throws; only a key missing
        /// from both dictionaries yields Color.Default.
        /// </summary>
        private Color GetResourceColor(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var pageValue))
                return (Color)pageValue;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var appValue))
                return (Color)appValue;
            return Color.Default;
        }
    }
}
