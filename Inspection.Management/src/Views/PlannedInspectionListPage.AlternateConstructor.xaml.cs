/*
 * Gives the planned inspection list page a parameterless constructor that builds its compiled XAML
 * layout.
 */
using Inspection.Management.Views.CustomPages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Inspection.Management.ViewModels;

namespace Inspection.Management.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]    
    public partial class PlannedInspectionListPage : VContentPage
    {
        public PlannedInspectionListPage()
        {
            // Named XAML elements stay null until this call, so any setup using them must come
            // after it.
            InitializeComponent();
        }
    }
}
