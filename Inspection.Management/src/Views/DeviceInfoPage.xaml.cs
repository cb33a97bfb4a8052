/*
 * Builds the page from its XAML markup, then gives the installed-apps layout a template for
 * rendering each item.
 */
using EvraTo.DeviceInfoDetails;

namespace Inspection.Management.Views
{
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class DeviceInfoPage : CustomPages.VContentPage
    {
        public DeviceInfoPage()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which assigns InstalledAppsLayout from the markup;
            // before that call the field is still null.
            Xamarin.Forms.BindableLayout.SetItemTemplate(InstalledAppsLayout, CreateAppInfoTemplate());
        }
    }
}
