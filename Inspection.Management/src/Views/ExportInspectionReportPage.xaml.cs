/*
 * Code-behind for a page whose layout is defined in XAML, which is compiled at build time.
 */
using Telerik.XamarinForms.DataControls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml; 

namespace Inspection.Management.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExportInspectionReportPage : Views.CustomPages.VContentPage
    {
        
        public ExportInspectionReportPage()
        {
            // Builds the XAML-declared controls, so named element fields stay null until this call
            // runs.
            InitializeComponent();
        }
    }
}
