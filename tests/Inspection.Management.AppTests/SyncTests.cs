/*
 * Runs sync scenarios against the ShortTokenServer fixture, whose tokens expire after 5 seconds. A
 * 6-second sleep therefore forces the app to renew its session before syncing. Each test drives a
 * host, then reads the local database and the server's synced/visits and synced/documents files to
 * compare what was sent. Between host runs the tests change visit fields (sync and export flags,
 * end date, stored password) so that the next host meets the case under test.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;
using Inspection.Management.Data;
using Inspection.Management.Data.LocalDBOEntities;
using Inspection.Management.Models;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Models.Entities.Dbo;
using Xunit;
using static Inspection.Management.Tests.PlanInspectionTests;

namespace Inspection.Management.Tests
{
    /// <summary>A visit synced to the server with its photographs, the sync's refusals and the session renewed on 401, on a server whose tokens last 5 seconds.</summary>
    [Collection("short-token server")]
    public class SyncTests
    {
        /// <summary>
        /// The short-token fixture of its own collection, shared by these tests.
        /// </summary>
        private readonly ShortTokenServer _server;

        public SyncTests(ShortTokenServer server) => _server = server;

        [Fact]
        public void On_the_desktop_a_visit_synced_after_its_token_expired_reaches_the_server_with_its_values_and_photos_and_ends_completed()
        {
            using var data = new TempFolder();
            using (var host = new HostProcess(data.Path, _server.CertificateBundle))
            {
                PlanVisit(host);
                InspectFirstSectionWithFinding(host);
                // The file picker is answered with a photo path from FindingsTests.Photo.
                host.Ask("tap AddFindings_ImageListVIew[0]", "^file-picker: ");
                host.Ask(FindingsTests.Photo(data), "^tapped: ");
                host.Ask("tap SaveButton", "^tapped: ");
                host.Ask("tap PhotographsTabHeader", "^tapped: ");
                // A second photo, this one on the photographs tab.
                host.Ask("tap ImageListVIew[1]", "^file-picker: ");
                host.Ask(FindingsTests.Photo(data), "^tapped: ");
                host.Ask("do SaveCommand", "^done: ");
                host.Ask("back", "^back: now on DashboardUwpPage");

                // The current session token, stored in the "vsid" setting.
                var token = OfficeSignInTests.Setting(data.Path, "vsid");
                // Longer than the server's 5-second token life, so the sync's first call is
                // refused and the session is renewed.
                Thread.Sleep(6000);
                // The plan has no end date: "No" leaves the edit aside and goes on to the sync.
                host.Send("do NavigateSyncDataCommand @OngoingInspection[0]");
                host.Expect("^alert: Confirm \\| The inspection details are missing.");
                // "No" skips editing the missing end date and goes on to sync.
                host.Ask("no", "^done: ");
                host.Send("do SyncInspectionDataCommand");
                Assert.Contains("The inspection data and documents have been synced.", host.Expect("^alert: Success"));
                host.Expect("^done: SyncInspectionDataCommand");
                // A different stored token proves the session was renewed.
                Assert.NotEqual(token, OfficeSignInTests.Setting(data.Path, "vsid"));
            }

            var visit = Database(data).Table<VesVisit>().Single(v => v.ReportStatus == "Completed");
            Assert.True(visit.IsDataSynced && visit.IsDocumentSynced);
            var stored = File.ReadAllText(Path.Combine(_server.DataFolder, "synced", "visits", visit.VstID));
            var finding = Database(data).Table<RiskManDefic>().Single(f => f.VstId == visit.VstID);
            // The server's stored visit carries the answer, the finding text and the finding's
            // server id as recorded locally.
            foreach (var value in new[] { "\"vsD_TextAnswer\":\"Plating sound\"", "\"deF_Details\":\"Cracked hatch cover seal\"", $"\"deF_ID\":\"{finding.DefId_Db}\"" })
                Assert.Contains(value, stored);
            // Maps each app reference id to the id the server assigned.
            var serverIds = JsonDocument.Parse(stored).RootElement.GetProperty("vesInspectionSectionDetailsList").EnumerateArray()
                .ToDictionary(d => d.GetProperty("vsD_App_RefID").GetString(), d => d.GetProperty("vsD_ID").GetString());
            var synced = Database(data).Table<VESInspectionSectionDetails>().Where(d => d.Vsd_ID_DB != null).ToList();
            Assert.Contains(synced, d => d.TextAnswer == "Plating sound");
            // Every locally stored server id must match what the server stored for that row. A row
            // whose VsdId the server lacks throws on the lookup.
            Assert.All(synced, d => Assert.Equal(serverIds[d.VsdId], d.Vsd_ID_DB));
            var documents = Database(data).Table<DocAttachment>().Where(d => d.VstId == visit.VstID).ToList();
            // The finding's photo and the photographs tab photo.
            Assert.Equal(2, documents.Count);
            // Upload times are stored as day-month-year on a 24-hour clock.
            Assert.All(documents, d => Assert.InRange(DateTime.ParseExact(d.DocUploadEndTime, "dd-MM-yy HH:mm:ss:ff", CultureInfo.InvariantCulture), DateTime.Now.AddHours(-1), DateTime.Now));
            // The server stores each document's bytes under its server DAT id.
            Assert.All(documents, d => Assert.Equal(Convert.FromBase64String(d.DocInString), File.ReadAllBytes(Path.Combine(_server.DataFolder, "synced", "documents", d.Dat_Id_DB))));

            // A copy of the visit left on a device it was exported from (its photographs pending there, without the server's DAT
            // ids) is marked synced by the dashboard's check.
            foreach (var document in documents)
            {
                // Clears the server ids and sync flags, so the photos look pending again.
                document.Dat_Id_DB = null;
                document.IsDBSync = false;
                Database(data).Update(document);
            }
            visit.ReportStatus = "Ongoing";
            visit.IsDataSynced = false;
            // The visit is made ongoing and unsynced but open to the synced check.
            visit.IsSyncedCheckApplicable = true;
            Database(data).Update(visit);
            // Starting a host runs the dashboard's check, which marks the visit with status
            // "Syncd" and IsDataSynced.
            using (new HostProcess(data.Path, _server.CertificateBundle))
                Assert.Equal(("Syncd", true), Database(data).Table<VesVisit>().Where(v => v.VstID == visit.VstID).Select(v => (v.ReportStatus, v.IsDataSynced)).Single());
        }

        [Fact]
        public void On_the_desktop_the_sync_in_a_visits_row_menu_sends_it_to_the_server()
        {
            using var data = new TempFolder();
            using (var host = new HostProcess(data.Path, _server.CertificateBundle))
            {
                PlanVisit(host);
                // Opens the row's action menu before using its sync entry.
                host.Ask("tap OngoingInspectionList[0].ShowAcionsCommand", "^tapped: ");
                host.Send("tap OngoingInspectionList[0].NavigateSyncDataCommand");
                host.Expect("^alert: Confirm \\| The inspection details are missing.");
                host.Ask("no", "^tapped: ");
                // Sync runs from the popup's button once the missing details prompt is declined.
                host.Send("tap SyncInspectionDataButton");
                host.Expect("^alert: Success");
                host.Expect("^tapped: SyncInspectionDataButton");
            }
            var visit = Database(data).Table<VesVisit>().Single(v => v.ReportStatus == "Completed");
            Assert.True(File.Exists(Path.Combine(_server.DataFolder, "synced", "visits", visit.VstID)));
        }

        [Fact]
        public void On_the_desktop_a_visits_row_menu_offers_its_documents_sync_only_once_its_data_is_synced()
        {
            using var data = new TempFolder();
            using (var host = new HostProcess(data.Path, _server.CertificateBundle))
            {
                PlanVisit(host);
                host.Ask("tap OngoingInspectionList[0].ShowAcionsCommand", "^tapped: ");
                // Before the data sync the documents entry is hidden, so the tap ends in an error
                // line.
                Assert.EndsWith("is hidden.", host.Ask("tap OngoingInspectionList[0].SyncDocumentCommand", "^(tapped|error): "));
            }
            var visit = Database(data).Table<VesVisit>().Single(v => v.ReportStatus == "Ongoing");
            Assert.False(visit.IsDataSynced || visit.IsDocumentSynced);
            // Only the data flag changes, so the next run sees the documents sync as allowed.
            visit.IsDataSynced = true;
            Database(data).Update(visit);
            using (var host = new HostProcess(data.Path, _server.CertificateBundle))
            {
                host.Ask("tap OngoingInspectionList[0].ShowAcionsCommand", "^tapped: ");
                host.Send("tap OngoingInspectionList[0].SyncDocumentCommand");
                host.Expect("^alert: Success");
                host.Expect("^tapped: ");
            }
            // The documents sync completes the visit.
            Assert.Equal(("Completed", true), Database(data).Table<VesVisit>().Where(v => v.VstID == visit.VstID).Select(v => (v.ReportStatus, v.IsDocumentSynced)).Single());
        }

        [Fact]
        public void On_a_phone_a_visit_lacking_its_end_date_offers_the_edit_an_exported_one_is_not_synced_and_a_vessel_user_cannot_sync_another_vessels_visit()
        {
            using var data = new TempFolder();
            using (var host = new HostProcess(data.Path, _server.CertificateBundle, "--platform", "Android"))
            {
                // The visit is planned by the first vessel's user.
                PlanVisit(host, "officer.gannet", "Gannet#2024");
                host.Send("do NavigateSyncDataCommand @OngoingInspection[0]");
                Assert.Contains("The inspection details are missing.", host.Expect("^alert: Confirm"));
                // "Yes" opens the visit's edit page instead of syncing.
                host.Send("yes");
                host.Expect("^done: ");
                Assert.Equal("MainSectionAndroidPage", host.Page());
            }
            var visit = Database(data).Table<VesVisit>().Single();
            // With an end date set the prompt no longer appears; the export flag then keeps the
            // sync popup closed.
            visit.VstTodate = visit.VstFromDate;
            visit.IsExporteddata = true;
            Database(data).Update(visit);
            using (var host = new HostProcess(data.Path, _server.CertificateBundle, "--platform", "Android"))
            {
                host.Ask("do NavigateSyncDataCommand @OngoingInspection[0]", "^done: ");
                Assert.Equal("False", host.Show("IsDataSyncPopupOpen"));
            }
            // Cleared, so the refusal below comes from the signed-in vessel.
            visit.IsExporteddata = false;
            Database(data).Update(visit);
            using (var host = new HostProcess(data.Path, _server.CertificateBundle, "--platform", "Android"))
            {
                // Drawer entry 8 with its confirmation; the steps after it sign in as a user of
                // another vessel.
                host.Ask("set flyout:SelectedMenu @MenuItemsSource[8]", "SelectedMenu = ");
                host.Send("do flyout:NavigateCommand");
                host.Ask("yes", "^done: ");
                host.Ask("do VesselUserClickCommand true", "^done: ");
                host.Ask("set Username.Value officer.tern", "^Username");
                host.Ask("set Password.Value Tern#2024", "^Password");
                host.Ask("do LoginCommand", "^done: ");
                host.Send("do NavigateSyncDataCommand @OngoingInspection[0]");
                // The visit belongs to a different vessel than the signed-in user's, so sync is
                // refused with this exact alert.
                Assert.Equal("alert: Failed | The inspection of Northern Gannet cannot be synced while you are signed in for Northern Tern. | [OK]", host.Expect("^alert: "));
                Assert.Equal("False", host.Show("IsDataSyncPopupOpen"));
            }
            // Nothing reached the server in any of the three cases.
            Assert.False(File.Exists(Path.Combine(_server.DataFolder, "synced", "visits", visit.VstID)));
        }

        [Fact]
        public void A_failed_renewal_logs_the_vessel_user_out_with_the_apps_message()
        {
            using var data = new TempFolder();
            using (var host = new HostProcess(data.Path, _server.CertificateBundle, "--platform", "Android"))
            {
                VesselSignInTests.ConfigureServer(host, "master.aurora", "Aurora#2024");
                host.Expect("^done: ConnectCommand");
            }
            var settings = new SettingService(new DbConnection(data.Path));
            var password = settings.GetSetting("password").Result;
            // The stored password is replaced, so renewal with it must fail.
            password.SettingValue = "no longer valid";
            settings.UpdateSetting(password).Wait();
            // Waits past the 5-second token life, so the next host must renew.
            Thread.Sleep(6000);
            using (var host = new HostProcess(data.Path, _server.CertificateBundle, "--platform", "Android"))
            {
                // The failed renewal signs the user out to the login page, records
                // TokenRefreshFailed and removes the stored token.
                Assert.Equal("LoginPage", host.Page());
                Assert.Contains(Database(data).Table<CrashReport>(), r => r.LogName == "TokenRefreshFailed");
                Assert.Null(OfficeSignInTests.Setting(data.Path, "vsid"));
            }
        }
    }
}
