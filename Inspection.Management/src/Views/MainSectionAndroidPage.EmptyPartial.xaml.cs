using Acr.UserDialogs;
using Inspection.Management.Common;
using Inspection.Management.Data;
using Inspection.Management.Model;
using Inspection.Management.Resources;
using Inspection.Management.Services;
using Inspection.Management.ViewModels;
using Inspection.Management.Views.CustomPages;
using Prism.Navigation;
using Rg.Plugins.Popup.Services;
using Telerik.XamarinForms.DataControls.ListView;
using Telerik.XamarinForms.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    public partial class MainSectionAndroidPage : VContentPage
    {
    }
}
