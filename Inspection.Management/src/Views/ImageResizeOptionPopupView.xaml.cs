/*
 * Code-behind for a ContentView whose layout comes from build-compiled XAML, loaded when the
 * constructor runs.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Inspection.Management.Common;
namespace Inspection.Management.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImageResizeOptionPopupView : ContentView
    {
        public ImageResizeOptionPopupView()
        {
            // Builds the XAML-declared children; elements named in the XAML stay null until this
            // runs.
            InitializeComponent();
        }
    }
}
