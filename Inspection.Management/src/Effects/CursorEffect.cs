/*
 * Links this shared effect to the platform effect registered under the given name.
 */
using Xamarin.Forms;

namespace Inspection.Management.Effects
{
    public class CursorEffect : RoutingEffect
    {
        public CursorEffect () : base ("com.inspection.manager.CursorEffect")
        {
        }
    }
}
