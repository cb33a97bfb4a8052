/*
 * Builds the control template shown once a scale question has a chosen condition: a colored dot,
 * the scale value and description joined by " - ", and a downward arrow. A tap anywhere on it
 * toggles the hosting picker. The constructor registers this method as the factory of
 * "ConditionDisplayTemplate", so it runs each time that template is applied. Resources are found
 * through FindStaticResource, which searches the page, its ancestors and then the application.
 */
using System.Diagnostics.CodeAnalysis;
using Inspection.Management.Common;
using Inspection.Management.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    public partial class QuestionsTabItemPage : ContentView
    { 
        #region LoadDataTemplate
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Reviewed. Supppression is OK here.")]
        private object LoadSelectedConditionDataTemplate()
        {
            TapGestureRecognizer toggleGesture = new TapGestureRecognizer();
            // The TemplateBinding reaches the control applying the template, so the tap runs that
            // control's ToggleCommand.
            toggleGesture.SetBinding(TapGestureRecognizer.CommandProperty, new TemplateBinding("ToggleCommand"));

            Grid root = new Grid
            {
                Padding = new Thickness(16, 0, 16, 0),
                GestureRecognizers =
                {
                    toggleGesture
                }
            };

            // The columns are auto, star and auto, so the dot and arrow keep their natural width
            // and the label takes the remaining space.
            Grid content = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(0, GridUnitType.Auto) },
                    new ColumnDefinition(),
                    new ColumnDefinition { Width = new GridLength(0, GridUnitType.Auto) }
                }
            };

            BoxView circle = new BoxView
            {
                InputTransparent = true,
                Style = (Style)FindStaticResource("SmallCircleStyle")
            };
            // The dot's background binds to the selected condition's LookupAttribute.Name, so that
            // name is the value handed to BackgroundColor.
            circle.SetBinding(VisualElement.BackgroundColorProperty, "SelectedCondition.LookupAttribute.Name");
            content.Children.Add(circle, 0, 0);

            Span scaleValueSpan = new Span();
            scaleValueSpan.SetBinding(Span.TextProperty, "SelectedCondition.ScaleValue");

            Span descriptionSpan = new Span();
            descriptionSpan.SetBinding(Span.TextProperty, "SelectedCondition.Description");

            // For example, with ScaleValue 3 and Description "Fair" the label reads "3 - Fair";
            // the middle span is fixed text.
            content.Children.Add(new Label
            {
                VerticalOptions = LayoutOptions.Center,                                   
                LineBreakMode = LineBreakMode.WordWrap,
                Style = (Style)FindStaticResource("LabelDataStyle"),
                FontSize = (double)FindStaticResource("SubHeaderFontSize"),

                FormattedText = new FormattedString
                {
                    Spans =
                    {
                        scaleValueSpan,
                        new Span { Text = " - " },
                        descriptionSpan
                    }
                }
            }, 1, 0);

            Image arrow = new Image
            {
                Style = (Style)FindStaticResource("DropdownDownArrowStyle"),
                Margin = new Thickness(6, 0,0,0),
                Source = (ImageSource)((IMarkupExtension)new Converters.ImageSourceConverter { StrSource = IconResources.Ic_Next }).ProvideValue(null),
                Rotation = 90
            };
            // The arrow is visible only while the view model of the element named "Parent" in this
            // page's name scope has IsSynced false. The converter inverts the flag.
            arrow.SetBinding(VisualElement.IsVisibleProperty, new Binding
            { 
                Source = this.FindByName<Element>("Parent"), 
                Path = "BindingContext.IsSynced", 
                Converter = (IValueConverter)FindStaticResource("InvertBooleanConverterKey")
            });
            // Children.Add(view, column, row) puts the arrow in the third column of row 0.
            content.Children.Add(arrow, 2, 0);

            root.Children.Add(content);

            return root;
        }
        #endregion
    }
}
