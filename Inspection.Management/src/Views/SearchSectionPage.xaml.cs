/*
 * Code-behind for a page that only runs its generated InitializeComponent, with no logic of its
 * own beyond the custom page base.
 */
using Acr.UserDialogs;
using Inspection.Management.Services;
using Inspection.Management.ViewModels;
using Inspection.Management.Views.CustomPages;
using Prism.Common;
using Prism.Events;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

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
