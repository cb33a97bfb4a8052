using FFImageLoading.Forms;
using Inspection.Management.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddEditPlanInspectionPage
    {
    }
}
