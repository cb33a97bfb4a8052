/*
 * Supplies the parameterless constructor for this partial page class, which derives from
 * VContentPage and has its XAML compiled ahead of time.
 */
using Inspection.Management.Views.CustomPages;
using Telerik.XamarinForms.DataControls.TreeView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SubsectionEquipmentUWPPage : VContentPage
    {
        [logManager.Log]
        public SubsectionEquipmentUWPPage()
        {
            // Builds the controls declared in the page's XAML; named elements stay null until this
            // call runs.
            InitializeComponent();
        }
    }
}
