/*
 * Builds, in code, the data templates for the items of a scale picker. Each template creates a
 * horizontal row holding a small circle, coloured from the item's LookupAttribute.Name, and a
 * label that reads ScaleValue and Description joined by " - ". The two template factories differ
 * only in the label style key and the bold flag. Styles are looked up in this view's resources
 * first and then in the application's resources.
 */
using System;

using Xamarin.Forms;

namespace Inspection.Management.Views
{
    public partial class GeneralTabItemPage : ContentView
    {
        public GeneralTabItemPage()
        {
            InitializeComponent();
        }

        private DataTemplate CreateScaleItemTemplate()
        {
            return new DataTemplate(() => CreateScaleItemView("PickerLabelStyle", false));
        }

        private DataTemplate CreateBoldScaleItemTemplate()
        {
            return new DataTemplate(() => CreateScaleItemView("PickerLabelBoldfontStyle", true));
        }

        /// <summary>
        /// The template lambdas call this each time a template is realized, so every item gets new
        /// view instances, and the bindings resolve against that item's binding context.
        /// </summary>
        private View CreateScaleItemView(string labelStyleKey, bool bold)
        {
            var layout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Spacing = 16d,
                WidthRequest = 175d
            };

            var circle = new BoxView
            {
                Style = FindStyle("SmallCircleStyle")
            };
            circle.SetBinding(VisualElement.BackgroundColorProperty, "LookupAttribute.Name");
            layout.Children.Add(circle);

            var label = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                LineBreakMode = LineBreakMode.WordWrap,
                Style = FindStyle(labelStyleKey)
            };
            if (bold)
            {
                // Bold is assigned after the style, so it takes precedence over the style's font
                // attributes.
                label.FontAttributes = FontAttributes.Bold;
            }

            var formattedText = new FormattedString();
            var scaleSpan = new Span();
            scaleSpan.SetBinding(Span.TextProperty, "ScaleValue");
            formattedText.Spans.Add(scaleSpan);
            // For ScaleValue 3 and Description "Good", the label reads "3 - Good".
            formattedText.Spans.Add(new Span { Text = " - " });
            var descriptionSpan = new Span();
            descriptionSpan.SetBinding(Span.TextProperty, "Description");
            formattedText.Spans.Add(descriptionSpan);
            label.FormattedText = formattedText;

            layout.Children.Add(label);
            return layout;
        }

        private Style FindStyle(string key)
        {
            // A local style with the same key takes precedence over an application style. If
            // neither dictionary has the key, the application indexer throws KeyNotFoundException.
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return (Style)value;
            }

            return (Style)Application.Current.Resources[key];
        }
    }
}
