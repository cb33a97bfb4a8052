/*
 * Code-behind for a Xamarin.Forms view whose XAML is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Inspection.Management.Views.DialogView;
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class AlertPopupDialogView : ContentView
{
	public AlertPopupDialogView()
	{
		// Builds the controls declared in the paired XAML; without this call the view has no
		// content.
		InitializeComponent();
	}
}
