using Xamarin.Forms;

namespace Inspection.Management.Controls
{
    /// <summary>
    /// A label whose text is HTML; the platform heads render the markup with their own renderer.
    /// </summary>
    public class HtmlLabel : Label
    {
    }
}
