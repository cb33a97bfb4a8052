using Inspection.Management.Model.Entities.API_Contacts;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Model.Entities.Shared;
using Inspection.Management.Model.Enums;
using Inspection.Management.Models.Entities.Dbo;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using InspectionAttributeLookup = Inspection.Management.Model.Entities.Dbo.InspectionAttributeLookup;
using InspectionTemplate = Inspection.Management.Model.Entities.Dbo.InspectionTemplate;
using InspectionTemplateScale = Inspection.Management.Model.Entities.Dbo.InspectionTemplateScale;
using InspectionTemplateSection = Inspection.Management.Model.Entities.Dbo.InspectionTemplateSection;
using InspectionTemplateSectionDetails = Inspection.Management.Model.Entities.Dbo.InspectionTemplateSectionDetails;
using PPMVESCOMPONENT = Inspection.Management.Model.Entities.Dbo.PPMVESCOMPONENT;
using VESAttributeLookup = Inspection.Management.Model.Entities.Dbo.VESAttributeLookup;
using VESInspectionSection = Inspection.Management.Model.Entities.Dbo.VESInspectionSection;
using VESInspectionSectionDetails = Inspection.Management.Model.Entities.Dbo.VESInspectionSectionDetails;

namespace Inspection.Management.Services
{
    public interface ILocalInspectionService
    {
        Task GeneratePrerequisiteTables();

        /// <summary>
        /// Gets the vessel visit details based on visit Id
        /// </summary>
        /// <param name="vstId"></param>
        /// <param name="IsChildsRequired"></param>
        /// <param name="IsRecurse"></param>
        /// <returns></returns>
        Task<VesVisit> GetVesVisitDetails(string vstId, bool IsChildsRequired = false, bool IsRecurse = false);

        
        /// <summary>
        /// Gets the main sections of specified Template Id
        /// </summary>
        /// <param name="tplId"></param>
        /// <param name="IsChildsRequired"></param>
        /// <param name="IsRecurse"></param>
        /// <returns></returns>
        Task<List<InspectionTemplateSection>> GetInspectionTemplateMainSections(string tplId, bool IsChildsRequired, bool IsRecurse, bool checkDeleted = true);


        /// <summary>
        /// Gets the sub sections of specified templateId and sectionId
        /// </summary>
        /// <param name="tplId"></param>
        /// <param name="sectionId"></param>
        /// <param name="IsChildsRequired"></param>
        /// <param name="IsRecurse"></param>
        /// <returns></returns>
        Task<List<InspectionTemplateSection>> GetInspectionTemplateChildSections(string tplId, string sectionId, bool IsChildsRequired, bool IsRecurse, bool checkDeleted = true);

        /// <summary>
        /// Gets the sections based on the search text based on templateId
        /// </summary>
        /// <param name="tplId">specified templateId</param>
        /// <param name="searchtext">Search text in Equipment Name,Details</param>
        /// <returns></returns>
        Task<List<InspectionTemplateSection>> GetInspectionTemplateSearchSections(string tplId, string searchtext, bool checkDeleted = true);

        /// <summary>
        /// Gets the master records of Specified Question and Answer list
        /// </summary>
        /// <param name="qalId"></param>
        /// <returns></returns>
        Task<List<QuestionAnswerListLibraryDbo>> GetUserDefinedQuestionAnswerList(string qalId, bool checkDeleted = true);


        /// <summary>
        /// Gets the detail records of specified question and answer list
        /// </summary>
        /// <param name="qalId"></param>
        /// <returns></returns>
        Task<QuestionAnswerListLibraryDbo> GetUserDefinedQuestionAnswer(string qalId);

        /// <summary>
        /// Gets the detail data of vessel question and answer details by Vessel Inspection Section Id
        /// </summary>
        /// <param name="vesInspectionSectionId"></param>
        /// <param name="vstid"></param>
        /// <returns></returns>
        Task<List<VESInspectionSection>> GetSubSectionWithEquipmentsByParentId(string vesInspectionSectionId, string vstid = null);

        Task<bool> IsAnyChildMandatory(string vesInspectionSectionId);
        Task<bool> AreChildRatingsFilled(string vesInspectionSectionId);
        Task<bool> AreChildPhotographsFilled(string vesInspectionSectionId);
        Task<bool> AreChildQuestionsFilled(string vesInspectionSectionId);
        Task<bool> AreChildFindingsFilled(string vesInspectionSectionId);
        Task<bool> IsAnyChildFindingsRequired(string vesInspectionSectionId);
        Task<bool> AreAllChildFindingsRequiredForManageFinding(string vesInspectionSectionId);
        Task<bool> IsChildCompleted(string vesInspectionSectionId);


        /// <summary>
        /// Gets the  question and answer list details filtered by multiple Inspection Section detail type 
        /// </summary>
        /// <param name="sectionId"></param>
        /// <param name="detailTypeIds"></param>
        /// <returns></returns>
        Task<List<InspectionTemplateSectionDetails>> GetInspectionSectionTypeDetailsList(string sectionId, List<string> detailTypeIds, bool checkDeleted = true);


        /// <summary>
        /// Gets the question and answer list details filtered by inspection Section detail type "QEST"
        /// </summary>
        /// <param name="sectionId"></param>
        /// <returns></returns>
        Task<List<InspectionTemplateSectionDetails>> GetInspectionSectionQuestionsList(string sectionId, bool checkDeleted = true);


        /// <summary>
        /// Gets the question and answer list details filtered by inspection Section detail type "GRID"
        /// </summary>
        /// <param name="sectionId"></param>
        /// <returns></returns>
        Task<List<InspectionTemplateSectionDetails>> GetInspectionSectionQuestionsGridList(string sectionId, bool checkDeleted = true);

        /// <summary>
        /// Gets the question  answer list vessel details 
        /// </summary>
        /// <param name="visId"></param>
        /// <returns></returns>
        Task<List<VESInspectionSectionDetails>> GetInspectionSectionQuestionAnswerList(string visId);


        /// <summary>
        /// Gets the vessel top level sections in hierarchy 
        /// </summary>
        /// <param name="vstId"></param>
        /// <param name="parentVisId"></param>
        /// <returns></returns>
        Task<List<VESInspectionSection>> GetTopLevelSections(string vstId, string parentVisId = null);


        /// <summary>
        /// Gets the vessel sections hierarchy 
        /// </summary>
        /// <param name="vstId"></param>
        /// <param name="parentVisId"></param>
        /// <returns></returns>
        Task<List<VESInspectionSection>> GetSectionHierarchy(string vstId, string parentVisId);

        /// <summary>
        /// Gets the vessel sections hierarchy  with incomplete counts
        /// </summary>
        /// <param name="vstId"></param>
        /// <returns></returns>
        Task<List<SectionHierarchy>> GetSectionListDataForGrid(string vstId, bool checkDeleted = true);

        /// <summary>
        /// Gets the vessel sections hierarchy  with tab key property
        /// </summary>
        /// <param name="vstId"></param>
        /// <returns></returns>
        Task<List<SectionHierarchy>> GetSectionHierarchyDataForTreeView(string vstId);


        /// <summary>
        /// Gets the marks ratings of answer for an inspection template
        /// </summary>
        /// <param name="templateId"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        Task<List<InspectionTemplateScale>> GetInspectionTemplateScales(string templateId, InspectionTemplateScaleTypes type, bool checkDeleted = true);

        /// <summary>
        /// Gets the vessel details based on vesselId
        /// </summary>
        /// <param name="vstId"></param>
        /// <param name="secId"></param>
        /// <param name="ptrId"></param>
        /// <returns></returns>
        Task<VESInspectionSection> GetVesInspectionSectionDetails(string vstId, string secId, string ptrId, bool IsChildsRequired = false, bool IsRecurse = false);

        /// <summary>
        /// Check and changes Parent Section inspection Complete status
        /// </summary>
        /// <param name="vesSectionDetails"></param>
        /// <returns></returns>
        Task CheckAndSetParentInspectionComplete(VESInspectionSection vesSectionDetails);

        /// <summary>
        /// Check and changes all al parent sections Parent Section inspection Complete status
        /// To make a section to completed in IOS we need to iterrate all its child section
        /// </summary>
        /// <param name="vesSectionDetails"></param>
        /// <returns></returns>
        Task CheckAndSetParentInspectionCompleteIOS(VESInspectionSection vesSectionDetails);

        /// <summary>
        /// Save section details section details
        /// </summary>
        /// <param name="vesInspectionSection"></param>
        /// <returns></returns>
        Task<int> SaveVesInspectionSectionDetails(VESInspectionSection vesInspectionSection);

        /// <summary>
        /// Save section scale comment details
        /// </summary>
        /// <param name="visId"></param>
        /// <param name="scaleid"></param>
        /// <returns></returns>
        Task<int> SaveVesInspectionSectionScaleDetails(string visId, string scaleid = null);

        #region Source Parameters
        
        Task<int> SaveInspectionTemplateSection(InspectionTemplateSection inspectionTemplateSection);
        Task<int> SaveInspectionTemplate(InspectionTemplate inspectionTemplate);
        Task<int> SaveSystemAreas(SystemAreas systemAreas);
        Task<int> SaveRskManItemType(RskManItemType rskManItemType);
        Task<int> SaveVesCritNoteCat(VesCritNoteCat vesCritNoteCat);
        Task<int> SaveVesParticular(VesParticular vesParticular);
       
        Task<int> SaveRiskManCateg(RiskManCateg riskManCateg);
        Task<int> SaveInspectionTemplateScale(InspectionTemplateScale inspectionTemplateScale);
        Task<int> SaveInspectionAttributeLookup(InspectionAttributeLookup inspectionAttributeLookup);
        Task<int> SaveLookupList(List<Lookup> lookupList);
        Task<List<Lookup>> GetLookupListbyLookupCodeOrdesc(List<string> lookupCodeOrdesc);
        Task<int> SaveVESAttributeLookup(VESAttributeLookup vESAttributeLookup);
        Task<int> SavePPMVESCOMPONENT(PPMVESCOMPONENT pPMVESCOMPONENT);
        #endregion

        #region "Specific Saving"
        /// <summary>
        /// Save section question and answer details
        /// </summary>
        /// <param name="inspectionTemplateSectiondetails"></param>
        /// <returns></returns>
        Task<int> SaveInspectionTemplateSectionDetails(InspectionTemplateSectionDetails inspectionTemplateSectiondetails);


        /// <summary>
        /// Save section vessel questions answers and comments
        /// </summary>
        /// <param name="vesInspectionSectiondetails"></param>
        /// <returns></returns>
        Task<int> SaveVesInspectionSectionDeDetails(VESInspectionSectionDetails vesInspectionSectiondetails);


        /// <summary>
        /// Check whether the section/sub section child sections has been inspected or not
        /// </summary>
        /// <param name="vesInspectionId"></param>
        /// <returns></returns>
        Task<bool> IsAllChildInsepctionCompleted(string vesInspectionId);

        Task<bool> IsChildSectionAvaiable(string vesInspectionId);
        /// <summary>
        /// Gets the inspected section details
        /// </summary>
        /// <param name="visId"></param>
        /// <returns></returns>
        Task<VESInspectionSection> GetVesInspectionSectionDetailsById(string visId, bool IsChildsRequired = false, bool IsRecurse = false);
        Task<VESInspectionSection> GetPreVesInspectionSectionDetailsById(string preVstid, string secid, string ptrid, bool IsChildsRequired = false, bool IsRecurse = false);

        /// <summary>
        /// Save section question details
        /// </summary>
        /// <param name="questionsAnswerList"></param>
        /// <param name="insertOrUpdateWithChildren"></param>
        /// <returns></returns>
        Task<int> SaveVesInspectionSectionQuestionsDetails(List<VESInspectionSectionDetails> questionsAnswerList, bool insertOrUpdateWithChildren = false);

        /// <summary>
        /// Save View Image details
        /// </summary>
        /// <param name="questionsAnswerList"></param>
        /// <param name="insertOrUpdateWithChildren"></param>
        /// <returns></returns>
        Task<int> SaveViewDeleteImagesDetails(List<VESInspectionSectionDetails> questionsAnswerList, bool insertOrUpdateWithChildren);
        /// <summary>
        /// Gets the current completions counts for graph feature
        /// </summary>
        /// <param name="vesInspectionSectionId"></param>
        /// <returns></returns>
        Task<InspectionSectionCounts> GetSectionCompletionCounts(string vesInspectionSectionId);

        /// <summary>
        /// Gets the current percentile counts for graph feature
        /// </summary>
        /// <param name="vstId"></param>
        /// <returns></returns>
        /// 
        Task<int> GetVeselInspectioncompletionlevel(string vstId);
        Task<int> GetVeselInspectionPendingRating(string vstId);
        Task<int> GetVeselInspectionPendingPhotographs(string vstId);
        Task<int> GetVeselInspectionPendingQuestions(string vstId);
        Task<int> GetVeselInspectionPendingFindings(string vstId);
        /// <summary>
        /// Gets master data of findins type list
        /// </summary>
        /// <returns></returns>
        Task<List<RskManItemType>> GetFindingsTypeList();


        /// <summary>
        /// Gets subset of  inspection areas list master data filtered by inspection type
        /// </summary>
        /// <param name="vesGenType"></param>
        /// <param name="inspectionTypeID"></param>
        /// <returns></returns>
        Task<List<VesCritNoteCat>> GetFindingsSystemAreaList(string vesGenType, string inspectionTypeID);


        /// <summary>
        /// Gets the master list of assigning correction actions 
        /// </summary>
        /// <returns></returns>
        Task<List<RiskManCateg>> GetFindingsCorrectionActionAssingedToList();

        /// <summary>
        /// gets the list of finding list filtered by section name
        /// </summary>
        /// <param name="vstId"></param>
        /// <param name="sectionName"></param>
        /// <returns></returns>
        Task<List<RiskManDefic>> GetDrillDownFindingsList(string vstId, string sectionName, string templateID, bool checkDeleted = true);

        /// <summary>
        /// Save the finding details
        /// </summary>
        /// <param name="finding"></param>
        /// <returns></returns>
        Task<int> SaveFinding(RiskManDefic finding);


        /// <summary>
        /// Gets the list of Findings list filtered by vessel id and section id
        /// </summary>
        /// <param name="vstId"></param>
        /// <param name="secId"></param>
        /// <param name="ptrId"></param>
        /// <returns></returns>
        Task<List<RiskManDefic>> GetFindingsList(string vstId, string secId, string ptrId, bool isChildsRequired = false);

        /// <summary>
        /// Gets the list of Findings list filtered by vessel id 
        /// </summary>
        /// <param name="vstId"></param>
        /// <returns></returns>
        Task<List<RiskManDefic>> GetFindingsListbyVstId(string vstId);

        /// <summary>
        /// Gets the list of Findings list for generating the pdf report
        /// </summary>
        /// <param name="vstId"></param>
        /// <returns></returns>
        Task<List<RiskManDefic>> DownloadReport(string vstId, bool isChildsRequired);


        /// <summary>
        /// Gets the list of Findings list for generating the question list pdf report
        /// </summary>
        /// <param name="vstId"></param>
        /// <returns></returns>
        Task<List<VESInspectionSectionDetails>> DownloadQuestionReport(string vstId, bool isChildsRequired);

        /// <summary>
        /// Gets the list of Findings list for generating the image report
        /// </summary>
        /// <param name="vstId"></param>
        /// <returns></returns>
        Task<List<DocAttachment>> DownloadImage(string vstId, bool isChildsRequired);

        /// <summary>
        /// Gets the list of Findings list for generating the image report
        /// </summary>
        /// <param name="findingphotoid"></param>
        /// <returns></returns>
        Task<List<DocAttachment>> FetchFindingImages(string findingphotoid);


        /// <summary>
        /// Gets the finding details by its ID
        /// </summary>
        /// <param name="defId"></param>
        /// <returns></returns>
        Task<RiskManDefic> GetFindingsDetailsById(string defId);
        /// <summary>
        /// Gets the vessel inspection section images list by vessel inspection section Id 
        /// </summary>
        /// <param name="visId"></param>
        /// <returns></returns>
        Task<List<VESInspectionSectionDetails>> GetVesInspectionSectionImagesList(string visId);


        /// <summary>
        /// Gets the question and answer list details filtered by inspection Section detail type "IMAG"
        /// </summary>
        /// <param name="sectionId"></param>
        /// <returns></returns>
        Task<List<InspectionTemplateSectionDetails>> GetInspectionSectionImagesDetailsTypes(string sectionId, bool checkDeleted = true);
        #endregion

        #region Data Syncs

        /// <summary>
        /// Save Downloaded vessel visit details
        /// </summary>
        /// <param name="downloadedDetails"></param>
        /// <param name="completionCountCallback"></param>
        /// <returns></returns>
        Task<int> SaveDownloadedVesInspDetails(DownloadInspectionTemplateDetails downloadedDetails, Action<int> completionCountCallback);


        /// <summary>
        /// Save Downloaded vessel EquipmentHierarchy details
        /// </summary>
        /// <param name="downloadedEquipmentHierarchy"></param>
        /// <param name="completionCountCallback"></param>
        /// <returns></returns>
        Task<int> SaveDownloadedVesInspEquipmentHierarchy(DownloadVesInspEquipmentHierarchy downloadedEquipmentHierarchy, Action<int> completionCountCallback);


        /// <summary>
        /// Saves the previous Inspection data
        /// </summary>
        /// <param name="downloadedpreviousInspection"></param>
        /// <param name="completionCountCallback"></param>
        /// <returns></returns>
        Task<int> SaveDownloadedPreviousInspection(VesVisit currentVesvist, DownloadPreviousInspectionDetails downloadedpreviousInspection, Action<int> completionCountCallback);
        #endregion


        #region  Inspection report page
        /// <summary>
        /// Saves the ves visit details after complete inspection
        /// </summary>
        /// <param name="vesVisit"></param>
        /// <returns></returns>
        Task SaveVesselVisit(VesVisit vesVisit);
        Task SaveVessel(Vessel vessel);

        /// <summary>
        /// Call from complerted inspection page the get the whole reports
        /// </summary>
        /// <returns></returns>
        Task<List<VesVisit>> GetAllVesVisitReport();

        /// <summary>
        /// Call from complerted inspection page the to delete
        /// </summary>
        /// <returns></returns>
        Task<bool> DeleteInspectionReportById(string vesVisitId);


        /// <summary>
        /// Gets the prerequisites to export the complete inspection report
        /// </summary>
        /// <param name="vesVisitId"></param>
        /// <returns></returns>
        Task<ExportInspectionDetails> GetExportInspectionDetails(string vesVisitId);


  
       
        /// <summary>
        /// Gets the count of the completed Ves Visit count in completed inspection
        /// </summary>
        /// <returns></returns>
        Task<int> GetCompletedReportCount();


        /// <summary>
        ///  Call from completed vesselvisit list
        /// </summary>
        /// <returns></returns>
        Task<List<VesVisit>> GetCompletedVesVisitReports();
       

        /// <summary>
        /// To make ves visti to ongoing from planed
        /// </summary>
        /// <returns></returns>
        Task UpdateStatusPlannedToOngoing();

        /// <summary>
        /// Gets ongoing and planned vessel visits
        /// </summary>
        /// <returns></returns>
        Task<List<InpectionSynedDetails>> GetOngoingInspecSyncedCheckRequest();
        Task<int> GetFindingCounter(string vstId);

        /// <summary>
        /// Get only planned and ongoing vessel visits
        /// </summary>
        /// <returns></returns>
        Task<List<Vessel>> GetOngoingAndUpcomingVesVisitDetails();




        #endregion


        #region Do The Sync Work

        /// <summary>
        /// Gets the complete visit detils based on vessel visit id
        /// </summary>
        /// <param name="vstId"></param>
        /// <returns></returns>
        Task<List<VESInspectionSection>> GetSyncDataDetails(string vstId);


        /// <summary>
        /// Gets all document details attachment
        /// </summary>
        /// <param name="vstId"></param>
        /// <returns></returns>
        Task<List<DocAttachmentTemp>> GetDocumentDetailsUsingVisitId(string vstId);
        Task<List<DocAttachment>> GetDocumentDetailsListByVstId(string vstId);
        Task<string> GetDocInStringUsingDatID(string DatId);

        /// <summary>
        /// Gets all document details attachment
        /// </summary>
        /// <param name="vstId"></param>
        /// <returns></returns>
        Task<List<DocAttachment>> GetDocumentDetailsUsingVisitIdn1(string vstId);

        Task<int> GetDocumentDetailsUsingVisitIdCount(string vstId);
        /// <summary>
        /// Get service not interrupted
        /// </summary>
        /// <param name="vstId"></param>
        /// <returns></returns>
        Task<DocAttachment> GetDocumentDetailsUsingVisitIdFetchFirst(string vstId);
        /// <summary>
        /// Saving or updating document attachments
        /// </summary>
        /// <param name="documentDetail"></param>
        /// <returns></returns>
        Task SaveOrUpdateDocumentAttachment(DocAttachment documentDetail);

        /// <summary>
        /// Saving or updating document attachments
        /// </summary>
        /// <param name="documentDetailList"></param>
        /// <returns></returns>
        Task<int> SaveOrUpdateFindingDocumentAttachmentList(List<DocAttachment> documentDetailList);

        /// <summary>
        /// Saving or updating documentattachmnets temp
        /// </summary>
        /// <param name="documentDetailList"></param>
        /// <returns></returns>
        Task SaveOrUpdateDocumentAttachmentList(List<DocAttachmentTemp> documentDetailList);

        /// <summary>
        /// Saving or updating documentattachmnets temp
        /// </summary>
        /// <param name="documentDetailList"></param>
        /// <returns></returns>
        Task SaveOrUpdateDocumentAttachmentListn1(List<DocAttachment> documentDetailList);
           


        Task SaveUSBTransferedData(ExportInspectionDetails importobj);
        Task SavePrevInsepctionData(ExportInspectionDetails importobj);
        #endregion

        Task<InspectionTemplateSection> GetInspectionTemplateParentSections(string sectionId);
    }
}
