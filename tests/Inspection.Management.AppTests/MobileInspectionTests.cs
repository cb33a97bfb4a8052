/*
 * On each phone platform a visit is planned and opened, then the test exercises the main-section
 * page: the incomplete-ratings filter, a section comment, the executive summary, copying the
 * previous visit, and section search. The filter's pending count is read before and after the
 * copy. At the end the database is checked for the summary, the copy flag, the comment as a
 * section remark and at least one copied rating.
 */
using System.Linq;
using Inspection.Management.Data;
using Inspection.Management.Model.Entities.Dbo;
using Xunit;

namespace Inspection.Management.Tests
{
    /// <summary>A planned visit inspected from the Android and iPhone main-section pages: hierarchy, filter, search, comment, summary, copy of the previous visit.</summary>
    [Collection("server")]
    public class MobileInspectionTests
    {
        private readonly ServerProcess _server;

        public MobileInspectionTests(ServerProcess server) => _server = server;

        /// <summary>
        /// The Android list is flat. iOS groups sections, so the visit sits one level deeper and
        /// B.1 is addressed through its group key.
        /// </summary>
        [Theory]
        [InlineData("Android", "@OngoingInspection[0]", "ItemSource[3]")]
        [InlineData("iOS", "@OngoingInspection[0][0]", "GroupedItemSource[1].Key")]
        public void A_visit_is_browsed_filtered_searched_commented_summarised_and_copied_from_the_previous_one(string platform, string visit, string mainEngine)
        {
            using var data = new TempFolder();
            using var host = new HostProcess(data.Path, _server.CertificateBundle, "--platform", platform);
            PlanInspectionTests.PlanVisit(host);
            host.Ask("do NavigateMainSectionCommand " + visit, "^done: ");
            Assert.Equal("B.1-Main Engine", host.Show(mainEngine + ".SectionNameWithCode"));

            host.Ask("do FilterPopupCommand", "^done: ");
            // Before the copy, 6 sections are pending a rating; after it, 3 remain (checked
            // below).
            Assert.Contains("FilterName=Incomplete Ratings; IsFilterSelected=False; PendingRatingCount=6", host.Show("Filterlist[0]"));
            host.Ask("set Filterlist[0].IsFilterSelected true", "^Filterlist");
            host.Ask("do FilterPopupSubmitCommand", "^done: ");
            Assert.Equal("1", host.Show("AppliedFilterCount"));
            host.Ask("do FilterPopupCommand", "^done: ");
            // The filter is cleared again so search and later counts run on the full list.
            host.Ask("set Filterlist[0].IsFilterSelected false", "^Filterlist");
            host.Ask("do FilterPopupSubmitCommand", "^done: ");

            // The comment is written to the section's Remark column (checked at the end).
            host.Ask("do OpenCommentsPopupCommand @" + mainEngine + ".InspectionDetail.Entity", "^done: ");
            host.Ask("set CommentsPopupViewModel.Comments Running hours logged.", "^CommentsPopupViewModel.Comments = ");
            host.Ask("do CommentsPopupViewModel.SaveCommand", "^done: ");
            host.Ask("tap SummaryButton", "^tapped: ");
            host.Ask("set ExecuteSummaryViewModel.ExecutiveSummary Fit for service.", "^ExecuteSummaryViewModel.ExecutiveSummary = ");
            // The save reports with an alert, so the line is sent and the alert waited for.
            host.Send("do ExecuteSummaryViewModel.SaveCommand");
            Assert.Contains("Executive summary saved", host.Expect("^alert: "));
            host.Ask("tap CopyPreviousButton", "^tapped: ");
            host.Send("do CopyPrevInspCommand");
            Assert.Contains("Previous inspection is copied successfully", host.Expect("^alert: "));
            // The success alert comes before "done"; both are waited for in that order.
            host.Expect("^done: CopyPrevInspCommand");
            host.Ask("do FilterPopupCommand", "^done: ");
            Assert.Contains("PendingRatingCount=3", host.Show("Filterlist[0]"));

            host.Ask("do SearchSectionCommand", "^done: ");
            host.Ask("set SearchsectionText pump", "^SearchsectionText = ");
            host.Ask("do SearchlistCommand", "^done: ");
            Assert.Equal("C.1-Cargo Pumps", host.Show("ItemSource[0].SectionNameWithCode"));

            var database = new DbConnection(data.Path).Connection;
            // The visit is found as the single row not flagged deleted; VesVisit is named with its
            // namespace, which this file does not import.
            var visitRow = database.Table<Models.Entities.Dbo.VesVisit>().Single(v => !v.IsDeleted);
            Assert.Equal(("Fit for service.", true), (visitRow.ExecuteSummary, visitRow.IsPrevinspectionCopied));
            Assert.Contains(database.Table<VESInspectionSection>(), s => s.VstId == visitRow.VstID && s.Remark == "Running hours logged.");
            Assert.Contains(database.Table<VESInspectionSection>(), s => s.VstId == visitRow.VstID && s.ConditionalRating != null);
        }
    }
}
