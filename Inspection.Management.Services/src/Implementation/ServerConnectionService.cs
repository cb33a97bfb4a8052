/*
 * Exposes the remote vessel-inspection API as typed asynchronous calls. Nearly every method builds
 * a URL from an endpoint held by _serviceResources, a versioned API path and an action name, with
 * query values interpolated. It then hands that URL and the cancellation token to the base class's
 * Get or PostFetchObject helper and returns its task. Two lookups also cache their result in
 * public properties, so readers of VesselDetails or SiteInfoDetails see a value only after those
 * calls have been awaited. Company search targets the maintainer endpoint. Document upload targets
 * a document endpoint chosen by user type, adds the authorisation header itself, and logs failures
 * through the exception service.
 */
using Inspection.Management.Data.LocalDBOEntities;
using Inspection.Management.Model.Config;
using Inspection.Management.Model.Entities.API_Contacts;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Model.Entities.Shared;
using Inspection.Management.Model.Enums;
using Inspection.Management.Models;
using Inspection.Management.Services.DataService;
using Inspection.Management.Services.DependencyService;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using EvraTo.DeviceInfoDetails.Models;

namespace Inspection.Management.Services.Implementation
{
    public class ServerConnectionService : AuthenticatedDataService, IServerConnectionService
    {
        /// <summary>
        /// Used only by UploadDocument, which logs each caught exception here before rethrowing or
        /// swallowing it.
        /// </summary>
        IExceptionService _ExceptionService;

        #region public props
        /// <summary>
        /// Overwritten with the result of every GetVesselDetails call, including a null result; the
        /// public setter also lets other code assign it directly.
        /// </summary>
        public PlanVesselDetails VesselDetails { get; set; }
        /// <summary>
        /// Overwritten with the result of every GetSiteInfoDetails call, in the same way as
        /// VesselDetails.
        /// </summary>
        public SiteInfo SiteInfoDetails { get; set; }
        public List<string> vstids { get; set; }
        #endregion public props
        /// <summary>
        /// Endpoints, settings and the security token source go to the base class; only the
        /// exception service is kept here.
        /// </summary>
        public ServerConnectionService(IExceptionService exceptionService, IServiceResources serviceResources,
           ISettingService settingService, ISecurityService securityService) : base(serviceResources, settingService, securityService)
        {
            _ExceptionService = exceptionService;
        }

        /// <summary>
        /// Appended directly after DataServiceEndpoint with no separator added, so the endpoint
        /// must end with a slash. An endpoint "X/" gives
        /// "X/api/v1/VesselAPI/GetInspectionTypeList".
        /// </summary>
        private string DataEndPointPostFix = "api/v1/VesselAPI/";
        private string DataEndPointV2PostFix = "api/v2/VesselAPI/";

        public Task<List<PlanVesselDetails>> GetPlanInspectionVesselList(CancellationToken cancellationToken)
        {
            string uriPath = $"{_serviceResources.DataServiceEndpoint}{DataEndPointPostFix}GetVesselsForPlanInspection";
            return Get<List<PlanVesselDetails>>(uriPath, cancellationToken);
        }

        /// <summary>
        /// Only templateid and vesid are placed in the query string, as raw interpolated values.
        /// </summary>
        public Task<DownloadInspectionTemplateDetails> GetDownloadInspectionTemplateList(string templateid, string vesid, string inspectionTypeID, CancellationToken cancellationToken)
        {
            string uriPath = $"{_serviceResources.DataServiceEndpoint}{DataEndPointPostFix}GetInspectionTemplate?templateid={templateid}&vesid={vesid}";
            return Get<DownloadInspectionTemplateDetails>(uriPath, cancellationToken);
        }


        /// <summary>
        /// The vessel id is sent under the query name vesselid here, whereas other calls use vesid
        /// or vesId.
        /// </summary>
        public Task<DownloadVesInspEquipmentHierarchy> GetDownloadInspectionVesEquipmentTreeList(string templateId, string vesid, string vrpid, CancellationToken cancellationToken)
        {
            string uriPath = $"{_serviceResources.DataServiceEndpoint}{DataEndPointPostFix}GetVesInspectionEquipmentHierarchy?templateid={templateId}&vesselid={vesid}&vrpid={vrpid}";
            return Get<DownloadVesInspEquipmentHierarchy>(uriPath, cancellationToken);
        }

        public Task<List<Lookup>> GetInspectionTypeList(CancellationToken cancellationToken)
        {
            string uriPath = $"{_serviceResources.DataServiceEndpoint}{DataEndPointPostFix}GetInspectionTypeList";
            return Get<List<Lookup>>(uriPath, cancellationToken);
        }
        public Task<List<Lookup>> GetInspectionTypeListByVesId(string vesid, CancellationToken cancellationToken)
        {
            string uriPath = $"{_serviceResources.DataServiceEndpoint}{DataEndPointPostFix}GetInspectionTypeListByVesId?vesId={vesid}";
            return Get<List<Lookup>>(uriPath, cancellationToken);
        }

        /// <summary>
        /// The selected inspection type id is sent as the vesvisittypeid query value.
        /// </summary>
        public Task<List<InspectionTemplateResponse>> GetInspectionTemplateList(string selectedInspectionTypeId, CancellationToken cancellationToken)
        {
            string uriPath = $"{_serviceResources.DataServiceEndpoint}{DataEndPointPostFix}GetInspectionTemplateList?vesvisittypeid={selectedInspectionTypeId}";

            return Get<List<InspectionTemplateResponse>>(uriPath, cancellationToken);
        }
        public Task<List<InspectionTemplateResponse>> GetInspectionTemplateListByVesId(string selectedInspectionTypeId,string vesid ,CancellationToken cancellationToken)
        {
            string uriPath = $"{_serviceResources.DataServiceEndpoint}{DataEndPointPostFix}GetInspectionTemplateListByVesId?vesvisittypeid={selectedInspectionTypeId}&vesId={vesid}";
            return Get<List<InspectionTemplateResponse>>(uriPath, cancellationToken);
        }

        /// <summary>
        /// The lookup code travels in the POST body instead of the query string.
        /// </summary>
        public Task<List<PosActivityType>> GetPosActivityType(PosActivityTypeLookupCode posActivityTypeLookupCode, CancellationToken cancellationToken)
        {
            string uriPath = $"{_serviceResources.DataServiceEndpoint}{DataEndPointPostFix}GetPosActivityType";
            return PostFetchObject<List<PosActivityType>>(uriPath, posActivityTypeLookupCode, cancellationToken);
        }

        /// <summary>
        /// The paged request, holding both the search criteria and the page settings, is posted as
        /// is, and the paged envelope is returned unwrapped.
        /// </summary>
        public Task<PagedResponse<PortDetail>> SearchPortsPaged(PagedRequest<SearchPortRequest> searchPortRequest, CancellationToken cancellationToken)
        {
            string uriPath = $"{_serviceResources.DataServiceEndpoint}{DataEndPointPostFix}SearchPortsPaged";

            return PostFetchObject<PagedResponse<PortDetail>>(uriPath, searchPortRequest, cancellationToken);
        }



        /// <summary>
        /// The caller's criteria are wrapped in a paged request fixed at page 1 with 50 rows. Only
        /// that first page is ever asked for, and just its Result list is returned.
        /// </summary>
        public async Task<List<CompanySearchResponse>> SearchCompaniesPaged(CompanySearchRequest companysearchrequest, CancellationToken cancellationToken)
        {

            CompanyPagedSerchRequest request = new CompanyPagedSerchRequest();
            request.SearchRequest = companysearchrequest;
            request.PageRequest = new PagedRequest { PageNumber = 1, PageSize = 50 };

            // Get the company list from maintenance service
            string compSearchuriPath = $"{_serviceResources.MaintainerServiceEndpoint}api/CompanyMaintainer/SearchCompaniesPaged";
            // Uses MaintainerServiceEndpoint rather than DataServiceEndpoint, so this call depends
            // on a second service being configured.
            var response = await PostFetchObject<PagedResponse<CompanySearchResponse>>(compSearchuriPath, request, cancellationToken);
            // A null response yields a null list rather than an exception, so callers must check
            // for null.
            return response?.Result;
        }

        public Task<List<PlanVesselDetails>> SearchVesselsByName(string searchText, CancellationToken cancellationToken)
        {
            // The search text is URL-encoded so spaces and ampersands cannot split the query. For
            // example, "Sea Star & Co" is sent as "Sea+Star+%26+Co".
            string uriPath = $"{_serviceResources.DataServiceEndpoint}{DataEndPointPostFix}GetVesselsForPlanInspectionByName?vesName={WebUtility.UrlEncode(searchText)}";

            return Get<List<PlanVesselDetails>>(uriPath, cancellationToken);
        }
        public async Task<PlanVesselDetails> GetVesselDetails(CancellationToken cancellationToken)
        {
            string uriPath = $"{_serviceResources.DataServiceEndpoint}{DataEndPointPostFix}GetVesselsDetails";
            // The awaited result is stored in VesselDetails before it is returned.
            VesselDetails = await Get<PlanVesselDetails>(uriPath, cancellationToken);
            return VesselDetails;
        }
        public async Task<SiteInfo> GetSiteInfoDetails(CancellationToken cancellationToken)
        {
            string uriPath = $"{_serviceResources.DataServiceEndpoint}{DataEndPointPostFix}GetSiteInfoDetail";
            // The awaited result is stored in SiteInfoDetails before it is returned.
            SiteInfoDetails = await Get<SiteInfo>(uriPath, cancellationToken);
            return SiteInfoDetails;
        }

        /// <summary>
        /// The cancellation token comes first here, ahead of the id list. The ids are posted as the
        /// body, and the server's list of strings is returned.
        /// </summary>
        public async Task<List<string>> GetSyncedInspections(CancellationToken cancellationToken, List<string> totalvstids)
        {
            string uriPath = $"{_serviceResources.DataServiceEndpoint}{DataEndPointPostFix}GetSyncedInspections";
            return await PostFetchObject<List<string>>(uriPath, totalvstids, cancellationToken);
        }

        /// <summary>
        /// Posts the caller's sync records and returns the list the server sends back, typed the
        /// same as the request.
        /// </summary>
        public async Task<List<InpectionSynedDetails>> GetSyncedInspectionsWithDocCheck(CancellationToken cancellationToken, List<InpectionSynedDetails> InpectionSynedDetailsRequest)
        {
            string uriPath = $"{_serviceResources.DataServiceEndpoint}{DataEndPointPostFix}GetSyncedInspectionsWithDocCheck";
            return await PostFetchObject<List<InpectionSynedDetails>>(uriPath, InpectionSynedDetailsRequest, cancellationToken);
        }

        public async Task<PcInventoryDetails> SavePcInventoryDetails(PcInventoryDetails pcInventoryDetails, bool refetchAfterSave, CancellationToken cancellationToken)
        {
            // The bool is formatted through string.Format, so the query reads
            // "?refetchAfterSave=True" or "?refetchAfterSave=False".
            string uriPath = $"{_serviceResources.DataServiceEndpoint}{DataEndPointPostFix}SavePcInventoryDetails" + string.Format("?refetchAfterSave={0}", refetchAfterSave);
            return await PostFetchObject<PcInventoryDetails>(uriPath, pcInventoryDetails, cancellationToken);
        }

        /// <summary>
        /// The key is fetched from the server by GET and returned as a plain string.
        /// </summary>
        public Task<string> GeneratePrimarykeyForVesVisit(CancellationToken cancellationToken)
        {
            string uriPath = $"{_serviceResources.DataServiceEndpoint}{DataEndPointPostFix}GetVesVisitPrimaryKey";
            return Get<string>(uriPath, cancellationToken);
        }

        public Task<InspectionDetails> SaveInspectionDetails(InspectionDetails inspectionDetails, CancellationToken cancellationToken)
        {
            string uriPath = $"{_serviceResources.DataServiceEndpoint}{DataEndPointPostFix}SaveInspectionDetails";

            return PostFetchObject<InspectionDetails>(uriPath, inspectionDetails, cancellationToken);
        }

        public Task<DocAttachment> SyncDocumentDetails(DocAttachment docAttachments, CancellationToken cancellationToken)
        {
            string uriPath = $"{_serviceResources.DataServiceEndpoint}{DataEndPointPostFix}SyncDocuments";

            return PostFetchObject<DocAttachment>(uriPath, docAttachments, cancellationToken);
        }

        public Task<UpdateResponse<List<DocumentDetail>>> SyncDocumentAttchmentList(List<DocumentDetail> docAttachments, CancellationToken cancellationToken)
        {
            // Both query flags are fixed to true for every call, so the caller cannot turn them
            // off.
            string uriPath = $"{_serviceResources.DataServiceEndpoint}{DataEndPointPostFix}SyncDocumentAttchmentList?refetchafterSave=true&isAuditlog=true";
            return PostFetchObject<UpdateResponse<List<DocumentDetail>>>(uriPath, docAttachments, cancellationToken);
        }
        /// <summary>
        /// visRefID goes into the query unencoded, so the caller supplies it in a form that is
        /// already query-safe.
        /// </summary>
        public Task<InspectionFindingDetail> GetFindingIdByRefId(string visRefID, CancellationToken cancellationToken)
        {
            string postString = $"{_serviceResources.DataServiceEndpoint}{DataEndPointPostFix}GetFindingIdByRefId?visRefID={visRefID}";

            return Get<InspectionFindingDetail>(postString, cancellationToken);
        }

        /// <summary>
        /// Same as GetFindingIdByRefId, but the lookup is narrowed by defSirNo as a second query
        /// value.
        /// </summary>
        public Task<InspectionFindingDetail> GetFindingIdByReferenceId(string visRefID, string defSirNo, 
            CancellationToken cancellationToken)
        {
            string postString = $"{_serviceResources.DataServiceEndpoint}{DataEndPointPostFix}GetFindingIdByReferenceId?visRefID={visRefID}&defSirNo={defSirNo}";
            return Get<InspectionFindingDetail>(postString, cancellationToken);
        }

        public async Task<CloudDocumentUploadResponse> UploadDocument(Stream file, string fileName,
            Dictionary<string, string> Params, CancellationToken ct)
        {
            try
            {
                string url = "";
                // Office users upload through DocumentServiceEndpoint and everyone else through
                // DocumentApiUrl. The two path strings are written separately and differ in the
                // case of the version segment.
                if(AppConfiguration.IsOfficeUser)
                {
                    url = string.Format(_serviceResources.DocumentServiceEndpoint + "api/Document/V1/UploadDocument");
                }
                else
                {
                    url = string.Format(_serviceResources.DocumentApiUrl + "api/Document/v1/UploadDocument");
                }

                // The header is built at call time from the configured header name and the
                // security service's current token, so a token refreshed before the call is the
                // one sent.
                CloudDocumentUploadResponse response =  await base.PostFileFetchObject<CloudDocumentUploadResponse>(url, file, fileName, Params, ct, null,
                    new Dictionary<string, string>
                    {
                        { _serviceResources.AuthorisationHeader, _securityService.Token }
                    }
                );

                return response;
            }
            catch (SecurityException secEx)
            {
                _ExceptionService.Error(GetType().Name, secEx);
                throw secEx;
            }
            catch (WebException webEx)
            {
                _ExceptionService.Error(GetType().Name, webEx);
                throw webEx;
            }
            catch (Exception ex)
            {
                // Any other exception is logged. If its message equals
                // HttpStatusCode.GatewayTimeout.ToString(), which is "GatewayTimeout", the
                // exception is swallowed and control falls through to return null; every other
                // message is rethrown.
                _ExceptionService.Error(GetType().Name, ex);
                if (ex.Message == System.Net.HttpStatusCode.GatewayTimeout.ToString())
                {

                }
                else
                {
                    throw ex;
                }
            }
            // Reached only through the swallowed gateway-timeout case, so a null result from
            // UploadDocument means that timeout rather than a missing response body.
            return null;
        }

        public Task<SyncResponse> SyncInspectionDetails(VesInspectionReport inspectionReport, CancellationToken cancellationToken)
        {
            // The whole report is posted in a single request, and the server's SyncResponse
            // describes the outcome.
            string uriPath = $"{_serviceResources.DataServiceEndpoint}{DataEndPointPostFix}SyncInpsectionDataFromMobile";

            return PostFetchObject<SyncResponse>(uriPath, inspectionReport, cancellationToken);
        }


        public Task<DownloadPreviousInspectionDetails> DownloadPreviousInspectionDetails(PreviousInspectionRequest inspectionRequest, CancellationToken cancellationToken)
        {

            // The request object is posted, and the previous-inspection data comes back in the
            // response.
            string uriPath = $"{_serviceResources.DataServiceEndpoint}{DataEndPointPostFix}DowloadPreviousInspectionDetails";

            return PostFetchObject<DownloadPreviousInspectionDetails>(uriPath, inspectionRequest, cancellationToken);
        }

        public Task<List<AppUpdateDetails>> CheckForUpdate(string currentVersion, CancellationToken cancellationToken)
        {
            // The v1 path is written out literally instead of using DataEndPointPostFix, yet
            // resolves to the same prefix. The version string is interpolated unencoded.
            string postString = $"{_serviceResources.DataServiceEndpoint}api/v1/VesselAPI/CheckForUpdate?currentVersionNumber={currentVersion}";
            return Get<List<AppUpdateDetails>>(postString, cancellationToken);
        }

        public Task<List<AppUpdateDetails>> CheckForUpdatebyAppId(string currentVersion,string appID, CancellationToken cancellationToken)
        {
            // Same check as CheckForUpdate, but the application id is added so the server can
            // filter updates per app.
            string postString = $"{_serviceResources.DataServiceEndpoint}api/v1/VesselAPI/CheckUpdateByAppId?currentVersionNumber={currentVersion}&appID={appID}";
            return Get<List<AppUpdateDetails>>(postString, cancellationToken);
        }

    }
}
