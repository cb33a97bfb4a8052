using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Inspection.Management.Views
{
    /// <summary>
    /// This page is to be used for UWP clients as it does not have a public certificate to accept https request on the current Azure tenant
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HelpPageUWP : ContentPage
    {
        public HelpPageUWP()
        {
            // Must run first; HelpWebView and the XAML bindings don't exist until it returns.
            InitializeComponent();
        }
    }
}
