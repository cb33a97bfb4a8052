using Inspection.Management.Views.CustomPages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    public partial class MainSectionGridviewPage : VContentPage
    {
    }
}
