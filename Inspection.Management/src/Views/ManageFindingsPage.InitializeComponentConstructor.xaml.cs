/*
 * A parameterless constructor that only loads the page's XAML; the SuppressMessage attribute turns
 * off the CA1303 literal-localization analyzer rule for the class.
 */
using System.Diagnostics.CodeAnalysis;
using Inspection.Management.Common;
using Inspection.Management.Model.Entities.Shared;
using Inspection.Management.Resources;
using Inspection.Management.Views.CustomPages;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    [SuppressMessage("Globalization", "CA1303:Do not pass literals as localized parameters", Justification = "<Pending>")]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ManageFindingsPage : VContentPage
    {
        public ManageFindingsPage()
        {
            this.InitializeComponent();
        }
    }
}
