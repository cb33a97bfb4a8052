/*
 * Renders Xamarin.Forms frames through the stock UWP FrameRenderer. The element-change override
 * calls the base implementation and adds nothing of its own, so these frames look like default
 * frames.
 */
using src = FFImageLoading.Forms.Platform;
using Xamarin.Forms.Platform.UWP;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Media.Imaging;
using Xamarin.Forms;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Controls;
using Inspection.Management.Controls;
using Windows.UI;
using Windows.UI.Xaml.Media;

namespace Inspection.Management.UWP.Renderer
{
    public class VFrameRenderer: FrameRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Frame> e)
        {
            base.OnElementChanged(e);
           
        }
    }
}
