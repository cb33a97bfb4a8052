/*
 * Attaches the platform effect that is resolved under this effect name.
 */
using Xamarin.Forms;

namespace Inspection.Management.Effects
{
    public class GridViewFilterEffect : RoutingEffect
    {
        public GridViewFilterEffect() : base("com.inspection.manager.GridViewFilterEffect")
        {
        }
    }
}
