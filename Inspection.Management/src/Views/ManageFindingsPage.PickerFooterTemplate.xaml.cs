/*
 * Builds the footer template for a picker popup: a bordered strip holding Accept and Cancel
 * buttons. The command, text and style of each button, and the border's look, come through
 * TemplateBinding from the control the template is applied to. Two button rows are built, and
 * OnPlatform picks one for the running platform, so Android and iOS show Cancel then OK while UWP
 * shows OK then Cancel.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Telerik.XamarinForms.Primitives;
using Inspection.Management.Views.CustomPages;

namespace Inspection.Management.Views
{
    public partial class ManageFindingsPage : VContentPage
    {
        /// <summary>
        /// Returns a template rather than a view, so the factory lambda runs on each instantiation
        /// and each popup gets its own controls.
        /// </summary>
        private DataTemplate CreatePickerFooterTemplate()
        {
            DataTemplate loadTemplate = new DataTemplate(() =>
            {
                RadBorder radBorder = new RadBorder();
                //set the back ground color. borer color and corner radius for the border preoerty
                radBorder.SetBinding(VisualElement.BackgroundColorProperty, new TemplateBinding("BackgroundColor"));
                radBorder.SetBinding(RadBorder.BorderColorProperty, new TemplateBinding("BorderColor"));
                radBorder.SetBinding(RadBorder.BorderThicknessProperty, new TemplateBinding("BorderThickness"));
                radBorder.SetBinding(RadBorder.CornerRadiusProperty, new TemplateBinding("CornerRadius"));

                //create a stack layout
                StackLayout rightSLayout = new StackLayout() { HorizontalOptions = LayoutOptions.End, Orientation = StackOrientation.Horizontal, Spacing = 0 };

                // These AutomationIds match those on the UWP buttons, so UI tests can find a
                // button by the same ID on any platform.
                Button mobileCancelButton = new Button { AutomationId = "PickerPopupCancelButton" };
                // TemplateBinding resolves these names against the templated parent, so each
                // string must match one of its bindable property names or the button is left
                // unbound.
                mobileCancelButton.SetBinding(Button.CommandProperty, new TemplateBinding("CancelCommand"));
                mobileCancelButton.SetBinding(VisualElement.StyleProperty, new TemplateBinding("CancelButtonStyle"));
                mobileCancelButton.SetBinding(Button.TextProperty, new TemplateBinding("CancelButtonText"));
                rightSLayout.Children.Add(mobileCancelButton);

                Button mobileOkButton = new Button { AutomationId = "PickerPopupOkButton" };
                mobileOkButton.SetBinding(Button.CommandProperty, new TemplateBinding("AcceptCommand"));
                mobileOkButton.SetBinding(VisualElement.StyleProperty, new TemplateBinding("AcceptButtonStyle"));
                mobileOkButton.SetBinding(Button.TextProperty, new TemplateBinding("AcceptButtonText"));
                rightSLayout.Children.Add(mobileOkButton);

                // Same buttons as the mobile row in reverse order; only one of the two rows ends
                // up on screen.
                StackLayout uwpSLayout = new StackLayout() { HorizontalOptions = LayoutOptions.End, Orientation = StackOrientation.Horizontal, Spacing = 0 };

                Button uwpOkButton = new Button { AutomationId = "PickerPopupOkButton" };
                uwpOkButton.SetBinding(Button.CommandProperty, new TemplateBinding("AcceptCommand"));
                uwpOkButton.SetBinding(VisualElement.StyleProperty, new TemplateBinding("AcceptButtonStyle"));
                uwpOkButton.SetBinding(Button.TextProperty, new TemplateBinding("AcceptButtonText"));
                uwpSLayout.Children.Add(uwpOkButton);

                Button uwpCancelButton = new Button { AutomationId = "PickerPopupCancelButton" };
                uwpCancelButton.SetBinding(Button.CommandProperty, new TemplateBinding("CancelCommand"));
                uwpCancelButton.SetBinding(VisualElement.StyleProperty, new TemplateBinding("CancelButtonStyle"));
                uwpCancelButton.SetBinding(Button.TextProperty, new TemplateBinding("CancelButtonText"));
                uwpSLayout.Children.Add(uwpCancelButton);

                // Assigning this to Content uses OnPlatform's implicit conversion, which picks the
                // value for the current runtime platform; a platform not listed gets the default,
                // leaving the border empty.
                OnPlatform<View> platformContent = new OnPlatform<View>();
                platformContent.Platforms.Add(new On { Platform = new List<string> { "Android", "iOS" }, Value = rightSLayout });
                platformContent.Platforms.Add(new On { Platform = new List<string> { "UWP" }, Value = uwpSLayout });

                radBorder.Content = platformContent;

                // return the rad border object
                return radBorder;
            });
            // Nothing is created here yet; controls are built only when the template is
            // instantiated.
            return loadTemplate;
        }
    }
}
