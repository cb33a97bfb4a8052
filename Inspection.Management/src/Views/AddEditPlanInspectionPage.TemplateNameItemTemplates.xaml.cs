/*
 * Builds picker item templates for template names, in a plain and a bold variant that differ only
 * in style resource key and font weight. Each item becomes a centred horizontal row holding one
 * word-wrapping label bound to the item's TemplateName.
 */
using Inspection.Management.Common;
using Inspection.Management.Controls;
using Inspection.Management.Model;
using Inspection.Management.Resources;
using Inspection.Management.Services;
using Inspection.Management.Views.CustomPages;
using Telerik.XamarinForms.DataControls;
using Telerik.XamarinForms.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    public partial class AddEditPlanInspectionPage : VContentPage
    {
        private static DataTemplate CreateTemplateNameItemTemplate()
        {
            // DataTemplate calls this factory once per realized item, so every row gets its own
            // layout and label instead of sharing one instance.
            return new DataTemplate(() => CreateTemplateNameLayout("PickerLabelStyle", false));
        }

        private static DataTemplate CreateBoldTemplateNameItemTemplate()
        {
            return new DataTemplate(() => CreateTemplateNameLayout("PickerLabelBoldfontStyle", true));
        }

        private static StackLayout CreateTemplateNameLayout(string styleKey, bool bold)
        {
            // The 200-unit width request bounds the row, so long names wrap onto extra lines
            // rather than widening it.
            var layout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Spacing = 10d,
                WidthRequest = 200d
            };

            var label = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                LineBreakMode = LineBreakMode.WordWrap
            };
            // A dynamic resource re-applies the style if the resource under this key is later
            // replaced.
            label.SetDynamicResource(VisualElement.StyleProperty, styleKey);
            // The path resolves against each item's BindingContext, so bound items need a
            // TemplateName property.
            label.SetBinding(Label.TextProperty, "TemplateName");
            if (bold)
            {
                // A locally set value takes precedence over style setters, so bold holds whatever
                // the style specifies.
                label.FontAttributes = FontAttributes.Bold;
            }

            layout.Children.Add(label);
            return layout;
        }
    }
}
