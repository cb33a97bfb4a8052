/*
 * Sets up a compiled-XAML page whose list view rows come from a ReportItemTemplate that is handed
 * this page.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReportListPage : CustomPages.VContentPage
    {
        public ReportListPage()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which assigns RadListViewPlanInspection from the
            // XAML; before that call the field is null.
            RadListViewPlanInspection.ItemTemplate = new DataTemplate(new ReportItemTemplate { parentValues = new object[] { this } }.LoadDataTemplate);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

    }
}
