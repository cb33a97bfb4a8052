/*
 * Gives the tooltip effect an empty detach step, so any tooltip already set stays.
 */
using Xamarin.Forms.Platform.UWP;

namespace Inspection.Management.UWP.Effects
{
    public partial class TooltipPlatformEffect : PlatformEffect
    {
        protected override void OnDetached()
        {
            
        }
    }
}
