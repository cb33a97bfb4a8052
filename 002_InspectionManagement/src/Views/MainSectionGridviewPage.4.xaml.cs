using Inspection.Management.Common.Enums;
using Inspection.Management.ExceptionManagement;
using Inspection.Management.Helper;
using Inspection.Management.Model;
using Inspection.Management.Resources.Languages;
using Inspection.Management.Services;
using Inspection.Management.Services.Interface;
using Inspection.Management.ViewModels;
using Inspection.Management.Views.CustomPages;
using Prism.Navigation;
using Rg.Plugins.Popup.Services;
using Telerik.XamarinForms.Common.Behaviors;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Inspection.Management.Model.ToolModel;

namespace Inspection.Management.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainSectionGridviewPage : VContentPage
    {

    }
}
