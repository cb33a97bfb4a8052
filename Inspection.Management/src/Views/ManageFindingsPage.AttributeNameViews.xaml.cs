/*
 * Builds the rows of a picker list of named attributes: a plain and a bold variant, each a
 * word-wrapping label bound to AttributeName inside the same horizontal container. It also builds
 * a collapsed separator. The main constructor passes the two label variants to SystemAreaPicker as
 * its item and selected-item templates, so each call must return a new view tree.
 */
using Inspection.Management.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    public partial class ManageFindingsPage : CustomPages.VContentPage
    {
        private View CreateAttributeNameView()
        {
            var layout = CreateAttributeNameContainer();

            var label = new Label
            {
                LineBreakMode = LineBreakMode.WordWrap,
                Style = FindStyle("PickerLabelStyle"),
                VerticalOptions = LayoutOptions.Center
            };
            label.SetBinding(Label.TextProperty, new Binding("AttributeName"));

            layout.Children.Add(label);
            return layout;
        }

        private View CreateBoldAttributeNameView()
        {
            var layout = CreateAttributeNameContainer();

            // FontAttributes is a local value, and a local value outranks any setter in a style,
            // so the text stays bold whatever PickerLabelBoldfontStyle contains.
            var label = new Label
            {
                FontAttributes = FontAttributes.Bold,
                LineBreakMode = LineBreakMode.WordWrap,
                Style = FindStyle("PickerLabelBoldfontStyle"),
                VerticalOptions = LayoutOptions.Center
            };
            label.SetBinding(Label.TextProperty, new Binding("AttributeName"));

            layout.Children.Add(label);
            return layout;
        }

        private View CreateHiddenSeparatorView()
        {
            // The container is hidden and requests zero height, so the 1-unit gray line and its
            // 8-unit top margin take no space until IsVisible is turned on.
            var layout = new StackLayout
            {
                BackgroundColor = Color.White,
                IsVisible = false,
                HeightRequest = 0d
            };

            var separator = new BoxView
            {
                HeightRequest = 1d,
                BackgroundColor = Color.LightGray,
                Margin = new Thickness(0d, 8d, 0d, 0d)
            };

            layout.Children.Add(separator);
            return layout;
        }

        /// <summary>
        /// Returns a new 250-wide, centered horizontal stack on every call, because one instance
        /// cannot be the parent of more than one row.
        /// </summary>
        private static StackLayout CreateAttributeNameContainer()
        {
            return new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal,
                Spacing = 10d,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 250d
            };
        }
    }
}
