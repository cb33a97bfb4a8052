/*
 * Reads the section instances of an inspection visit from the local SQLite store and attaches
 * progress counters to them for display. GetTopLevelSections loads the sections under one parent
 * and, for each one, runs raw SQL counts over the template detail tables to set mandatory and
 * filled figures for questions and photos. GetSectionListDataForGrid wraps every section of a
 * visit in a SectionHierarchy row and fills in question, answer, finding and attachment counts,
 * plus the matching section's rating from the previous visit. All methods go through the shared
 * _dbConnection.Connection and contain no await, so they run synchronously and return tasks that
 * are already complete.
 */
using Inspection.Management.Common;
using Inspection.Management.Data;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Model.Entities.Shared;
using Inspection.Management.Model.Enums;
using Inspection.Management.Models.Entities.Dbo;
using Inspection.Management.Models.Entities.Wrappers;
using Inspection.Management.Models.Helper;
using Newtonsoft.Json;
using Plugin.Connectivity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using SQLiteNetExtensions.Extensions;
namespace Inspection.Management.Services.Implementation
{
    public partial class LocalInspectionService : ILocalInspectionService
    {
        /// <summary>
        /// Returns the non-deleted detail rows of one section instance whose Type is the image key,
        /// with direct children loaded because recursive is false; an empty list comes back when
        /// nothing matches.
        /// </summary>
        public async Task<List<VESInspectionSectionDetails>> GetVesInspectionSectionImagesList(string visId)
        {
            // Detail types are stored as the string form of the enum's key value, so the filter
            // compares strings, not enum values.
            var questionDetailType = EnumHelper.GetKeyValue(VesInspectionDetailType.Image).ToString();
            var sectionEquipmentList = _dbConnection.Connection.GetAllWithChildren<VESInspectionSectionDetails>(x => x.VisId == visId && x.Type == questionDetailType && x.IsDeleted == false, false)?.ToList();
            return sectionEquipmentList;
        }

        /// <summary>
        /// Loads the sections of visit vstId whose parent instance id is parentVisId and, for each,
        /// sets ChildQuestionMandatoryCount, ChildQuestionMandatoryFilled, ChildPhotoMandatoryCount
        /// and ChildPhotoMandatoryCompletedCount from SQL counts over that section's template
        /// subtree. Each section must have SectionDetails loaded, because its SectionId feeds every
        /// query; if it is null the resulting exception reaches the caller.
        /// </summary>
        public async Task<List<VESInspectionSection>> GetTopLevelSections(string vstId, string parentVisId)
        {
            var sectionEquipmentList = _dbConnection.Connection.GetAllWithChildren<VESInspectionSection>(x => x.VstId == vstId && x.VisIdParent == parentVisId, false)?.ToList();
            try
            {
                // When no rows are loaded the loop is skipped and the null or empty list is
                // returned unchanged.
                if (sectionEquipmentList != null)
                {
                    foreach(var i in sectionEquipmentList)
                    {
                        // The counters start at zero for every section, so one section's figures
                        // never carry into the next.
                        int totalCount = 0;
                        int totalCountComponentSection = 0;
                        int totalCNICount = 0;
                        int answerfilledCount =0;
                        // Four counts feed the question figures, all limited to required,
                        // non-deleted template details with the first attribute code and to the
                        // section itself or any template section whose SEC_IdHierarchy contains
                        // its id as a substring (LIKE '%id%'). Each query joins
                        // VESInspectionSection on SEC_ID, so a detail is counted once per matching
                        // instance in the visit; a section with two equipment instances
                        // contributes each required question twice. The four counts are: the
                        // total, those in parent instances (PTR_ID null) whose section also has
                        // equipment instances, those in could-not-inspect instances, and the
                        // answered details in inspected instances.
                        try
                        {
                        //Get the child question count -start
                        totalCount =  _dbConnection.Connection.QueryScalars<int>(@"select count(*) 
                            from InspectionTemplateSectionDetails itsd
                            inner join InspectionTemplateSection its on its.SEC_ID=itsd.SEC_ID 
                                                                        and itsd.SDL_IsRequired=1 and (itsd.SdlIsDeleted=0 or itsd.SdlIsDeleted is null)
                                                                        and itsd.IAL_ID_Type='GLAS00000006'
                                                                        and (its.SEC_ID =? or its.SEC_IdHierarchy like ?)
                            inner join VESInspectionSection vis on vis.SEC_ID=its.SEC_ID and vis.VST_ID=? ", i.SectionDetails.SectionId, "%" + i.SectionDetails.SectionId + "%", vstId).FirstOrDefault();

                            //Get the child question count -End

                            //Get the child component count -start
                            totalCountComponentSection = _dbConnection.Connection.QueryScalars<int>(@"select count(*) 
                            from InspectionTemplateSectionDetails itsd
                            inner join InspectionTemplateSection its on its.SEC_ID=itsd.SEC_ID 
                                                                        and itsd.SDL_IsRequired=1 and (itsd.SdlIsDeleted=0 or itsd.SdlIsDeleted is null)
                                                                        and itsd.IAL_ID_Type='GLAS00000006'
                                                                        and (its.SEC_ID =? or its.SEC_IdHierarchy like ?)
                            inner join VESInspectionSection vis on vis.SEC_ID=its.SEC_ID and vis.VST_ID=? and vis.PTR_ID is null
                    where vis.SEC_ID in (select vise.SEC_ID from VESInspectionSection vise where vise.PTR_ID is not null and vise.VST_ID=?)
                    ", i.SectionDetails.SectionId, "%" + i.SectionDetails.SectionId + "%", vstId, vstId).FirstOrDefault();

                            //Get the child component count -END

                            //Get the CNI child question count
                            totalCNICount = _dbConnection.Connection.QueryScalars<int>(@"select count(*) 
                                from InspectionTemplateSectionDetails itsd
                                inner join InspectionTemplateSection its on its.SEC_ID=itsd.SEC_ID 
                                                                        and itsd.SDL_IsRequired=1 
                                                                        and (itsd.SdlIsDeleted=0 or itsd.SdlIsDeleted is null)
                                                                        and itsd.IAL_ID_Type='GLAS00000006'
                                                                        and (its.SEC_ID =? or its.SEC_IdHierarchy like ?)
                                inner join VESVISIT v on v.TPL_ID=its.TPL_ID and v.VST_ID=? 
                                inner join VESInspectionSection vis on vis.SEC_ID=its.SEC_ID and vis.VIS_CouldNotInspect=1 and vis.VST_ID=?", i.SectionDetails.SectionId, "%" + i.SectionDetails.SectionId + "%", vstId, vstId).FirstOrDefault();

                            //Fetch the answers count
                            answerfilledCount= _dbConnection.Connection.QueryScalars<int>(@"select count(*) 
                                from VESInspectionSectionDetails vsd
                                inner join InspectionTemplateSectionDetails istd on istd.SDL_ID=vsd.SDL_ID and istd.SDL_IsRequired=1 and (istd.SdlIsDeleted=0 or istd.SdlIsDeleted is null) and istd.IAL_ID_Type='GLAS00000006'
                                inner join VESInspectionSection vis on vis.VIS_ID=vsd.VIS_ID and vis.VIS_CouldNotInspect=0 and (vsd.VSD_TextAnswer is not null or vsd.VSD_BooleanAnswer is not null or vsd.VSD_NumericAnswer is not null 
                                                                                                  or vsd.VSD_ScaleAnswer is not null or vsd.VSD_DateAnswer is not null or vsd.VSD_UserDefinedAnswer is not null)
                            and vis.VST_ID=? 
                              inner join InspectionTemplateSection its on its.SEC_ID=istd.SEC_ID 
                                                                        and istd.SDL_IsRequired=1 
                                                                        and (istd.SdlIsDeleted=0 or istd.SdlIsDeleted is null)
                                                                        and istd.IAL_ID_Type='GLAS00000006'
                                                                        and (its.SEC_ID =? or its.SEC_IdHierarchy like ?)", vstId, i.SectionDetails.SectionId, "%" + i.SectionDetails.SectionId + "%").FirstOrDefault();
                                // Mandatory questions are the total minus those in
                                // could-not-inspect instances and minus those in parent instances
                                // that have equipment instances of the same section; for example,
                                // 12 total, 2 could-not-inspect and 4 such parent rows give 8.
                                i.ChildQuestionMandatoryCount = (totalCount - totalCNICount - totalCountComponentSection);
                                // The filled figure counts detail rows with any of the six answer
                                // columns non-null in inspected instances, so a question answered
                                // in two instances counts twice, in line with the per-instance
                                // totals.
                                i.ChildQuestionMandatoryFilled = answerfilledCount;
                            }
                            catch (Exception ex)
                            { throw; }
                            // The total, could-not-inspect and answer counters are cleared before
                            // the photo queries reuse them; the component count is left alone
                            // because the photo figures do not use it.
                            totalCount = 0;
                            totalCNICount = 0;
                            answerfilledCount = 0;
                            //Get the child photo count -start
                            try
                            {
                                // The photo counts use the second attribute code and only
                                // instances whose VIS_ChildsCount is zero or less, so no component
                                // adjustment follows. The total also joins VESVISIT, which keeps
                                // it to details from the template of visit vstId. The completed
                                // count takes every matching detail row of inspected instances in
                                // the subtree; unlike the question count, it has no condition on
                                // the answer columns.
                                totalCount = _dbConnection.Connection.QueryScalars<int>(@"select count(*) 
                                from InspectionTemplateSectionDetails itsd
                                 inner join VESInspectionSection vis on vis.SEC_ID=itsd.SEC_ID  and vis.VST_ID=? and vis.VIS_ChildsCount<=0
                                inner join InspectionTemplateSection its on its.SEC_ID=itsd.SEC_ID 
                                                                            and itsd.SDL_IsRequired=1 
                                                                            and (itsd.SdlIsDeleted=0 or itsd.SdlIsDeleted is null)
                                                                            and itsd.IAL_ID_Type='GLAS00000007'
                                                                            and (its.SEC_ID =? or its.SEC_IdHierarchy like ?)
                                inner join VESVISIT v on v.TPL_ID=its.TPL_ID and v.VST_ID=? ", vstId, i.SectionDetails.SectionId, "%" + i.SectionDetails.SectionId + "%", vstId).FirstOrDefault();

                                //Get the CNI child question count
                                totalCNICount = _dbConnection.Connection.QueryScalars<int>(@"select count(*) 
                            from InspectionTemplateSectionDetails itsd
                            inner join InspectionTemplateSection its on its.SEC_ID=itsd.SEC_ID 
                                                                        and itsd.SDL_IsRequired=1 
                                                                        and (itsd.SdlIsDeleted=0 or itsd.SdlIsDeleted is null)
                                                                        and itsd.IAL_ID_Type='GLAS00000007'
                                                                        and (its.SEC_ID =? or its.SEC_IdHierarchy like ?)
                            inner join VESVISIT v on v.TPL_ID=its.TPL_ID and v.VST_ID=?
                            inner join VESInspectionSection vis on vis.SEC_ID=its.SEC_ID and vis.VIS_CouldNotInspect=1 and vis.VST_ID=? and vis.VIS_ChildsCount<=0", i.SectionDetails.SectionId, "%" + i.SectionDetails.SectionId + "%", vstId, vstId).FirstOrDefault();

                                //Fetch the answers count
                                answerfilledCount = _dbConnection.Connection.QueryScalars<int>(@"select count(*) 
                                from VESInspectionSectionDetails vsd
                                inner join InspectionTemplateSectionDetails istd on istd.SDL_ID=vsd.SDL_ID 
                                                                                    and istd.SDL_IsRequired=1 
                                                                                    and (istd.SdlIsDeleted=0 or istd.SdlIsDeleted is null)
                                                                                    and istd.IAL_ID_Type='GLAS00000007'
                                inner join VESInspectionSection vis on vis.VIS_ID=vsd.VIS_ID and vis.VIS_CouldNotInspect=0
                                and vis.VST_ID=? and vis.VIS_ChildsCount<=0
                                inner join InspectionTemplateSection its on its.SEC_ID=istd.SEC_ID 
                                                                        and istd.SDL_IsRequired=1 
                                                                        and (istd.SdlIsDeleted=0 or istd.SdlIsDeleted is null)
                                                                        and istd.IAL_ID_Type='GLAS00000007'
                                                                        and (its.SEC_ID =? or its.SEC_IdHierarchy like ?)", vstId, i.SectionDetails.SectionId, "%" + i.SectionDetails.SectionId + "%").FirstOrDefault();
                                // Mandatory photos are the total minus those in could-not-inspect
                                // instances; for example, 6 required photo slots with 1 in a
                                // skipped instance give 5.
                                i.ChildPhotoMandatoryCount = (totalCount - totalCNICount);
                                i.ChildPhotoMandatoryCompletedCount = answerfilledCount;
                            }
                            catch (Exception ex)
                            { throw; }
                           
                            //Get the child photo count -End
                        }
                    }
            }
            catch(Exception ex)
            {
                // A failure in any query propagates unchanged and no list is returned, so the
                // annotations already made to earlier sections are lost with it.
                throw;

            }
            
            // Returns the same entity objects loaded at the top, which now carry the counters.
            return sectionEquipmentList;
        }
        /// <summary>
        /// The second argument is compared with SecId, so this returns every instance of that
        /// template section in the visit (for example one per equipment item), with direct children
        /// loaded.
        /// </summary>
        public async Task<List<VESInspectionSection>> GetSectionHierarchy(string vstId, string parentVisId)
        {
            var sectionEquipmentList = _dbConnection.Connection.GetAllWithChildren<VESInspectionSection>(x => x.VstId == vstId && x.SecId == parentVisId, false)?.ToList();
            return sectionEquipmentList;
        }
        /// <summary>
        /// Builds one SectionHierarchy row per section instance of the visit, in load order, and
        /// fills its counters. With checkDeleted true, soft-deleted template questions and detail
        /// rows are left out of the question and answer counts; with false they are counted. An
        /// empty list comes back when the visit has no sections.
        /// </summary>
        public async Task<List<SectionHierarchy>> GetSectionListDataForGrid(string vstId, bool checkDeleted = true)
        {
            var response = new List<SectionHierarchy>();
            List<SectionHierarchy> filteredResponse = new List<SectionHierarchy>();
            try
            {
                // The visit row is used only for VstIdPrevious; if no visit matches, the next
                // statement throws NullReferenceException, which is rethrown to the caller.
                var vesVisit = _dbConnection.Connection.Table<VesVisit>().FirstOrDefault(x => x.VstID == vstId);

                var sectionEquipmentList = _dbConnection.Connection.GetAllWithChildren<VESInspectionSection>(x => x.VstId == vstId, false)?.ToList();
                // The previous visit's sections are loaded once, so each current row can find its
                // counterpart in memory.
                var pervSectionEquipmentList = _dbConnection.Connection.GetAllWithChildren<VESInspectionSection>(x => x.VstId == vesVisit.VstIdPrevious, false)?.ToList();

                // Findings and attachments are read once per call; ToList always yields a list,
                // possibly empty, so the blocks guarded by the null checks below run for every
                // row. Attachment counts are still queried from the table per row.
                var findingsList = _dbConnection.Connection.Table<RiskManDefic>().Where(x => x.VstId == vstId).ToList();
                var attchmentList = _dbConnection.Connection.Table<DocAttachment>().Where(x => x.VstId == vstId).ToList();

                // A null or empty section list leaves the result empty.
                if (sectionEquipmentList != null && sectionEquipmentList.Any())
                {
                    response.AddRange(sectionEquipmentList.Select(x => new SectionHierarchy(x)).ToList());

                    foreach (var item in response)
                    {
                        // The counterpart is the first previous-visit instance with the same
                        // template section and the same PtrId; without one, PrevCondID and
                        // IsPrevCouldNotInspect keep their defaults.
                        var prevItem = pervSectionEquipmentList?.FirstOrDefault(x => x.SecId == item.Entity.SecId && x.PtrId == item.Entity.PtrId);
                        if (prevItem != null)
                        {
                            item.PrevCondID = prevItem.ConditionalRating;
                            item.IsPrevCouldNotInspect = prevItem.VisCouldNotInspect;
                        }
                        var questionDetailType = EnumHelper.GetKeyValue<VesInspectionDetailType>(VesInspectionDetailType.Question).ToString();
                        // With checkDeleted false the deletion clause is always true, so every
                        // question row of the section counts; with true, only rows whose
                        // SdlIsDeleted is null or false count.
                        item.QuestionsCount = _dbConnection.Connection.Table<InspectionTemplateSectionDetails>().Count(x => x.SectionId == item.Entity.SecId && x.DetailType == questionDetailType && (!checkDeleted || x.SdlIsDeleted == null || !x.SdlIsDeleted));
                        item.MandatoryQuestionsCount = _dbConnection.Connection.Table<InspectionTemplateSectionDetails>().Count(x => x.SectionId == item.Entity.SecId && x.DetailType == questionDetailType && (!checkDeleted || x.SdlIsDeleted == null || !x.SdlIsDeleted) && x.IsRequired == true);
                        // IsMandatoryQuestionsCount records only whether at least one required
                        // question exists.
                        if (item.MandatoryQuestionsCount > 0)
                        {
                            item.IsMandatoryQuestionsCount = true;
                        }
                        else
                        {
                            item.IsMandatoryQuestionsCount = false;
                        }


                        // Kept in memory so the answered count below can look up each detail's
                        // IsCommentRequired by SdlId.
                        var questionList = _dbConnection.Connection.Table<InspectionTemplateSectionDetails>().Where(x => x.SectionId == item.Entity.SecId && x.DetailType == questionDetailType && (!checkDeleted || x.SdlIsDeleted == null || !x.SdlIsDeleted)).ToList();

                        if (findingsList != null)
                        {
                            // FindingsCount covers findings for this exact section and PtrId.
                            // TotalFindingsCount covers all findings of the parent template
                            // section across every PtrId, and counts findings with a null SecId
                            // when the section has no parent.
                            item.FindingsCount = findingsList.Count(x => x.SecId == item.Entity.SecId && x.PtrId == item.Entity.PtrId);
                            item.TotalFindingsCount = findingsList.Count(x => x.SecId == item.Entity.SectionDetails?.ParentSectionId);
                        }



                        if (attchmentList != null)
                        {
                            // The detail ids of this instance and of its parent instance are
                            // gathered because attachments point at details through VsdId.
                            var vsdIds = _dbConnection.Connection.Table<VESInspectionSectionDetails>().Where(x => x.VisId == item.Entity.VisID).Select(y => y.VsdId).ToList();
                            var parentVsdIds = _dbConnection.Connection.Table<VESInspectionSectionDetails>().Where(x => x.VisId == item.Entity.VisIdParent).Select(y => y.VsdId).ToList();
                            if (parentVsdIds != null && parentVsdIds.Any())
                            {
                                // TotalAttchmentsCount counts the parent instance's non-deleted
                                // attachments and keeps its default when the parent has no detail
                                // rows.
                                item.TotalAttchmentsCount = _dbConnection.Connection.Table<DocAttachment>().Count(x => parentVsdIds.Contains(x.VsdId) && x.IsDeleted == false);
                            }
                            if (vsdIds != null && vsdIds.Any())
                            {
                                // Only attachments not tied to a finding photo count toward this
                                // instance.
                                item.AttchmentsCount = _dbConnection.Connection.Table<DocAttachment>().Count(x => vsdIds.Contains(x.VsdId) && x.IsDeleted == false && x.Finding_Photo_ID == null);
                                // A detail counts as answered when it is a question, is not
                                // deleted (if checkDeleted is set), holds any answer value, and
                                // either its template question does not require a comment or it
                                // has a non-blank text answer or comment. For example, a numeric
                                // answer of 5 on a comment-required question with no comment and
                                // no text is not counted; adding a comment makes it count.
                                item.QuestionsAnsweredCount = _dbConnection.Connection.GetAllWithChildren<VESInspectionSectionDetails>(x => vsdIds.Contains(x.VsdId), false).Count(y =>
                                            y.Type == questionDetailType
                                            && (!checkDeleted || !y.IsDeleted)
                                           && (
                                                (
                                                    y.NumericAnswer != null || !string.IsNullOrWhiteSpace(y.TextAnswer)
                                || y.BooleanAnswer != null || y.DateAnswer != null || !string.IsNullOrWhiteSpace(y.ScaleAnswer) || !string.IsNullOrWhiteSpace(y.UserDefAnsId))
                &&
                (
                    !(
                        questionList.FirstOrDefault(z => z.SectionDetailId == y.SdlId) != null &&
                            questionList.FirstOrDefault(z => z.SectionDetailId == y.SdlId).IsCommentRequired) ||
                    (!string.IsNullOrWhiteSpace(y.TextAnswer) || !string.IsNullOrWhiteSpace(y.Comment))
                )
                )
                    );
                            }
                        }
                        // Every row is added, so the result holds all sections in load order.
                        filteredResponse.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {
                throw;

            }
            return filteredResponse;
        }
    }
}
