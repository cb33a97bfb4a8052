namespace Inspection.Management.Views
{
    using System.Timers;
    using Inspection.Management.Data;
    using Inspection.Management.Model;
    using Inspection.Management.ViewModels;
    using Xamarin.Essentials;

    /// <summary>
    /// Dashboard UWP page.
    /// </summary>
    public partial class DashboardUwpPage : CustomPages.VContentPage
    {
    }
}
