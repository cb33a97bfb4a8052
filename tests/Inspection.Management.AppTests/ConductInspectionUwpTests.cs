/*
 * Drives a running app host through its text commands to test conducting a planned visit on the
 * desktop, reading the app's state back with Show and the stored rows with Database(data). Each
 * test gets a fresh TempFolder and a HostProcess started with the shared server's certificate
 * bundle, and it plans a visit with PlanInspectionTests.PlanVisit before it calls Open. Ask sends
 * a command and waits for a reply that matches its pattern. Send followed by Expect is used where
 * an alert arrives before the command finishes, so that the test can read the alert or answer it.
 */
using System.Linq;
using Inspection.Management.Data;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Models.Entities.Dbo;
using Xunit;
using static Inspection.Management.Tests.PlanInspectionTests;

namespace Inspection.Management.Tests
{
    /// <summary>Conducting a visit on the desktop: its section overview, pending filters, comments, search, summary and the copy of the previous visit.</summary>
    [Collection("server")]
    public class ConductInspectionUwpTests
    {
        /// <summary>
        /// Shared fixture of the "server" collection; its CertificateBundle is passed to every
        /// HostProcess the tests start.
        /// </summary>
        private readonly ServerProcess _server;

        public ConductInspectionUwpTests(ServerProcess server) => _server = server;

        /// <summary>
        /// Needs at least one ongoing inspection, because the command targets OngoingInspection[0];
        /// it fails the test unless the desktop main-section page is shown.
        /// </summary>
        private static void Open(HostProcess host)
        {
            host.Ask("do NavigateMainSectionCommand @OngoingInspection[0]", "^done: ");
            Assert.Equal("MainSectionUWPPage", host.Page());
        }

        /// <summary>
        /// Takes the count from the second word of the list reply, so "ListItemSource: 7 items"
        /// gives 7. It then keeps each section name up to its first '-' ("A.2-Mooring Equipment"
        /// gives "A.2") and joins the codes with commas; an empty list gives "".
        /// </summary>
        private static string Sections(HostProcess host) =>
            string.Join(",", Enumerable.Range(0, int.Parse(host.Ask("list ListItemSource", "^ListItemSource: ").Split(' ')[1]))
                .Select(i => host.Show($"ListItemSource[{i}].SectionNameWithCode").Split('-')[0]));

        [Fact]
        public void A_visit_opens_on_its_sections_with_completion_counts_filters_pending_work_takes_a_comment_and_finds_sections_by_name()
        {
            using var data = new TempFolder();
            using var host = new HostProcess(data.Path, _server.CertificateBundle);
            PlanInspectionTests.PlanVisit(host);
            Open(host);
            Assert.Equal("A.1,A.2,A.3,B.1,B.2,B.3,C.1", Sections(host));
            // Parent counts read as done/total for the group ("00/03"), and child counts are read
            // per section ("00/02").
            Assert.Equal(("A-Hull and Deck", "00/03", "00/02"), (host.Show("ListItemSource[0].ParentNameWithCode"),
                host.Show("ListItemSource[0].ParentInspectionDetail.ParentLevelCount"), host.Show("ListItemSource[1].ChildLevelCount")));

            // The header collapses its group; a section with children opens its grid, a leaf does not.
            host.Ask("tap SectionListView[0]", "^tapped: ");
            Assert.Equal("A-Hull and Deck", host.Show("CurrentHeaderParentNameWithCode"));
            // A second tap on the header undoes the first, so the taps that follow hit the group's
            // rows rather than a collapsed group.
            host.Ask("tap SectionListView[0]", "^tapped: ");
            host.Ask("tap SectionListView[1]", "^tapped: ");
            Assert.Equal("MainSectionUWPPage", host.Page());
            host.Ask("tap SectionListView[2]", "^tapped: ");
            Assert.Equal("MainSectionGridviewPage", host.Page());
            host.Ask("back", "^back: ");

            // Starting pending counts as the planned visit leaves them: 6 ratings, 4 photographs,
            // 11 questions and no findings.
            Assert.Equal(("6", "4", "11", "0"), (host.Show("TotalPendingratingCount"), host.Show("TotalPendingPhotographCount"),
                host.Show("TotalPendingQuestionCount"), host.Show("TotalPendingFindingsCount")));
            // Each tuple holds the filter command's suffix, the differently spelled suffix of its
            // clear command ("rating" gives PendingratingcrossCommand) and the sections expected
            // to remain; the Findings filter expects "" because nothing is pending.
            foreach (var (filter, clear, pending) in new[] { ("Ratings", "rating", "A.1,A.2,B.1,B.2"), ("Photographs", "photos", "A.1,A.2,B.1"),
                ("Questions", "questions", "A.1,A.2,A.3,B.1,B.2,B.3"), ("Findings", "finding", "") })
            {
                host.Ask($"do Pending{filter}Command", "^done: ");
                Assert.Equal(pending, Sections(host));
                host.Ask($"do Pending{clear}crossCommand", "^done: ");
                Assert.Equal(7, Sections(host).Split(',').Length);
            }

            host.Ask("do OpenCommentsPopupCommand @ListItemSource[1].InspectionDetail.Entity", "^done: ");
            Assert.Equal("A.2-Mooring Equipment", host.Show("CommentsPopupViewModel.Title"));
            // Sent without waiting for "done", because saving an empty comment raises an alert
            // first and the popup must stay open.
            host.Send("do CommentsPopupViewModel.SaveCommand");
            Assert.Contains("Please enter the comments.", host.Expect("^alert: "));
            Assert.Equal("True", host.Show("CommentsPopupViewModel.IsPopupOpen"));
            host.Ask("set CommentsPopupViewModel.Comments Winch brakes tested", "^CommentsPopupViewModel.Comments = ");
            host.Ask("do CommentsPopupViewModel.SaveCommand", "^done: ");
            Assert.Equal("False", host.Show("CommentsPopupViewModel.IsPopupOpen"));
            // The stored remark is found through the one undeleted visit and the section row for
            // SEC000201120 whose PtrId is null.
            var visit = Database(data).Table<VesVisit>().Single(v => !v.IsDeleted);
            Assert.Equal("Winch brakes tested", Database(data).Table<VESInspectionSection>()
                .Single(s => s.VstId == visit.VstID && s.SecId == "SEC000201120" && s.PtrId == null).Remark);
            host.Ask("do OpenInfoPopupCommand @ListItemSource[0].ParentInspectionDetail.Entity", "^done: ");
            Assert.Equal(("A-Hull and Deck", "Shell plating, decks, hatches and mooring gear."),
                (host.Show("InfoDescriptionPopupViewModel.Title"), host.Show("InfoDescriptionPopupViewModel.SecDescription")));

            host.Ask("do SearchSectionCommand", "^done: ");
            host.Ask("set SearchsectionText engine", "^SearchsectionText = ");
            // Only two sections match "engine", so reading a third item gives an error reply.
            Assert.Equal(("B.1 Main Engine", "B.2 Auxiliary Engines", "error"), (host.Show("ItemSource[0].ChildSectionname"),
                host.Show("ItemSource[1].ChildSectionname"), host.Show("ItemSource[2]").Split(':')[0]));
            host.Ask("do NavigateViewQuestionsCommand @ItemSource[0]", "^done: ");
            Assert.Equal("QuestionsList: 2 items", host.Ask("list QuestionsList", "^QuestionsList: "));
            host.Ask("back", "^back: ");
            host.Ask("do ClearSearchCommand", "^done: ");
            Assert.Equal("ItemSource: 0 items", host.Ask("list ItemSource", "^ItemSource: "));
            // The upper-case text must still match at least one section, or the navigation to
            // ItemSource[0] fails.
            host.Ask("set SearchsectionText PUMP", "^SearchsectionText = ");
            host.Ask("do NavigateInspectionPageUWPCommand @ItemSource[0]", "^done: ");
            Assert.Equal("InspectionTabPage", host.Page());
        }

        [Fact]
        public void The_executive_summary_outlasts_a_restart_and_the_previous_visit_is_copied_once_with_its_ratings()
        {
            using var data = new TempFolder();
            // Disposing the first host before the second starts on the same folder is what makes
            // this a restart; the summary must come back from storage.
            using (var host = new HostProcess(data.Path, _server.CertificateBundle))
            {
                PlanInspectionTests.PlanVisit(host);
                Open(host);
                host.Ask("do NavigateSummaryCommand", "^done: ");
                host.Ask("set ExecuteSummaryViewModel.ExecutiveSummary Vessel well kept", "^ExecuteSummaryViewModel.ExecutiveSummary = ");
                host.Send("do ExecuteSummaryViewModel.SaveCommand");
                Assert.Contains("Executive summary saved successfully.", host.Expect("^alert: "));
            }
            using var again = new HostProcess(data.Path, _server.CertificateBundle);
            Open(again);
            again.Ask("do NavigateSummaryCommand", "^done: ");
            Assert.Equal("Vessel well kept", again.Show("ExecuteSummaryViewModel.ExecutiveSummary"));

            again.Ask("do CopyPrevinspectionCommand", "^done: ");
            Assert.Equal("True", again.Show("IsCopyPrevInspectionPopup"));
            // Confirming the copy shows a success alert before the command reports done, so both
            // are awaited in that order.
            again.Send("do CopyPrevInspCommand");
            Assert.Contains("Previous inspection is copied successfully", again.Expect("^alert: "));
            again.Expect("^done: ");
            // The copy fills the ratings of the first two sections, and the pending rating count
            // falls from 6 to 3.
            Assert.Equal(("SCL000201001", "SCL000201002", "3"), (again.Show("ListItemSource[0].InspectionDetail.Entity.ConditionalRating"),
                again.Show("ListItemSource[1].InspectionDetail.Entity.ConditionalRating"), again.Show("TotalPendingratingCount")));
            // A second copy of the same visit is refused with an alert.
            again.Send("do CopyPrevinspectionCommand");
            Assert.Contains("already copied", again.Expect("^alert: "));
        }

        [Fact]
        public void Without_a_previous_visit_nothing_is_copied_and_the_visit_is_edited_and_deleted_from_its_sections()
        {
            using var data = new TempFolder();
            using var host = new HostProcess(data.Path, _server.CertificateBundle);
            PlanInspectionTests.PlanVisit(host);
            // Clearing the previous-visit link before the visit is opened leaves nothing to copy.
            Database(data).Execute("update VesVisit set VST_ID_Previous = null");
            Open(host);
            host.Send("do CopyPrevinspectionCommand");
            Assert.Contains("The Previous inspection report is not available.", host.Expect("^alert: "));
            Assert.Equal("False", host.Show("IsCopyPrevInspectionPopup"));

            host.Ask("do EditInspectionCommand", "^done: ");
            Assert.Equal("AddEditPlanInspectionPage", host.Page());
            host.Ask("back", "^back: ");
            host.Send("do DeleteReportCommand");
            host.Expect("^alert: Confirm");
            // Answering "no" lets the command finish with the visit kept; its id is read
            // afterwards so the rows can be checked after the real delete.
            host.Send("no");
            host.Expect("^done: ");
            var visit = Database(data).Table<VesVisit>().Single(v => !v.IsDeleted);
            host.Send("do DeleteReportCommand");
            host.Expect("^alert: Confirm");
            host.Send("yes");
            Assert.Contains("deleted", host.Expect("^alert: "));
            host.Expect("^done: ");
            Assert.Equal("DashboardUwpPage", host.Page());
            // The delete must also remove every section row of the visit, not just hide the visit.
            Assert.DoesNotContain(Database(data).Table<VESInspectionSection>(), s => s.VstId == visit.VstID);
        }
    }
}
