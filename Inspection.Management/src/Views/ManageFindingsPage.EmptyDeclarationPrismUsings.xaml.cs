using Inspection.Management.ViewModels;
using Inspection.Management.Views.CustomPages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using System.Runtime.CompilerServices;
using Prism.Commands;
using Prism.Navigation;
using iMobileDevice;

namespace Inspection.Management.Views
{
    public partial class ManageFindingsPage : VContentPage
    {
        
    }
}
