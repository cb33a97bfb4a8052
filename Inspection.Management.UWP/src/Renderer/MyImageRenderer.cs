/*
 * Colors a label's native TextBlock red while the pointer is over it and blue after it leaves. The
 * handlers are attached after the base setup whenever a native control exists.
 */
using Inspection.Management.Controls;
using Windows.UI;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Imaging;
using Xamarin.Forms;
using Xamarin.Forms.Platform.UWP;
using src = FFImageLoading.Forms.Platform;

namespace Inspection.Management.UWP.Renderer
{
    public class MyImageRenderer : LabelRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);
            if (Control != null)
            {
                Control.PointerEntered += Control_PointerEntered;
                Control.PointerExited += Control_PointerExited;
            }
        }

        /// <summary>
        /// Leaving always sets blue, not the label's own TextColor, so after the first hover the
        /// label stays blue.
        /// </summary>
        private void Control_PointerExited(object sender, PointerRoutedEventArgs e)
        {
            // The sender is the TextBlock that raised the event.
            var label = (sender as TextBlock);
            label.Foreground = new SolidColorBrush(Colors.Blue);
        }

        private void Control_PointerEntered(object sender, PointerRoutedEventArgs e)
        {
            var label = (sender as TextBlock);
            label.Foreground = new SolidColorBrush(Colors.Red);

        }
    }
}
