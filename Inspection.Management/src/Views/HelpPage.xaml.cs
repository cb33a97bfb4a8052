using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    /// <summary>
    /// To display the help links for different apps. 
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HelpPage : ContentPage
    {
        /// <summary>
        /// No BindingContext is set here, so Title, UrlSource and OpenLocalBrowserCommand stay
        /// unbound until one is assigned.
        /// </summary>
        public HelpPage()
        {
            // Builds the XAML tree; HelpWebView is null before this runs.
            InitializeComponent();
        }
    }
}
