/*
 * Declares the asynchronous server calls for inspection work: listing vessels, inspection types
 * and templates; downloading templates, equipment trees and earlier inspections; searching ports,
 * companies and vessels; saving and syncing inspections and documents; uploading files; and
 * checking for app updates. Every method returns a Task and takes a CancellationToken, so a caller
 * can abandon a request. The VesselDetails and SiteInfoDetails properties are plain settable
 * holders. Nothing in the contract links them to GetVesselDetails or GetSiteInfoDetails, so they
 * need not hold the latest fetched values.
 */
using System.Collections.Generic;
using Inspection.Management.Model.Entities.API_Contacts;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Model.Entities.Shared;
using Inspection.Management.Models;
using System.Threading.Tasks;
using System.IO;
using System.Threading;
using Inspection.Management.Model.Enums;
using EvraTo.DeviceInfoDetails.Models;

namespace Inspection.Management.Services.DependencyService
{
    public interface IServerConnectionService
    {
        /// <summary>
        /// Has the same type as the GetVesselDetails result, but the contract does not say which
        /// code sets it.
        /// </summary>
        PlanVesselDetails VesselDetails { get; set; }
        SiteInfo SiteInfoDetails { get; set; }

        Task<List<PlanVesselDetails>> GetPlanInspectionVesselList(CancellationToken cancellationToken);
        /// <summary>
        /// The three string ids pick the template to download for one vessel and inspection type.
        /// </summary>
        Task<DownloadInspectionTemplateDetails> GetDownloadInspectionTemplateList(string templateid, string vesid, string inspectionTypeID, CancellationToken cancellationToken);
        Task<DownloadVesInspEquipmentHierarchy> GetDownloadInspectionVesEquipmentTreeList(string templateId, string vesid, string vrpid, CancellationToken cancellationToken);
        Task<List<Lookup>> GetInspectionTypeList(CancellationToken cancellationToken);
        /// <summary>
        /// Vessel-scoped form of GetInspectionTypeList; GetInspectionTemplateListByVesId pairs with
        /// GetInspectionTemplateList in the same way.
        /// </summary>
        Task<List<Lookup>> GetInspectionTypeListByVesId(string vesid, CancellationToken cancellationToken);
        Task<List<InspectionTemplateResponse>> GetInspectionTemplateListByVesId(string selectedInspectionTypeId, string vesid, CancellationToken cancellationToken);
        Task<List<InspectionTemplateResponse>> GetInspectionTemplateList(string selectedInspectionTypeId, CancellationToken cancellationToken);
        Task<List<PosActivityType>> GetPosActivityType(PosActivityTypeLookupCode posActivityTypeLookupCode, CancellationToken cancellationToken);
        /// <summary>
        /// This is the only search here that uses the PagedRequest and PagedResponse wrappers, so
        /// paging data goes in and comes back through them.
        /// </summary>
        Task<PagedResponse<PortDetail>> SearchPortsPaged(Model.Entities.API_Contacts.PagedRequest<SearchPortRequest> searchPortRequest, CancellationToken cancellationToken);
        Task<List<CompanySearchResponse>> SearchCompaniesPaged(CompanySearchRequest companysearchrequest, CancellationToken cancellationToken);
        Task<List<PlanVesselDetails>> SearchVesselsByName(string searchText, CancellationToken cancellationToken);
        Task<PlanVesselDetails> GetVesselDetails(CancellationToken cancellationToken);
        Task<SiteInfo> GetSiteInfoDetails(CancellationToken cancellationToken);
        /// <summary>
        /// Here and in the next method the token comes first, ahead of the list argument, unlike
        /// every other call.
        /// </summary>
        Task<List<string>> GetSyncedInspections(CancellationToken cancellationToken, List<string> totalvstids);
        Task<List<InpectionSynedDetails>> GetSyncedInspectionsWithDocCheck(CancellationToken cancellationToken, List<InpectionSynedDetails> InpectionSynedDetailsRequest);
        /// <summary>
        /// Same signature as ISecurityService.SavePcInventoryDetails, including the
        /// refetchAfterSave flag.
        /// </summary>
        Task<PcInventoryDetails> SavePcInventoryDetails(PcInventoryDetails pcInventoryDetails, bool refetchAfterSave, CancellationToken cancellationToken);

        /// <summary>
        /// The key comes back as a string from the implementation, not as a typed id.
        /// </summary>
        Task<string> GeneratePrimarykeyForVesVisit(CancellationToken cancellationToken);

        Task<InspectionDetails> SaveInspectionDetails(InspectionDetails inspectionDetails, CancellationToken cancellationToken);

        Task<SyncResponse> SyncInspectionDetails(VesInspectionReport inspectionReport, CancellationToken cancellationToken);

        Task<DownloadPreviousInspectionDetails> DownloadPreviousInspectionDetails(PreviousInspectionRequest inspectionRequest, CancellationToken cancellationToken);

        Task<DocAttachment> SyncDocumentDetails(DocAttachment docAttachments, CancellationToken cancellationToken);
        /// <summary>
        /// List form of SyncDocumentDetails; the result wraps the list in UpdateResponse instead of
        /// returning a single DocAttachment.
        /// </summary>
        Task<UpdateResponse<List<DocumentDetail>>> SyncDocumentAttchmentList(List<DocumentDetail> docAttachments, CancellationToken cancellationToken);

        Task<InspectionFindingDetail> GetFindingIdByRefId(string visRefID, CancellationToken cancellationToken);
        /// <summary>
        /// Adds defSirNo to the reference id that GetFindingIdByRefId takes alone.
        /// </summary>
        Task<InspectionFindingDetail> GetFindingIdByReferenceId(string visRefID, string defSirNo, CancellationToken cancellationToken);

        /// <summary>
        /// Takes the file as a Stream, with its name and a string-to-string dictionary of extra
        /// parameters.
        /// </summary>
        Task<CloudDocumentUploadResponse> UploadDocument(Stream file, string fileName, Dictionary<string, string> Params, CancellationToken ct);

        Task<List<AppUpdateDetails>> CheckForUpdate(string currentVersion, CancellationToken cancellationToken);
        /// <summary>
        /// Adds an app id to the version check done by CheckForUpdate; both return a list of
        /// AppUpdateDetails.
        /// </summary>
        Task<List<AppUpdateDetails>> CheckForUpdatebyAppId(string currentVersion, string appID, CancellationToken cancellationToken);


    }
}
