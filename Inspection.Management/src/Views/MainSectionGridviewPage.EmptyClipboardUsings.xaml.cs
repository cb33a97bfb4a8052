using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Telerik.XamarinForms.DataGrid;
using Telerik.XamarinForms.DataGrid.Commands;

using Newtonsoft.Json;
using Plugin.Clipboard;

using Inspection.Management.Data;
using Inspection.Management.Model;
using Inspection.Management.Common;
using Inspection.Management.Views.CustomPages;

namespace Inspection.Management.Views
{
	public partial class MainSectionGridviewPage : VContentPage
    {
    }
}
