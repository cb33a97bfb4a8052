/*
 * Code-behind for a content view whose markup is compiled at build time; it adds no behavior
 * beyond loading that markup.
 */
using Inspection.Management.ViewModels;
using Inspection.Management.Common;

using Telerik.XamarinForms.Primitives;
using Telerik.XamarinForms.Input;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Telerik.XamarinForms.DataControls;
using Telerik.XamarinForms.DataControls.ListView;

namespace Inspection.Management.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VVesselLookup : ContentView
    {
        public VVesselLookup()
        {
            // Builds the visual tree from the markup; elements named there stay unset until this
            // returns.
            InitializeComponent();
        }
    }
}
