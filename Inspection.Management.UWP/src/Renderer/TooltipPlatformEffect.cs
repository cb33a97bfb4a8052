using System.Linq;
using Inspection.Management.Effects;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Xamarin.Forms;
using Xamarin.Forms.Platform.UWP;

namespace Inspection.Management.UWP.Renderer
{
    /// <summary>
    /// Sets a plain tooltip on an element's native view when the effect is attached, taking the
    /// text from the first TooltipEffectn on the element. The text is read only once, so later
    /// changes to it are not shown. Detaching leaves the tooltip in place.
    /// </summary>
    public class TooltipPlatformEffect : PlatformEffect
    {
        private ToolTip toolTipView;

        protected override void OnAttached()
        {
            // Some elements have no native Control; for those the container gets the tooltip.
            var view = Control ?? Container;
            var tipEffect = Element.Effects.OfType<TooltipEffectn>().FirstOrDefault();
            // Blank text or a missing effect leaves the view without a tooltip.
            if (!string.IsNullOrWhiteSpace(tipEffect?.Tooltip))
            {
                if (view != null)
                {
                    var tooltip = new ToolTip
                    {
                        Content = tipEffect?.Tooltip
                    };
                 
                    ToolTipService.SetToolTip(view, tooltip);
                }
            }
        }

        protected override void OnDetached()
        {
            
        }
    }
}
