/*
 * Adds a parameterless constructor to the XAML-compiled questions tab view.
 */
using Inspection.Management.ViewModels;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuestionsTabItemPage: Xamarin.Forms.ContentView
	{
		/// <summary>
		/// The body is empty, so no setup runs here.
		/// </summary>
		public QuestionsTabItemPage ()
		{ }
    }
}
