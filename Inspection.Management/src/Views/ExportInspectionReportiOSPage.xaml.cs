/*
 * Code-behind for a XAML page that derives from CustomPages.VContentPage and has no logic beyond
 * building its compiled layout.
 */
using Inspection.Management.Common;
using Inspection.Management.Model;
using Inspection.Management.ViewModels;
using Telerik.XamarinForms.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExportInspectionReportiOSPage : CustomPages.VContentPage
    {
		public ExportInspectionReportiOSPage()
		{
			// Creates the controls declared in XAML, which do not exist until this call runs.
			InitializeComponent();			
		}		
	}
}
