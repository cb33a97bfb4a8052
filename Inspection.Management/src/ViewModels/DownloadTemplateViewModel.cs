/*
 * Downloads three datasets for one vessel visit in a fixed order: the inspection template, the
 * equipment hierarchy, and the previous inspection details. Each dataset is saved through the
 * local inspection service. The visit's per-stage flags are saved too, so a stage that finished on
 * an earlier run is skipped and reported as 100 percent. Each stage reports progress through its
 * own setter, which also recomputes the overall percentage bound to the popup. A failing stage is
 * logged and marks the download as failed, but the later stages still run. VesVisitDetails must be
 * set before Initialize, because every stage reads it.
 */
using Inspection.Management.Common;
using Inspection.Management.Model.Entities.API_Contacts;
using Inspection.Management.Model.Enums;
using Inspection.Management.Models.Entities.Dbo;
using Inspection.Management.Models.Helper;
using Inspection.Management.Services;
using Inspection.Management.Services.DependencyService;
using Inspection.Management.ViewModels.Base;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;

namespace Inspection.Management.ViewModels
{
    /// <summary>
    /// Progress and status properties here are written only from the download run and its save
    /// callbacks. The view reads them to show per-stage and overall progress.
    /// </summary>
    public class DownloadTemplateViewModel : BaseViewModel
    {        
        #region Comman Declarations 
        /// <summary>
        /// Action to close the popup.
        /// </summary>
        public Action OnDownloadComplete;
        /// <summary>
        /// iLocal Inspection Service object to access the local inspection service methods
        /// </summary>
        private ILocalInspectionService _LocalInspectionService;
        /// <summary>
        /// IServer Connection Service object to access the server inspection service methods
        /// </summary>
        private IServerConnectionService _ServerConnectionService;
        /// <summary>
        /// Page dialog service object to show message.
        /// </summary>
        private Prism.Services.IPageDialogService _pageDialogService;
        /// <summary>
        /// Overall Download Percentage
        /// </summary>
        private int _OverAllDownloadedPercentage;
        /// <summary>
        /// Overall Download Percentage
        /// </summary>
        public int OverAllDownloadedPercentage 
        { 
            get => _OverAllDownloadedPercentage;
            set => SetProperty(ref _OverAllDownloadedPercentage, value);
        }
        /// <summary>
        /// Inspection Download Percentage
        /// </summary>
        private int _InsepectionTemplateDownloadPercentage;
        /// <summary>
        /// Inspection Download Percentage
        /// </summary>
        public int InspectionTemplateDownloadPercentage
        {
            get => _InsepectionTemplateDownloadPercentage;
            set => SetProperty(ref _InsepectionTemplateDownloadPercentage, value);
        }
        /// <summary>
        /// Equipment Tree Download Percentage
        /// </summary>
        private int _EquipmentHierarchyDownloadPercentage;
        /// <summary>
        /// Equipment Hierarchy Download Percentage
        /// </summary>
        public int EquipmentHierarchyDownloadPercentage
        {
            get => _EquipmentHierarchyDownloadPercentage;
            set => SetProperty(ref _EquipmentHierarchyDownloadPercentage, value);
        }
        /// <summary>
        /// PreviousInspection Download Percentage
        /// </summary>
        private int _PreviousInspectionDownloadPercentage;
        /// <summary>
        /// Previous Inspection List Download Percentage
        /// </summary>
        public int PreviousInspectionDownloadPercentage
        {
            get => _PreviousInspectionDownloadPercentage;
            set => SetProperty(ref _PreviousInspectionDownloadPercentage, value);
        }
        /// <summary>
        /// Inspection Template Download Status
        /// </summary>
        private bool _IsDownloadingTemplate;
        /// <summary>
        /// Inspection Template Download Status
        /// </summary>
        public bool IsDownloadingTemplate
        {
            get => _IsDownloadingTemplate;
            set => SetProperty(ref _IsDownloadingTemplate, value);
        }
        /// <summary>
        /// Eqipment tree Download Status
        /// </summary>
        private bool _IsDownloadingEquipmentHierarchy;
        /// <summary>
        /// Eqipment tree Download Status
        /// </summary>
        public bool IsDownloadingEquipmentHierarchy
        {
            get => _IsDownloadingEquipmentHierarchy;
            set => SetProperty(ref _IsDownloadingEquipmentHierarchy, value);
        }
        /// <summary>
        /// Previous Inspection List Download Status
        /// </summary>
        private bool _IsDownloadingPreviousInspection;
        /// <summary>
        /// Previous Inspection List Download Status
        /// </summary>
        public bool IsDownloadingPreviousInspection
        {
            get => _IsDownloadingPreviousInspection;
            set => SetProperty(ref _IsDownloadingPreviousInspection, value);
        }
        /// <summary>
        /// Inspection Download Status
        /// </summary>
        private bool _IsDownloadFailed;
        /// <summary>
        /// Inspection Download Status
        /// </summary>
        public bool IsDownloadFailed
        {
            get => _IsDownloadFailed;
            set => SetProperty(ref _IsDownloadFailed, value);
        }
        /// <summary>
        /// Selected VesVisit.
        /// </summary>       
        private VesVisit _VesVisitDetails;
        /// <summary>
        /// Selected VesVisit.
        /// </summary>
        public VesVisit VesVisitDetails
        {
            get => _VesVisitDetails;
            set => SetProperty(ref _VesVisitDetails, value);
        }
        /// <summary>
        /// Show or hide the Comment popup
        /// </summary>
        private bool _IsPopupOpen;
        /// <summary>
        /// Show or hide the Comment popup
        /// </summary>
        public bool IsPopupOpen
        {
            get => _IsPopupOpen;
            set
            {
                SetProperty(ref _IsPopupOpen, value);
            }
        }
        /// <summary>
        /// Continue Command
        /// </summary>
        private DelegateCommand _ContinueCommand;
        /// <summary>
        /// Continue Command
        /// </summary>
        public DelegateCommand ContinueCommand => _ContinueCommand ?? (_ContinueCommand = new DelegateCommand(ExecuteContinueCommand));
        #endregion
        /// <summary>
        /// Only the local and server services are kept here. The security, navigation, exception
        /// and connectivity services go to the base class, which exposes SecurityService and
        /// ExceptionService to the download run.
        /// </summary>
        public DownloadTemplateViewModel(ILocalInspectionService localInspectionService, IServerConnectionService serverConnectionService, ISecurityService securityService, INavigationService navigationService, IExceptionService exceptionService, IConnectivityService connectivityService, String title = null) : base(securityService, navigationService, exceptionService, connectivityService, title, null)
        {
            _LocalInspectionService = localInspectionService;
            _ServerConnectionService = serverConnectionService;
        }

        /// <summary>
        /// Method call when View Model Initialized
        /// </summary>
        /// <returns></returns>
        public async override Task Initialize()
        {
            // The download task is started but not awaited, so Initialize returns at once while
            // the stages keep running and update the bound progress properties.
            var DownloadInspectionDetails = AsyncDownloadInspectionDetails();
        }

        /// <summary>
        /// Continue command to close the popup if completes
        /// </summary>
        private void ExecuteContinueCommand()
        {
            // With integer averaging, the overall value reaches 100 only when all three stage
            // percentages are 100. For example, 100, 100 and 99 give 299 / 3 = 99, so Continue
            // does nothing until every stage has finished.
            if (OverAllDownloadedPercentage == 100)
            {
                OnDownloadComplete?.Invoke();
            }
        }
        /// <summary>
        /// Method to download the inspection templates and ITMS
        /// </summary>
        /// <returns></returns>
        public async Task AsyncDownloadInspectionDetails()
        {            
            // Busy stays set for all three stages and is cleared only after the final visit save.
            IsBusy = true;

            #region Downloading Inspection Template and ITMS details from copied template
            DownloadInspectionTemplateDetails inspectionTemplateList = null;
            // One token is taken here and passed to every server call in all three stages.
            CancellationToken token = GetCurrentCancellationToken();
            // The customer id is read from the current token even when the template stage is
            // skipped. It is used only when the template is downloaded.
            string customerIDFromToken = GetCustomerIdFromToken(SecurityService.Token);
            // A visit whose template is already stored skips the server call, and the else branch
            // just reports 100 percent for this stage.
            if (!VesVisitDetails.IsTemplateDownloaded)
            {
                // The visit is marked as updated and stamped with the customer id before any
                // download starts. These values reach storage only through a later SaveVesselVisit
                // call.
                VesVisitDetails.IsUpdated = true;
                VesVisitDetails.IsUpdatedForRiskRating = true;
                VesVisitDetails.CustomerId = customerIDFromToken;

                try
                {
                    IsDownloadingTemplate = true;
                    // The response callback is the only place the list is assigned. If the
                    // callback is not invoked, the list stays null and this stage saves nothing,
                    // without marking a failure.
                    await InvokeWebCallAsync(async () => await _ServerConnectionService.GetDownloadInspectionTemplateList(VesVisitDetails.TemplateId,VesVisitDetails.VesId,VesVisitDetails.VrpId, token), (DownloadInspectionTemplateDetails response) =>
                    {
                        inspectionTemplateList = response;
                    });
                    if (inspectionTemplateList != null)
                    {
                        // The save reports progress through the template setter as it goes, and
                        // returns the number of saved records.
                        int responseCount = await _LocalInspectionService.SaveDownloadedVesInspDetails(inspectionTemplateList, SetInspectionTemplateDownloadPercentage);
                        // A zero count still drives this stage to 100 percent so the overall value
                        // can complete. IsTemplateDownloaded stays false, though, so the next run
                        // downloads the template again.
                        if (responseCount == 0)
                        {
                            SetInspectionTemplateDownloadPercentage(100);
                        }
                        if (responseCount > 0)
                        {

                            // The template is matched by the visit's TemplateId. If no template
                            // matches, the four applicability flags below become null.
                            var selectedTemplate = inspectionTemplateList.InspectionTemplateList?.FirstOrDefault(x => x.TPL_ID == VesVisitDetails.TemplateId);
                            VesVisitDetails.IsGradingScaleApplicable = selectedTemplate?.TPL_GradingScaleApplicable;
                            VesVisitDetails.IsRiskRatingApplicable = selectedTemplate?.TPL_RiskRatingApplicable;
                            VesVisitDetails.IsExecutiveSummaryRequired = selectedTemplate?.TPL_ExecutiveSummaryRequired;
                            VesVisitDetails.IsPerformanceIndexApplicable = selectedTemplate?.TPL_PerformanceIndexApplicable;
                            // VesGenType and IalIdSystemAreaGroup are taken from the first
                            // critical-note category only; any other entries are ignored.
                            VesVisitDetails.VesGenType = inspectionTemplateList.VESCritNoteCatList?.FirstOrDefault()?.VesGenType;
                            VesVisitDetails.IalIdSystemAreaGroup = inspectionTemplateList.VESCritNoteCatList?.FirstOrDefault()?.IalIdSystemAreaGroup;
                            // The downloaded flag is set and saved only after a positive save
                            // count. A later run then takes the else branch and skips this stage.
                            VesVisitDetails.IsTemplateDownloaded = true;
                            
                            await _LocalInspectionService.SaveVesselVisit(VesVisitDetails);
                        }  
                    }
                }
                catch (Exception ex)
                {
                    // The failure is logged and recorded, and execution falls through to the
                    // hierarchy and previous-inspection stages.
                    ExceptionService.Error(GetType().Name, ex);
                    IsDownloadFailed = true;
                }
                // This flag is cleared after both success and failure, because the catch does not
                // rethrow.
                IsDownloadingTemplate = false;
            }
            else
            {
                SetInspectionTemplateDownloadPercentage(100);
            }
            #endregion


            #region Downloading Vessel Hierarchy from copied equipment tree

            // Same skip-or-download pattern as the template stage, keyed on IsHierarchyDownloaded.
            if (!VesVisitDetails.IsHierarchyDownloaded)
            {
                try
                {
                    IsDownloadingEquipmentHierarchy = true;
                    // The mandatory flags below need the template sections and details. The
                    // template is fetched again when the template stage was skipped or returned
                    // nothing.
                    if (inspectionTemplateList == null)
                    {
                        await InvokeWebCallAsync(async () => await _ServerConnectionService.GetDownloadInspectionTemplateList(VesVisitDetails.TemplateId, VesVisitDetails.VesId, VesVisitDetails.VrpId, token), (DownloadInspectionTemplateDetails response) =>
                        {
                            inspectionTemplateList = response;
                        });
                    }
                    DownloadVesInspEquipmentHierarchy inspectionEquipmentHierarchyList = null;
                    await InvokeWebCallAsync(async () => await _ServerConnectionService.GetDownloadInspectionVesEquipmentTreeList(VesVisitDetails.TemplateId, VesVisitDetails.VesId,VesVisitDetails.VrpId, token), (DownloadVesInspEquipmentHierarchy response) =>
                    {
                        inspectionEquipmentHierarchyList = response;
                    });
                    if (inspectionEquipmentHierarchyList != null)
                    {
                        // The grading-scale flag comes from the visit, which the template stage
                        // may have just filled from the matched template.
                        inspectionEquipmentHierarchyList.IsGradingScaleApplicable = VesVisitDetails.IsGradingScaleApplicable;
                        if (inspectionEquipmentHierarchyList.VesInspectionEquipmentHierarchyList != null && inspectionEquipmentHierarchyList.VesInspectionEquipmentHierarchyList.Any())
                        {
                            foreach (var item in inspectionEquipmentHierarchyList.VesInspectionEquipmentHierarchyList)
                            {
                                // Every downloaded hierarchy item is stamped with this visit's id
                                // before it is saved.
                                item.VST_ID = VesVisitDetails.VstID;
                                // Details-mandatory rules apply only when grading scale is
                                // explicitly false; a null value skips this block.
                                if (VesVisitDetails.IsGradingScaleApplicable!=null && VesVisitDetails.IsGradingScaleApplicable==false)
                                {
                                    //If item attribute is 4 ves_id then skip validation
                                    var ExculdedFromVeselId = EnumHelper.GetKeyValue(SubSectionAttributeType.VesselSpecific);

                                    // Details are mandatory when three conditions hold. First, a
                                    // template section matching the item's own or parent section
                                    // is user-defined or has a PGR_ID or SYA_ID. Second, a
                                    // required detail row for that section has a type other than
                                    // vessel-specific. Third, no hierarchy item names this item's
                                    // SEC_ID as its parent while having a null SEC_ID.
                                    item.IsDetailsMandatory = inspectionTemplateList.InspectionTemplateSectionList.FirstOrDefault(x => (x.SEC_ID == item.SEC_ID || x.SEC_ID == item.SEC_ID_Parent) && ((x.SEC_UserDefinedSubSection ?? false) || !string.IsNullOrWhiteSpace(x.PGR_ID) || !string.IsNullOrWhiteSpace(x.SYA_ID))) != null &&
                                    inspectionTemplateList.InspectionTemplateSectionDetailsList.Any(x => (x.SEC_ID == item.SEC_ID || x.SEC_ID == item.SEC_ID_Parent) && x.IAL_ID_Type!= ExculdedFromVeselId && (x.SDL_IsRequired ?? false) ) &&
                                       !inspectionEquipmentHierarchyList.VesInspectionEquipmentHierarchyList.Any(x => x.SEC_ID_Parent == item.SEC_ID && x.SEC_ID == null);



                                    //Conduct inspection default value.
                                    string conductManadatoryInspectionTypeId = EnumHelper.GetKeyValue(InspectionConductType.Mandatory);

                                    // Only mandatory items get the mandatory conduct value; other
                                    // items keep whatever conduct value they were downloaded with.
                                    if (item.IsDetailsMandatory)
                                    {                                        
                                        item.IAL_ID_ConductInspection = conductManadatoryInspectionTypeId;
                                    }
                                    
                                }
                                //Getting Keyvalue for to be shown on the screen
                                //Showing mandatory flag
                                //By checking the template sectionList
                                string photographsId = EnumHelper.GetKeyValue(VesInspectionDetailType.Photographs);
                                string questionAnswerTypeId = EnumHelper.GetKeyValue(VesInspectionDetailType.QuestionAnswer);

                                // Unlike the details check above, photograph and question flags
                                // match only the item's own SEC_ID, not its parent, and ignore
                                // deleted detail rows.
                                if (inspectionTemplateList != null)
                                {
                                    item.IsPhotographMandatory = inspectionTemplateList.InspectionTemplateSectionDetailsList.Any(x => x.SEC_ID == item.SEC_ID && x.IAL_ID_Type == photographsId && !x.SDL_IsDeleted && (x.SDL_IsRequired ?? false));
                                    item.IsQuestionMandatory = inspectionTemplateList.InspectionTemplateSectionDetailsList.Any(x => x.SEC_ID == item.SEC_ID && x.IAL_ID_Type == questionAnswerTypeId && !x.SDL_IsDeleted && (x.SDL_IsRequired ?? false));
                                }

                            }
                        }
                        // The same count rule as the template stage applies. A zero count reports
                        // 100 percent but leaves IsHierarchyDownloaded false for a retry, and a
                        // positive count sets the flag and saves it.
                        int responseCount = await _LocalInspectionService.SaveDownloadedVesInspEquipmentHierarchy(inspectionEquipmentHierarchyList, SetEquipmentHierarchyDownloadPercentage);
                        if (responseCount == 0)
                        {
                            SetEquipmentHierarchyDownloadPercentage(100);
                        }
                        if (responseCount > 0)
                        {
                            VesVisitDetails.IsHierarchyDownloaded = true;
                            await _LocalInspectionService.SaveVesselVisit(VesVisitDetails);
                        }
                    }

                }
                catch (Exception ex)
                {
                    ExceptionService.Error(GetType().Name, ex);
                    IsDownloadFailed = true;
                }
                IsDownloadingEquipmentHierarchy = false;
            }
            else
            {
                SetEquipmentHierarchyDownloadPercentage(100);
            }
            #endregion


            #region Downloading Previous Inspection Details

            // Previous-inspection stage; it uses the same skip flag and the same failure handling
            // as the two stages above.
            if (!VesVisitDetails.IsPreviousInspectionDownloaded)
            {
                try
                {
                    IsDownloadingPreviousInspection = true;
                    PreviousInspectionRequest request = new PreviousInspectionRequest();
                    request.Vst_ID = VesVisitDetails.VstID;
                    request.Tpl_ID = VesVisitDetails.TemplateId;
                    request.Ves_ID = VesVisitDetails.VesId;
                    request.Vrp_ID = VesVisitDetails.VrpId;
                    // Value is read without a check, so a visit with no VstFromDate throws here.
                    // The catch then marks the download as failed.
                    request.FromDate = VesVisitDetails.VstFromDate.Value;

                    DownloadPreviousInspectionDetails previousInspectionDetails = null;
                    await InvokeWebCallAsync(async () => await _ServerConnectionService.DownloadPreviousInspectionDetails(request, token), (DownloadPreviousInspectionDetails response) =>
                    {
                        previousInspectionDetails = response;
                    });
                    if (previousInspectionDetails != null)
                    {
                        // Unlike the other stages, the save count is not checked. Any non-null
                        // response sets 100 percent and the downloaded flag, and saves the visit.
                        int responseCount = await _LocalInspectionService.SaveDownloadedPreviousInspection(VesVisitDetails, previousInspectionDetails, SetPreviousInpsectionDownloadPercentage);
                        SetPreviousInpsectionDownloadPercentage(100);
                        VesVisitDetails.IsPreviousInspectionDownloaded = true;
                        await _LocalInspectionService.SaveVesselVisit(VesVisitDetails);
                    }
                }
                catch (Exception ex)
                {
                    ExceptionService.Error(GetType().Name, ex);
                    IsDownloadFailed = true;
                }
                IsDownloadingPreviousInspection = false;
            }
            else
            {
                SetPreviousInpsectionDownloadPercentage(100);
            }
            #endregion

            //Insert a record for isDownloadFailed
            VesVisitDetails.IsDownloadFailed = IsDownloadFailed;
            // The combined failure state is written onto the visit and saved whether or not any
            // stage ran.
            await _LocalInspectionService.SaveVesselVisit(VesVisitDetails);

            IsBusy = false;

            // A failed download closes the popup at once. A successful one waits for Continue,
            // which needs the overall value at 100.
            if (IsDownloadFailed)
            {
                OnDownloadComplete?.Invoke();
            }
           
        }
        /// <summary>
        /// Method to get the customer id from token
        /// </summary>
        /// <param name="omniToken"></param>
        /// <returns></returns>
        public string GetCustomerIdFromToken(string omniToken)
        {
            // Returns an empty string when the token has no matching claim. If several claims
            // match, the last one wins, and claim types are compared without regard to case.
            string CustNo = "";
            var handler = new JwtSecurityTokenHandler();
            // ReadToken only parses the JWT without checking its signature. The as-cast gives null
            // when the token is not a JwtSecurityToken.
            var tokenS = handler.ReadToken(omniToken) as JwtSecurityToken;

            foreach (var claim in tokenS.Claims.Where(x => x.Type.ToLower().Equals("CustomerId".ToLower())))
            {
                CustNo = claim.Value;
            }
            return CustNo;
        }

        /// <summary>
        /// Each stage setter stores its own percentage and then recomputes the overall value. This
        /// is also the callback handed to the local save methods.
        /// </summary>
        private void SetInspectionTemplateDownloadPercentage(int percentage)
        {
            InspectionTemplateDownloadPercentage = percentage;
            SetOverAllDownloadPercentage();
        }
        private void SetEquipmentHierarchyDownloadPercentage(int percentage)
        {
            EquipmentHierarchyDownloadPercentage = percentage;
            SetOverAllDownloadPercentage();
        }
        private void SetPreviousInpsectionDownloadPercentage(int percentage)
        {
            PreviousInspectionDownloadPercentage = percentage;
            SetOverAllDownloadPercentage();
        }
        private void SetOverAllDownloadPercentage()
        {
            // Integer division truncates the average. For example, 100, 100 and 50 give 250 / 3 =
            // 83, and 100, 50 and 0 give 150 / 3 = 50.
            OverAllDownloadedPercentage = Convert.ToInt32((InspectionTemplateDownloadPercentage + EquipmentHierarchyDownloadPercentage + PreviousInspectionDownloadPercentage) / 3);
        }

    }
}
