using Inspection.Management.Model;
using Plugin.Clipboard;
using Telerik.XamarinForms.DataGrid;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Telerik.XamarinForms.Input;
using Inspection.Management.Common;
using Inspection.Management.Data;
using Acr.UserDialogs;
using Inspection.Management.Views.Controls;
using Inspection.Management.ViewModel.Controls;
using Inspection.Management.Common.Constants;
using EvraTo.DeviceInfoDetails;
using SkiaSharp;
using Inspection.Management.Views.CustomPages;
using Prism.Services;
using Inspection.Management.Services;
using Inspection.Management.PopUp;
using Telerik.XamarinForms.RichTextEditor;
using Inspection.Management.Common.Implements;
using Inspection.Management.Common.Services;
using Inspection.Management.Telerik.Custom;

namespace Inspection.Management.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainSectionUWPPage : VContentPage
    {
    }
}
