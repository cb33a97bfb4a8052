using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views.CustomPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VContentPage : VOrientationAwareContentPage
    {
        public VContentPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // iPads skip the safe area so the page fills the whole screen.
            if (Device.RuntimePlatform == "iOS" && Device.Idiom == TargetIdiom.Tablet)
            {
                //To ensure that iOS Content is showing Fullscreen on iPad, do not set the safearea to true
            }
            else
            {
                // Only iOS reads this setting, so other platforms ignore it and iPhones keep
                // content inside the safe area.
                On<iOS>().SetUseSafeArea(true);
            }
        }
    }
}
