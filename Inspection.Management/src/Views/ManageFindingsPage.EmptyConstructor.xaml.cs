/*
 * Gives the partial ManageFindingsPage, a VContentPage compiled from XAML, a parameterless
 * constructor that does no work of its own.
 */
using Inspection.Management.Common;
using Inspection.Management.Services;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ManageFindingsPage : Views.CustomPages.VContentPage
	{
		/// <summary>
		/// Only the implicit base VContentPage constructor runs; this body sets nothing up.
		/// </summary>
		public ManageFindingsPage()
		{
		}
	}
}
