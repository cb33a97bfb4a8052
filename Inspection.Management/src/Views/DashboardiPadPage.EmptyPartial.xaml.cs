using Inspection.Management.Model;
using Inspection.Management.Views.CustomPages;
using Prism.Navigation;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    public partial class DashboardiPadPage : VContentPageDrawer
    {
    }
}
