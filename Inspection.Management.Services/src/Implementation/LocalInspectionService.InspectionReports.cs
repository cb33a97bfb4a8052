/*
 * Handles visit-level work on the local store. That covers cascading deletion of a VesVisit,
 * bundling a visit into an ExportInspectionDetails object, report-status counts and transitions,
 * sync-check requests, the next finding reference number, and visit and vessel lookups. Deletion
 * runs from the leaves to the root: attachments, section details, sections, findings, then the
 * visit itself. After that it prunes an unsynced predecessor visit and the visit's template once
 * no remaining visit refers to them. Status comparisons use the key strings returned by
 * GetEnumKeyValue, so VesVisit.ReportStatus and Vessel.VesselInspectionStatus store those strings.
 * Every method body runs synchronously and returns an already-completed task.
 */
using Inspection.Management.Models.Helper;
using Inspection.Management.Data;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Model.Enums;
using Inspection.Management.Services.DependencyService;
using SQLiteNetExtensions.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Inspection.Management.Services.Implementation
{
    public partial class LocalInspectionService : ILocalInspectionService
    {

        #region Functions

        /// <summary>
        /// Returns true in every case, including when no visit has this id. Child rows are deleted
        /// before their parents, so no section detail is left pointing at a deleted section and no
        /// section at a deleted visit.
        /// </summary>
        public async Task<Boolean> DeleteInspectionReportById(string vesVisitId)
        {
            bool isDeleteSuccess = false;
            string tplId = null;

            Models.Entities.Dbo.VesVisit vesvisit = _dbConnection.Connection.Table<Models.Entities.Dbo.VesVisit>().FirstOrDefault(x => x.VstID == vesVisitId);

            if (vesvisit != null)
            {

                tplId = vesvisit.TemplateId;
                // The id filter runs in SQL, while the projection to ids happens in memory after
                // the rows are loaded.
                var vESInspectionSectionsIds = _dbConnection.Connection.Table<VESInspectionSection>().Where(x => x.VstId == vesVisitId).ToList().Select(y => y.VisID).ToList();
                var findingIds = _dbConnection.Connection.Table<RiskManDefic>().Where(x => x.VstId == vesVisitId).ToList().Select(y => y.DefId).ToList();

                if (vESInspectionSectionsIds != null && vESInspectionSectionsIds.Any())
                {
                    var vsdIds = _dbConnection.Connection.Table<VESInspectionSectionDetails>().Where(x => vESInspectionSectionsIds.Contains(x.VisId)).ToList().Select(y => y.VsdId).ToList();
                    if (vsdIds != null && vsdIds.Any())
                    {
                        // Only attachments tied to this visit's section details through VsdId are
                        // collected here.
                        var docAttachmentIds = _dbConnection.Connection.Table<DocAttachment>().Where(x => vsdIds.Contains(x.VsdId)).ToList().Select(y => y.DatId).ToList();
                        if (docAttachmentIds != null && docAttachmentIds.Any())
                        {
                            _dbConnection.Connection.DeleteAllIds<Inspection.Management.Model.Entities.Dbo.DocAttachment>(docAttachmentIds);

                        }
                        _dbConnection.Connection.DeleteAllIds<VESInspectionSectionDetails>(vsdIds);
                    }
                    _dbConnection.Connection.DeleteAllIds<VESInspectionSection>(vESInspectionSectionsIds);
                }

                if (findingIds != null && findingIds.Any())
                {
                    _dbConnection.Connection.DeleteAllIds<RiskManDefic>(findingIds);

                }
                // The visit row goes before the predecessor and template counts below, so those
                // counts no longer include it.
                _dbConnection.Connection.DeleteAllIds<Models.Entities.Dbo.VesVisit>(new List<string> { vesvisit.VstID });


                if (!string.IsNullOrWhiteSpace(vesvisit.VstIdPrevious)) {
                    // Counts the visits still naming the same predecessor. Zero means this visit
                    // was the last one. The predecessor is then deleted through this same method,
                    // but only when it has not been synced. That call can chain further back, for
                    // example C, then B, then A, while each step holds.
                    int preVesVisitusgaecount = _dbConnection.Connection.Table<Models.Entities.Dbo.VesVisit>().Count(x => x.VstIdPrevious == vesvisit.VstIdPrevious);
                    if(preVesVisitusgaecount <= 0)
                    {
                        var vesVisitprevious = _dbConnection.Connection.Table<Models.Entities.Dbo.VesVisit>().FirstOrDefault(x => x.VstID == vesvisit.VstIdPrevious);
                        if (vesVisitprevious != null && !vesVisitprevious.IsDataSynced)
                        {
                            await DeleteInspectionReportById(vesVisitprevious.VstID);

                        }
                    }
                }
                // Runs after the visit and any predecessor are gone. When no visit uses tplId any
                // more, the template's section details, its sections and the template row are
                // removed in that order.
                int templateusgaecount = _dbConnection.Connection.Table<Models.Entities.Dbo.VesVisit>().Count(x => x.TemplateId == tplId);
                if (templateusgaecount <= 0)
                {
                    var secids = _dbConnection.Connection.Table<InspectionTemplateSection>().Where(x => x.TemplateId == tplId).ToList().Select(y => y.SectionId).ToList();
                    if (secids != null && secids.Any())
                    {
                        var secDetailIds = _dbConnection.Connection.Table<Model.Entities.Dbo.InspectionTemplateSectionDetails>().Where(x => secids.Contains(x.SectionId)).ToList().Select(y => y.SectionDetailId).ToList();
                        if (secDetailIds != null && secDetailIds.Any())
                        {
                            _dbConnection.Connection.DeleteAllIds<InspectionTemplateSectionDetails>(secDetailIds);
                        }
                        _dbConnection.Connection.DeleteAllIds<InspectionTemplateSection>(secids);
                    }
                    // The template row is deleted even when it has no sections.
                    _dbConnection.Connection.DeleteAllIds<InspectionTemplate>(new List<string> { tplId });
                }

                isDeleteSuccess = true;
            }
            else { isDeleteSuccess = true; }

            var vesvist = _dbConnection.Connection.Table<Models.Entities.Dbo.VesVisit>().ToList();
            var tempate = _dbConnection.Connection.Table<InspectionTemplate>().ToList();

            return isDeleteSuccess;
        }

        /// <summary>
        /// Builds everything needed to export one visit: the visit and its vessel, the full lookup
        /// tables, and the template's tables chosen by the visit's TemplateId. It also gathers the
        /// visit's sections, section details, attachments and findings, and the app version. The
        /// visit must exist: if it does not, VesVisitDetails is null and reading its VesId on the
        /// next line throws a NullReferenceException.
        /// </summary>
        public async Task<Model.Entities.Shared.ExportInspectionDetails> GetExportInspectionDetails(string vesVisitId)
        {
            Model.Entities.Shared.ExportInspectionDetails response = new Model.Entities.Shared.ExportInspectionDetails();
            response.VesVisitDetails = _dbConnection.Connection.Table<Models.Entities.Dbo.VesVisit>().FirstOrDefault(x => x.VstID == vesVisitId);
            response.VesselDetails = _dbConnection.Connection.Table<Model.Entities.Dbo.Vessel>().FirstOrDefault(x => x.VesId == response.VesVisitDetails.VesId);
            response.VESAttributeLookup = _dbConnection.Connection.Table<Model.Entities.Dbo.VESAttributeLookup>()?.ToList();
            response.InspectionAttributeLookup = _dbConnection.Connection.Table<Model.Entities.Dbo.InspectionAttributeLookup>()?.ToList();
            response.RskManItemType = _dbConnection.Connection.Table<Model.Entities.Dbo.RskManItemType>()?.ToList();
            response.VesCritNoteCat = _dbConnection.Connection.Table<Model.Entities.Dbo.VesCritNoteCat>()?.ToList();
            response.RiskManCateg = _dbConnection.Connection.Table<Model.Entities.Dbo.RiskManCateg>()?.ToList();
            response.InspectionTemplate = _dbConnection.Connection.Table<Model.Entities.Dbo.InspectionTemplate>().Where(x => x.TemplateId == response.VesVisitDetails.TemplateId).ToList();
            response.InspectionTemplateScale = _dbConnection.Connection.Table<Model.Entities.Dbo.InspectionTemplateScale>().Where(x => x.TemplateId == response.VesVisitDetails.TemplateId).ToList();
            response.InspectionTemplateSection = _dbConnection.Connection.Table<Model.Entities.Dbo.InspectionTemplateSection>().Where(x => x.TemplateId == response.VesVisitDetails.TemplateId).ToList();
            // System areas are loaded only when some template section names a SystemAreaId;
            // otherwise SystemAreas is left unassigned.
            var Componentidslst = response.InspectionTemplateSection?.Where(x => !string.IsNullOrWhiteSpace(x.SystemAreaId))?.Select(x => x.SystemAreaId)?.ToList();
            if (Componentidslst != null && Componentidslst.Any())
            {
                response.SystemAreas = _dbConnection.Connection.Table<SystemAreas>().Where(x => Componentidslst.Contains(x.PgrId))?.ToList();
            }
            var sectionids = response.InspectionTemplateSection.Select(x => x.SectionId).ToList();
            // Loads the whole section-detail table and then keeps, in memory, the rows whose
            // SectionId belongs to this template.
            response.InspectionTemplateSectionDetails = _dbConnection.Connection.Table<Model.Entities.Dbo.InspectionTemplateSectionDetails>().ToList().Where(x => sectionids.Contains(x.SectionId)).ToList();
            if (response.InspectionTemplateSectionDetails != null && response.InspectionTemplateSectionDetails.Any())
            {
                // Question-answer library rows are chosen when their QAL_ID_Parent equals one of
                // the distinct QAL_ID values used by those details.
                var QqlId = response.InspectionTemplateSectionDetails.Select(x => x.QAL_ID)?.Distinct()?.ToList();
                response.QuestionAnswerListLibraries = _dbConnection.Connection.Table<Model.Entities.Dbo.QuestionAnswerListLibraryDbo>().Where(x => QqlId.Contains(x.QAL_ID_Parent)).ToList();
            }

            response.VESInspSectionDetails = _dbConnection.Connection.Table<Model.Entities.Dbo.VESInspectionSection>().Where(x => x.VstId == response.VesVisitDetails.VstID).ToList();
            // Vessel particulars are loaded only for sections that carry a PtrId, matched against
            // PTR_ID in memory.
            var vescomponentidslst = response.VESInspSectionDetails?.Where(x => !string.IsNullOrWhiteSpace(x.PtrId))?.Select(x => x.PtrId)?.ToList();
            if (vescomponentidslst != null && vescomponentidslst.Any())
            {
                response.VesParticular = _dbConnection.Connection.Table<Models.Entities.Dbo.VesParticular>().ToList().Where(x => vescomponentidslst.Contains(x.PTR_ID))?.ToList();
            }
            var visids = response.VESInspSectionDetails.Select(x => x.VisID).ToList();
            response.VESInspSectionDeDetails = _dbConnection.Connection.Table<Model.Entities.Dbo.VESInspectionSectionDetails>().ToList().Where(x => visids.Contains(x.VisId)).ToList();
            // Attachments and findings are selected only by visit id, so soft-deleted rows are
            // included in the export.
            response.DocDetails = _dbConnection.Connection.Table<Model.Entities.Dbo.DocAttachment>().Where(doc => doc.VstId == vesVisitId)?.ToList();
            response.RiskManDeficDetails = _dbConnection.Connection.Table<Model.Entities.Dbo.RiskManDefic>().Where(x => x.VstId == vesVisitId).ToList();
            // Records the app's display version, read from the device-information service,
            // alongside the exported data.
            response.CurrentAppVersion = _DeviceInformation.GetDeviceDetails().AppDisplayVersion;

            return response;
        }

        /// <summary>
        /// Counts the visits whose ReportStatus equals the key string of ReportStatus.Completed.
        /// </summary>
        public async Task<int> GetCompletedReportCount()
        {
            var completedReportStatus = ReportStatus.Completed.GetEnumKeyValue();
            return _dbConnection.Connection.Table<Models.Entities.Dbo.VesVisit>().Where(x => x.ReportStatus == completedReportStatus).Count();
            
        }
        public async Task<List<Models.Entities.Dbo.VesVisit>> GetCompletedVesVisitReports()
        {
            var completedReportStatus = ReportStatus.Completed.GetEnumKeyValue();
            return _dbConnection.Connection.Table<Models.Entities.Dbo.VesVisit>().Where(x => x.ReportStatus == completedReportStatus).ToList();

        }
        /// <summary>
        /// Moves every visit and every vessel from Planned to Ongoing. Each row is updated
        /// separately and nothing is returned.
        /// </summary>
        public async Task UpdateStatusPlannedToOngoing()
        {
            var plannedReportStatus = ReportStatus.Planned.GetEnumKeyValue();
            var ongoingReportStatus = ReportStatus.Ongoing.GetEnumKeyValue();
            var vesvisitData = _dbConnection.Connection.Table<Models.Entities.Dbo.VesVisit>().Where(x => x.ReportStatus == plannedReportStatus).ToList();
            if (vesvisitData != null && vesvisitData.Any()) {
                foreach (var vesvisit in vesvisitData) {
                    vesvisit.ReportStatus = ongoingReportStatus;
                    _dbConnection.Connection.Update(vesvisit);
                }
            }
            // Vessels keep their status in VesselInspectionStatus using the same report-status key
            // strings as visits.
            var vesselData = _dbConnection.Connection.Table<Model.Entities.Dbo.Vessel>().Where(x => x.VesselInspectionStatus == plannedReportStatus).ToList();
            if (vesselData != null && vesselData.Any())
            {
                foreach (var vessel in vesselData)
                {
                    vessel.VesselInspectionStatus = ongoingReportStatus;
                    _dbConnection.Connection.Update(vessel);
                }
            }
        }

        /// <summary>
        /// Builds one sync-check entry for each ongoing visit that has IsSyncedCheckApplicable set.
        /// The returned list is empty when no visit qualifies.
        /// </summary>
        public async Task<List<Model.Entities.API_Contacts.InpectionSynedDetails>> GetOngoingInspecSyncedCheckRequest()
        {
            var result = new List<Model.Entities.API_Contacts.InpectionSynedDetails>();
            var validStatus = new List<string>() { ReportStatus.Ongoing.GetEnumKeyValue() };
            var vessellist = _dbConnection.Connection.Table<Models.Entities.Dbo.VesVisit>().Where(x => validStatus.Contains(x.ReportStatus) && x.IsSyncedCheckApplicable)?.ToList();
            if (vessellist != null && vessellist.Any())
            {
                foreach (var vesvisit in vessellist)
                {
                    Model.Entities.API_Contacts.InpectionSynedDetails details = new Model.Entities.API_Contacts.InpectionSynedDetails();
                    // A non-blank VstIDNew takes precedence over the local VstID as the id sent in
                    // the check.
                    details.VstId = string.IsNullOrWhiteSpace(vesvisit.VstIDNew) ? vesvisit.VstID : vesvisit.VstIDNew;
                    // The attachment lookup still uses the local VstID. IsDocAvailable is true
                    // when at least one unsynced attachment exists, and DatId is that attachment's
                    // Dat_Id_DB, or null when there is none.
                    var doc = _dbConnection.Connection.Table<Model.Entities.Dbo.DocAttachment>().FirstOrDefault(x => x.VstId ==  vesvisit.VstID && x.IsDBSync == false);
                    details.IsDocAvailable = doc != null;
                    details.DatId = doc?.Dat_Id_DB;
                    result.Add(details);
                }
            }
            return result;

        }

        /// <summary>
        /// GetFindingCounter to get the finding ref no counter based on vstid
        /// </summary>
        /// <param name="vstId">vstId</param>
        /// <returns>int</returns>
        public async Task<int> GetFindingCounter(string vstId)
        {
            // Returns the highest RefNumberInteger among the visit's findings plus one, or 1 when
            // the visit has no findings. For example, refs 1, 2 and 5 give 6. Soft-deleted
            // findings still count, so their numbers are not handed out again.
            var response = 0;
            var result = _dbConnection.Connection.Table<RiskManDefic>().Where(x => x.VstId == vstId);
            if (result != null && result.Any())
                response = result.Max(x => x.RefNumberInteger);
            return response + 1;
        }

        /// <summary>
        /// GetVesVisitDetails
        /// </summary>
        /// <returns>Models.Entities.Dbo.VesVisit</returns>
        public async Task<Models.Entities.Dbo.VesVisit> GetVesVisitDetails(string vstId, bool IsChildsRequired, bool IsRecurse)
        {
            // On the children path, IsRecurse is passed to GetAllWithChildren and the result is
            // null when nothing matches. On the plain path, sqlite-net Get throws when no visit
            // matches.
            Models.Entities.Dbo.VesVisit response;
            if (IsChildsRequired)
            {
                var result = _dbConnection.Connection.GetAllWithChildren<Models.Entities.Dbo.VesVisit>(x => x.VstID == vstId, IsRecurse);
                response = result?.FirstOrDefault();

            }
            else
            {
                response = _dbConnection.Connection.Get<Models.Entities.Dbo.VesVisit>(x => x.VstID == vstId);
            }
            return response;

        }

        /// <summary>
        /// GetOngoingAndUpcomingVesVisitDetails
        /// </summary>
        /// <returns>List<Model.Entities.Dbo.Vessel></returns>
        public async Task<List<Model.Entities.Dbo.Vessel>> GetOngoingAndUpcomingVesVisitDetails()
        {
            // A null filter loads every vessel with its related rows.
            var result = _dbConnection.Connection.GetAllWithChildren<Model.Entities.Dbo.Vessel>(null);
            return result?.ToList();
        }

        #endregion
    }
}
