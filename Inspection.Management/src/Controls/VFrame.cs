using Xamarin.Forms;

namespace Inspection.Management.Controls
{
    /// <summary>
    /// The app's frame: a Frame that the platform heads draw with their own renderer.
    /// </summary>
    public class VFrame : Frame
    {
    }
}
