/*
 * Page code-behind that loads its XAML, then gives the finding list an item template whose rows
 * receive the page.
 */
using Inspection.Management.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PreviousInspectionDetailsPage : Views.CustomPages.VContentPage
    {
        public PreviousInspectionDetailsPage()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which assigns FindingList. The factory builds a new
            // InspectionItemTemplate each time it is invoked.
            FindingList.ItemTemplate = new DataTemplate(() => new InspectionItemTemplate { parentValues = new object[] { this } }.LoadDataTemplate());
        }
    }
}
