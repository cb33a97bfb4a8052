/*
 * Gives this XAML-defined page a parameterless constructor that loads its layout.
 */
using Inspection.Management.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExportInspectionReportiOSPage
    {
        public ExportInspectionReportiOSPage()
        {
            // Builds the controls declared in the page's XAML, so nothing named there is usable
            // before this call.
            InitializeComponent();
        }
    }
}
