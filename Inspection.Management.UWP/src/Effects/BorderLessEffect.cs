/*
 * Supplies an empty detach step for the UWP BorderLessEffect, so removing the effect leaves the
 * native control as it is.
 */
using Inspection.Management.Effects;
using Xamarin.Forms;
using Xamarin.Forms.Platform.UWP;

namespace Inspection.Management.UWP.Effects
{
    public partial class BorderLessEffect : PlatformEffect
    {
        protected override void OnDetached()
        {
            
        }
    }
}
