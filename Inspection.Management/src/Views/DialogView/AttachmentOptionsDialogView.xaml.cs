/*
 * Code-behind for a XAML content view that adds no logic beyond loading its markup, compiled at
 * build time.
 */
using Inspection.Management.Model;
using Telerik.XamarinForms.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views.DialogView
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AttachmentOptionsDialogView : ContentView
    {
        public AttachmentOptionsDialogView()
        {
            // Builds the element tree from the markup; named elements stay null until this call.
            InitializeComponent();
        }
    }
}
