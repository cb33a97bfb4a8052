/*
 * Code-behind for a compiled XAML page that loads its layout, then sizes the main scroll view from
 * the configured screen width except on UWP.
 */
using Inspection.Management.Controls;
using Telerik.XamarinForms.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    /// <summary>
    /// ServerSettingPage Partial class.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ServerSettingPage : CustomPages.VContentPage
    {
        /// <summary>
        /// Initializes the Components of the ServerSettingPage
        /// </summary>
        public ServerSettingPage()
        {
            InitializeComponent();

            // Checked after InitializeComponent, which sets the named scroll view.
            if(MainScrollView!=null)
            {
                // On other platforms, a screen width of 400 gives a width request of 360.
                if (Device.RuntimePlatform != "UWP")
                MainScrollView.WidthRequest = Model.Config.AppConfiguration.ScreenWidth - 40;

            }
        }
    }
}
