using Inspection.Management.Model;
using Inspection.Management.Services;
using Inspection.Management.ViewModels;
using Inspection.Management.Views.CustomPages;
using Prism.Navigation;
using Rg.Plugins.Popup.Services;
using Telerik.XamarinForms.Common.Behaviors;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    public partial class MainSectionGridviewPage : VContentPage
    {

    }
}
