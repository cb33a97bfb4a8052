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
        }
    }
}
