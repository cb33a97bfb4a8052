/*
 * Shows a hand cursor while the pointer is over the effect's native control and an arrow after it
 * leaves. OnAttached hooks the two pointer handlers, and each handler replaces the cursor of the
 * whole window.
 */
using Inspection.Management.Controls;
using Inspection.Management.Effects;
using Windows.Devices.Input;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Input;
using Xamarin.Forms;
using Xamarin.Forms.Platform.UWP;

namespace Inspection.Management.UWP.Effects
{
    public partial class CursorEffect : PlatformEffect
    {
        protected override void OnAttached()
        {
            // Elements with no native Control get no handlers, so their cursor never switches to
            // the hand.
            if (Control != null)
            {
                Control.PointerEntered += OnPointerEntered;
                Control.PointerExited += OnPointerExited;
            }
        }

        void OnPointerExited(object sender, PointerRoutedEventArgs e)
        {
            // The cursor belongs to the CoreWindow, not to the control, so the arrow stays until
            // some other code sets a cursor.
            Window.Current.CoreWindow.PointerCursor = new CoreCursor(CoreCursorType.Arrow, 1);
        }

        void OnPointerEntered(object sender, PointerRoutedEventArgs e)
        {
            Window.Current.CoreWindow.PointerCursor = new CoreCursor(CoreCursorType.Hand, 1);
        }
    }
}
