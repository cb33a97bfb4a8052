/*
 * Code-behind for a resource dictionary whose XAML is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Resources
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BaseResources : ResourceDictionary
    {
        public BaseResources()
        {
            // Loads the XAML-declared resources; without this call the dictionary stays empty.
            InitializeComponent();
        }
    }
}
