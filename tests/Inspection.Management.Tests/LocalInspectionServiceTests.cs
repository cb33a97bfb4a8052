/*
 * Tests LocalInspectionService against a real local database in a temporary folder. Each service
 * is built through OpenAsync, and rows can also be inserted directly through a second DbConnection
 * on the same folder. The first test follows a planned visit through the dashboard queries and the
 * planned-to-ongoing update. It then opens a new service on the same folder, so the checks read
 * stored data. The second test shows that only Completed visits are counted and that saving the
 * same visit ID twice leaves one row.
 */
using System.Linq;
using System.Threading.Tasks;
using Inspection.Management.Data;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Models.Entities.Dbo;
using Inspection.Management.Services.Implementation;
using Xunit;

namespace Inspection.Management.Tests
{
    public class LocalInspectionServiceTests
    {
        private static async Task<LocalInspectionService> OpenAsync(string folder)
        {
            var service = new LocalInspectionService(new DbConnection(folder), null);
            // Tables must exist before any save or query. Reopening an existing folder runs this
            // again and still finds the earlier rows.
            await service.GeneratePrerequisiteTables();
            return service;
        }

        [Fact]
        public async Task A_planned_visit_is_found_by_the_dashboard_queries_and_goes_ongoing_when_the_inspection_starts()
        {
            using var data = new TempFolder();
            var service = await OpenAsync(data.Path);
            // A second connection on the same folder inserts vessels directly. VES2 gets no visit
            // and no status.
            var db = new DbConnection(data.Path).Connection;
            db.Insert(new Vessel { VesId = "VES1", Name = "Nordic Star", VesselInspectionStatus = "Planned" });
            db.Insert(new Vessel { VesId = "VES2", Name = "Idle Spirit" });
            // IsSyncedCheckApplicable is set so the visit can appear in the synced-check query
            // once it is ongoing.
            await service.SaveVesselVisit(new VesVisit { VstID = "VST1", VesId = "VES1", ReportStatus = "Planned", IsSyncedCheckApplicable = true });

            var vessels = await service.GetOngoingAndUpcomingVesVisitDetails();
            Assert.Equal("VST1", Assert.Single(vessels.Single(v => v.VesId == "VES1").VesVisits).VstID);
            // A vessel with no visits is still returned, with an empty visit list.
            Assert.Empty(vessels.Single(v => v.VesId == "VES2").VesVisits);
            Assert.Equal(0, await service.GetCompletedReportCount());
            // While the visit is Planned, the synced-check query returns nothing.
            Assert.Empty(await service.GetOngoingInspecSyncedCheckRequest());

            await service.UpdateStatusPlannedToOngoing();

            // A fresh service over the same folder reads back from disk, so the asserts below
            // check stored rows.
            var reopened = await OpenAsync(data.Path);
            Assert.Equal("Ongoing", (await reopened.GetVesVisitDetails("VST1", false, false)).ReportStatus);
            // The update also moves the vessel's own status from Planned to Ongoing.
            Assert.Equal("Ongoing", (await reopened.GetOngoingAndUpcomingVesVisitDetails()).Single(v => v.VesId == "VES1").VesselInspectionStatus);
            Assert.Equal("VST1", Assert.Single(await reopened.GetOngoingInspecSyncedCheckRequest()).VstId);
        }

        [Fact]
        public async Task Only_completed_reports_are_counted_as_completed()
        {
            using var data = new TempFolder();
            var service = await OpenAsync(data.Path);
            await service.SaveVesselVisit(new VesVisit { VstID = "A", VesId = "VES1", ReportStatus = "Completed" });
            await service.SaveVesselVisit(new VesVisit { VstID = "B", VesId = "VES1", ReportStatus = "Ongoing" });
            // Visit A is saved again with the same ID. The total of 2 below shows this leaves one
            // row for A.
            await service.SaveVesselVisit(new VesVisit { VstID = "A", VesId = "VES1", ReportStatus = "Completed" });

            // Only A is Completed and B is Ongoing, so the count is 1.
            Assert.Equal(1, await service.GetCompletedReportCount());
            Assert.Equal("A", Assert.Single(await service.GetCompletedVesVisitReports()).VstID);
            Assert.Equal(2, (await service.GetAllVesVisitReport()).Count);
        }
    }
}
