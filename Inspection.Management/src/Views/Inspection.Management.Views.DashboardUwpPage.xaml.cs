using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
namespace Inspection.Management.Views {
    public partial class DashboardUwpPage : CustomPages.VContentPage {
    }
}
