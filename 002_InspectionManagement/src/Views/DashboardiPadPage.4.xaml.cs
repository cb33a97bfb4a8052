using Inspection.Management.Common.Enum;
using Inspection.Management.Data.Helpers;
using Inspection.Management.Interface.DashBoard;
using Inspection.Management.Model;
using Inspection.Management.Model.DashBoard;
using Inspection.Management.Model.Helpers.DashBoard;
using Inspection.Management.Services.Interface;
using Inspection.Management.Views.CustomPages;
using Inspection.Management.Views.Interface;
using Inspection.Management.Views.Orgin;
using Inspection.Management.ViewsModels.FocusView;
using PancakeView.Tabs;
using Prism.Navigation;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DashboardiPadPage : VContentPageDrawer
    {
    }
}
