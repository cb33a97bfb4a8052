/*
 * Supplies two item templates that show an object's AttributeName in a centered row 200 units
 * wide: one regular with PickerLabelStyle and one bold with PickerLabelBoldfontStyle. FindStyle
 * resolves both styles, checking page resources first and then the application's.
 */
using Inspection.Management.Common;
using Inspection.Management.Model;
using Inspection.Management.Model.Entities.Shared;
using Inspection.Management.ViewModels;
using Inspection.Management.Views.CustomPages;
using Telerik.XamarinForms.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Telerik.XamarinForms.DataControls.ListView;

namespace Inspection.Management.Views
{
    public partial class ManageFindingsPage : VContentPage
    {
        /// <summary>
        /// Word wrap lets a long name run over several lines within the fixed 200-unit width
        /// instead of being cut off.
        /// </summary>
        private DataTemplate CreateAttributeNameTemplate()
        {
            return new DataTemplate(() =>
            {
                var label = new Label
                {
                    LineBreakMode = LineBreakMode.WordWrap,
                    Style = FindStyle("PickerLabelStyle"),
                    VerticalOptions = LayoutOptions.Center
                };
                label.SetBinding(Label.TextProperty, "AttributeName");

                return new StackLayout
                {
                    HorizontalOptions = LayoutOptions.Center,
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 10d,
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 200d,
                    Children = { label }
                };
            });
        }

        /// <summary>
        /// Same layout as CreateAttributeNameTemplate; FontAttributes is set to Bold directly as
        /// well as through the style key.
        /// </summary>
        private DataTemplate CreateBoldAttributeNameTemplate()
        {
            return new DataTemplate(() =>
            {
                var label = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    LineBreakMode = LineBreakMode.WordWrap,
                    Style = FindStyle("PickerLabelBoldfontStyle"),
                    VerticalOptions = LayoutOptions.Center
                };
                label.SetBinding(Label.TextProperty, "AttributeName");

                return new StackLayout
                {
                    HorizontalOptions = LayoutOptions.Center,
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 10d,
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 200d,
                    Children = { label }
                };
            });
        }

        /// <summary>
        /// Unlike FindTemplateResource, this never throws: a missing key, or a value that is not a
        /// Style, returns null and leaves the label unstyled. A page entry of the wrong type also
        /// returns null without falling back to the application's resources.
        /// </summary>
        private Style FindStyle(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
            {
                return value as Style;
            }

            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value as Style;
            }

            return null;
        }
    }
}
