/*
 * Supplies the placeholder control template for the user-defined answer picker: a "Pick" label and
 * a downward arrow. A tap on it toggles the picker that hosts it.
 */
using Inspection.Management.Common;
using Inspection.Management.Data;
using Inspection.Management.Services;
using Prism.Events;
using Telerik.XamarinForms.DataControls.Primitives.FlyoutPanel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    public partial class QuestionsTabItemPage : ContentView
    {

        /// <summary>
        /// The constructor registers this under "AnswerPlaceholderTemplate". The lambda runs each
        /// time the template is applied, not when it is created.
        /// </summary>
        ControlTemplate CreatePickHeaderTemplate()
        {
            return new ControlTemplate(() =>
            {
                var rootGrid = new Grid { Padding = new Thickness(10, 0, 0, 0) };

                var tapGesture = new TapGestureRecognizer();
                // The tap calls ToggleCommand on the control that applies this template.
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new TemplateBinding("ToggleCommand"));
                rootGrid.GestureRecognizers.Add(tapGesture);

                var contentGrid = new Grid();
                contentGrid.ColumnDefinitions.Add(new ColumnDefinition());
                contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                var pickLabel = new Label
                {
                    Text = "Pick",
                    VerticalOptions = LayoutOptions.Center,
                    Style = (Style)FindResource("LabelNameStyle"),
                    FontSize = (double)FindResource("SubHeaderFontSize")
                };
                contentGrid.Children.Add(pickLabel);

                var arrowImage = new Image
                {
                    Style = (Style)FindResource("DropdownDownArrowStyle"),
                    Margin = new Thickness(10, 0, 10, 0),
                    Rotation = 90,
                    Source = (ImageSource)((IMarkupExtension)new Converters.ImageSourceConverter { StrSource = IconResources.Ic_Next }).ProvideValue(null)
                };
                // The arrow hides once the view model of the "Parent" element reports IsSynced
                // true, because the converter inverts the flag.
                arrowImage.SetBinding(VisualElement.IsVisibleProperty, new Binding(
                    "BindingContext.IsSynced",
                    converter: (IValueConverter)FindResource("InvertBooleanConverterKey"),
                    source: this.FindByName<object>("Parent")));
                Grid.SetColumn(arrowImage, 1);
                contentGrid.Children.Add(arrowImage);

                rootGrid.Children.Add(contentGrid);
                return rootGrid;
            });
        }

        /// <summary>
        /// Checks only this view's own Resources, not those of its ancestors. It then indexes
        /// Application.Current.Resources, which throws for an absent key instead of returning null.
        /// </summary>
        object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }

    }
}
