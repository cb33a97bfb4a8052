using Xamarin.Forms;

namespace Inspection.Management.Controls
{
    /// <summary>
    /// The app's editor: an Editor that the platform heads draw with their own renderer.
    /// </summary>
    public class CustomEditor : Editor
    {
    }
}
