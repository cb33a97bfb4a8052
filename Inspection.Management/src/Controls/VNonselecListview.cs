/*
 * Subclasses the Xamarin.Forms ListView without adding any behavior; its constructor is empty.
 */
using Xamarin.Forms;
namespace Inspection.Management.Controls
{
    public class VNonselecListview : ListView
    {
        public VNonselecListview()
        {
        }
    }
}
