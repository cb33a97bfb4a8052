/*
 * Builds a ControlTemplate that draws each templated control as a white, borderless frame around a
 * 100-wide grid. In that grid a small marker sits at the top-right corner, and a ContentPresenter
 * shows the control's own content. The marker is an outlined 16-unit circle with an 8-unit filled
 * dot on top. A "CheckedStates" visual state group changes only the dot's opacity, 1 for "Checked"
 * and 0 for "Unchecked", so the outline always stays and the dot appears or vanishes. The dot is
 * found by name through a name scope set on the frame.
 */
using Inspection.Management.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Shapes;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    public partial class QuestionsTabItemPage : ContentView
    {
        /// <summary>
        /// Static, and it returns a template whose factory runs once per templated control, so each
        /// control gets its own frame, circles, name scope and state groups rather than sharing
        /// instances.
        /// </summary>
        private static ControlTemplate CreateRadioButtonTemplate()
        {
            return new ControlTemplate(() =>
            {
                var outerCircle = new Ellipse
                {
                    Stroke = new SolidColorBrush(Color.Blue),
                    Fill = new SolidColorBrush(Color.White),
                    WidthRequest = 16d,
                    HeightRequest = 16d,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };

                var check = new Ellipse
                {
                    Fill = new SolidColorBrush(Color.Blue),
                    WidthRequest = 8d,
                    HeightRequest = 8d,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    StyleId = "check"
                };

                var marker = new Grid
                {
                    WidthRequest = 18d,
                    HeightRequest = 18d,
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Start
                };
                // In a Grid with no rows or columns, children added later draw on top, so the dot
                // is added after the outline to appear inside it.
                marker.Children.Add(outerCircle);
                marker.Children.Add(check);

                var layout = new Grid
                {
                    Margin = new Thickness(4d),
                    WidthRequest = 100d
                };
                layout.Children.Add(marker);
                layout.Children.Add(new ContentPresenter());

                var frame = new Frame
                {
                    BorderColor = Color.White,
                    BackgroundColor = Color.White,
                    HasShadow = false,
                    HeightRequest = 25d,
                    WidthRequest = 55d,
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Center,
                    Padding = new Thickness(0d),
                    Content = layout
                };

                // The setters below target "check" by name; registering it in a scope attached to
                // the template root is what lets the visual state manager resolve that TargetName
                // when a state is applied.
                var nameScope = new NameScope();
                NameScope.SetNameScope(frame, nameScope);
                ((INameScope)nameScope).RegisterName("check", check);

                // Setters without a TargetName apply to the frame itself, the element that carries
                // the visual state groups.
                var checkedState = new VisualState { Name = "Checked" };
                checkedState.Setters.Add(new Setter { Property = Frame.BorderColorProperty, Value = Color.White });
                checkedState.Setters.Add(new Setter { TargetName = "check", Property = VisualElement.OpacityProperty, Value = 1d });

                var uncheckedState = new VisualState { Name = "Unchecked" };
                // Only Unchecked sets a background; in Checked the frame keeps its own white
                // background.
                uncheckedState.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.White });
                uncheckedState.Setters.Add(new Setter { Property = Frame.BorderColorProperty, Value = Color.White });
                uncheckedState.Setters.Add(new Setter { TargetName = "check", Property = VisualElement.OpacityProperty, Value = 0d });

                var checkedStates = new VisualStateGroup { Name = "CheckedStates" };
                checkedStates.States.Add(checkedState);
                checkedStates.States.Add(uncheckedState);

                var groups = new VisualStateGroupList();
                groups.Add(checkedStates);
                VisualStateManager.SetVisualStateGroups(frame, groups);

                return frame;
            });
        }
    }
}
