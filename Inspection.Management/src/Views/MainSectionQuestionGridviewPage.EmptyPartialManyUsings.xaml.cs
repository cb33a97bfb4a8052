using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Inspection.Management.Views.CustomPages;
using Telerik.XamarinForms.DataGrid;
using Inspection.Management.ViewModels;
using Telerik.XamarinForms.Input;
using Acr.UserDialogs;
using Inspection.Management.Controls;
using Inspection.Management.Resources;
using Inspection.Management.Data;
using Inspection.Management.Common;
using Plugin.InputKit.Shared.Controls;
using Inspection.Management.Model;

namespace Inspection.Management.Views
{
    public partial class MainSectionQuestionGridviewPage : VContentPage
    {

    }
}
