/*
 * Code-behind for a XAML resource dictionary; the constructor loads its XAML-defined resources.
 */
using Xamarin.Forms;

namespace Inspection.Management.Resources
{
    public partial class BaseThemeResource : ResourceDictionary
    {
        public BaseThemeResource()
        {
            InitializeComponent();
        }
    }
}
