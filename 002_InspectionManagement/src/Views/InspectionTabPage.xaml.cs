using Prism.Navigation;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InspectionTabPage : CustomPages.VContentPage
    {
        public InspectionTabPage()
        {
            // Builds the page from its XAML, compiled at build time.
            InitializeComponent();
            PhotographsTab.Content = (View)(Device.RuntimePlatform == Device.iOS ? PhotographsTabItemiOSTemplate : PhotographsTabItemAndroidTemplate).CreateContent();
        }
    }
}
