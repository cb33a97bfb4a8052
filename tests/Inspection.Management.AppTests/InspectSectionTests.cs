/*
 * Each test plans a visit, opens a section in the tabbed inspection editor, and sets values
 * through paths built on the G (general tab) and Q (questions list) prefixes. It saves and then
 * checks the rows of the planned visit in the database. Section finds the planned visit as the one
 * that names a previous visit, and Answer finds a question's row under that section. Set and Save
 * assert the console's reply, so a refused step fails at once. Previous details, the question list
 * view and phone navigation (Android list, iOS grouped list) are covered as well.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Inspection.Management.Data;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Models.Entities.Dbo;
using Xunit;
using static Inspection.Management.Tests.PlanInspectionTests;

namespace Inspection.Management.Tests
{
    /// <summary>A section of a planned visit inspected in the tabbed editor: rated, its questions answered, saved.</summary>
    [Collection("server")]
    public class InspectSectionTests
    {
        /// <summary>
        /// G ends with a dot and is followed by a property path. Q is followed by an index.
        /// </summary>
        private const string G = "GeneralTabViewModel.", Q = "QuestionsTabItemViewModel.QuestionsList";
        private readonly ServerProcess _server;

        public InspectSectionTests(ServerProcess server) => _server = server;

        /// <summary>The section's row of the planned visit (the one that names a previous visit).</summary>
        private static VESInspectionSection Section(TempFolder data, string secId)
        {
            // ToList brings the visits into memory before Single. The test fails unless exactly
            // one visit has VstIdPrevious set.
            var vstId = Database(data).Table<VesVisit>().ToList().Single(v => !string.IsNullOrEmpty(v.VstIdPrevious)).VstID;
            // Of the section rows for this visit and section id, only the one with no PtrId is
            // taken.
            return Database(data).Table<VESInspectionSection>().Single(s => s.VstId == vstId && s.SecId == secId && s.PtrId == null);
        }

        /// <summary>
        /// An answer row is keyed by the section row's VisID and the question's SdlId.
        /// </summary>
        private static VESInspectionSectionDetails Answer(TempFolder data, VESInspectionSection section, string sdlId) =>
            Database(data).Table<VESInspectionSectionDetails>().Single(d => d.VisId == section.VisID && d.SdlId == sdlId);

        /// <summary>
        /// The echo must begin with "path = ". An error line matches the wait but fails StartsWith.
        /// </summary>
        private static void Set(HostProcess host, string path, string value) =>
            Assert.StartsWith(path + " = ", host.Ask($"set {path} {value}", "^(" + Regex.Escape(path) + " = |error: )"));

        /// <summary>
        /// Waits for the save command's own "done" line, then checks the page. A refused save stays
        /// on the editor, while an accepted one returns to the list page.
        /// </summary>
        private static void Save(HostProcess host, string page)
        {
            host.Ask("do SaveCommand", "^done: SaveCommand");
            Assert.Equal(page, host.Page());
        }

        [Fact]
        public void A_section_is_refused_without_a_required_comment_then_stored_and_a_completed_one_counts_for_its_parent()
        {
            using var data = new TempFolder();
            using var host = new HostProcess(data.Path, _server.CertificateBundle);
            PlanVisit(host);
            host.Ask("do NavigateMainSectionCommand @OngoingInspection[0]", "^done: ");
            // A.2 Mooring Equipment: a scale question that requires a comment, and a date question.
            host.Ask("do NavigateInspectionPageCommand @ListItemSource[1]", "^done: ");
            Set(host, G + "SelectedGeneralCondition", "@" + G + "InspectionScaleList[0]");
            Set(host, Q + "[0].SelectedCondition", "@QuestionsTabItemViewModel.InspectionScaleList[1]");
            // The date command waits for the date line, which Ask then sends while waiting for
            // "done: ".
            host.Send("do " + Q + "[1].SelectDateCommand");
            host.Ask("2027-01-08", "^done: ");
            host.Send("do SaveCommand");
            // The alert is printed before "done"; waiting for "done" first would discard the alert
            // line.
            Assert.Contains("Comments must be added for answered mandatory questions.", host.Expect("^alert: Add Comments"));
            host.Expect("^done: SaveCommand");
            Assert.Equal("InspectionTabPage", host.Page());
            // Nothing is stored by the refused save: the section's rating is still null.
            Assert.Null(Section(data, "SEC000201120").ConditionalRating);
            Set(host, Q + "[0].Details.Comment", "Two lines chafed");
            Save(host, "MainSectionUWPPage");
            var mooring = Section(data, "SEC000201120");
            Assert.Equal("SCL000201001", mooring.ConditionalRating);
            Assert.Equal(("SCL000201022", "Two lines chafed"), (Answer(data, mooring, "SDL000201121").ScaleAnswer, Answer(data, mooring, "SDL000201121").Comment));
            Assert.Equal(new DateTime(2027, 1, 8), Answer(data, mooring, "SDL000201122").DateAnswer);
            Assert.False(mooring.VisIsInspectioncompleted); // its photograph is still missing

            // A.1 Hull Structure: yes/no and text answers; could not inspect, with a remark, completes it.
            host.Ask("do NavigateInspectionPageUWPCommand @ListItemSource[0]", "^done: ");
            Set(host, Q + "[0].SelectedYesNoIndex", "1");
            Set(host, Q + "[1].Details.TextAnswer", "Plating sound");
            // Setting the flag raises a confirmation that must be answered with "yes" before the
            // remark is set.
            host.Send("set " + G + "InspectionDetails.VisCouldNotInspect true");
            host.Expect("^alert: Confirm");
            host.Send("yes");
            Set(host, G + "InspectionDetails.Remark", "Hull under scaffolding");
            Save(host, "MainSectionUWPPage");
            var hull = Section(data, "SEC000201110");
            Assert.True(hull.VisCouldNotInspect && hull.VisIsOverAllInpsectionCompleted);
            Assert.Equal((false, "Plating sound"), (Answer(data, hull, "SDL000201111").BooleanAnswer, Answer(data, hull, "SDL000201112").TextAnswer));
            var deck = Section(data, "SEC000201100");
            // Only hull is complete among the parent's children, so it counts 1 and its
            // mandatory-children flag stays false.
            Assert.Equal((1, false), (deck.TotalChildSectionsInspectionCompleted, deck.IsChildMandatoryCompleted));
            // The parent's counter shows the same state: 1 of 3 children complete, shown as
            // "01/03".
            Assert.Equal("01/03", host.Show("ListItemSource[0].ParentInspectionDetail.ParentLevelCount"));
        }

        [Fact]
        public void Previous_inspection_details_and_the_question_list_show_the_sections_data()
        {
            using var data = new TempFolder();
            using var host = new HostProcess(data.Path, _server.CertificateBundle);
            PlanVisit(host);
            host.Ask("do NavigateMainSectionCommand @OngoingInspection[0]", "^done: ");
            // B.1 Main Engine: performance rating, a number and a user-defined answer that requires a comment.
            host.Ask("do NavigateInspectionPageCommand @ListItemSource[3]", "^done: ");
            // The previous visit's ratings are shown by description on their own page; "back"
            // returns to the editor.
            host.Ask("do " + G + "NavigatePreviousInspectionDetails", "^done: ");
            Assert.Equal("PreviousInspectionDetailsPage", host.Page());
            Assert.Equal(("Good", "Fully operational"), (host.Show("SelectedPreviousGeneralCondition.Description"), host.Show("SelectedPreviousPerformanceCondition.Description")));
            host.Ask("back", "^back: now on InspectionTabPage");
            // Fair asks for a remark: saved without one, the ratings stay unfilled.
            Set(host, G + "SelectedGeneralCondition", "@" + G + "InspectionScaleList[1]");
            Set(host, G + "SelectedPerformanceCondition", "@" + G + "PerformanceList[0]");
            // Stored to two decimals: 11850.456 is read back as 11850.46.
            Set(host, Q + "[0].StrNumericAnswer", "11850.456");
            Set(host, Q + "[1].SelectedUserDefinedAns", "@" + Q + "[1].UserDefinedAnsList[1]");
            Set(host, Q + "[1].Details.Comment", "Unit 4 runs hot");
            Save(host, "MainSectionUWPPage");
            var engine = Section(data, "SEC000201210");
            Assert.Equal(("SCL000201002", "SCL000201011", false), (engine.ConditionalRating, engine.OperationalRating, engine.IsRatingsFilled));
            Assert.Equal(11850.46m, Answer(data, engine, "SDL000201211").NumericAnswer);

            host.Ask("do NavigateViewQuestionsCommand @ListItemSource[3]", "^done: ");
            Assert.Equal("ViewQuestionListPage", host.Page());
            Assert.Equal(("11850.46", "30 to 50 °C"), (host.Show("QuestionsList[0].FormatedStrAnswer"), host.Show("QuestionsList[1].FormatedStrAnswer")));
            host.Ask("do OpenCommentsPopupCommand @QuestionsList[1].Details", "^done: ");
            Assert.Equal(("True", "Unit 4 runs hot"), (host.Show("IsPopupOpen"), host.Show("StrCommentsAnswer")));

            // A zero answer shows as 0, not as unanswered.
            host.Ask("back", "^back: now on MainSectionUWPPage");
            host.Ask("do NavigateInspectionPageCommand @ListItemSource[3]", "^done: ");
            // A numeric answer of zero is saved and then listed as "0".
            Set(host, Q + "[0].StrNumericAnswer", "0");
            Save(host, "MainSectionUWPPage");
            host.Ask("do NavigateViewQuestionsCommand @ListItemSource[3]", "^done: ");
            Assert.Equal("0", host.Show("QuestionsList[0].FormatedStrAnswer"));
        }

        /// <summary>
        /// platform selects the host's page set. visit and section are the paths of the visit and
        /// of B.1 in that platform's list. group is a header to select first (iOS only). page is
        /// the list page expected after saving.
        /// </summary>
        [Theory]
        [InlineData("Android", "@OngoingInspection[0]", null, "ItemSource[3]", "MainSectionAndroidPage")]
        [InlineData("iOS", "@OngoingInspection[0][0]", "@GroupedItemSource[1].Key", "GroupedItemSource[1][0]", "MainSectionPage")]
        public void A_phone_rates_and_saves_a_section_of_its_visit(string platform, string visit, string group, string section, string page)
        {
            using var data = new TempFolder();
            using var host = new HostProcess(data.Path, _server.CertificateBundle, "--platform", platform);
            PlanVisit(host);
            host.Ask("do NavigateMainSectionCommand " + visit, "^done: ");
            if (group != null)
                host.Ask("do GroupHeaderSelectedCommand " + group, "^done: ");
            host.Ask("do NavigateInspectionPageCommand @" + section, "^done: ");
            // The page line carries the section title after " | ".
            Assert.Equal("B.1 - Main Engine", host.Ask("page", "^page: ").Split(" | ")[1]);
            Set(host, G + "SelectedGeneralCondition", "@" + G + "InspectionScaleList[0]");
            Set(host, G + "SelectedPerformanceCondition", "@" + G + "PerformanceList[1]");
            Set(host, G + "InspectionDetails.Remark", "Minor defects");
            Set(host, Q + "[0].StrNumericAnswer", "12000");
            Save(host, page);
            var engine = Section(data, "SEC000201210");
            Assert.Equal(("SCL000201001", "SCL000201012", true), (engine.ConditionalRating, engine.OperationalRating, engine.IsRatingsFilled));
            // The number entered as "12000" is stored as the decimal 12000.
            Assert.Equal(12000m, Answer(data, engine, "SDL000201211").NumericAnswer);
        }
    }
}
