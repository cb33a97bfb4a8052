using FFImageLoading.Forms;
using Inspection.Management.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    public partial class AddEditPlanInspectionPage
    {
    }
}
