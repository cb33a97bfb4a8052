/*
 * Computes progress counts and completion flags for inspection sections.
 * GetSubSectionWithEquipmentsByParentId loads the direct children of a section and, for each
 * child, runs raw SQL counts of required template details of two type ids. It stores the counts on
 * the child, either adjusted for could-not-inspect sections or also for component sections. The
 * boolean checks look at every section whose VisIdCSVHIerarchy text contains the given id and test
 * flags such as mandatory, ratings, photographs, questions and findings. The remaining getters
 * read template detail rows for a section, filtered by detail type and, by default, dropping
 * deleted rows.
 */
using Inspection.Management.Common;
using Inspection.Management.Data;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Model.Enums;
using Inspection.Management.Models.Helper;
using Newtonsoft.Json;
using Prism.Navigation;
using SQLiteNetExtensions.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telerik.Documents.Flow.FormatProviders;
using Telerik.Documents.Flow.Model;
using Xamarin.Forms;

namespace Inspection.Management.Services.Implementation
{
    public partial class LocalInspectionService : ILocalInspectionService
    {
        /// <summary>
        /// Returns the direct children of vesInspectionSectionId ordered by Sequence, each with
        /// ChildQuestionMandatoryCount, ChildQuestionMandatoryFilled, ChildPhotoMandatoryCount and
        /// ChildPhotoMandatoryCompletedCount filled in.
        /// </summary>
        public async Task<List<VESInspectionSection>> GetSubSectionWithEquipmentsByParentId(string vesInspectionSectionId, string vstid = null)
        {
            // vstid is a filter only when it is not null. recursive: true loads nested
            // relationships, including the SectionDetails that the count queries read. If the
            // query yields null, the null-conditional chain leaves the list null.
            var subSectionList = _dbConnection.Connection.GetAllWithChildren<VESInspectionSection>
                  (x => (x.VisIdParent == vesInspectionSectionId
                          && (vstid == null || x.VstId == vstid)
                  ), true)?.ToList().OrderBy(z => z.Sequence).ToList();

            List<VESInspectionSection> sectionEquipmentList = subSectionList;

            try
            {
                // A null list makes this foreach throw. The filtered catch at the end swallows
                // that case only and returns null, while any other exception propagates.
                foreach (var item in sectionEquipmentList)
                {

                    int totalCount = 0;
                    int totalCountComponentSection = 0;
                    int totalCNICount = 0;
                    int answerfilledCount = 0;



                    try
                    {
                        // Counts required, non-deleted template details with type id GLAS00000006
                        // whose section is this section, or whose SEC_IdHierarchy contains its
                        // SectionId through LIKE '%id%'. Only those with a VESInspectionSection in
                        // this visit are counted. A null vstid binds NULL, which never compares
                        // equal in SQL, so the count is 0.
                        totalCount = _dbConnection.Connection.QueryScalars<int>("select count(*) " +
                            "from InspectionTemplateSectionDetails itsd\r\n" +
                            "inner join InspectionTemplateSection its on its.SEC_ID=itsd.SEC_ID \r\n" +
                            "                                                            and itsd.SDL_IsRequired=1 and (itsd.SdlIsDeleted=0 or itsd.SdlIsDeleted is null)\r\n" +
                            "                                                            and itsd.IAL_ID_Type='GLAS00000006'\r\n" +
                            "                                                            and (its.SEC_ID =? or its.SEC_IdHierarchy like ?)\r\n" +
                            "inner join VESInspectionSection vis on vis.SEC_ID=its.SEC_ID and vis.VST_ID=? ", item.SectionDetails.SectionId, $"%{item.SectionDetails.SectionId}%", vstid).FirstOrDefault();

                        // The same count, restricted to visit sections with a null PTR_ID whose
                        // SEC_ID also appears on some section of this visit that has a PTR_ID.
                        // These are subtracted below.
                        totalCountComponentSection = _dbConnection.Connection.QueryScalars<int>("select count(*) " +
                               "from InspectionTemplateSectionDetails itsd\r\n" +
                               "inner join InspectionTemplateSection its on its.SEC_ID=itsd.SEC_ID \r\n" +
                               "                                                           and itsd.SDL_IsRequired=1 and (itsd.SdlIsDeleted=0 or itsd.SdlIsDeleted is null)\r\n" +
                               "                                                           and itsd.IAL_ID_Type='GLAS00000006'\r\n" +
                               "                                                           and (its.SEC_ID =? or its.SEC_IdHierarchy like ?)\r\n" +
                               "inner join VESInspectionSection vis on vis.SEC_ID=its.SEC_ID and vis.VST_ID=? and vis.PTR_ID is null\r\n" +
                       "where vis.SEC_ID in (select vise.SEC_ID from VESInspectionSection vise where vise.PTR_ID is not null and vise.VST_ID=?)\r\n" +
                       "", item.SectionDetails.SectionId, $"%{item.SectionDetails.SectionId}%", vstid, vstid).FirstOrDefault();

                        // The same required details, counted only for sections flagged
                        // VIS_CouldNotInspect=1 in this visit, and only when the visit's TPL_ID
                        // matches the template section's TPL_ID.
                        totalCNICount = _dbConnection.Connection.QueryScalars<int>("select count(*) " +
                                "from InspectionTemplateSectionDetails itsd\r\n" +
                                "inner join InspectionTemplateSection its on its.SEC_ID=itsd.SEC_ID \r\n" +
                                "                                                        and itsd.SDL_IsRequired=1 \r\n" +
                                "                                                        and (itsd.SdlIsDeleted=0 or itsd.SdlIsDeleted is null)\r\n" +
                                "                                                        and itsd.IAL_ID_Type='GLAS00000006'\r\n" +
                                "                                                        and (its.SEC_ID =? or its.SEC_IdHierarchy like ?)\r\n" +
                                "inner join VESVISIT v on v.TPL_ID=its.TPL_ID and v.VST_ID=? \r\n" +
                                "inner join VESInspectionSection vis on vis.SEC_ID=its.SEC_ID and vis.VIS_CouldNotInspect=1 and vis.VST_ID=?", item.SectionDetails.SectionId, $"%{item.SectionDetails.SectionId}%", vstid, vstid).FirstOrDefault();

                        // Counts answer rows on sections that are not marked could-not-inspect and
                        // that have at least one of the six answer columns not null, for the same
                        // detail type and section subtree.
                        answerfilledCount = _dbConnection.Connection.QueryScalars<int>("select count(*) " +
                                "from VESInspectionSectionDetails vsd\r\n" +
                                "inner join InspectionTemplateSectionDetails istd on istd.SDL_ID=vsd.SDL_ID and istd.SDL_IsRequired=1 and (istd.SdlIsDeleted=0 or istd.SdlIsDeleted is null) and istd.IAL_ID_Type='GLAS00000006'\r\n" +
                                "inner join VESInspectionSection vis on vis.VIS_ID=vsd.VIS_ID and vis.VIS_CouldNotInspect=0 and (vsd.VSD_TextAnswer is not null or vsd.VSD_BooleanAnswer is not null or vsd.VSD_NumericAnswer is not null \r\n" +
                                "                                                                                                  or vsd.VSD_ScaleAnswer is not null or vsd.VSD_DateAnswer is not null or vsd.VSD_UserDefinedAnswer is not null)\r\n" +
                            "and vis.VST_ID=? \r\n" +
                              "inner join InspectionTemplateSection its on its.SEC_ID=istd.SEC_ID \r\n" +
                                                        "and istd.SDL_IsRequired=1 " +
                                                        "and (istd.SdlIsDeleted=0 or istd.SdlIsDeleted is null)\r\n" +
                                                        "and istd.IAL_ID_Type='GLAS00000006'\r\n" +
                                                        "and (its.SEC_ID =? or its.SEC_IdHierarchy like ?)", vstid, item.SectionDetails.SectionId, $"%{item.SectionDetails.SectionId}%").FirstOrDefault();


                        // For example, with 10 required details, 2 on could-not-inspect sections
                        // and 3 on component sections, the required count is 10 - 2 - 3 = 5. The
                        // filled count is stored as counted and is not capped at the required
                        // count.
                        item.ChildQuestionMandatoryCount = totalCount - totalCNICount - totalCountComponentSection;
                        item.ChildQuestionMandatoryFilled = answerfilledCount;

                    }
                    catch (Exception ex)
                    {
                        throw;
                    }


                    // The counters are reset before the GLAS00000007 block reuses them.
                    // totalCountComponentSection is not reset and is not used below.
                    totalCount = 0;
                    totalCNICount = 0;
                    answerfilledCount = 0;

                    try
                    {
                        // Counts required, non-deleted GLAS00000007 details on this subtree's
                        // sections in the visit, limited to sections that are not
                        // could-not-inspect and have VIS_ChildsCount of 0 or less.
                        totalCount = _dbConnection.Connection.QueryScalars<int>("select count(*) " +
                            "from  InspectionTemplateSectionDetails istd \r\n" +
                                "inner join VESInspectionSection vis on vis.SEC_ID=istd.SEC_ID and vis.VIS_CouldNotInspect=0 \r\n" +
                                                                                    "and istd.SDL_IsRequired=1 \r\n" +
                                                                                    "and (istd.SdlIsDeleted=0 or istd.SdlIsDeleted is null)\r\n" +
                                                                                    "and istd.IAL_ID_Type='GLAS00000007'\r\n" +

                                "and vis.VST_ID=? and vis.VIS_ChildsCount<=0\r\n" +
                                "inner join InspectionTemplateSection its on its.SEC_ID=istd.SEC_ID \r\n" +
                                    "and istd.SDL_IsRequired=1 " +
                                    "and (istd.SdlIsDeleted=0 or istd.SdlIsDeleted is null)\r\n" +
                                    "and istd.IAL_ID_Type='GLAS00000007'\r\n" +
                                    "and (its.SEC_ID =? or its.SEC_IdHierarchy like ?)", vstid, item.SectionDetails.SectionId, $"%{item.SectionDetails.SectionId}%").FirstOrDefault();

                        // Could-not-inspect sections with VIS_ChildsCount of 0 or less, for the
                        // GLAS00000007 type, joined through VESVISIT on the template id in the
                        // same way as the earlier count.
                        totalCNICount = _dbConnection.Connection.QueryScalars<int>("select count(*) " +
                                "from InspectionTemplateSectionDetails itsd\r\n" +
                                "inner join InspectionTemplateSection its on its.SEC_ID=itsd.SEC_ID \r\n" +
                                    "and itsd.SDL_IsRequired=1 \r\n" +
                                    "and (itsd.SdlIsDeleted=0 or itsd.SdlIsDeleted is null)\r\n" +
                                    "and itsd.IAL_ID_Type='GLAS00000007'\r\n" +
                                    "and (its.SEC_ID =? or its.SEC_IdHierarchy like ?)\r\n" +
                                "inner join VESVISIT v on v.TPL_ID=its.TPL_ID and v.VST_ID=?\r\n" +
                                "inner join VESInspectionSection vis on vis.SEC_ID=its.SEC_ID and vis.VIS_CouldNotInspect=1 and vis.VST_ID=? and vis.VIS_ChildsCount<=0", item.SectionDetails.SectionId, $"%{item.SectionDetails.SectionId}%", vstid, vstid).FirstOrDefault();

                        // Counts the GLAS00000007 detail rows recorded for sections of the visit
                        // that are not could-not-inspect. Unlike the earlier answer count, no
                        // answer column is required to be non-null.
                        answerfilledCount = _dbConnection.Connection.QueryScalars<int>("select count(*) " +
                                "from VESInspectionSectionDetails vsd\r\n" +
                                "inner join InspectionTemplateSectionDetails istd on istd.SDL_ID=vsd.SDL_ID " +
                                    "and istd.SDL_IsRequired=1 " +
                                    "and (istd.SdlIsDeleted=0 or istd.SdlIsDeleted is null)\r\n" +
                                    "and istd.IAL_ID_Type='GLAS00000007'\r\n" +
                                "inner join VESInspectionSection vis on vis.VIS_ID=vsd.VIS_ID and vis.VIS_CouldNotInspect=0\r\n" +
                                    "and vis.VST_ID=? \r\n" +
                                "inner join InspectionTemplateSection its on its.SEC_ID=istd.SEC_ID \r\n" +
                                    "and istd.SDL_IsRequired=1 " +
                                    "and (istd.SdlIsDeleted=0 or istd.SdlIsDeleted is null)\r\n" +
                                    "and istd.IAL_ID_Type='GLAS00000007'\r\n" +
                                    "and (its.SEC_ID =? or its.SEC_IdHierarchy like ?)", vstid, item.SectionDetails.SectionId, $"%{item.SectionDetails.SectionId}%").FirstOrDefault();

                        // For the GLAS00000007 type no component-section count is subtracted. For
                        // example, 6 required minus 1 could-not-inspect gives 5.
                        item.ChildPhotoMandatoryCount = totalCount - totalCNICount;
                        item.ChildPhotoMandatoryCompletedCount = answerfilledCount;

                    }
                    catch (Exception ex)
                    {
                        throw;
                    }


                }



            }
            catch (Exception ex) when (sectionEquipmentList == null)
            {

            }

            // Returns the same list that was loaded, with the counts set on each element in place.
            return sectionEquipmentList;
        }

        public async Task<bool> IsAnyChildMandatory(string vesInspectionSectionId)
        {
            // Mandatory is matched by comparing ConductInspection with the key value EnumHelper
            // gives for InspectionConductType.Mandatory.
            string conductManadatoryInspectionTypeId = EnumHelper.GetKeyValue(InspectionConductType.Mandatory);

            // Descendants here are all rows whose VisIdCSVHIerarchy contains the id as a
            // substring. Rows with a blank hierarchy never match.
            bool isAnyChildMandatory = _dbConnection.Connection.Table<VESInspectionSection>()
                .Any
             (x => !string.IsNullOrWhiteSpace(x.VisIdCSVHIerarchy)
                     && x.VisIdCSVHIerarchy.Contains(vesInspectionSectionId)
                     && x.ConductInspection == conductManadatoryInspectionTypeId
             );
            return isAnyChildMandatory;
        }
        public async Task<bool> AreChildRatingsFilled(string vesInspectionSectionId)
        {
            string conductManadatoryInspectionTypeId = EnumHelper.GetKeyValue(InspectionConductType.Mandatory);

            // Looks for a mandatory descendant whose ratings are not filled. The result is
            // negated, so with no mandatory descendants the method returns true.
            bool isAnyChildChildRatingPending = _dbConnection.Connection.Table<VESInspectionSection>()
              .Any
             (x => !string.IsNullOrWhiteSpace(x.VisIdCSVHIerarchy)
                     && x.VisIdCSVHIerarchy.Contains(vesInspectionSectionId)
                     && x.ConductInspection == conductManadatoryInspectionTypeId
                     && (!x.IsRatingsFilled)
             );
            return !isAnyChildChildRatingPending;
        }

        public async Task<bool> AreChildPhotographsFilled(string vesInspectionSectionId)
        {
            string conductManadatoryInspectionTypeId = EnumHelper.GetKeyValue(InspectionConductType.Mandatory);

            // Same pattern as the ratings check, applied to IsPhotographsFilled.
            bool isAnyChildPhotographsPending = _dbConnection.Connection.Table<VESInspectionSection>()
              .Any
             (x => !string.IsNullOrWhiteSpace(x.VisIdCSVHIerarchy)
                     && x.VisIdCSVHIerarchy.Contains(vesInspectionSectionId)
                     && x.ConductInspection == conductManadatoryInspectionTypeId
                     && (!x.IsPhotographsFilled)
             );
            return !isAnyChildPhotographsPending;
        }

        public async Task<bool> AreChildQuestionsFilled(string vesInspectionSectionId)
        {
            string conductManadatoryInspectionTypeId = EnumHelper.GetKeyValue(InspectionConductType.Mandatory);

            // Same pattern, applied to IsQuestionsFilled.
            bool isAnyChildQuestionsPending = _dbConnection.Connection.Table<VESInspectionSection>()
              .Any
             (x => !string.IsNullOrWhiteSpace(x.VisIdCSVHIerarchy)
                     && x.VisIdCSVHIerarchy.Contains(vesInspectionSectionId)
                     && x.ConductInspection == conductManadatoryInspectionTypeId
                     && (!x.IsQuestionsFilled)
             );
            return !isAnyChildQuestionsPending;
        }
        public async Task<bool> IsAnyChildFindingsRequired(string vesInspectionSectionId)
        {
            // This check is not limited to mandatory sections; any matching descendant with
            // IsFindingsRequired set makes it true.
            bool isAnyChildFindingRequired = _dbConnection.Connection.Table<VESInspectionSection>()
                .Any
             (x => !string.IsNullOrWhiteSpace(x.VisIdCSVHIerarchy)
                   && x.VisIdCSVHIerarchy.Contains(vesInspectionSectionId)
                  && x.IsFindingsRequired
             );
            return isAnyChildFindingRequired;
        }
        public async Task<bool> AreAllChildFindingsRequiredForManageFinding(string vesInspectionSectionId)
        {
            // Searches for a descendant that does not require findings, so the method returns true
            // only when every matching descendant requires them, and also when there are none.
            bool isAnyChildFindingRequired = _dbConnection.Connection.Table<VESInspectionSection>()
                .Any
             (x => !string.IsNullOrWhiteSpace(x.VisIdCSVHIerarchy)
                   && x.VisIdCSVHIerarchy.Contains(vesInspectionSectionId)
                  && !x.IsFindingsRequired
             );
            return !isAnyChildFindingRequired;
        }
        public async Task<bool> AreChildFindingsFilled(string vesInspectionSectionId)
        {
            // Only descendants that require findings are checked; a pending one is one with
            // IsFindingsFilled false.
            bool isAnyChildFindingsPending = _dbConnection.Connection.Table<VESInspectionSection>()
              .Any
             (x => !string.IsNullOrWhiteSpace(x.VisIdCSVHIerarchy)
                     && x.VisIdCSVHIerarchy.Contains(vesInspectionSectionId)
                     && x.IsFindingsRequired
                     && (!x.IsFindingsFilled)
             );
            return !isAnyChildFindingsPending;
        }

        public async Task<bool> IsChildCompleted(string vesInspectionSectionId)
        {

            string conductManadatoryInspectionTypeId = EnumHelper.GetKeyValue(InspectionConductType.Mandatory);

            // The first query decides which rule to apply.
            bool isAnyChildMandatory = _dbConnection.Connection.Table<VESInspectionSection>()
                .Any
             (x => !string.IsNullOrWhiteSpace(x.VisIdCSVHIerarchy)
                     && x.VisIdCSVHIerarchy.Contains(vesInspectionSectionId)
                     && x.ConductInspection == conductManadatoryInspectionTypeId
             );

            bool iscompleted = false;

            // When mandatory descendants exist, only they must be complete. For example, one
            // complete mandatory child and one incomplete optional child still gives true.
            if (isAnyChildMandatory)
            {
                iscompleted = !_dbConnection.Connection.Table<VESInspectionSection>().Any
              (x => !string.IsNullOrWhiteSpace(x.VisIdCSVHIerarchy)
                     && x.VisIdCSVHIerarchy.Contains(vesInspectionSectionId)
                     && x.ConductInspection == conductManadatoryInspectionTypeId
                     && (!x.VisIsOverAllInpsectionCompleted)
              );
            }
            else
            {
                // With no mandatory descendants every descendant must be complete. With no
                // descendants at all, Any is false and the result is true.
                iscompleted = !_dbConnection.Connection.Table<VESInspectionSection>().Any
              (x => !string.IsNullOrWhiteSpace(x.VisIdCSVHIerarchy)
                     && x.VisIdCSVHIerarchy.Contains(vesInspectionSectionId)
                     && !(x.VisIsOverAllInpsectionCompleted)
              );
            }

            return iscompleted;
        }

        public async Task<List<InspectionTemplateSectionDetails>> GetInspectionSectionTypeDetailsList(string sectionId, List<string> detailTypeIds, bool checkDeleted = true)
        {

            // When checkDeleted is false, deleted rows are kept. Otherwise only rows with
            // SdlIsDeleted null or false are returned. DetailType must be one of detailTypeIds.
            var sectionQuestionList = _dbConnection.Connection.GetAllWithChildren<InspectionTemplateSectionDetails>
               (
                       x => (!checkDeleted || (x.SdlIsDeleted == null || x.SdlIsDeleted == false))
                       && x.SectionId == sectionId
                       && detailTypeIds != null && detailTypeIds.Contains(x.DetailType)
               )?.ToList();

            List<InspectionTemplateSectionDetails> sectionEquipmentList = sectionQuestionList;
            return sectionEquipmentList;
        }
        public async Task<List<InspectionTemplateSectionDetails>> GetInspectionSectionQuestionsList(string sectionId, bool checkDeleted = true)
        {
            // The Question key from EnumHelper is turned into a string to compare with DetailType.
            string questionDetailType = EnumHelper.GetKeyValue(VesInspectionDetailType.Question).ToString();

            var sectionQuestionList = _dbConnection.Connection.GetAllWithChildren<InspectionTemplateSectionDetails>
               (
                       x => (!checkDeleted || (x.SdlIsDeleted == null || x.SdlIsDeleted == false))
                       && x.SectionId == sectionId && x.DetailType == questionDetailType
               )?.ToList();

            List<InspectionTemplateSectionDetails> sectionEquipmentList = sectionQuestionList;
            return sectionEquipmentList;
        }

        public async Task<List<InspectionTemplateSectionDetails>> GetInspectionSectionQuestionsGridList(string sectionId, bool checkDeleted = true)
        {
            string questionDetailType = EnumHelper.GetKeyValue(VesInspectionDetailType.Question).ToString();

            // This runs the same query as GetInspectionSectionQuestionsList and returns the same
            // rows.
            var sectionQuestionList = _dbConnection.Connection.GetAllWithChildren<InspectionTemplateSectionDetails>
               (
                       x => (!checkDeleted || (x.SdlIsDeleted == null || x.SdlIsDeleted == false))
                       && x.SectionId == sectionId && x.DetailType == questionDetailType
               )?.ToList();

            List<InspectionTemplateSectionDetails> sectionEquipmentList = sectionQuestionList;
            return sectionEquipmentList;
        }

        public async Task<List<VESInspectionSectionDetails>> GetInspectionSectionQuestionAnswerList(string visId)
        {
            string questionDetailType = EnumHelper.GetKeyValue(VesInspectionDetailType.Question).ToString();

            // Returns the answer rows for one inspection section instance, filtered on Type rather
            // than on the template's DetailType, with their children loaded.
            var sectionQuestionList = _dbConnection.Connection.GetAllWithChildren<VESInspectionSectionDetails>
               (x => x.VisId == visId && x.Type == questionDetailType
               )?.ToList();

            List<VESInspectionSectionDetails> sectionEquipmentList = sectionQuestionList;
            return sectionEquipmentList;
        }

        public async Task<List<InspectionTemplateSectionDetails>> GetInspectionSectionImagesDetailsTypes(string sectionId, bool checkDeleted = true)
        {
            string questionDetailType = EnumHelper.GetKeyValue(VesInspectionDetailType.Image).ToString();

            var sectionQuestionList = _dbConnection.Connection.GetAllWithChildren<InspectionTemplateSectionDetails>
               (
                       x => (!checkDeleted || (x.SdlIsDeleted == null || x.SdlIsDeleted == false))
                       && x.SectionId == sectionId && x.DetailType == questionDetailType
               )?.ToList();

            List<InspectionTemplateSectionDetails> sectionEquipmentList = sectionQuestionList;

            // Rows with a blank Description are removed in memory after the load. A null result
            // from the load stays null.
            return sectionEquipmentList?.Where(x => !string.IsNullOrWhiteSpace(x.Description))?.ToList();
        }

    }
}
