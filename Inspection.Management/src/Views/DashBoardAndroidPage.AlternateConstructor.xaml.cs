/*
 * Constructs the dashboard page; its controls and layout come from the page's XAML.
 */
using Prism.Navigation;
using Prism.Navigation.Xaml;
using Prism.Unity;
using Xamarin.Forms;
using Inspection.Management.Model;
using Telerik.XamarinForms.Input;
using Plugin.FilePicker;
using Telerik.Windows.Documents.Model;
using Telerik.Windows.Documents.Fixed.FormatProviders.Pdf;
using System.Net.Http;
using Telerik.Windows.Documents.Fixed.Model.Editing;
using Telerik.Windows.Documents.Fixed.Model.Fonts;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;
using Telerik.XamarinForms.Input.AutoComplete;
using Telerik.Documents.Media;using Telerik.Windows.Documents.Fixed.FormatProviders.Pdf.Export;
using System.Runtime.CompilerServices;
using Plugin.InputKit.Shared.Controls;
using Inspection.Management.Views.CustomPages;

namespace Inspection.Management.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DashBoardAndroidPage : VContentPage
    {
        /// <summary>
        /// The only constructor shown; it does nothing beyond loading the XAML.
        /// </summary>
        public DashBoardAndroidPage()
        {
            // Loads the compiled XAML and creates its named controls; resources the XAML declares
            // are visible to the page's resource lookups only after this call.
            InitializeComponent();
        }
    }
}
