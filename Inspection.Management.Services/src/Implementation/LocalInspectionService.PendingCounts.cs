/*
 * Reads inspection progress and reference data for a visit from the local SQLite store through the
 * shared _dbConnection and writes document attachments back to it. The completion, rating,
 * photograph, question and findings methods each turn VESInspectionSection rows (joined with
 * template details for photographs and questions) into one integer for the visit identified by
 * vstId. The template and library getters return sections or list entries filtered by parent,
 * template and deletion flag. The attachment methods read unsynced attachment rows and insert,
 * replace or delete them; the attachment list comes without file content, which
 * GetDocInStringUsingDatID returns for one attachment.
 */
using Inspection.Management.Data;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Model.Enums;
using Inspection.Management.Models.Helper;
using SQLiteNetExtensions.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
namespace Inspection.Management.Services.Implementation
{
    public partial class LocalInspectionService : ILocalInspectionService
    {
        #region Async Execution Synchronous methods

        /// <summary>
        /// Returns the visit's completion as a whole percentage. When any section of the visit is
        /// marked mandatory, only mandatory sections count towards both totals; otherwise every
        /// section of the visit counts.
        /// </summary>
        public async Task<int> GetVeselInspectioncompletionlevel(string vstId)
        {
            int totalCount = 0;
            int totalRequiredCompletionCount = 0;
            string conductManadatoryInspectionTypeId = EnumHelper.GetKeyValue(InspectionConductType.Mandatory);
           

            // Decides which set of sections the two counts below use.
            bool isAnyChildMandatory = _dbConnection.Connection.Table<VESInspectionSection>().Any(x => x.VstId == vstId 
                                                                                                   && x.ConductInspection == conductManadatoryInspectionTypeId);
            if (isAnyChildMandatory)
            {
                totalCount = _dbConnection.Connection.Table<VESInspectionSection>().Where(x=>x.VstId == vstId
                                                                                          && x.ConductInspection == conductManadatoryInspectionTypeId).Count();

                totalRequiredCompletionCount = _dbConnection.Connection.Table<VESInspectionSection>().Where(x=>x.VstId == vstId
                                                                                          && x.ConductInspection == conductManadatoryInspectionTypeId 
                                                                                          && x.VisIsOverAllInpsectionCompleted).Count();
            }
            else
            {
                totalCount = _dbConnection.Connection.Table<VESInspectionSection>().Where(x=>x.VstId == vstId).Count();

                totalRequiredCompletionCount = _dbConnection.Connection.Table<VESInspectionSection>().Where(x => x.VstId == vstId
                                                                                                          && x.VisIsOverAllInpsectionCompleted).Count();
            }

            // A visit with no matching sections reports 0 rather than dividing by zero.
            if(totalCount == 0)
            {
                return 0;
            }

            // Multiplying by 1.0 makes the division floating point, so 1 done of 3 gives 33.33
            // rather than 33.
            double completionPercentage = totalRequiredCompletionCount * 100 / (totalCount *1.0);
            // Each branch below sets this value, so the 1 here is never returned.
            int completionPercentageInt = 1;
            // Keeps a small but non-zero progress from showing as 0: 1 of 150 gives 0.67, which
            // would round to 1 anyway, but 1 of 250 gives 0.4, which Convert.ToInt32 would turn
            // into 0.
            if(completionPercentage <= 1 && completionPercentage > 0)
            {
                completionPercentageInt = 1; // this is to show the counter in home page and in sections ui
            }
            else if(completionPercentage < 100 && completionPercentage >= 99)
            {
                completionPercentageInt = 99; // this is to show the counter in home and in sections ui
            }
            else
            {
                // Covers 0, exactly 100 and everything between 1 and 99; Convert.ToInt32 rounds
                // half to even, so 33.5 becomes 34 and 34.5 becomes 34.
                completionPercentageInt = Convert.ToInt32(completionPercentage);
            }

            return completionPercentageInt;
        }

        /// <summary>
        /// Counts the leaf sections of the visit (ChildsCount of 0) that are mandatory, have a
        /// hierarchy value and still lack ratings.
        /// </summary>
        public async Task<int> GetVeselInspectionPendingRating(string vstId)
        {
            int totalCount = 0;
            string conductManadatoryInspectionTypeId = EnumHelper.GetKeyValue(InspectionConductType.Mandatory);
            // All section rows are read into memory first and the filter, including the
            // IsNullOrWhiteSpace check, runs as LINQ to Objects.
            totalCount = _dbConnection.Connection.Table<VESInspectionSection>().ToList().Count(x => !string.IsNullOrWhiteSpace(x.VisIdCSVHIerarchy) && x.VstId == vstId
                                                                                          && x.ConductInspection == conductManadatoryInspectionTypeId
                                                                                              && !x.IsRatingsFilled && x.ChildsCount == 0);

            return totalCount;
        }

        /// <summary>
        /// Returns the number of photograph items still outstanding, computed as three grouped
        /// counts over the same template detail type and combined at the end.
        /// </summary>
        public async Task<int> GetVeselInspectionPendingPhotographs(string vstId)
        {
            int totalCount = 0;
            int totalCNICount = 0;
            int answerfilledCount = 0;

            int pendingPhotographCount = 0;
            // Load the totalcount data from db from database passing the vstid
            try
            {
                // Counts leaf sections of the visit that can be inspected and have at least one
                // required, non-deleted template detail of this type; grouping by VIS_ID and
                // PTR_ID makes a section with several such details count once.
                var totalCountdata = _dbConnection.Connection.Query<SectionIdRow>("select *\r\n" +
                                            "from  InspectionTemplateSectionDetails istd \r\n" +
                                            "inner join VESInspectionSection vis on (vis.SEC_ID=istd.SEC_ID \r\n" +
                                                                                    "and istd.IAL_ID_Type='GLAS00000007'\r\n" +
                                                                                    "and istd.SDL_IsRequired=1 \r\n" +
                                                                                    "and (istd.SdlIsDeleted=0 or istd.SdlIsDeleted is null)\r\n" +
                                                                                    "and vis.VIS_CouldNotInspect=0 \r\n" +
                                                                                    "and vis.VST_ID=? and vis.VIS_ChildsCount<=0)\r\n" +
                                            "group by vis.VIS_ID,vis.PTR_ID", vstId).ToList();

                // Query returns a list, so the null check only guards a missing result; an empty
                // list gives 0.
                totalCount = totalCountdata != null? totalCountdata.Count:0;


                // Same grouping as the total above, but for sections marked could not inspect.
                var totalCNICountdata = _dbConnection.Connection.Query<SectionIdRow>("select *\r\n" +
                                            "from  InspectionTemplateSectionDetails istd \r\n" +
                                            "inner join VESInspectionSection vis on (vis.SEC_ID=istd.SEC_ID \r\n" +
                                                                                    "and istd.IAL_ID_Type='GLAS00000007'\r\n" +
                                                                                    "and istd.SDL_IsRequired=1 \r\n" +
                                                                                    "and (istd.SdlIsDeleted=0 or istd.SdlIsDeleted is null)\r\n" +
                                                                                    "and vis.VIS_CouldNotInspect=1 \r\n" +
                                                                                    "and vis.VST_ID=? and vis.VIS_ChildsCount<=0)\r\n" +
                                            "group by vis.VIS_ID,vis.PTR_ID", vstId).ToList();

                totalCNICount = totalCNICountdata != null ? totalCNICountdata.Count : 0;


                // Counts inspectable sections of the visit flagged IsPhotographsFilled that have a
                // stored detail row for a required template detail of this type; unlike the two
                // queries above this one does not filter on VIS_ChildsCount.
                var answerfilledCountdata = _dbConnection.Connection.Query<SectionIdRow>("select *\r\n" +
                                        "from  VESInspectionSectionDetails vsd\r\n" +
                                        "inner join InspectionTemplateSectionDetails istd on  (vsd.SDL_ID=istd.SDL_ID)\r\n" +
                                        "inner join VESInspectionSection vis on (vis.SEC_ID=istd.SEC_ID \r\n" +
                                                                                "and vis.VIS_ID=vsd.VIS_ID\r\n" +
                                                                                "and istd.IAL_ID_Type='GLAS00000007'\r\n" +
                                                                                "and istd.SDL_IsRequired=1 \r\n" +
                                                                                "and (istd.SdlIsDeleted=0 or istd.SdlIsDeleted is null)\r\n" +
                                                                                "and vis.VIS_CouldNotInspect=0 \r\n" +
                                                                                "and vis.VST_ID=? \r\n" +
                                                                                "and vis.IsPhotographsFilled=1)\r\n" +
                                        "group by vis.VIS_ID,vis.PTR_ID", vstId).ToList();

                answerfilledCount = answerfilledCountdata != null ? answerfilledCountdata.Count : 0;

                // For example 10 sections in total, 6 filled and 2 could-not-inspect give 10 - 6 -
                // 2 = 2.
                pendingPhotographCount = totalCount - answerfilledCount - totalCNICount;
            }
            catch (Exception ex)
            {
                // Rethrows unchanged so callers see the original exception and stack trace.
                throw;
            }

           

            return pendingPhotographCount;
        }

        /// <summary>
        /// Returns the number of required questions still unanswered for the visit, built from four
        /// scalar counts over template details of one type.
        /// </summary>
        public async Task<int> GetVeselInspectionPendingQuestions(string vstId)
        {
            int totalCount = 0;
            int totalCountComponentSection = 0;
            int totalCNICount = 0;
            int answerfilledCount = 0;

            int pendingQuestionCount = 0;
            // Load the totalcount data from db from database passing the vstid
            try
            {
                // Counts each required, non-deleted template detail once per section row of the
                // visit that uses its section, so a template section repeated under several
                // parents adds its questions once for each row.
                totalCount = _dbConnection.Connection.QueryScalars<Int32>("select count(*)\u00A0\r\n" +
                    "from InspectionTemplateSectionDetails itsd\r\n"+
                    "inner join InspectionTemplateSection its on its.SEC_ID=itsd.SEC_ID and itsd.SDL_IsRequired=1 and (itsd.SdlIsDeleted=0 or itsd.SdlIsDeleted is null) and itsd.IAL_ID_Type='GLAS00000006'\r\n"+
                    "inner join VESInspectionSection vis on vis.SEC_ID=its.SEC_ID and vis.VST_ID=? ", vstId).FirstOrDefault();

                // This is child count for components where question could not be answered if the particular component is Could not Inspected
                totalCountComponentSection = _dbConnection.Connection.QueryScalars<Int32>("select count(*)\u00A0\r\n" +
                    "from InspectionTemplateSectionDetails itsd\r\n" +
                    "inner join InspectionTemplateSection its on its.SEC_ID=itsd.SEC_ID and itsd.SDL_IsRequired=1 and (itsd.SdlIsDeleted=0 or itsd.SdlIsDeleted is null) and itsd.IAL_ID_Type='GLAS00000006'\r\n" +
                    "inner join VESInspectionSection vis on vis.SEC_ID=its.SEC_ID and vis.VST_ID=? and vis.PTR_ID is null\r\n" +
                    "where vis.SEC_ID in (select vise.SEC_ID from VESInspectionSection vise where vise.PTR_ID is not null and vise.VST_ID=?)\r\n" +
                    "", vstId, vstId).FirstOrDefault();

                // This is child count for mandatory questions and where the question can not be answered by this particular vessel -> VIS_CouldNotInspect=1
                totalCNICount = _dbConnection.Connection.QueryScalars<Int32>("select count(*)\u00A0\r\n" +
                    "from InspectionTemplateSectionDetails itsd\r\n" +
                    "inner join InspectionTemplateSection its on its.SEC_ID=itsd.SEC_ID and itsd.SDL_IsRequired=1 and (itsd.SdlIsDeleted=0 or itsd.SdlIsDeleted is null) and itsd.IAL_ID_Type='GLAS00000006'\r\n"+
                    "inner join VESVISIT v on v.TPL_ID=its.TPL_ID and v.VST_ID=? \r\n" +
                    "inner join VESInspectionSection vis on vis.SEC_ID=its.SEC_ID and vis.VIS_CouldNotInspect=1 and vis.VST_ID=?", vstId, vstId).FirstOrDefault();


                // Counts stored detail rows of inspectable sections that hold a value in any of
                // the six answer columns and point to a required, non-deleted template detail of
                // this type; FirstOrDefault yields 0 if no scalar comes back.
                answerfilledCount = _dbConnection.Connection.QueryScalars<Int32>("select count(vsd.SDL_ID)\u00A0\r\n" +
                    "from VESInspectionSectionDetails vsd\r\n" +
                    "inner join VESInspectionSection vis on vis.VIS_ID=vsd.VIS_ID and vis.VIS_CouldNotInspect=0 and (vsd.VSD_TextAnswer is not null or vsd.VSD_BooleanAnswer is not null or vsd.VSD_NumericAnswer is not null or vsd.VSD_ScaleAnswer is not null or vsd.VSD_DateAnswer is not null or vsd.VSD_UserDefinedAnswer is not null)\r\n"+
                    "                and vis.VST_ID=?\r\n"+
                    "inner join InspectionTemplateSectionDetails istd  on istd.SDL_ID=vsd.SDL_ID and istd.SDL_IsRequired=1 and (istd.SdlIsDeleted=0 or istd.SdlIsDeleted is null) and istd.IAL_ID_Type='GLAS00000006'\r\n"+
                    " ", vstId).FirstOrDefault();



                // For example 40 total, 5 component-section questions, 20 answered and 3
                // could-not-inspect give 40 - 5 - 20 - 3 = 12.
                pendingQuestionCount =  totalCount - totalCountComponentSection - answerfilledCount - totalCNICount;
            }
            catch(Exception ex)
            {
                throw;
            }

            return pendingQuestionCount;
        }

        /// <summary>
        /// Counts sections of the visit that have a hierarchy value, require findings and have none
        /// filled; unlike the rating count there is no mandatory or leaf filter.
        /// </summary>
        public async Task<int> GetVeselInspectionPendingFindings(string vstId)
        {
            int totalCount = 0;
          
            // Filtering happens in memory after loading every section row, as in
            // GetVeselInspectionPendingRating.
            totalCount = _dbConnection.Connection.Table<VESInspectionSection>().ToList().Count(x=> !string.IsNullOrWhiteSpace(x.VisIdCSVHIerarchy) &&  x.VstId == vstId
                                                                                          && x.IsFindingsRequired 
                                                                                          && !x.IsFindingsFilled);
          
            return totalCount;
        }

        /// <summary>
        /// Returns the top-level sections (no ParentSectionId) of a template. Passing checkDeleted
        /// as false drops the deletion filter, so sections marked deleted are included.
        /// </summary>
        public async Task<List<InspectionTemplateSection>> GetInspectionTemplateMainSections(string tplId, bool IsChildsRequired, bool IsRecurse, bool checkDeleted = true)
        {

            List<InspectionTemplateSection> response;
            // GetAllWithChildren from SQLiteNetExtensions also loads each section's related
            // entities, and IsRecurse is passed as its recursive flag so their relations are
            // loaded too; without IsChildsRequired only the plain rows are read.
            if (IsChildsRequired)
            {
                response = _dbConnection.Connection.GetAllWithChildren<InspectionTemplateSection>(x => x.TemplateId == tplId && x.ParentSectionId == null &&
                                                                                                (!checkDeleted || x.SecIsDeleted == null || !x.SecIsDeleted), IsRecurse)?.ToList();

            }
            else
            {
                response = _dbConnection.Connection.Table<InspectionTemplateSection>().Where(x => x.TemplateId == tplId && x.ParentSectionId == null &&
                                                                                            (!checkDeleted || x.SecIsDeleted == null || !x.SecIsDeleted)).ToList();
            }
            return response;
        }

        /// <summary>
        /// Returns the entries whose QAL_ID_Parent is qalId, ordered by QalSequence, skipping
        /// entries marked deleted unless checkDeleted is false.
        /// </summary>
        public async Task<List<QuestionAnswerListLibraryDbo>> GetUserDefinedQuestionAnswerList(string qalId, bool checkDeleted = true)
        {
            List<QuestionAnswerListLibraryDbo> response = _dbConnection.Connection.Table<QuestionAnswerListLibraryDbo>().Where(x => (!checkDeleted || x.QalIsDeleted == null || !x.QalIsDeleted) && x.QAL_ID_Parent == qalId)
                .OrderBy(y => y.QalSequence).ToList();
            return response;
        }

        /// <summary>
        /// Looks up a single entry by its own QAL_ID and returns null when none matches.
        /// </summary>
        public async Task<QuestionAnswerListLibraryDbo> GetUserDefinedQuestionAnswer(string qalId)
        {
            QuestionAnswerListLibraryDbo response = _dbConnection.Connection.Table<QuestionAnswerListLibraryDbo>().FirstOrDefault(x => x.QAL_ID == qalId);
            return response;
        }


        /// <summary>
        /// Same as GetInspectionTemplateMainSections but returns the sections whose parent is
        /// sectionId within the template.
        /// </summary>
        public async Task<List<InspectionTemplateSection>> GetInspectionTemplateChildSections(string tplId, string sectionId, bool IsChildsRequired, bool IsRecurse, bool checkDeleted = true)
        {
            List<InspectionTemplateSection> response;
            if (IsChildsRequired)
            {
                response = _dbConnection.Connection.GetAllWithChildren<InspectionTemplateSection>(x => x.TemplateId == tplId && x.ParentSectionId == sectionId &&
                                                                                                (!checkDeleted || x.SecIsDeleted == null || !x.SecIsDeleted), IsRecurse)?.ToList();
            }
            else
            {
                response = _dbConnection.Connection.Table<InspectionTemplateSection>().Where(x => x.TemplateId == tplId && x.ParentSectionId == sectionId &&
                                                                                                (!checkDeleted || x.SecIsDeleted == null || !x.SecIsDeleted)).ToList();
            }
            return response;
        }

        /// <summary>
        /// Return the parent section based on the section id
        /// </summary>
        /// <param name="sectionId"></param>
        /// <returns></returns>
        public async Task<InspectionTemplateSection> GetInspectionTemplateParentSections(string sectionId)
        {
            // Despite the name, this returns the section whose own SectionId matches, or null; the
            // caller reads its parent from that row.
            InspectionTemplateSection response = _dbConnection.Connection.Table<InspectionTemplateSection>().FirstOrDefault(x => x.SectionId == sectionId);
            return response;
        }

        /// <summary>
        /// Matches section names case-insensitively by lowering both the name and the search text
        /// before Contains, within one template and, by default, excluding deleted sections.
        /// </summary>
        public async Task<List<InspectionTemplateSection>> GetInspectionTemplateSearchSections(string  tplId, string searchtext,  bool checkDeleted = true)
        {
            List<InspectionTemplateSection> response = _dbConnection.Connection.Table<InspectionTemplateSection>().Where(x => x.TemplateId == tplId && x.Name.ToLower().Contains(searchtext.ToLower()) && (!checkDeleted || x.SecIsDeleted == null || !x.SecIsDeleted))?.ToList();
            return response;
        }

        /// <summary>
        /// Get all Sections data based on visitId All
        /// </summary>
        /// <param name="vstId"></param>
        /// <returns></returns>
        public async Task<List<VESInspectionSection>> GetSyncDataDetails(string vstId)
        {
            // Loads every section of the visit with its related entities recursively, then orders
            // them by Sequence in memory.
            var sectionEquipmentList = _dbConnection.Connection.GetAllWithChildren<VESInspectionSection>(x => x.VstId == vstId, true)?.ToList()?.OrderBy(z => z.Sequence)?.ToList();
            return sectionEquipmentList;
        }

        #endregion
     
        #region Attachment Management

        /// <summary>
        /// Returns temporary attachments of the visit that are not yet synced. A null filter makes
        /// GetAllWithChildren load every row with its relations (non-recursive), and the visit
        /// filter is applied afterwards in memory.
        /// </summary>
        public async Task<List<DocAttachmentTemp>> GetDocumentDetailsUsingVisitId(string vstId)
        {
            try
            {
                var res = _dbConnection.Connection.GetAllWithChildren<DocAttachmentTemp>(null, false).Where(doc => doc.VstId == vstId && !doc.IsDBSync)?.ToList();
                return res;
            }
            catch(Exception ex)
            {

            }

            return null;
        }

        /// <summary>
        /// Returns the visit's unsynced attachments as new objects carrying only the listed fields;
        /// DocInString is not copied, so the file content must be fetched separately with
        /// GetDocInStringUsingDatID.
        /// </summary>
        public async Task<List<DocAttachment>> GetDocumentDetailsListByVstId(string vstId)
        {
            var res = _dbConnection.Connection.Table<DocAttachment>().Where(doc => doc.VstId == vstId && !doc.IsDBSync).Select(doc => 
            new DocAttachment
            {
                DatId = doc.DatId,
                DctId = doc.DctId,
                FileNameWithoutExtension = doc.FileNameWithoutExtension,
                FileExtension = doc.FileExtension,
                FileName = doc.FileName,
                SsmId = doc.SsmId,
                Dat_Id_DB = doc.Dat_Id_DB,
                DatDescription = doc.DatDescription,
                DocAttachmentStartTime = doc.DocAttachmentStartTime,
                DocAttachmentEndTime = doc.DocAttachmentEndTime,
                DocAttachmentDurationSec = doc.DocAttachmentDurationSec,
                DocAttchmentDurationMin = doc.DocAttchmentDurationMin,
                DocUploadEndTime = doc.DocUploadEndTime,
                DocUploadDurationSec = doc.DocUploadDurationSec ,
                DocUploadDurationMin = doc.DocUploadDurationMin,
                IsNew = doc.IsNew,
                IsDBSync = doc.IsDBSync,
                VesId = doc.VesId,
                VsdId = doc.VsdId,
                VstId = doc.VstId,
                Finding_Photo_ID = doc.Finding_Photo_ID,
                VisID = doc.VisID
            })?.ToList();

            return res;
        }

        public async Task<string> GetDocInStringUsingDatID(string DatId)
        {
                // Returns only the DocInString content of one unsynced attachment, or null when
                // DatId matches nothing unsynced.
                var res = _dbConnection.Connection.Table<DocAttachment>().Where(doc => doc.DatId == DatId && !doc.IsDBSync)?
                        .Select(doc => new DocAttachment{DocInString = doc.DocInString }).FirstOrDefault();
                return res?.DocInString;
        }

        public async Task<DocAttachment> GetDocumentDetailsUsingVisitIdFetchFirst(string vstId)
        {
           
                // Returns the first unsynced attachment of the visit, or null when there is none.
                var res = _dbConnection.Connection.Table<DocAttachment>().Where(doc => doc.VstId == vstId && !doc.IsDBSync)?.FirstOrDefault();
                return res;
           
        }

        public async Task<int> GetDocumentDetailsUsingVisitIdCount(string vstId)
        {

            // The count comes back as a nullable int because of the ?. operator and is cast back
            // to int.
            var res = _dbConnection.Connection.Table<DocAttachment>().Where(doc => doc.VstId == vstId && !doc.IsDBSync)?.Count();
            return (int)res;

        }

        /// <summary>
        /// It will commit the photo of finding and file 
        /// </summary>
        /// <param name="documentDetail"></param>
        /// <returns></returns>
        public async Task SaveOrUpdateDocumentAttachment(DocAttachment documentDetail)
        {
            // check if document is deletable or should be newly inserted
            if (documentDetail != null && !documentDetail.IsDeleted)
            {
                _dbConnection.Connection.InsertOrReplace(documentDetail);
            }
            else
            {
                if (documentDetail != null && !string.IsNullOrWhiteSpace(documentDetail.DatId) &&
                    !documentDetail.IsNew) // if attachment is deleted and is not new
                {
                    _dbConnection.Connection.Delete(documentDetail);
                }
            }
        }

        /// <summary>
        /// Upserts each attachment in turn and returns the summed row counts reported by
        /// InsertOrReplace; an empty list returns 0.
        /// </summary>
        public async Task<int> SaveOrUpdateFindingDocumentAttachmentList(List<DocAttachment> documentDetailList)
        {
            int res = 0;
            foreach (DocAttachment documentDetail in documentDetailList)
            {
                res += _dbConnection.Connection.InsertOrReplace(documentDetail);
            }
            return res;
        }

        /// <summary>
        ///  This is to save Doc data while descriptions have to be saved as well(This is a temporary function)
        /// </summary>
        /// <param name="documentDetailList"></param>
        /// <returns></returns>
        public async Task SaveOrUpdateDocumentAttachmentList(List<DocAttachmentTemp> documentDetailList)
        {
            // Same upsert loop for the temporary attachment table; the per-row result is
            // discarded.
            foreach (DocAttachmentTemp documentDetail in documentDetailList)
            {
                int res = _dbConnection.Connection.InsertOrReplace(documentDetail);
            }
        }
        #endregion


        #region Local Library details
        
        public async Task<List<RskManItemType>> GetFindingsTypeList()
        {
            // Returns every item type row with no filter.
            List<RskManItemType> res = _dbConnection.Connection.Table<RskManItemType>().ToList();
            return res;
        }

        /// <summary>
        /// ialIdSystemAreaGroup takes precedence: when it is non-empty vesGenType is ignored, and
        /// when both are null or empty every row is returned.
        /// </summary>
        public async Task<List<VesCritNoteCat>> GetFindingsSystemAreaList(string vesGenType, string ialIdSystemAreaGroup)
        {
            List<VesCritNoteCat> res;
            if (!string.IsNullOrEmpty(ialIdSystemAreaGroup))
                res = _dbConnection.Connection.Table<VesCritNoteCat>().Where(x => x.IalIdSystemAreaGroup == ialIdSystemAreaGroup).ToList();
            else if(!string.IsNullOrEmpty(vesGenType))
                res = _dbConnection.Connection.Table<VesCritNoteCat>().Where(x => x.VesGenType == vesGenType).ToList();
            else
            {
                res = _dbConnection.Connection.Table<VesCritNoteCat>().ToList();
            }
            return res;
        }

        public async Task<List<RiskManCateg>> GetFindingsCorrectionActionAssingedToList()
        {
            // Returns every category row with no filter.
            List<RiskManCateg> res = _dbConnection.Connection.Table<RiskManCateg>().ToList();
            return res;
        }

        #endregion
    }
}
