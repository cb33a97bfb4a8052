/*
 * Code-behind for a XAML-compiled page deriving from VContentPage; it only loads its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Inspection.Management.Common;

namespace Inspection.Management.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DrawerPage : Inspection.Management.Views.CustomPages.VContentPage
    {
        public DrawerPage()
        {
            // Builds the controls declared in the XAML, so named elements stay null until this
            // runs.
            InitializeComponent();
        }
    }
}
