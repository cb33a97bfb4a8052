/*
 * A platform effect whose Control_PointerEntered reads a delegate through
 * MouseOverEffect.GetMouseOver and invokes it. Attaching only picks a view, and detaching does
 * nothing.
 */
using Inspection.Management.Controls;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Input;
using Xamarin.Forms;
using Xamarin.Forms.Platform.UWP;

namespace Inspection.Management.UWP.Renderer
{
    public class UWPMouseEffect : PlatformEffect
    {
        protected override void OnAttached()
        {
            var view = Control ?? Container;
        }

        private void Control_PointerEntered(object sender, PointerRoutedEventArgs e)
        {
            // The delegate is read when the event fires, so it is the current attached value, not
            // the one at attach time.
            var control = MouseOverEffect.GetMouseOver(Element);
            control();
        }

        protected override void OnDetached()
        {
            
        }
    }
}
