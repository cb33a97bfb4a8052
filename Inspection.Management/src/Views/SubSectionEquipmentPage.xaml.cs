/*
 * Code-behind for a page built from compiled XAML, adding no logic of its own.
 */
using Prism.Navigation;
using Telerik.XamarinForms.DataControls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SubSectionEquipmentPage: Views.CustomPages.VContentPage
    {
        public SubSectionEquipmentPage()
        {
            // Builds the controls declared in the page's XAML markup.
            InitializeComponent();
        }
    }
}
