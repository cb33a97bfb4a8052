/*
 * Declares routing effects that Xamarin.Forms resolves by their registered names to platform
 * tooltip effects; TooltipEffect also holds tooltip text and position.
 */
using Xamarin.Forms;

namespace Inspection.Management.Controls
{
    public class TooltipEffect : RoutingEffect
    {
        /// <summary>
        /// This string must match the registered group and name of the platform effect, or no
        /// platform effect is attached.
        /// </summary>
        public TooltipEffect() : base("com.inspection.manager.TooltipEffect")
        {
        }
        public string Tooltip { get; set; }

        public string TooltipPosition { get; set; }

        /// <summary>
        /// The tooltip text attached to an element.
        /// </summary>
        public static readonly BindableProperty TextProperty = BindableProperty.CreateAttached("Text", typeof(string), typeof(TooltipEffect), null);
    }
    public class ControlTooltipEffect : RoutingEffect
    {
        public ControlTooltipEffect() : base("Microsoft.TooltipEffect")
        {
        }
    }
}
