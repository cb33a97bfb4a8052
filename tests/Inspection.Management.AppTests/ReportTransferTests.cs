/*
 * Tests moving a visit between app instances, each a separate host process with its own data
 * folder, all talking to the shared server fixture. A visit is planned on one host, then exported
 * to a text file or sent over USB, and received by another host. The test then opens each folder's
 * SQLite database directly and compares the VstID, ReportStatus and transfer flags it finds.
 * Commands are written to a host as lines, and the test waits for reply lines matching a pattern;
 * a command counts as finished at its "done:" line. The USB tests set MEDIADEVICES_DEVICES for the
 * whole test process and clear it in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Inspection.Management.Data;
using Inspection.Management.Models.Entities.Dbo;
using Xunit;

namespace Inspection.Management.Tests
{
    /// <summary>A visit exported to a text file and imported, with the import's refusals; and sent between phone and desktop over USB through the desktop's transfer program (USBConnectivity).</summary>
    [Collection("server")]
    public class ReportTransferTests
    {
        /// <summary>
        /// Comes from the "server" collection fixture, so every test in the collection shares one
        /// server and its DataFolder, including any marker files a test leaves there.
        /// </summary>
        private readonly ServerProcess _server;

        public ReportTransferTests(ServerProcess server) => _server = server;

        /// <summary>
        /// Opens the folder's database and skips soft-deleted visits. With vstId null,
        /// SingleOrDefault returns the only visit, or null if there is none, and throws if there
        /// are several. ToList comes first, so the vstId check runs in memory over the loaded rows.
        /// </summary>
        private static VesVisit Visit(string data, string vstId = null)
            => new DbConnection(data).Connection.Table<VesVisit>().Where(v => !v.IsDeleted).ToList().SingleOrDefault(v => vstId == null || v.VstID == vstId);

        /// <summary>Waits until the condition holds (the other process may hold the database a moment).</summary>
        private static void WaitFor(Func<bool> condition)
        {
            // The sleep sits in the loop's increment, so the first check runs at once; after that
            // the condition is polled every 300 ms for up to 60 s.
            for (var end = DateTime.UtcNow.AddSeconds(60); ; Thread.Sleep(300))
            {
                // A SQLiteException while the other host is writing counts as "not yet" and the
                // loop polls again. Any other exception from the condition ends the test.
                try { if (condition()) return; } catch (SQLite.SQLiteException) { }
                // The deadline is checked only after a failed condition, so a condition that
                // becomes true at the last poll still passes. The loop ends only by returning or
                // by this assertion failing.
                Assert.True(DateTime.UtcNow < end, "timed out");
            }
        }

        /// <summary>
        /// Platform defaults to "UWP", the desktop. The method returns only after ConnectCommand
        /// has reported done, so callers start on a host that has finished connecting to the
        /// server.
        /// </summary>
        private HostProcess SignedIn(string data, string platform = "UWP")
        {
            // The bundle holds the server's own CA, so the host accepts the server's certificate.
            var host = new HostProcess(data, _server.CertificateBundle, "--platform", platform);
            VesselSignInTests.ConfigureServer(host, "master.aurora", "Aurora#2024");
            host.Expect("^done: ConnectCommand");
            return host;
        }

        /// <summary>Exports the desktop's visit from the dashboard and returns the file's path.</summary>
        private static string Export(HostProcess desktop)
        {
            // The "0" is queued straight after the command and answers the action sheet the export
            // shows, choosing its first option.
            desktop.Send("do ExportInspectionCommand @OngoingInspection[0]");
            desktop.Send("0");
            // The path is cut out of the sheet text, e.g. "Data Exported in /t/a.txt successfully"
            // gives "/t/a.txt".
            var file = Regex.Match(desktop.Expect("^action-sheet: "), "Data Exported in (.*) successfully").Groups[1].Value;
            desktop.Expect("^done: ExportInspectionCommand");
            return file;
        }

        /// <summary>
        /// Sends a command plus the one line it then asks for, such as a file path. It returns the
        /// full "alert: ..." line and waits for "done:" so the host is idle before the next
        /// command.
        /// </summary>
        private static string Answer(HostProcess host, string command, string line)
        {
            host.Send("do " + command);
            host.Send(line);
            var alert = host.Expect("^alert: ");
            host.Expect("^done: ");
            return alert;
        }

        /// <summary>
        /// Desktop to file, file to an empty Android phone, phone to file again from its export
        /// menu page, and finally an iPhone import of an edited copy.
        /// </summary>
        [Fact]
        public void A_visit_exported_on_the_desktop_imports_on_an_empty_phone_which_exports_it_from_its_menu_page()
        {
            using var temp = new TempFolder();
            string file, vstId;
            // The desktop host is disposed before the file is read, so its process has ended; the
            // exported file stays in the temp folder.
            using (var desktop = new HostProcess(Path.Combine(temp.Path, "desktop"), _server.CertificateBundle))
            {
                PlanInspectionTests.PlanVisit(desktop);
                vstId = Visit(Path.Combine(temp.Path, "desktop")).VstID;
                file = Export(desktop);
            }
            Assert.Contains("\"VstID\":\"" + vstId + "\"", File.ReadAllText(file));

            var phoneData = Path.Combine(temp.Path, "phone");
            // The phone's data folder is new, so the imported visit is the only visit there and
            // the count below must be 1.
            using var phone = SignedIn(phoneData, "Android");
            Assert.Contains("Inspection imported successfully", Answer(phone, "ImportNewInspectionCommand", file));
            Assert.Equal("1", phone.Show("OngoingInspectionCount"));
            Assert.Equal("Ongoing", Visit(phoneData, vstId).ReportStatus);

            // Drawer entry 5 is the export page, the same index that ReportsTests' drawer walk
            // uses for its export page.
            phone.Ask("set flyout:SelectedMenu @MenuItemsSource[5]", "^flyout:SelectedMenu = ");
            phone.Ask("do flyout:NavigateCommand", "^done: ");
            // The visit is selected first because the export command below is sent without an
            // argument.
            phone.Ask("do SetSelectedItemCommand @OngoingInspection[0]", "^done: ");
            phone.Send("do ExportInspectionCommand");
            Assert.Contains("Data Exported in downloads folder", phone.Expect("^alert: "));
            Assert.True(Visit(phoneData, vstId).IsExporteddata);
            // The phone writes its export into its own data folder. Single requires exactly one
            // Inspection_Export_*.txt file there.
            Assert.Contains(vstId, File.ReadAllText(Directory.GetFiles(phoneData, "Inspection_Export_*.txt").Single()));

            // The iPhone's import of a visit planned without the previous visit's data saves and reports once.
            var fresh = Path.Combine(temp.Path, "fresh.txt");
            // A copy of the export with IsPreviousInspectionDownloaded flipped from true to false.
            File.WriteAllText(fresh, File.ReadAllText(file).Replace("\"IsPreviousInspectionDownloaded\":true", "\"IsPreviousInspectionDownloaded\":false"));
            using var iphone = SignedIn(Path.Combine(temp.Path, "iphone"), "iOS");
            iphone.Send("do ImportNewInspectionCommand");
            iphone.Send(fresh);
            Assert.Contains("Inspection imported successfully", iphone.Expect("^alert: "));
            // The pattern matches either an alert or a done line. A second "Inspection imported"
            // alert would arrive before done and fail StartsWith, which is how a single report is
            // proven.
            Assert.StartsWith("done: ", iphone.Expect("^(alert|done): "));
        }

        /// <summary>
        /// One planned and exported desktop visit; each case imports a changed copy of the export
        /// and checks the refusal alert.
        /// </summary>
        [Fact]
        public void The_import_refuses_a_file_without_vessel_details_of_another_customer_of_another_app_flavour_or_already_synced()
        {
            using var temp = new TempFolder();
            using var desktop = new HostProcess(Path.Combine(temp.Path, "desktop"), _server.CertificateBundle);
            PlanInspectionTests.PlanVisit(desktop);
            var vstId = Visit(Path.Combine(temp.Path, "desktop")).VstID;
            var text = File.ReadAllText(Export(desktop));
            string Import(string command, string content)
            {
                // A new GUID file name for each case, so no case reads another case's file.
                var file = Path.Combine(temp.Path, Guid.NewGuid() + ".txt");
                File.WriteAllText(file, content);
                return Answer(desktop, command, file);
            }

            Assert.Contains("Incorrect file format", Import("ImportNewInspectionCommand", "a note"));
            // Only the CustomerId changes, from "1" to "6", so the refusal comes from the customer
            // check.
            Assert.Contains("This inspection is not of", Import("ImportNewInspectionCommand", text.Replace("\"CustomerId\":\"1\"", "\"CustomerId\":\"6\"")));
            // This case re-imports onto the existing ongoing visit, with only the
            // CurrentAppVersion text changed.
            Assert.Contains("not same as current app version", Import("ImportInspectionCommand @OngoingInspection[0]", text.Replace("\"CurrentAppVersion\":\"v.1.0.0\"", "\"CurrentAppVersion\":\"v-d.1.0.0\"")));
            // Creates an empty file named by the VstID under the server's synced/visits folder,
            // where SyncTests finds synced visits. Dispose closes the handle at once.
            File.Create(Path.Combine(Directory.CreateDirectory(Path.Combine(_server.DataFolder, "synced", "visits")).FullName, vstId)).Dispose();
            // The text is the unchanged export, so this refusal comes only from the marker file.
            Assert.Contains("This inspection is already synced", Import("ImportNewInspectionCommand", text));
        }

        /// <summary>
        /// Each row gives the phone platform, that platform's selector for the visit, and the
        /// desktop command that receives from it.
        /// </summary>
        [Theory]
        [InlineData("Android", "@OngoingInspection[0]", "ImportFromAndroidDeviceCommand")]
        [InlineData("iOS", "@OngoingInspection[0][0]", "ImportiostouwpInspcCommand")]
        public void A_visit_sent_from_a_phone_over_usb_arrives_on_the_desktop_through_the_transfer_program(string platform, string visit, string receive)
        {
            using var temp = new TempFolder();
            string phoneData = Path.Combine(temp.Path, "phone"), desktopData = Path.Combine(temp.Path, "desktop");
            using var phone = new HostProcess(phoneData, _server.CertificateBundle, "--platform", platform);
            PlanInspectionTests.PlanVisit(phone);
            var vstId = Visit(phoneData).VstID;
            // The Android phone on the desktop's cable is the phone's data folder (the MediaDevices stand-in).
            Environment.SetEnvironmentVariable("MEDIADEVICES_DEVICES", "Pixel=" + phoneData);
            try
            {
                // Started only now, after the variable is set; earlier hosts would not see the
                // device.
                using var desktop = SignedIn(desktopData);
                phone.Send("do ExportToUSBInspectionCommand " + visit);
                // Confirms the send prompt.
                phone.Send("yes");
                phone.Expect("^done: ExportToUSBInspectionCommand");
                desktop.Ask("do " + receive, "^done: ");
                // The ?. keeps polling while the visit is not yet in the desktop database, because
                // null never equals "Ongoing".
                WaitFor(() => Visit(desktopData, vstId)?.ReportStatus == "Ongoing");
                // The phone's IsUsbdatatransfer flag is also polled, since it is set in the
                // phone's own database while the transfer runs.
                WaitFor(() => Visit(phoneData, vstId).IsUsbdatatransfer);
            }
            finally
            {
                // Runs even when an assertion fails, because the variable is process-wide and
                // would otherwise reach later tests.
                Environment.SetEnvironmentVariable("MEDIADEVICES_DEVICES", null);
            }
        }

        [Fact]
        public void A_receive_from_an_android_phone_that_sent_nothing_does_not_tell_the_phone_it_was_received()
        {
            using var temp = new TempFolder();
            // The phone exposes a Transfer folder with nothing in it.
            var transfer = Directory.CreateDirectory(Path.Combine(temp.Path, "phone", "Transfer")).FullName;
            Environment.SetEnvironmentVariable("MEDIADEVICES_DEVICES", "Pixel=" + Path.Combine(temp.Path, "phone"));
            try
            {
                using var desktop = SignedIn(Path.Combine(temp.Path, "desktop"));
                desktop.Send("do ImportFromAndroidDeviceCommand");
                // Waits for the transfer program's own end-of-receive log line instead of done.
                desktop.Expect("^usb: USBConnectivity Receive ended");
                // With nothing received, no InspectionReportComplete.txt is written back to the
                // phone.
                Assert.False(File.Exists(Path.Combine(transfer, "InspectionReportComplete.txt")));
            }
            finally
            {
                Environment.SetEnvironmentVariable("MEDIADEVICES_DEVICES", null);
            }
        }

        /// <summary>
        /// The reverse direction: desktop to iPhone.
        /// </summary>
        [Fact]
        public void A_visit_sent_from_the_desktop_over_usb_arrives_on_an_iphone()
        {
            using var temp = new TempFolder();
            string phoneData = Path.Combine(temp.Path, "phone"), desktopData = Path.Combine(temp.Path, "desktop");
            using var desktop = new HostProcess(desktopData, _server.CertificateBundle);
            PlanInspectionTests.PlanVisit(desktop);
            var vstId = Visit(desktopData).VstID;
            using var phone = SignedIn(phoneData, "iOS");
            // The phone's receive command finishes before the desktop sends anything.
            phone.Ask("do ImportiostouwpInspcCommand", "^done: ");
            desktop.Send("do ExportToUSBInspectionCommand @OngoingInspection[0]");
            desktop.Send("yes");
            desktop.Expect("^done: ExportToUSBInspectionCommand");
            WaitFor(() => Visit(phoneData, vstId)?.ReportStatus == "Ongoing");
            // The desktop marks its copy with the uwp-to-ios transfer flag.
            WaitFor(() => Visit(desktopData, vstId).IsUsbdatatransferuwptoios);
            // The template's answer names arrive whole, "°C" included.
            Assert.Contains(new DbConnection(phoneData).Connection.Table<Model.Entities.Dbo.QuestionAnswerListLibraryDbo>().ToList(), a => a.QalName == "Within 30 °C");
        }
    }
}
