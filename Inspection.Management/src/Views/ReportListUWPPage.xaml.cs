/*
 * Once the XAML has loaded, replaces the loader of the page's ReportListTemplate with the
 * code-built report cell. The template and the page are passed as its name and resource lookup
 * sources.
 */
using Inspection.Management.Views.CustomPages;
using Prism.Navigation;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReportListUWPPage : VContentPage
    {
        public ReportListUWPPage()
        {
            InitializeComponent();
            var reportListTemplate = (DataTemplate)Resources["ReportListTemplate"];
            ((Xamarin.Forms.Internals.IDataTemplate)reportListTemplate).LoadTemplate = new ReportCellTemplate { parentValues = new object[] { reportListTemplate, this } }.LoadDataTemplate;
        }
    }
}
