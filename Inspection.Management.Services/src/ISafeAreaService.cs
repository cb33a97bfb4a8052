/*
 * Declares one call that returns safe-area insets as a Xamarin.Forms Thickness.
 */
using Xamarin.Forms;

namespace Inspection.Management.Services
{
    public interface ISafeAreaService
    {
        Thickness GetSafeAreaInsets();
    }
}
