using System;
using Inspection.Management.Common;
using Inspection.Management.Model;
using Inspection.Management.ViewModels;
using Prism.Navigation;
using Telerik.XamarinForms.DataControlsRenderers;
using Telerik.XamarinForms.ListViewInternal;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuestionsTabItemPage : ContentView
    {
        public QuestionsTabItemPage()
        {
            InitializeComponent();
        }

        private static DataTemplate CreateScaleValueTemplate()
        {
            return new DataTemplate(() =>
            {
                var layout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Spacing = 16d,
                    WidthRequest = 175d
                };

                var circle = new BoxView();
                circle.SetDynamicResource(VisualElement.StyleProperty, "SmallCircleStyle");
                circle.SetBinding(VisualElement.BackgroundColorProperty, "LookupAttribute.Name");
                layout.Children.Add(circle);

                var label = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    LineBreakMode = LineBreakMode.WordWrap
                };
                label.SetDynamicResource(VisualElement.StyleProperty, "PickerLabelBoldfontStyle");
                label.FontAttributes = FontAttributes.Bold;

                var text = new FormattedString();
                var valueSpan = new Span();
                valueSpan.SetBinding(Span.TextProperty, "ScaleValue");
                text.Spans.Add(valueSpan);
                text.Spans.Add(new Span { Text = " - " });
                var descriptionSpan = new Span();
                descriptionSpan.SetBinding(Span.TextProperty, "Description");
                text.Spans.Add(descriptionSpan);
                label.FormattedText = text;

                layout.Children.Add(label);
                return layout;
            });
        }
    }
}
