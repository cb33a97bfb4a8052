/*
 * Supplies the parameterless constructor that builds this page from its compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReportListUWPPage : Inspection.Management.Views.CustomPages.VContentPage
    {
        public ReportListUWPPage()
        {
            // Creates the XAML-declared controls; named element fields stay null until this runs.
            InitializeComponent();
        }
    }
}
