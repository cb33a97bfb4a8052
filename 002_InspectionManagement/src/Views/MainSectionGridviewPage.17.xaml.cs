using Inspection.Management.Common;
using Inspection.Management.Views.CustomPages;
using Telerik.XamarinForms.DataGrid;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    public partial class MainSectionGridviewPage : VContentPage
    {
        public MainSectionGridviewPage() => InitializeComponent();
    }
}
