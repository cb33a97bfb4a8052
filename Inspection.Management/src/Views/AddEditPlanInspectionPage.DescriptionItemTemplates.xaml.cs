/*
 * Builds Xamarin.Forms item templates that show an item's Description in a label inside a centred
 * horizontal StackLayout, in a regular or a bold variant. Both variants share the same layout and
 * label factories and differ only in style key and font weight.
 */
using Inspection.Management.Common;
using Inspection.Management.Resources;
using Inspection.Management.Services;
using Inspection.Management.Views.CustomPages;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    public partial class AddEditPlanInspectionPage : VContentPage
    {
        private DataTemplate CreateDescriptionItemTemplate()
        {
            // The factory runs once per rendered item, so each item gets its own layout and label.
            return new DataTemplate(() =>
            {
                var layout = CreateDescriptionItemLayout();
                var label = CreateDescriptionLabel();
                label.SetBinding(Label.TextProperty, new Binding("Description"));
                label.Style = FindStyle("PickerLabelStyle");
                layout.Children.Add(label);
                return layout;
            });
        }

        private DataTemplate CreateBoldDescriptionItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var layout = CreateDescriptionItemLayout();
                var label = CreateDescriptionLabel();
                label.Style = FindStyle("PickerLabelBoldfontStyle");
                label.SetBinding(Label.TextProperty, new Binding("Description"));
                // This local value takes precedence over any FontAttributes setter in the bold
                // style.
                label.FontAttributes = FontAttributes.Bold;
                layout.Children.Add(label);
                return layout;
            });
        }

        private static StackLayout CreateDescriptionItemLayout()
        {
            // Together with the word-wrapping label, the 200-unit width request lets long
            // descriptions wrap.
            return new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Spacing = 10d,
                WidthRequest = 200d
            };
        }

        private static Label CreateDescriptionLabel()
        {
            return new Label
            {
                VerticalOptions = LayoutOptions.Center,
                LineBreakMode = LineBreakMode.WordWrap
            };
        }

        private Style FindStyle(string key)
        {
            // Page resources win over application resources. If the key is missing in both, the
            // application indexer throws, and a non-Style value fails the cast.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return (Style)value;
            }

            return (Style)Application.Current.Resources[key];
        }
    }
}
