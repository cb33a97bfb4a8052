/*
 * Reads and writes inspection findings (RiskManDefic rows) and their document attachments in the
 * local SQLite store through the shared _dbConnection.Connection. It also serves a few related
 * reads for section details and template section details. No method awaits anything, so each one
 * runs its query synchronously and returns a task that has already completed. Methods taking
 * isChildsRequired choose between two query paths. GetAllWithChildren loads every row of the type
 * with its related rows through SQLiteNetExtensions and then filters in memory, while a plain
 * Table query filters in SQL. A finding is removed by passing it to SaveFinding with IsDeleted
 * set; its attachments are deleted first.
 */
using Inspection.Management.Data;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Model.Enums;
using Inspection.Management.Models;
using Inspection.Management.Services.Helpers;
using Prism.Mvvm;
using SQLiteNetExtensions.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Inspection.Management.Services.Implementation
{
    public partial class LocalInspectionService : ILocalInspectionService
    {
        /// <summary>
        /// Returns the number of rows affected. For a finding marked deleted, that is one per
        /// attachment removed plus one for the finding, so a finding with two photos gives 3.
        /// Otherwise it is whatever InsertOrReplace reports for the upsert.
        /// </summary>
        public async Task<int> SaveFinding(RiskManDefic finding)
        {
            var res = 0;
            if (finding.IsDeleted)
            {
                // Attachments are matched to the finding only by Finding_Photo_ID equal to DefId,
                // whatever their own IsDeleted value. All of them are removed before the finding
                // row.
                var response = _dbConnection.Connection.Table<DocAttachment>().Where(x => x.Finding_Photo_ID == finding.DefId).ToList();
                foreach (var doc in response)
                {
                    res = res + _dbConnection.Connection.Delete(doc);
                }
                res = res + _dbConnection.Connection.Delete(finding);
            }
            else
                res = _dbConnection.Connection.InsertOrReplace(finding);

            return res;
        }

        /// <summary>
        /// Returns the first finding with this DefId, or null when none matches. Unlike the list
        /// queries below, soft-deleted findings are not filtered out here.
        /// </summary>
        public async Task<RiskManDefic> GetFindingsDetailsById(string defId)
        {
            var res = _dbConnection.Connection.Table<RiskManDefic>().Where(x => x.DefId == defId).FirstOrDefault();
            return res;
        }

        /// <summary>
        /// Requires an exact match on visit, section and ptrId, and leaves out findings with
        /// IsDeleted set. On the children path the whole finding table is loaded with its relations
        /// before the filter runs, so the cost follows the table size rather than the visit size.
        /// </summary>
        public async Task<List<RiskManDefic>> GetFindingsList(string vstId, string secId, string ptrId, bool isChildsRequired)
        {
            List<RiskManDefic> response;
            if (isChildsRequired)
            {
                response = _dbConnection.Connection.GetAllWithChildren<RiskManDefic>()
                    .Where(x => x.VstId == vstId && x.SecId == secId && x.PtrId == ptrId && x.IsDeleted == false).ToList();
            }
            else
                response = _dbConnection.Connection.Table<RiskManDefic>().Where(x => x.VstId == vstId && x.SecId == secId && x.PtrId == ptrId && x.IsDeleted == false).ToList();
            return response;
        }

        public async Task<List<RiskManDefic>> GetFindingsListbyVstId(string vstId)
        {
            List<RiskManDefic> response = _dbConnection.Connection.Table<RiskManDefic>().Where(x => x.VstId == vstId && x.IsDeleted == false).ToList();
            return response;
        }

        /// <summary>
        /// Gathers a visit's non-deleted findings for every template section that matches
        /// sectionName, loaded with children. Always returns a list, which is empty when no section
        /// or finding matches.
        /// </summary>
        public async Task<List<RiskManDefic>> GetDrillDownFindingsList(string vstId, string sectionName, string templateID, bool checkDeleted = true)
        {
            List<RiskManDefic> response = new List<RiskManDefic>();

            // A section matches when its Name equals sectionName or its SecNameCSVHIerarchy
            // contains it as a substring, so sections below the named one are included. When
            // checkDeleted is true, sections whose SecIsDeleted is true are dropped and a null
            // SecIsDeleted counts as not deleted.
            var sectionList = _dbConnection.Connection.Table<InspectionTemplateSection>().Where(x => 
                (!checkDeleted || x.SecIsDeleted == null || x.SecIsDeleted == false) &&
                x.TemplateId == templateID &&
                (x.SecNameCSVHIerarchy.Contains(sectionName) || x.Name == sectionName)).ToList();
            if (sectionList != null && sectionList.Any())
            {
                List<string> secids = sectionList.Select(x => x.SectionId).ToList();
                // The secids membership test runs in memory, after all findings have been loaded
                // with their children.
                var responseSubList = _dbConnection.Connection.GetAllWithChildren<RiskManDefic>()
                .Where(x => x.VstId == vstId && secids.Contains(x.SecId) && x.IsDeleted == false).ToList();
                if (responseSubList != null && responseSubList.Any())
                {
                    response.AddRange(responseSubList);
                }
            }
            return response;
        }

        /// <summary>
        /// Returns all non-deleted findings of the visit, with or without their related rows.
        /// </summary>
        public async Task<List<RiskManDefic>> DownloadReport(string vstId, bool isChildsRequired)
        {
            List<RiskManDefic> response;
            if (isChildsRequired)
            {
                response = _dbConnection.Connection.GetAllWithChildren<RiskManDefic>()
                    .Where(x => x.VstId == vstId && x.IsDeleted == false).ToList();
            }
            else
                response = _dbConnection.Connection.Table<RiskManDefic>().Where(x => x.VstId == vstId && x.IsDeleted == false).ToList();

            return response;
        }

        /// <summary>
        /// Filters section-detail rows by VsdId rather than by visit, and leaves out soft-deleted
        /// ones.
        /// </summary>
        public async Task<List<VESInspectionSectionDetails>> DownloadQuestionReport(string VsdId, bool isChildsRequired)
        {
            List<VESInspectionSectionDetails> response;
            if (isChildsRequired)
            {
                response = _dbConnection.Connection.GetAllWithChildren<VESInspectionSectionDetails>()
                    .Where(x => x.VsdId == VsdId && x.IsDeleted == false).ToList();
            }
            else
                response = _dbConnection.Connection.Table<VESInspectionSectionDetails>().Where(x => x.VsdId == VsdId && x.IsDeleted == false).ToList();

            return response;
        }

        /// <summary>
        /// Returns all non-deleted attachments recorded against the visit.
        /// </summary>
        public async Task<List<DocAttachment>> DownloadImage(string vstId, bool isChildsRequired)
        {
            List<DocAttachment> response;
            if (isChildsRequired)
            {
                response = _dbConnection.Connection.GetAllWithChildren<DocAttachment>()
                    .Where(x => x.VstId == vstId && x.IsDeleted == false).ToList();
            }
            else
                response = _dbConnection.Connection.Table<DocAttachment>().Where(x => x.VstId == vstId && x.IsDeleted == false).ToList();

            return response;
        }

        /// <summary>
        /// Only attachments without IsDeleted set are returned, whereas SaveFinding removes every
        /// attachment linked to a finding.
        /// </summary>
        public async Task<List<DocAttachment>> FetchFindingImages(string findingphotoid)
        {
            List<DocAttachment> response = _dbConnection.Connection.Table<DocAttachment>().Where(x => x.Finding_Photo_ID == findingphotoid && x.IsDeleted == false).ToList();
            return response;
        }
        /// <summary>
        /// Upserts the template section detail by its primary key and returns the affected row
        /// count.
        /// </summary>
        public async Task<int> SaveInspectionTemplateSectionDetails(InspectionTemplateSectionDetails inspectionTemplateSectiondetails)
        {
            var response = _dbConnection.Connection.InsertOrReplace(inspectionTemplateSectiondetails);
            return response;
        }
        /// <summary>
        /// Returns the visit's attachments whose IsDBSync flag is still false, each loaded with its
        /// related rows. Any exception is rethrown unchanged.
        /// </summary>
        public async Task<List<DocAttachment>> GetDocumentDetailsUsingVisitIdn1(String vstId)
        {
            try
            {
                var res = _dbConnection.Connection.GetAllWithChildren<DocAttachment>()
                    .Where(doc => doc.VstId == vstId && !doc.IsDBSync)?.ToList();
                return res;
            }
            catch (Exception)
            {
                throw;
            }
            return null;
        }

        /// <summary>
        /// Each attachment is upserted on its own in list order. If one write throws, the rows
        /// written before it stay in the store.
        /// </summary>
        public async Task SaveOrUpdateDocumentAttachmentListn1(List<DocAttachment> documentDetailList)
        {
            foreach (DocAttachment documentDetail in documentDetailList)
            {
                var res = _dbConnection.Connection.InsertOrReplace(documentDetail);
            }
        }
        /// <summary>
        /// SetProperty from BindableBase stores the value and raises property-change notification
        /// only when the value differs.
        /// </summary>
        private class testclass:BindableBase
        {
            private string _SDL_ID;
            public string SDL_ID { get => _SDL_ID; set => SetProperty(ref _SDL_ID, value); }
        }
    }
    public  class testClass
    {
        public string SEC_ID { get; set; }
        public string SDL_ID { get; set; }
        public string SEC_Name { get; set; }
        public string SDL_Description { get; set; }
    }
    public class SectionIdRow
    {
        public string VIS_ID { get; set; }
        public string PTR_ID { get; set; }
    }
}
