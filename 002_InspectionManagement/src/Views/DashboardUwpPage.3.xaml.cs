namespace Inspection.Management.Views
{
    using System.Timers;
    using Inspection.Management.CommonResources;
    using Inspection.Management.CommonResources.Constants;
    using Inspection.Management.Data;
    using Inspection.Management.Helpers;
    using Inspection.Management.Helpers.HybridWebViewUI;
    using Inspection.Management.Helpers.TemplateSelector;
    using Inspection.Management.Model;
    using Inspection.Management.Model.Constants;
    using Inspection.Management.Model.Reports;
    using Inspection.Management.Popups;
    using Inspection.Management.Services.Report;
    using Inspection.Management.ViewModels;
    using Xamarin.Essentials;

    /// <summary>
    /// Dashboard UWP page.
    /// </summary>
    public partial class DashboardUwpPage : CustomPages.VContentPage
    {
    }
}
