/*
 * Sets up the planned-inspection page so its list view builds item visuals in code, through a
 * template factory, rather than from XAML markup.
 */
using Prism.Behaviors;
using Prism.Common;
using Prism.Mvvm;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


using Newtonsoft.Json.Linq;

using Xamarin.Essentials;
using Inspection.Management.Common;
using Inspection.Management.Views.CustomPages;
using Inspection.Management.ViewModels;

namespace Inspection.Management.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlannedInspectionListPage : VContentPage
    {
        public PlannedInspectionListPage()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates RadListViewPlanInspection; earlier,
            // the field would be null.
            RadListViewPlanInspection.ItemTemplate = new DataTemplate(LoadInspectionItemTemplate);
        }
    }
}
