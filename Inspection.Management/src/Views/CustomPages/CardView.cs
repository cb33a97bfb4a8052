using Xamarin.Forms;

namespace Inspection.Management.Views.CustomPages
{
    /// <summary>
    /// A card: a rounded frame around its content.
    /// </summary>
    public class CardView : Frame
    {
    }
}
