/*
 * A XAML-defined content view whose markup is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhotographsTabItemPage : ContentView {
        public PhotographsTabItemPage() {
            // Creates the controls declared in the markup; fields named there stay null until this
            // runs.
            InitializeComponent();
        }
    }
}
