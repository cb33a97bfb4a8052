/*
 * Tests for reports, images, inspection history, the version check, device info, the error log and
 * the drawer, each driven through host processes. Results are checked in PDFs the app opens, in
 * the local database and in files the server writes. Opened reads the opened file's path and
 * extracts the PDF text with PdfPig without white space, so expected strings are written without
 * spaces. Menu and Drawer move through the drawer by item index: the drawer prefix is "flyout:"
 * except on the iPad, which uses "DrawerViewModel.". Several tests edit the database between host
 * runs, then start a new host on the same folder so the app reads the edited rows.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Inspection.Management.Data;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Models;
using Inspection.Management.Models.Entities.Dbo;
using Inspection.Management.Data.LocalDBOEntities;
using UglyToad.PdfPig;
using Xunit;
using static Inspection.Management.Tests.PlanInspectionTests;

namespace Inspection.Management.Tests
{
    /// <summary>A visit's reports and images, the inspection history, the update check, device info, the error log and the drawer.</summary>
    [Collection("server")]
    public class ReportsTests
    {
        /// <summary>
        /// The shared server fixture of the "server" collection.
        /// </summary>
        private readonly ServerProcess _server;

        public ReportsTests(ServerProcess server) => _server = server;

        /// <summary>Runs a command that ends in a file the app opens; the file's text, without white space.</summary>
        private static string Opened(HostProcess host, string command, string answer = "yes")
        {
            host.Send(command);
            // The command must first raise a Confirm alert; the answer goes in only after that.
            host.Expect("^alert: Confirm");
            host.Send(answer);
            // Takes the path before the byte count, e.g. "open-file: /t/r.pdf (1234 bytes)" gives
            // "/t/r.pdf".
            var path = Regex.Match(host.Expect("^open-file: "), "^open-file: (.*) \\(\\d+ bytes").Groups[1].Value;
            host.Expect("^done: ");
            using var pdf = PdfDocument.Open(path);
            // Joins the text of all pages and removes every white-space character, so "Hull
            // Structure" is matched as "HullStructure".
            return Regex.Replace(string.Concat(pdf.GetPages().Select(p => p.Text)), "\\s", "");
        }

        /// <summary>Opens a page of the drawer; where it shows a web view, its page line (answered with an empty line: stay).</summary>
        private static string Menu(HostProcess host, string drawer, int item, string page, bool webView = false)
        {
            // For "flyout:" this builds "set flyout:SelectedMenu @MenuItemsSource[1]". For
            // "DrawerViewModel." it builds "set DrawerViewModel.SelectedMenu
            // @DrawerViewModel.MenuItemsSource[1]". The pattern accepts either echo.
            host.Ask($"set {drawer}SelectedMenu @{drawer.Replace("flyout:", "")}MenuItemsSource[{item}]", "^(flyout:)?\\w*\\.?SelectedMenu = ");
            host.Send($"do {drawer}NavigateCommand");
            // Only web-view pages print this line; it must be read and answered before done
            // arrives. Other pages return null.
            var shown = webView ? host.Expect("^web-view: ") : null;
            if (webView)
                host.Send("");
            host.Expect("^done: ");
            Assert.Equal(page, host.Page());
            return shown;
        }

        /// <summary>Every page of the drawer: history, profile, help (its local page and its link), the dashboard (and device info, export with its info popup).</summary>
        private static void Drawer(HostProcess host, string drawer, string dashboard, bool mobile)
        {
            // Index 1 is history, whose page name differs between phone and desktop.
            Menu(host, drawer, 1, mobile ? "ReportListPage" : "ReportListUWPPage");
            Menu(host, drawer, 2, "UserDetailsPage");
            Assert.Equal(("master.aurora", "Master"), (host.Show("UserProfile.Username"), host.Show("UserPrimaryRole.RoleDescription")));
            var help = Menu(host, drawer, 3, mobile ? "HelpPage" : "HelpPageUWP", mobile);
            // Only mobile returns the web-view line; the short-circuit keeps the null desktop
            // value from being read.
            Assert.True(!mobile || help.Contains("Inspection Manager Help"));
            // The help content exists on disk. Mobile shows it as a full file path; the desktop
            // gives a base folder that is joined with Guidelines.html.
            Assert.True(File.Exists(mobile ? host.Show("UrlSource.Url") : Path.Combine(host.Show("UrlSource.BaseUrl"), "Guidelines.html")));
            Assert.Equal("open-browser: https://helpdesk.example/support/home (SystemPreferred)", host.Ask("do OpenLocalBrowserCommand", "^open-browser: "));
            // Device info and the export page exist only in the mobile drawer.
            if (mobile)
            {
                Menu(host, drawer, 4, "DeviceInfoPage");
                Menu(host, drawer, 5, "ExportInspectionReportiOSPage");
                host.Ask($"do {drawer}ShowInfoPopupCommand Export Report to File", "^done: ");
                Assert.Contains("AlertPopupDialogViewModel", host.Ask("page", "^page: "));
                // Closes the info popup before the next drawer step.
                host.Ask("back", "^back: ");
            }
            // Ends on the dashboard, so callers continue from there.
            Menu(host, drawer, 0, dashboard);
        }

        [Fact]
        public void A_visits_reports_hold_its_values_its_images_download_and_the_history_lists_views_and_deletes_the_customers_completed_visits()
        {
            using var data = new TempFolder();
            using (var host = new HostProcess(data.Path, _server.CertificateBundle))
            {
                PlanVisit(host);
                InspectFirstSectionWithFinding(host);
                // Two saves in a row, each waited for until done.
                host.Ask("do SaveCommand", "^done: ");
                host.Ask("do SaveCommand", "^done: ");
                host.Ask("back", "^back: now on DashboardUwpPage");

                // The findings report shows vessel, survey, port, section path, category, finding
                // text and due value, all without spaces.
                var findings = Opened(host, "do DownloadReportCommand @OngoingInspection[0]");
                foreach (var value in new[] { "SeaAurora", "AnnualConditionSurvey", "Rotterdam", "HullandDeck>HullStructure", "Deficiency", "Crackedhatchcoverseal", "01Feb2027" })
                    Assert.Contains(value, findings);
                var questions = Opened(host, "do DownloadQuestionReportCommand @OngoingInspection[0]");
                foreach (var value in new[] { "SeaAurora", "A.1-HullStructure", "Isthehullfreeofvisibledamage", "Yes", "Platingsound", "B.1-MainEngine" })
                    Assert.Contains(value, questions);
            }
            // Read after the host is disposed, so its writes are complete.
            var visit = Database(data).Table<VesVisit>().Single(v => v.ReportStatus == "Ongoing");
            var image = Convert.ToBase64String(new byte[] { 0x89, 0x50, 0x4E, 0x47, 1, 2, 3 });
            Database(data).Insert(new DocAttachment { DatId = "DAT-REPORT", VstId = visit.VstID, FileExtension = ".png", FileName = "hatch.png", DocInString = image });
            // A new host, so the inserted attachment row is loaded.
            using (var host = new HostProcess(data.Path, _server.CertificateBundle))
            {
                host.Send("do DownloadImageCommand @OngoingInspection[0]");
                Assert.Contains("Do you want to download all images?", host.Expect("^alert: Confirm"));
                host.Send("yes");
                Assert.Contains("Attachments downloaded in " + data.Path, host.Expect("^action-sheet: "));
                // Picks the first option of the action sheet.
                host.Send("0");
                host.Expect("^done: ");
                // Single requires the download to produce exactly one file in
                // IM_Attachment/download_img.
                var saved = Directory.GetFiles(Path.Combine(data.Path, "IM_Attachment", "download_img"));
                Assert.Equal(image, Convert.ToBase64String(File.ReadAllBytes(saved.Single())));
            }

            // The sync that completes a visit is not joined yet: the visit is marked completed as it would leave it,
            // and another customer's completed visit lies beside it.
            visit.ReportStatus = "Completed";
            Database(data).Update(visit);
            // A completed visit of customer "6", which the history must not list for this
            // customer.
            Database(data).Insert(new VesVisit { VstID = "VST-OTHER", ReportStatus = "Completed", CustomerId = "6", VesId = visit.VesId });
            using (var host = new HostProcess(data.Path, _server.CertificateBundle))
            {
                // A completed visit no longer counts as ongoing.
                Assert.Equal("0", host.Show("OngoingInspectionCount"));
                Menu(host, "flyout:", 1, "ReportListUWPPage");
                // One entry: the other customer's visit is left out.
                Assert.Equal("1", host.Show("ReportCounts"));
                Assert.Equal(visit.VstID, host.Show("ItemSource[0].Entity.VstID"));
                host.Ask("do NavigateMainSectionCommand #RadListViewPlanInspection[0]", "^done: ");
                Assert.Equal("MainSectionUWPPage", host.Page());
                host.Ask("back", "^back: now on ReportListUWPPage");
                // A report opened from the history list still holds the finding.
                Assert.Contains("Crackedhatchcoverseal", Opened(host, "do DownloadReportCommand #RadListViewPlanInspection[0]"));
                host.Send("do DeleteReportCommand #RadListViewPlanInspection[0]");
                host.Expect("^alert: Confirm");
                host.Send("yes");
                host.Expect("^alert: Success");
                host.Expect("^done: ");
                Assert.Equal("0", host.Show("ReportCounts"));
                // After the delete, only the other customer's visit remains stored as Completed.
                Assert.Equal(new[] { "VST-OTHER" }, Database(data).Table<VesVisit>().Where(v => v.ReportStatus == "Completed").Select(v => v.VstID));
                // The desktop drawer walk, ending back on the desktop dashboard.
                Drawer(host, "flyout:", "DashboardUwpPage", false);
            }
        }

        /// <summary>
        /// The server reports 1.1.0 as latest. App 1.0.0 is offered the download, 1.1.0 gets
        /// nothing, and 1.2.0 gets an alert.
        /// </summary>
        [Theory]
        [InlineData("1.0.0", "open-browser: https://localhost:31401/apks/download.htm")]
        [InlineData("1.1.0", null)]
        [InlineData("1.2.0", "alert:  | Current vessel version (1.1.0) is lower than the App version (1.2.0).")]
        public void Android_offers_a_newer_server_version_takes_an_equal_one_and_refuses_an_older_one(string appVersion, string expected)
        {
            using var data = new TempFolder();
            using var host = new HostProcess(data.Path, _server.CertificateBundle, "--platform", "Android", "--app-version", appVersion);
            VesselSignInTests.ConfigureServer(host, "master.aurora", "Aurora#2024");
            // Alert case: the connect ends with the app still on the server settings page, and the
            // test returns early.
            if (expected != null && expected.StartsWith("alert:"))
            {
                Assert.StartsWith(expected, host.Expect("^alert: "));
                host.Expect("^done: ConnectCommand");
                Assert.Equal("ServerSettingPage", host.Page());
                return;
            }
            host.Expect("^done: ConnectCommand");
            // The update popup is open only in the download case.
            Assert.Equal(expected != null, bool.Parse(host.Show("IsPopupOpen")));
            // The menu lists 9 items exactly in the download case.
            Assert.Equal(expected != null, host.Ask("list flyout:MenuItemsSource", "^flyout:MenuItemsSource") == "flyout:MenuItemsSource: 9 items");
            if (expected != null)
            {
                Assert.Equal("1.1.0", host.Show("LatestVersionNumber"));
                // The update command opens the expected URL in the system browser.
                Assert.Equal(expected + " (SystemPreferred)", host.Ask("do UpdateAPPCommand", "^open-browser: "));
            }
        }

        [Fact]
        public void Android_shows_this_machines_device_info_and_saves_the_inventory_on_the_server()
        {
            using var data = new TempFolder();
            using var host = new HostProcess(data.Path, _server.CertificateBundle, "--platform", "Android");
            VesselSignInTests.ConfigureServer(host, "master.aurora", "Aurora#2024");
            host.Expect("^done: ConnectCommand");
            // The DeviceDetailId setting names the inventory file the server saved.
            var id = new SettingService(new DbConnection(data.Path)).GetSetting("DeviceDetailId").Result.SettingValue;
            var saved = File.ReadAllText(Path.Combine(_server.DataFolder, "inventory", id + ".json"));
            // The drive whose root is the longest prefix of the data path, e.g. roots "/" and
            // "/tmp" for "/tmp/x" give "/tmp".
            var drive = DriveInfo.GetDrives().Where(d => data.Path.StartsWith(d.RootDirectory.FullName)).OrderByDescending(d => d.RootDirectory.FullName.Length).First();
            // The inventory's guId and the page's UniqueId are this machine's /etc/machine-id.
            var machineId = File.ReadAllText("/etc/machine-id").Trim();
            Assert.Contains($"\"guId\":\"{machineId}\"", saved);
            Assert.Contains("\"productName\":\"Inspection Management\",\"description\":\"com.example.inspectionmanagement\"", saved);

            Drawer(host, "flyout:", "DashBoardAndroidPage", true);
            // Drawer ends on the dashboard, so device info is opened again.
            Menu(host, "flyout:", 4, "DeviceInfoPage");
            // Bytes divided by 1e9 and rounded to two places, e.g. 512110190592 gives "512.11 GB".
            Assert.Equal($"{Math.Round(drive.TotalSize / 1e9, 2)} GB", host.Show("TotalStorage"));
            Assert.Equal(machineId, host.Show("UniqueId"));
            Assert.Contains("packageName=com.example.inspectionmanagement", host.Show("InsalledAppsList[0]"));
            // The connect counts as a sync, so the last synced date is today.
            Assert.Equal(DateTime.Today, DateTime.Parse(host.Show("LastSyncedDate")));
        }

        /// <summary>
        /// The iOS phone uses the flyout; the iPad uses its own drawer view model and dashboard.
        /// </summary>
        [Theory]
        [InlineData("Phone", "flyout:", "DashBoardPage")]
        [InlineData("Tablet", "DrawerViewModel.", "DashboardiPadPage")]
        public void The_iOS_drawer_reaches_its_pages_and_an_unreachable_server_is_shown_recorded_and_listed_in_the_error_log(string idiom, string drawer, string dashboard)
        {
            using var data = new TempFolder();
            // The sign-in through the server settings opens the idiom's dashboard (the iPad's own, with its drawer filled).
            using (var host = new HostProcess(data.Path, _server.CertificateBundle, "--platform", "iOS", "--idiom", idiom))
            {
                VesselSignInTests.ConfigureServer(host, "master.aurora", "Aurora#2024");
                host.Expect("^done: ConnectCommand");
                Assert.Equal(dashboard, host.Page());
                if (idiom == "Tablet")
                {
                    // The iPad drawer must be opened before its entries are tapped.
                    host.Ask("do ToggleDrawerCommand", "^done: ");
                    Assert.Equal("True", host.Show("DrawerViewModel.IsDrawerOpen"));
                    // The info icon of Export Report to File tells what it is for.
                    host.Ask("tap listView[5].ShowInfoPopupCommand", "^tapped: ");
                    Assert.StartsWith("This option should be used", host.Show("Message"));
                    host.Ask("tap CloseCommand", "^tapped: ");
                }
                Drawer(host, drawer, dashboard, true);
            }
            // The token service goes away: its port is one where nothing listens.
            var settings = new SettingService(new DbConnection(data.Path));
            var port = settings.GetSetting("TokenServicePort").Result;
            // Port "1" is written between host runs, so the next host's token call finds nothing
            // listening.
            port.SettingValue = "1";
            settings.UpdateSetting(port).Wait();
            using (var host = new HostProcess(data.Path, _server.CertificateBundle, "--platform", "iOS", "--idiom", idiom))
            {
                // Two lines in one send, selecting then navigating to the dashboard; loading it
                // calls the token service.
                host.Send($"set {drawer}SelectedMenu @{drawer.Replace("flyout:", "")}MenuItemsSource[0]\ndo {drawer}NavigateCommand");
                Assert.Contains("Connection refused", host.Expect("^alert: Error"));
                host.Expect("^done: ");
                // The failure is also stored as a CrashReport row.
                Assert.Contains(Database(data).Table<CrashReport>(), r => r.Exceptions.Contains("Connection refused"));
                // Entry 6 opens the error log as a PDF through the same confirm-and-open flow as
                // the reports.
                var log = Opened(host, $"set {drawer}SelectedMenu @{drawer.Replace("flyout:", "")}MenuItemsSource[6]\ndo {drawer}NavigateCommand");
                Assert.Contains("ERRORLOGS", log);
                // White space is stripped, hence "Connectionrefused".
                Assert.Contains("Connectionrefused", log);
            }
        }
    }
}
