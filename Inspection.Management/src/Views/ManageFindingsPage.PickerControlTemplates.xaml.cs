/*
 * Provides three ControlTemplates for Telerik pickers: the placeholder shown before a choice is
 * made, the display of the chosen value, and the popup header. Every binding targets
 * RelativeBindingSource.TemplatedParent, so text, styles and colors come from the control that
 * applies the template, not from a view model. That is why these methods can be static. Each use
 * of a template builds a new view tree.
 */
using Inspection.Management.Model;
using Inspection.Management.Services;
using Inspection.Management.ViewModels;
using Inspection.Management.Views.CustomPages;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    public partial class ManageFindingsPage : VContentPage
    {
        /// <summary>
        /// A tap anywhere on the grid calls the templated parent's ToggleCommand. The label takes
        /// both its style and its text (Placeholder) from that parent, so changing either on the
        /// picker updates the view. The AutomationId gives UI tests a fixed way to find the label.
        /// </summary>
        private static ControlTemplate CreatePickerPlaceholderTemplate()
        {
            return new ControlTemplate(() =>
            {
                var grid = new Grid();
                var tapGesture = new TapGestureRecognizer();
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("ToggleCommand", source: RelativeBindingSource.TemplatedParent));
                grid.GestureRecognizers.Add(tapGesture);

                var label = new Label { AutomationId = "PickerPlaceholderLabel" };
                label.SetBinding(VisualElement.StyleProperty, new Binding("PlaceholderLabelStyle", source: RelativeBindingSource.TemplatedParent));
                label.SetBinding(Label.TextProperty, new Binding("Placeholder", source: RelativeBindingSource.TemplatedParent));
                grid.Children.Add(label);
                return grid;
            });
        }

        /// <summary>
        /// Same structure as the placeholder template, except that it shows DisplayString styled
        /// with DisplayLabelStyle; only the bound properties differ between the empty and the
        /// chosen state.
        /// </summary>
        private static ControlTemplate CreatePickerDisplayTemplate()
        {
            return new ControlTemplate(() =>
            {
                var grid = new Grid();
                var tapGesture = new TapGestureRecognizer();
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("ToggleCommand", source: RelativeBindingSource.TemplatedParent));
                grid.GestureRecognizers.Add(tapGesture);

                var label = new Label { AutomationId = "PickerDisplayLabel" };
                label.SetBinding(VisualElement.StyleProperty, new Binding("DisplayLabelStyle", source: RelativeBindingSource.TemplatedParent));
                label.SetBinding(Label.TextProperty, new Binding("DisplayString", source: RelativeBindingSource.TemplatedParent));
                grid.Children.Add(label);
                return grid;
            });
        }

        /// <summary>
        /// The border copies background color, border color, border thickness and corner radius
        /// from the templated parent. The main constructor puts this template into each picker's
        /// SelectorSettings, together with a HeaderLabelText taken from that picker's Placeholder.
        /// </summary>
        private static ControlTemplate CreatePickerPopupHeaderTemplate()
        {
            return new ControlTemplate(() =>
            {
                var border = new RadBorder();
                border.SetBinding(VisualElement.BackgroundColorProperty, new Binding("BackgroundColor", source: RelativeBindingSource.TemplatedParent));
                border.SetBinding(RadBorder.BorderColorProperty, new Binding("BorderColor", source: RelativeBindingSource.TemplatedParent));
                border.SetBinding(RadBorder.BorderThicknessProperty, new Binding("BorderThickness", source: RelativeBindingSource.TemplatedParent));
                border.SetBinding(RadBorder.CornerRadiusProperty, new Binding("CornerRadius", source: RelativeBindingSource.TemplatedParent));

                var label = new Label { AutomationId = "PickerPopupHeaderLabel" };
                label.SetBinding(VisualElement.StyleProperty, new Binding("HeaderLabelStyle", source: RelativeBindingSource.TemplatedParent));
                label.SetBinding(Label.TextProperty, new Binding("HeaderLabelText", source: RelativeBindingSource.TemplatedParent));
                border.Content = label;
                return border;
            });
        }
    }
}
