using Acr.UserDialogs;
using Inspection.Management.Common;
using Inspection.Management.Common.Settings;
using Inspection.Management.Data;
using Inspection.Management.Dtos;
using Inspection.Management.Model;
using Inspection.Management.Model.AttachmentModel;
using Inspection.Management.Model.Categories;
using Inspection.Management.Model.Utility;
using Inspection.Management.PopUpService;
using Inspection.Management.Resources;
using Inspection.Management.Services;
using Inspection.Management.Services.Interface;
using Inspection.Management.Services.Interface.AttachmentServices;
using Inspection.Management.Services.Interface.Categories;
using Inspection.Management.Services.Interface.TableSectionServices;
using Inspection.Management.Services.Interface.VesselServices;
using Inspection.Management.ValidationRules;
using Inspection.Management.ViewModels;
using Inspection.Management.Views.CustomPages;
using Microsoft.EntityFrameworkCore;
using Popup.Base;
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
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainSectionAndroidPage : VContentPage
    {
    }
}
