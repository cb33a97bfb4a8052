/*
 * Links this shared effect to the platform effect registered under the given name.
 */
using Xamarin.Forms;

namespace Inspection.Management.Effects
{
    public class BorderLessEffect: RoutingEffect
    {
        public BorderLessEffect():base("com.inspection.manager.BorderLessEffect")
        {
        }
    }
}
