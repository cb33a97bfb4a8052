/*
 * Gives the page its parameterless constructor, which only loads the compiled XAML markup, so
 * named elements stay null until InitializeComponent has run.
 */
using Inspection.Management.ViewModels;
using Inspection.Management.Views.CustomPages;
using Telerik.XamarinForms.DataControls;
using Telerik.XamarinForms.DataControls.Primitives;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SubsectionEquipmentUWPPage : VContentPage
    {
        public SubsectionEquipmentUWPPage()
        {
            InitializeComponent();
        }
    }
}
