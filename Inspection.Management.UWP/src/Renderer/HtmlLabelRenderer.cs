/*
 * A label renderer whose element-change step runs only the base LabelRenderer setup; Initialize
 * has an empty body.
 */
using Windows.UI.Xaml.Controls;
using src = FFImageLoading.Forms.Platform;
using Xamarin.Forms.Platform.UWP;
using Inspection.Management.Controls;

namespace Inspection.Management.UWP.Renderer
{
    public class HtmlLabelRenderer : LabelRenderer
    {
        /// <summary>
        /// Calling this does nothing beyond touching the class.
        /// </summary>
        public static void Initialize()
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Label> e)
        {
            base.OnElementChanged(e);

            if (e != null)
            {
                var element = Element;
                
            }
        }
    }
}
