using Inspection.Management.Common;
using Inspection.Management.ViewModels;
using Inspection.Management.Views.CustomPages;
using Telerik.XamarinForms.DataGrid;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    public partial class MainSectionGridviewPage : VContentPage
    {
        public MainSectionGridviewPage() => InitializeComponent();

        // The view model loads the sections once the page is shown: its Initialize only marks it as loading.
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await ((MainSectionGridViewModel)BindingContext).InitializeAfterLoad();
        }
    }
}
