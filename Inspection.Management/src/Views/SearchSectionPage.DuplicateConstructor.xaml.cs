/*
 * Builds the search section page by calling InitializeComponent, the hand-written method in the
 * PageLayout partial that constructs the whole view tree in code.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Prism.Navigation.Xaml;
using Prism.Navigation;
using Inspection.Management.Model;
using Inspection.Management.Services;
using Inspection.Management.Controls;
using Telerik.XamarinForms.DataControls.ListView;
using Telerik.XamarinForms.DataControls.ListView.Commands;
using Inspection.Management.Common;
using Inspection.Management.ViewModels;
using Inspection.Management.Views.CustomPages;

namespace Inspection.Management.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchSectionPage : VContentPage
    {
        public SearchSectionPage()
        {
            InitializeComponent();
        }
    }
}
