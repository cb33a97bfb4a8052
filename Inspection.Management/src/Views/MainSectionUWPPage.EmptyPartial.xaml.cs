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
using EvraTo.DeviceInfoDetails;
using SkiaSharp;
using Inspection.Management.Views.CustomPages;
using Prism.Services;
using Inspection.Management.Services;
using Telerik.XamarinForms.RichTextEditor;

namespace Inspection.Management.Views
{
    public partial class MainSectionUWPPage : VContentPage
    {
    }
}
