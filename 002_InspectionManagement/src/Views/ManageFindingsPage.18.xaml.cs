using Inspection.Management.Model.InputModel;
using Inspection.Management.Services.ApiServices;
using Inspection.Management.ViewModels;
using Inspection.Management.ViewModels.MasterPageViewModel;
using Inspection.Management.ViewModels.PageViewModels;
using Inspection.Management.Views.CustomPages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using System.Runtime.CompilerServices;
using Prism.Commands;
using Prism.Navigation;
using iMobileDevice;

namespace Inspection.Management.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ManageFindingsPage : VContentPage
    {
        
    }
}
