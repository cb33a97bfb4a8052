/*
 * Holds the page's view model in a read-only field, so only a field initializer or a constructor
 * of this class can assign it.
 */
using Inspection.Management.Model;
using Inspection.Management.ViewModels;
using Telerik.XamarinForms.DataGrid;
using Telerik.XamarinForms.DataVisualization;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    public partial class DashBoardAndroidPage : CustomPages.VContentPage
    {
        private readonly DashBoardAndroidViewModel viewModel;
    }
}
