/*
 * Code-behind for a content view whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhotographsTabItemiOSPage : ContentView
    {
        public PhotographsTabItemiOSPage()
        {
            // Builds the elements declared in the paired XAML, so it must run before they are
            // used.
            InitializeComponent();
        }
    }
}
