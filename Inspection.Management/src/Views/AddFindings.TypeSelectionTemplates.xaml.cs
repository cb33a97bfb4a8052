/*
 * Builds the page's templates in code rather than XAML: a header template that shows a bound
 * attribute name, and a dropdown control template that shows a placeholder and an arrow and
 * forwards taps to its templated parent. Both resolve styles through a lookup that checks page
 * resources before application resources, each time a template is instantiated.
 */
using FFImageLoading.Forms;
using Inspection.Management.Common;
using Inspection.Management.Views.CustomPages;
using Newtonsoft.Json;
using Plugin.Clipboard;
using Prism;
using Prism.Behaviors;
using Prism.Common;
using Prism.Events;
using Prism.Ioc;
using Prism.Navigation;
using Prism.Navigation.Xaml;
using Prism.Services;
using Prism.Unity;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Services;
using Telerik.XamarinForms.DataControls.ListView;
using Telerik.XamarinForms.DataControls.ListView.Commands;
using Unity;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
	public partial class AddFindings : VContentPage
    {
        private DataTemplate CreateAttributeHeaderTemplate()
        {
            // The factory runs once per created item, so every header gets its own layout and
            // label.
            return new DataTemplate(() =>
            {
                var container = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Spacing = 10d,
                    WidthRequest = 200d
                };

                var attributeLabel = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    LineBreakMode = LineBreakMode.CharacterWrap,
                    Style = (Style)LookupStaticResource("PickerLabelBoldfontStyle")
                };
                // Binds against the item's binding context, so each item needs an AttributeName
                // property.
                attributeLabel.SetBinding(Label.TextProperty, new Binding("AttributeName"));
                // Set after Style, so this local value overrides any weight the style gives.
                attributeLabel.FontAttributes = FontAttributes.Bold;

                container.Children.Add(attributeLabel);
                return container;
            });
        }

        private ControlTemplate CreateDropdownSelectorTemplate()
        {
            return new ControlTemplate(() =>
            {
                var grid = new Grid
                {
                    Padding = new Thickness(10d, 0d, 0d, 0d)
                };

                var tapGesture = new TapGestureRecognizer();
                // TemplateBinding reads ToggleCommand from the control this template is applied
                // to, not from a binding context.
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new TemplateBinding("ToggleCommand"));
                grid.GestureRecognizers.Add(tapGesture);

                grid.ColumnDefinitions.Add(new ColumnDefinition());
                // The first column takes the remaining width for the label, and the Auto column is
                // sized to fit the arrow.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                var selectLabel = new Label
                {
                    Text = "--Select--",
                    VerticalOptions = LayoutOptions.Center,
                    Style = (Style)LookupStaticResource("LabelNameStyle")
                };
                // The resource must resolve to a boxed double, because the unboxing cast cannot
                // accept a null lookup result.
                selectLabel.FontSize = (double)LookupStaticResource("SubHeaderFontSize");
                grid.Children.Add(selectLabel);

                var arrowImage = new Image();
                Grid.SetColumn(arrowImage, 1);
                arrowImage.Style = (Style)LookupStaticResource("DropdownDownArrowStyle");
                arrowImage.Margin = new Thickness(5d, 0d, 5d, 0d);
                arrowImage.Rotation = 90d;
                // iOS and Android take the image from IconResources, while other platforms load it
                // from a file path.
                arrowImage.Source = Device.RuntimePlatform == Device.iOS || Device.RuntimePlatform == Device.Android
                    ? (ImageSource)IconResources.Ic_Next
                    : ImageSource.FromFile("Assets/ic_next.png");
                grid.Children.Add(arrowImage);

                return grid;
            });
        }

        private object LookupStaticResource(string key)
        {
            object value;
            // Page resources win over application resources that have the same key.
            if (Resources != null && Resources.TryGetValue(key, out value))
            {
                return value;
            }

            // The null-conditional call below may never run, so value is assigned here and the
            // method returns null when no dictionary holds the key.
            value = null;
            Application.Current?.Resources?.TryGetValue(key, out value);
            return value;
        }
    }
}
