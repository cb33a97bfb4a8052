/*
 * Xamarin.Forms content view whose constructor only builds its layout from the XAML markup.
 */
using Xamarin.Forms;

namespace Inspection.Management.Controls
{
    public partial class DownloadTemplatePageown : ContentView
    {
        public DownloadTemplatePageown()
        {
            InitializeComponent();
        }
    }
}
