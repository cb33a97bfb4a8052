using Inspection.Management.Views.CustomPages;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ManageFindingsPage : VContentPage
    {
    }
}
