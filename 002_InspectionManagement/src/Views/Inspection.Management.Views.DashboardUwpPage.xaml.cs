using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
namespace Inspection.Management.Views {
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class DashboardUwpPage : CustomPages.VContentPage {
    }
}
