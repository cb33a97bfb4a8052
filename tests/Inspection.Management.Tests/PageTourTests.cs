using System;
using Xunit;
using static Inspection.Management.Tests.PageTour;

namespace Inspection.Management.Tests
{
    /// <summary>Every registered page opens, on the platform it is made for, with what its callers pass.</summary>
    [Collection("server")]
    public class PageTourTests
    {
        private readonly ServerProcess _server;

        public PageTourTests(ServerProcess server)
        {
            _server = server;
            Environment.SetEnvironmentVariable("SSL_CERT_FILE", server.CertificateBundle);
        }

        [Fact]
        public void Every_page_of_the_desktop_head_opens()
        {
            using var data = new TempFolder();
            var problems = Run("UWP", "Desktop", data.Path, new[]
            {
                new Stop("NavigationPage/DashboardUwpPage", "DashboardUwpPage"),
                new Stop("AddEditPlanInspectionPage", "AddEditPlanInspectionPage"),
                new Stop("NavigationPage/PlannedInspectionListPage", "PlannedInspectionListPage"),
                new Stop("NavigationPage/DeviceInfoPage", "DeviceInfoPage"),
                new Stop("NavigationPage/MainSectionUWPPage", "MainSectionUWPPage", ("VstId", "VST-TOUR")),
                new Stop("NavigationPage/SearchSectionsPage", "SearchSectionsPage", ("VstId", "VST-TOUR")),
                new Stop("NavigationPage/UserDetailsPage", "UserDetailsPage"),
                new Stop("NavigationPage/HelpPageUWP", "HelpPageUWP"),
                new Stop("NavigationPage/ExportInspectionReportPage", "ExportInspectionReportPage"),
            });
            Assert.True(problems.Count == 0, string.Join("\n", problems));
        }
    }
}
