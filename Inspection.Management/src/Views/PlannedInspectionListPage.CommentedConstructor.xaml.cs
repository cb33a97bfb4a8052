/*
 * Page code-behind whose constructor only builds the page from its compiled XAML markup.
 */
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Inspection.Management.Model;
using Inspection.Management.ViewModels;

namespace Inspection.Management.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlannedInspectionListPage : CustomPages.VContentPage
    {
        public PlannedInspectionListPage()
        {
            // Creates the XAML-declared elements; named elements are null until this has run.
            InitializeComponent();
        }
    }
}
