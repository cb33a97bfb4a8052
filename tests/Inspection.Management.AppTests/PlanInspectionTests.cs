/*
 * Drives the host process through signing in and planning a visit, then checks what the pages show
 * and reads the app's SQLite database directly. PlanVisit and InspectFirstSectionWithFinding are
 * shared steps that other test classes call with a started host. Date answers a date picker by
 * sending the date as the next input line. Each test gets its own TempFolder and host, so its
 * database starts empty.
 */
using System.Linq;
using Inspection.Management.Data;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Models.Entities.Dbo;
using Xunit;

namespace Inspection.Management.Tests
{
    /// <summary>Planning a visit and downloading its template from the dashboards, then editing and deleting it.</summary>
    [Collection("server")]
    public class PlanInspectionTests
    {
        /// <summary>
        /// Supplies the certificate bundle that each host process needs to reach the server.
        /// </summary>
        private readonly ServerProcess _server;

        public PlanInspectionTests(ServerProcess server) => _server = server;

        /// <summary>
        /// A new connection on each call, so each query sees what the host has written up to that
        /// point.
        /// </summary>
        internal static SQLite.SQLiteConnection Database(TempFolder data) => new DbConnection(data.Path).Connection;

        /// <summary>
        /// The command opens a picker that reads the next input line; an empty line leaves the date
        /// unset, which the refusal tests rely on.
        /// </summary>
        internal static void Date(HostProcess host, string command, string date)
        {
            host.Send("do " + command);
            host.Send(date);
            // Naming the command after done keeps a reply to an earlier command from matching.
            host.Expect("^done: " + command);
        }

        /// <summary>Signs a vessel user (master.aurora) in and plans an Annual Condition Survey in Rotterdam, through to the download's Continue.</summary>
        internal static void PlanVisit(HostProcess host, string user = "master.aurora", string password = "Aurora#2024")
        {
            // Waits for the sign-in's done line before the dashboard's commands are sent.
            VesselSignInTests.ConfigureServer(host, user, password);
            host.Expect("^done: ConnectCommand");
            host.Ask("do NavigatePlanInspectionCommand", "^done: ");
            Assert.Equal("AddEditPlanInspectionPage", host.Page());
            // The second inspection type is the one tied to template TPL000000201, which the next
            // line checks.
            host.Ask("set SelectedInspectionType @InspectionTypeList[1]", "^SelectedInspectionType = ");
            Assert.Contains("TplId=TPL000000201", host.Show("SelectedTemplate"));
            Date(host, "SelectStartDateCommand", "2027-01-10");
            host.Ask("set WherePortLookup.SearchText rott", "^WherePortLookup.SearchText = ");
            host.Ask("do WherePortLookup.SelectedItemCommand @WherePortLookup.PortList[0]", "^done: ");
            host.Ask("do WherePortLookup.SelectCommand", "^done: ");
            host.Ask("set SelectedActivityType @ActivityList[0]", "^SelectedActivityType = ");
            // Send, then two Expects: the save's alert comes out before its done line, and Ask
            // would wait only for one of them.
            host.Send("do SaveCommand");
            Assert.Contains("The inspection has been planned.", host.Expect("^alert: "));
            host.Expect("^done: SaveCommand");
            // The template download must be complete before Continue leads back to the dashboard.
            Assert.Equal("100", host.Show("DownloadTemplateViewModel.OverAllDownloadedPercentage"));
            host.Ask("do DownloadTemplateViewModel.ContinueCommand", "^done: ");
        }

        /// <summary>On the desktop, opens the visit's first section, rates it, answers two questions and fills a new finding with its due date (left open).</summary>
        internal static void InspectFirstSectionWithFinding(HostProcess host)
        {
            // @ListItemSource[0] passes the first section row as the command's parameter.
            host.Ask("do NavigateMainSectionCommand @OngoingInspection[0]", "^done: ");
            host.Ask("do NavigateInspectionPageCommand @ListItemSource[0]", "^done: ");
            host.Ask("set GeneralTabViewModel.SelectedGeneralCondition @GeneralTabViewModel.InspectionScaleList[0]", "^General");
            host.Ask("set QuestionsTabItemViewModel.QuestionsList[0].SelectedYesNoIndex 0", "^Questions");
            host.Ask("set QuestionsTabItemViewModel.QuestionsList[1].Details.TextAnswer Plating sound", "^Questions");
            host.Ask("do FindingsTabItemViewModel.AddFindingsCommand", "^done: ");
            // Each entry is a property path and a value, and list items are picked by index. The
            // pattern accepts any reply that starts with a word character.
            foreach (var list in new[] { "Type @TypeList[0]", "AssignTo @AssignToList[0]", "SystemArea @SystemAreaList[0]", "FindingDetail.Details Cracked hatch cover seal" })
                host.Ask("set " + list, "^\\w");
            // The finding's due date is picked last, and the finding is not saved.
            Date(host, "SelectDateCommand", "2027-02-01");
        }

        /// <summary>
        /// Plans a visit, then checks the ids the server assigned and the downloaded rows. It edits
        /// the end date, clears the start date to get a refusal, and deletes the visit.
        /// </summary>
        [Fact]
        public void A_visit_planned_on_the_desktop_gets_the_servers_key_and_its_template_then_is_edited_refused_without_a_start_date_and_deleted()
        {
            using var data = new TempFolder();
            using var host = new HostProcess(data.Path, _server.CertificateBundle);
            PlanVisit(host);
            Assert.Equal("DashboardUwpPage", host.Page());
            Assert.Equal("1", host.Show("OngoingInspectionCount"));

            var visit = Database(data).Table<VesVisit>().Single(v => !v.IsDeleted);
            // The key comes from the server: VST followed by nine digits.
            Assert.Matches("^VST[0-9]{9}$", visit.VstID);
            Assert.Equal(("Ongoing", "VESL00000101", "PRT000000001"), (visit.ReportStatus, visit.VesId, visit.FromPortId));
            Assert.True(visit.IsTemplateDownloaded && visit.IsHierarchyDownloaded && visit.IsPreviousInspectionDownloaded);
            Assert.Contains(Database(data).Table<VESInspectionSection>(), s => s.VstId == visit.VstID);
            Assert.Contains(Database(data).Table<InspectionTemplateSectionDetails>(), d => d.QuestionType != null);
            // The previous visit's sections are downloaded too, under its own key.
            Assert.NotNull(visit.VstIdPrevious);
            Assert.Contains(Database(data).Table<VESInspectionSection>(), s => s.VstId == visit.VstIdPrevious);

            host.Ask("do UpcomingEditInspectionCommand @OngoingInspection[0]", "^done: ");
            Date(host, "SelectEndDateCommand", "2027-01-20");
            host.Send("do SaveCommand");
            Assert.Contains("The inspection has been updated.", host.Expect("^alert: "));
            host.Expect("^done: SaveCommand");
            var edited = Database(data).Table<VesVisit>().Single(v => !v.IsDeleted);
            // Editing keeps the same key and changes only the end date.
            Assert.Equal((visit.VstID, new System.DateTime(2027, 1, 20)), (edited.VstID, edited.VstTodate));

            host.Ask("do UpcomingEditInspectionCommand @OngoingInspection[0]", "^done: ");
            // An empty answer clears the start date, so the save below is refused and the page
            // stays open.
            Date(host, "SelectStartDateCommand", "");
            host.Send("do SaveCommand");
            Assert.Contains("Fill in all mandatory fields.", host.Expect("^alert: "));
            host.Expect("^done: SaveCommand");
            Assert.Equal("AddEditPlanInspectionPage", host.Page());
            host.Ask("back", "^back: ");

            // The delete first asks for confirmation; yes is sent as the next input line.
            host.Send("do DeleteInspectionCommand @OngoingInspection[0]");
            host.Expect("^alert: Confirm");
            host.Send("yes");
            host.Expect("^done: DeleteInspectionCommand");
            Assert.Equal("0", host.Show("OngoingInspectionCount"));
            // The visit and its sections are both removed from the database.
            Assert.DoesNotContain(Database(data).Table<VesVisit>(), v => v.VstID == visit.VstID);
            Assert.DoesNotContain(Database(data).Table<VESInspectionSection>(), s => s.VstId == visit.VstID);
        }

        /// <summary>
        /// With the second type, the 12-month interval is added to the end date, so the next visit
        /// falls a year after it. Switching to the first type shows 6 Months and clears the next
        /// visit. Sailing and in port each clear the other's port choices.
        /// </summary>
        [Fact]
        public void The_plan_form_derives_the_next_visit_from_a_mandatory_type_keeps_one_location_and_refuses_dates_out_of_order()
        {
            using var data = new TempFolder();
            using var host = new HostProcess(data.Path, _server.CertificateBundle);
            VesselSignInTests.ConfigureServer(host, "master.aurora", "Aurora#2024");
            host.Expect("^done: ConnectCommand");
            host.Ask("do NavigatePlanInspectionCommand", "^done: ");
            host.Ask("set SelectedInspectionType @InspectionTypeList[1]", "^SelectedInspectionType = ");
            Date(host, "SelectStartDateCommand", "2027-01-10");
            Date(host, "SelectEndDateCommand", "2027-01-31");
            Assert.Equal(("12 Months", "2028-01-31 00:00:00"), (host.Show("DefaultInterval"), host.Show("NextVisitDueDate")));
            host.Ask("set SelectedInspectionType @InspectionTypeList[0]", "^SelectedInspectionType = ");
            Assert.Equal(("6 Months", "(null)"), (host.Show("DefaultInterval"), host.Show("NextVisitDueDate")));

            host.Ask("set WherePortLookup.SearchText port", "^WherePortLookup.SearchText = ");
            host.Ask("do WherePortLookup.SelectedItemCommand @WherePortLookup.PortList[0]", "^done: ");
            host.Ask("set SelectedActivityType @ActivityList[0]", "^SelectedActivityType = ");
            host.Ask("tap SailingCheckBox", "^tapped: ");
            // Tapping Sailing clears InPort, the where-port and the activity.
            Assert.Equal(("False", "(null)", "(null)"), (host.Show("InPort"), host.Show("WherePortLookup.SelectedItem"), host.Show("SelectedActivityType")));
            host.Ask("set FromPortLookup.SearchText port", "^FromPortLookup.SearchText = ");
            host.Ask("do FromPortLookup.SelectedItemCommand @FromPortLookup.PortList[0]", "^done: ");
            host.Ask("tap InPortCheckBox", "^tapped: ");
            // Tapping InPortCheckBox again clears IsSailing and the from-port.
            Assert.Equal(("True", "False", "(null)"), (host.Show("InPort"), host.Show("IsSailing"), host.Show("FromPortLookup.SelectedItem")));

            // Once an end date is set the picker starts at the start date, so a first pick is what can come before it.
            Date(host, "SelectEndDateCommand", "");
            // The end now falls five days before the start.
            Date(host, "SelectEndDateCommand", "2027-01-05");
            // No done line is awaited after this refused save; the next commands are sent straight
            // away.
            host.Send("do SaveCommand");
            Assert.Contains("The end date cannot be before the start date.", host.Expect("^alert: "));
            Date(host, "SelectEndDateCommand", "2027-01-20");
            Date(host, "SelectNextVisitDateCommand", "2027-01-20");
            host.Send("do SaveCommand");
            Assert.Contains("The next visit cannot be before the end date.", host.Expect("^alert: "));
            host.Expect("^done: SaveCommand");
            // Neither save stores a visit, so the table stays empty.
            Assert.Empty(Database(data).Table<VesVisit>());
        }

        /// <summary>
        /// The phone heads open their own dashboards after planning; each platform gets its own
        /// host and data folder.
        /// </summary>
        [Theory]
        [InlineData("Android", "DashBoardAndroidPage")]
        [InlineData("iOS", "DashBoardPage")]
        public void A_phone_dashboard_lists_a_visit_planned_there(string platform, string dashboard)
        {
            using var data = new TempFolder();
            using var host = new HostProcess(data.Path, _server.CertificateBundle, "--platform", platform);
            PlanVisit(host);
            Assert.Equal(dashboard, host.Page());
            Assert.Equal("1", host.Show("OngoingInspectionCount"));
        }
    }
}
