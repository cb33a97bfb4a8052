/*
 * Builds the login page from its compiled XAML and hides the navigation bar when the page is
 * hosted in a NavigationPage.
 */
using Inspection.Management.Controls;
using Inspection.Management.Views.CustomPages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Inspection.Management.Services;
using Telerik.XamarinForms.Input;
using Plugin.Clipboard;
using Telerik.XamarinForms.DataControls;

namespace Inspection.Management.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : VContentPage
    {
        public LoginPage()
        {
            // Creates the controls declared in the XAML; named elements stay null until this call
            // runs.
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);
        }
    }
}
