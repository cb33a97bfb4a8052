/*
 * Effect routed to the platform effect of the same name, carrying a plain Tooltip string.
 */
using Xamarin.Forms;

namespace Inspection.Management.Effects
{
    public class TooltipEffectn : RoutingEffect
    {
        public TooltipEffectn() : base("com.inspection.manager.TooltipEffectn") { }
        public string Tooltip { get; set; }
    }
}
