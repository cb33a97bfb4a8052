/*
 * Each test runs the app as a console process against the shared server and plans a visit with
 * PlanInspectionTests.PlanVisit. It then opens that visit (OngoingInspection[0]) and switches the
 * main-section page to the rating grid or the question grid. Values are changed through view-model
 * commands and properties. The test then reads the data folder's database directly to check what
 * was stored, and leaves and reopens the grid (or refreshes) to check that the view shows the
 * stored value again.
 */
using System;
using System.Linq;
using Inspection.Management.Data;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Models.Entities.Dbo;
using Xunit;

namespace Inspection.Management.Tests
{
    /// <summary>The desktop's grid views of a visit: sections rated in the rating grid, questions answered in the question grid.</summary>
    [Collection("server")]
    public class GridViewTests
    {
        /// <summary>
        /// Shared through the "server" collection. These tests use only its CertificateBundle,
        /// which is passed to every host they start.
        /// </summary>
        private readonly ServerProcess _server;

        public GridViewTests(ServerProcess server) => _server = server;

        /// <summary>
        /// Opens a new connection on the host's data folder and finds the section row by VisID.
        /// Single fails the test if no row or more than one row matches.
        /// </summary>
        private static VESInspectionSection Section(TempFolder data, string visId) =>
            new DbConnection(data.Path).Connection.Table<VESInspectionSection>().Single(s => s.VisID == visId);

        /// <summary>Plans a visit on the desktop, opens it and switches to the rating grid; the section list starts at A (Hull and Deck).</summary>
        private static HostProcess OpenRatingGrid(TempFolder data, ServerProcess server)
        {
            var host = new HostProcess(data.Path, server.CertificateBundle);
            PlanInspectionTests.PlanVisit(host);
            // The "@" argument passes the view-model item OngoingInspection[0] as the command
            // parameter; the host answers with a "done: " line when the command finishes.
            host.Ask("do NavigateMainSectionCommand @OngoingInspection[0]", "^done: ");
            host.Ask("do SwitchGridViewCommand", "^done: ");
            Assert.Equal("MainSectionGridviewPage", host.Page());
            // Later steps address the section by the fixed index 2, so this pins that row to A.2
            // and confirms it can be rated before anything is set.
            Assert.Equal(("A.2 - Mooring Equipment", "True"), (host.Show("SectionList[2].ItemName"), host.Show("SectionList[2].CanInspect")));
            return host;
        }

        [Fact]
        public void A_section_rated_in_the_rating_grid_is_stored_and_shown_again_when_the_grid_reopens()
        {
            using var data = new TempFolder();
            // Declared after data, so it is disposed first: the host is told to quit before the
            // temporary folder is disposed.
            using var host = OpenRatingGrid(data, _server);
            // The grid rates with the section condition scale (Good, Fair, Poor).
            Assert.Contains("ItemFullDescription=2 - Fair; ScaleId=SCL000201002", host.Show("InspectionScaleList[1]"));
            // The VisID is read from the view model so the database lookup targets the same
            // section row the grid shows.
            var visId = host.Show("SectionList[2].Entity.VisID");

            // The rating command runs on the row before its SelectedItem is set. The
            // "^SectionList" pattern waits for the console's echo of the assignment.
            host.Ask("do SetSelectedRatingCommand @SectionList[2]", "^done: ");
            host.Ask("set SectionList[2].SelectedItem @InspectionScaleList[1]", "^SectionList");
            var section = Section(data, visId);
            // A stored rating is checked together with the IsRatingsFilled flag the grid sets with
            // it.
            Assert.Equal(("SCL000201002", true), (section.ConditionalRating, section.IsRatingsFilled));

            // "back" leaves the grid for the list page. Switching again builds the grid anew, so
            // the SelectedItem read next comes from stored data.
            host.Ask("back", "^back: now on MainSectionUWPPage");
            host.Ask("do SwitchGridViewCommand", "^done: ");
            Assert.Contains("ScaleId=SCL000201002", host.Show("SectionList[2].SelectedItem"));
        }

        [Fact]
        public void A_section_that_could_not_be_inspected_loses_its_rating_keeps_the_reason_and_counts_as_done()
        {
            using var data = new TempFolder();
            using var host = OpenRatingGrid(data, _server);
            var visId = host.Show("SectionList[2].Entity.VisID");
            host.Ask("do SetSelectedRatingCommand @SectionList[2]", "^done: ");
            // A rating is set first so the next steps can show that marking the section
            // uninspectable clears it.
            host.Ask("set SectionList[2].SelectedItem @InspectionScaleList[0]", "^SectionList");

            // Setting CouldNotInspect opens the comments popup. The text saved there ends up in
            // the section's Remark column.
            host.Ask("set SectionList[2].CouldNotInspect true", "^SectionList");
            Assert.Equal("True", host.Show("CommentsPopupViewModel.IsPopupOpen"));
            host.Ask("set CommentsPopupViewModel.Comments Winch under repair", "^CommentsPopupViewModel");
            host.Ask("do CommentsPopupViewModel.SaveCommand", "^done: ");

            var section = Section(data, visId);
            Assert.Equal((null, true, "Winch under repair"), (section.ConditionalRating, section.VisCouldNotInspect, section.Remark));
            Assert.True(section.IsRatingsFilled && section.VisIsInspectioncompleted);
            // The console prints a null value as "(null)".
            Assert.Equal("(null)", host.Show("SectionList[2].SelectedItem"));
        }

        [Fact]
        public void The_rating_grids_questions_cell_opens_the_section_editor_on_its_questions_tab()
        {
            using var data = new TempFolder();
            using var host = OpenRatingGrid(data, _server);
            // Row 4's questions cell is tapped; the editor it opens must list that section's two
            // questions.
            host.Ask("tap SectionListDataGrid[4].NavigateQuestionsCommand", "^tapped: ");
            Assert.Equal("InspectionTabPage", host.Page());
            // The pattern also accepts "error: ", so a failed rows command fails this assertion at
            // once instead of waiting for the timeout.
            Assert.Equal("QuestioListView: 2 rows", host.Ask("rows QuestioListView", "^(QuestioListView: |error: )"));
        }

        [Fact]
        public void A_question_answered_in_the_question_grid_is_stored_and_shown_again_when_the_grid_reopens()
        {
            using var data = new TempFolder();
            using var host = new HostProcess(data.Path, _server.CertificateBundle);
            PlanInspectionTests.PlanVisit(host);
            host.Ask("do NavigateMainSectionCommand @OngoingInspection[0]", "^done: ");
            host.Ask("do SwitchQuestionViewCommand", "^done: ");
            Assert.Equal("MainSectionQuestionGridviewPage", host.Page());
            // Scale questions are answered with the question scale.
            Assert.Contains("ScaleId=SCL000201021", host.Show("InspectionScaleList[0]"));
            Assert.Equal("Date", host.Show("QuestionsList[3].QuestionAnswerType"));
            // SectionDetailId from the view model is the key compared with SdlId in the details
            // table.
            var (visId, sdlId) = (host.Show("QuestionsList[3].Details.VisId"), host.Show("QuestionsList[3].Entity.SectionDetailId"));

            // Send, not Ask: the date command waits for a date on the console and prints "done: "
            // only after the next line supplies it.
            host.Send("do QuestionsList[3].SelectDateCommand");
            host.Send("2027-01-12");
            host.Expect("^done: QuestionsList");
            // Each row is saved with its own command. Until then the chosen date is not checked in
            // the database.
            host.Ask("do SaveInspectionDetailsCommand @QuestionsList[3]", "^done: ");
            var answer = new DbConnection(data.Path).Connection.Table<VESInspectionSectionDetails>().Single(d => d.VisId == visId && d.SdlId == sdlId);
            Assert.Equal(new DateTime(2027, 1, 12), answer.DateAnswer);

            host.Ask("do CloseCommand", "^done: ");
            host.Ask("do SwitchQuestionViewCommand", "^done: ");
            // The reopened grid shows the stored date formatted as day, short month name and year.
            Assert.Equal("12 Jan 2027", host.Show("QuestionsList[3].FormatedStrAnswer"));
        }

        [Fact]
        public void Answers_entered_in_the_question_grid_after_the_grid_the_overview_and_back_are_stored_and_kept_over_a_refresh()
        {
            using var data = new TempFolder();
            using var host = OpenRatingGrid(data, _server);
            // Goes grid, overview, question grid, overview and back, so the questions are answered
            // on the page the back button restores.
            host.Ask("do NavigateDataEntryCommand", "^done: ");
            host.Ask("do SwitchQuestionViewCommand", "^done: ");
            // The back button from the overview shows the question grid again.
            host.Ask("do NavigateDataEntryCommand", "^done: ");
            host.Ask("back", "^back: now on MainSectionQuestionGridviewPage");
            var (yesNo, date) = (host.Show("QuestionsList[0].Details.VisId"), host.Show("QuestionsList[3].Details.VisId"));

            // Yes/no index 0 is expected to be stored as BooleanAnswer true (checked below).
            host.Ask("set QuestionsList[0].SelectedYesNoIndex 0", "^QuestionsList");
            host.Ask("do SaveInspectionDetailsCommand @QuestionsList[0]", "^done: ");
            host.Send("do QuestionsList[3].SelectDateCommand");
            host.Send("2027-01-12");
            host.Expect("^done: QuestionsList");
            host.Ask("do SaveInspectionDetailsCommand @QuestionsList[3]", "^done: ");
            // The refresh reloads the list, so the values checked next must come from what was
            // saved.
            host.Ask("do RefreshInspectionCommand", "^done: ");

            Assert.Equal(("0", "12 Jan 2027"), (host.Show("QuestionsList[0].SelectedYesNoIndex"), host.Show("QuestionsList[3].FormatedStrAnswer")));
            // ToList loads every details row once; the two Contains checks then run in memory.
            var answers = new DbConnection(data.Path).Connection.Table<VESInspectionSectionDetails>().ToList();
            Assert.Contains(answers, d => d.VisId == yesNo && d.BooleanAnswer == true);
            Assert.Contains(answers, d => d.VisId == date && d.DateAnswer == new DateTime(2027, 1, 12));
        }
    }
}
