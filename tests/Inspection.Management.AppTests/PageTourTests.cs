/*
 * Tours every registered page of each head through PageTour.Run and fails with the collected
 * problem lines. Each stop passes the navigation parameters its callers pass. The desktop test
 * tours the UWP head with the Desktop idiom. The phone test tours Android and then iOS, each with
 * its own data folder, and joins both problem lists before one assertion. Stops use the ids Run
 * seeds after signing in, such as the VST-TOUR visit and the SEC-TOUR section of VST-QUESTIONS, so
 * pages that load by these ids find rows.
 */
using System;
using System.Runtime.InteropServices;
using Inspection.Management.Models.Entities.Dbo;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Model.Entities.Shared;
using Inspection.Management.Model.Entities.Wrappers;
using Inspection.Management.Models.Entities.Wrappers;
using Xunit;
using static Inspection.Management.Tests.PageTour;

namespace Inspection.Management.Tests
{
    /// <summary>Every registered page opens, on the platform it is made for, with what its callers pass.</summary>
    [Collection("server")]
    public class PageTourTests
    {
        private readonly ServerProcess _server;

        /// <summary>
        /// Runs before each test. The third argument, 1, makes setenv overwrite any SSL_CERT_FILE
        /// already set, so the bundle of this server wins.
        /// </summary>
        public PageTourTests(ServerProcess server)
        {
            _server = server;
            // The tour runs the app in this process, where TLS reads the native environment, which
            // Environment.SetEnvironmentVariable leaves alone on Unix.
            setenv("SSL_CERT_FILE", server.CertificateBundle, 1);
        }

        /// <summary>
        /// P/Invoke binding to the C library's setenv(name, value, overwrite), which changes the
        /// process environment that native code reads.
        /// </summary>
        [DllImport("libc")]
        private static extern int setenv(string name, string value, int overwrite);

        /// <summary>
        /// Builds the wrapper that the ViewImage page and dialog receive as ImageData: an empty
        /// template detail, the detail id and an attachment of the tour visit with its content
        /// inline as a base64 string. Each call makes a new wrapper, so two stops never share one.
        /// </summary>
        private static PhotographDetailsWrapper Image() => new PhotographDetailsWrapper(new InspectionTemplateSectionDetails(), "VSD-TOUR",
            new DocAttachment { VstId = "VST-TOUR", FileExtension = ".png", DocInString = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAIAAACQd1PeAAAADElEQVR4nGP4z8AAAAMBAQDJ/pLvAAAAAElFTkSuQmCC" });

        /// <summary>
        /// Tours the UWP head: dashboard and lists, pages that need the tour visit or section, five
        /// dialogs, then the grid and findings pages.
        /// </summary>
        [Fact]
        public void Every_page_of_the_desktop_head_opens()
        {
            // The folder is the app's data folder; disposing it at the end of the test drops the
            // database that Run seeded.
            using var data = new TempFolder();
            // Order matters: each navigation starts from the page the previous stop left shown,
            // and a dialog is popped before the next stop. MainSectionQuestionGridviewPage gets an
            // explicitly null VesVisitWrapper.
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
                new Stop("NavigationPage/InspectionTabPage", "InspectionTabPage", ("VstId", "VST-TOUR"), ("SectionEquipment", new SectionHierarchy(new VESInspectionSection { SecId = "SEC-TOUR", PtrId = "SEC-TOUR" })), ("TemplateId", "TPL-TOUR"), ("HasChilds", false), ("IsSynced", false), ("IsFromMasterSectionPage", true)),
                new Stop("NavigationPage/ExportInspectionReportPage", "ExportInspectionReportPage"),
                new Stop("NavigationPage/ReportListUWPPage", "ReportListUWPPage"),
                new Stop("NavigationPage/SubsectionEquipmentUWPPage", "SubsectionEquipmentUWPPage", ("VstId", "VST-TOUR"), ("SectionId", "SEC-TOUR"), ("SectionName", "Deck"), ("TemplateId", "TPL-TOUR"), ("VesInpsectionSectionId", "VIS-TOUR")),
                new Stop("dialog:AlertPopupDialogView", "AlertPopupDialogView", ("Title", "Tour"), ("Message", "An alert")),
                new Stop("dialog:AttachmentOptionsDialogView", "AttachmentOptionsDialogView"),
                new Stop("dialog:PhotographDetailsDailogView", "PhotographDetailsDailogView", ("DocAttachment", new DocAttachment { VstId = "VST-TOUR", FileExtension = ".png" })),
                new Stop("dialog:ViewImageDialogView", "ViewImageDialogView", ("ImageData", Image())),
                new Stop("dialog:ImageResizeOptionPopupView", "ImageResizeOptionPopupView", ("DefaultImageOption", "Medium")),
                new Stop("NavigationPage/MainSectionGridviewPage", "MainSectionGridviewPage", ("VstId", "VST-TOUR"), ("VesInpsectionSectionId", "VIS-TOUR")),
                new Stop("NavigationPage/ManageFindingsPage", "ManageFindingsPage", ("VstId", "VST-TOUR"), ("VesVisitWrapper", new VesVisitWrapper(new VesVisit { VstID = "VST-TOUR" }))),
                new Stop("NavigationPage/MainSectionQuestionGridviewPage", "MainSectionQuestionGridviewPage", ("VstId", "VST-TOUR"), ("VesVisitWrapper", null)),
            });
            // Asserting on the count keeps every problem line in one failure message instead of
            // stopping at the first.
            Assert.True(problems.Count == 0, string.Join("\n", problems));
        }

        /// <summary>
        /// Tours the Android phone pages, then runs the iOS head for its own dashboards and main
        /// section page.
        /// </summary>
        [Fact]
        public void Every_page_of_the_phone_heads_opens()
        {
            using var data = new TempFolder();
            // ViewQuestionListPage gets the VST-QUESTIONS visit, whose seeded section is the only
            // one with SEC-TOUR under that visit.
            var problems = Run("Android", "Phone", data.Path, new[]
            {
                new Stop("NavigationPage/DashBoardAndroidPage", "DashBoardAndroidPage"),
                new Stop("NavigationPage/MainSectionAndroidPage", "MainSectionAndroidPage", ("VstId", "VST-TOUR")),
                new Stop("NavigationPage/SearchSectionPage", "SearchSectionPage", ("VstId", "VST-TOUR")),
                new Stop("NavigationPage/PreviousInspectionDetailsPage", "PreviousInspectionDetailsPage", ("VstId", "VST-TOUR"), ("SectionId", "SEC-TOUR")),
                new Stop("NavigationPage/ViewQuestionListPage", "ViewQuestionListPage", ("VstId", "VST-QUESTIONS"), ("SectionEquipment", new SectionHierarchy(new VESInspectionSection { SecId = "SEC-TOUR", PtrId = "SEC-TOUR" }))),
                new Stop("NavigationPage/SubSectionEquipmentPage", "SubSectionEquipmentPage", ("VstId", "VST-TOUR"), ("SectionId", "SEC-TOUR"), ("SectionName", "Deck"), ("TemplateId", "TPL-TOUR"), ("VesInpsectionSectionId", "VIS-TOUR")),
                new Stop("NavigationPage/AddFindings", "AddFindings", ("VstId", "VST-TOUR"), ("SectionId", "SEC-TOUR")),
                new Stop("NavigationPage/HelpPage", "HelpPage"),
                new Stop("NavigationPage/ReportListPage", "ReportListPage"),
                new Stop("NavigationPage/ExportInspectionReportiOSPage", "ExportInspectionReportiOSPage"),
                new Stop("NavigationPage/ViewImage", "ViewImage", ("ImageData", Image())),
                new Stop("NavigationPage/ViewInspectionDetailsPage", "ViewInspectionDetailsPage", ("VstId", "VST-TOUR")),
            });
            // A second folder, so the iOS run starts on an empty database rather than on the
            // Android run's sign-in and seeded rows.
            using var iosData = new TempFolder();
            problems.AddRange(Run("iOS", "Phone", iosData.Path, new[]
            {
                new Stop("NavigationPage/DashBoardPage", "DashBoardPage"),
                new Stop("NavigationPage/MainSectionPage", "MainSectionPage", ("VstId", "VST-TOUR")),
                new Stop("NavigationPage/DashboardiPadPage", "DashboardiPadPage"),
            }));
            // Fails if either head reported anything; Android lines come first.
            Assert.True(problems.Count == 0, string.Join("\n", problems));
        }
    }
}
