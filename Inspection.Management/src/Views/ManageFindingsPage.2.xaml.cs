using Inspection.Management.Common;
using Inspection.Management.Model.Entities.Shared;
using Inspection.Management.Resources;
using Inspection.Management.Views.CustomPages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    public partial class ManageFindingsPage : VContentPage
    {
    }
}
