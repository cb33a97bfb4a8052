/*
 * Parameterless constructor for the XAML-compiled drawer page, building its content from the
 * page's markup.
 */
using Prism.Ioc;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views.CustomPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VContentPageDrawer : VOrientationAwareContentPage
    {
        public VContentPageDrawer()
        {
            // Creates the XAML-declared elements, so none exist until this runs.
            InitializeComponent();
        }
    }
}
