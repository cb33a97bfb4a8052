/*
 * Code-behind for a view whose XAML is compiled at build time; its constructor only loads that
 * markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewInspectionDetailsPage : CustomPages.VContentPage
    {
        public ViewInspectionDetailsPage()
        {
            // Creates the elements declared in the XAML; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
