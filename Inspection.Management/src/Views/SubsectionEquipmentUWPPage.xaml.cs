/*
 * Code-behind for a build-time compiled XAML page derived from VContentPage, adding no logic
 * beyond loading its markup.
 */
namespace Inspection.Management.Views
{
    using Inspection.Management.ViewModels;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using Inspection.Management.Model;
    using Telerik.XamarinForms.DataControls.TreeView;
    using Inspection.Management.Views.CustomPages;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SubsectionEquipmentUWPPage : VContentPage
    {
        public SubsectionEquipmentUWPPage()
        {
            // Builds the controls declared in the paired XAML; named elements stay null until it
            // runs.
            InitializeComponent();

        }
    }
}
