/*
 * Pushes a locally stored vessel inspection visit to the server and writes the server's answer
 * back into local storage. SyncConfirmedInspectionData loads the visit's sections and puts them in
 * parent-child order with SortSectionHierarchyTree. It flattens sections, question answers,
 * user-defined answers and findings into one VesInspectionReport and sends it through the server
 * connection service. Server-assigned IDs from the response are then stored on the local visit,
 * question details and findings. If the visit has no documents, it is marked completed; otherwise
 * document sync can follow. Progress moves through 0, 20, 40, 90 and 100 percent while the popup
 * is shown.
 */
using Inspection.Management.Model.Config;
using Inspection.Management.Model.Entities.API_Contacts;
using Inspection.Management.Model.Entities.Dbo;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Inspection.Management.Common;
using IdentityModel.OidcClient;
using Inspection.Management.Model.Enums;
using Inspection.Management.Models.Entities.Dbo;
using Inspection.Management.Models.Entities.Wrappers;
using Inspection.Management.Models.Helper;
using Inspection.Management.Services;
using Inspection.Management.Services.DependencyService;
using Inspection.Management.ViewModels.Base;
using Prism.Navigation;
using Prism.Services;
using Telerik.XamarinForms.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using IdentityModel;
using Dbo = Inspection.Management.Model.Entities.Dbo;
using API_Contacts = Inspection.Management.Model.Entities.API_Contacts;

using static IdentityModel.OidcConstants;

namespace Inspection.Management.ViewModels
{
    public partial class DashBoardViewModel : BaseViewModel
    {
        #region Private methods
        /// <summary>
        /// For field users only, refuses a sync when the selected visit belongs to a different
        /// vessel than the one the server connection reports, and shows which two vessels differ.
        /// Office users always get true. For example, visit VesId "A" against connected VesselId
        /// "B" gives the alert and false.
        /// </summary>
        private async Task<bool> CanSyncDataAndDocument()
        {
            if (!AppConfiguration.IsOfficeUser)
            {
                // A null selection, entity, service or vessel details is treated as allowed rather
                // than blocked, because the mismatch test only runs when all of them are present.
                if (_SelectedVesVisitWrapper != null && _SelectedVesVisitWrapper.Entity != null && _ServerConnectionService != null && _ServerConnectionService.VesselDetails != null
                        && _SelectedVesVisitWrapper.Entity.VesId != _ServerConnectionService.VesselDetails.VesselId)
                {
                    await this._pageDialogService.DisplayAlertAsync("Failed", string.Format(Constants.SyncOperationFailedStringFormat, _SelectedVesVisitWrapper.Entity.VesName, _ServerConnectionService.VesselDetails.VesselName), "OK");
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// Runs the whole sync as an async void handler, so nothing outside can observe its
        /// failures. The outer try/catch logs any exception, closes the popup and shows the
        /// message. Each early exit closes the popup before it alerts or returns.
        /// </summary>
        private async void SyncConfirmedInspectionData()
        {
            IsDataSyncPopupOpen = false;
            SyncDataProgressPercentage = 0;
            StrSyncDataProgressPercentage = "0% complete";
            IsPopupOpen = true;
            // Yields for 150 ms after the progress popup opens and before any sync work begins.
            await Task.Delay(150);
            try
            {
                // With no connection the method stops before touching local or remote data, so
                // nothing is changed.
                if (!CommonFunctions.IsInternetAvailable())
                {
                    IsPopupOpen = false;
                    await this._pageDialogService.DisplayAlertAsync("No Internet", Constants.NoNetworkAccess, "OK");
                    return;
                }
                SyncMessage = Constants.SyncDataMessage;
                VesInspectionReport vesInspectionReport = new VesInspectionReport();
                // This stays null if loading fails; a null or empty result falls through to the
                // "no details to sync" alert further down.
                List<Dbo.VESInspectionSection> vesInspectionSectionList = null;
                try
                {
                    // On failure the error is logged and shown, and the sync stops.
                    vesInspectionSectionList = await _LocalInspectionService.GetSyncDataDetails(_SelectedVesVisitWrapper?.Entity?.VstID);
                }
                catch (Exception ex)
                {
                    ExceptionService.Error(GetType().Name, ex);
                    IsPopupOpen = false;
                    await this._pageDialogService.DisplayAlertAsync("Failed", ex.Message, "OK");
                    return;
                }

                SyncDataProgressPercentage = 20;
                StrSyncDataProgressPercentage = "20% complete";
                VesVisit vesVisit = null;
                // A visit with no sections sends nothing and ends with
                // Constants.NoDetailsToSyncMessage.
                if (vesInspectionSectionList != null && vesInspectionSectionList.Any())
                {
                    try
                    {
                        vesVisit = await _LocalInspectionService.GetVesVisitDetails(_SelectedVesVisitWrapper?.Entity?.VstID, false, false);
                        // Prefers VstIDNew, the server ID stored by an earlier sync, over the
                        // local VstID. For example, VstID "local-1" with VstIDNew "srv-9" sends
                        // "srv-9". The same rule is repeated for sections, findings and
                        // InspectionDetails.
                        vesInspectionReport.VST_ID = vesVisit.VstIDNew != null ? vesVisit.VstIDNew : vesVisit.VstID;
                        vesInspectionReport.VST_ExecutiveSummary = ReplaceInvalidJSonCharacter(vesVisit.ExecuteSummary);
                        vesInspectionReport.USR_ID = vesVisit.UserId;
                        InspectionDetails inspectionDetails = new InspectionDetails();
                        // The app identifier depends only on the runtime platform string: "UWP"
                        // gets the UWP id and every other platform gets the mobile id.
                        if (Device.RuntimePlatform == "UWP")
                        {
                            inspectionDetails.AppId = Constants.UWPAppId;
                        }
                        else
                        {
                            inspectionDetails.AppId = Constants.MobileAppId;
                        }
                        inspectionDetails.InspectionId = vesVisit.VstIDNew != null ? vesVisit.VstIDNew : vesVisit.VstID;
                        inspectionDetails.TplId = vesVisit.TemplateId;
                        inspectionDetails.FromDate = vesVisit.VstFromDate;
                        inspectionDetails.EndDate = vesVisit.VstTodate;
                        inspectionDetails.NextVisit = vesVisit.NextVisit;
                        inspectionDetails.VesselId = vesVisit.VesId;
                        inspectionDetails.VesselName = vesVisit.VesName;
                        inspectionDetails.InspectionTypeId = vesVisit.VrpId;
                        inspectionDetails.PortId = vesVisit.FromPortId;
                        inspectionDetails.PortName = vesVisit.FromPort;
                        // Where starts as the departure port, and the ToPort check below extends
                        // it. For example, FromPort "X" and ToPort "Y" give "X to Y"; a blank
                        // ToPort leaves just "X".
                        inspectionDetails.Where = vesVisit.FromPort;
                        inspectionDetails.CompanyId = vesVisit.CompanyId;
                        inspectionDetails.CompanyName = vesVisit.CompanyName;
                        inspectionDetails.DepartmentId = vesVisit.DepartmentId;
                        inspectionDetails.InspectorTitle = vesVisit.InspectorTitle;
                        inspectionDetails.UserId = vesVisit.UserId;
                        if (!string.IsNullOrWhiteSpace(vesVisit.ToPort))
                        {
                            inspectionDetails.Where += " to " + vesVisit.ToPort;
                        }
                        inspectionDetails.ToPortId = vesVisit.ToPortId;
                        inspectionDetails.ToPortName = vesVisit.ToPort;
                        inspectionDetails.PlaId = vesVisit.ActivityTypeId;
                        inspectionDetails.InspectorName = vesVisit.VstInspectorName;
                        inspectionDetails.InspectorForename = vesVisit.VstInspForeName;
                        inspectionDetails.InspectorSurname = vesVisit.VstInspSurName;
                        // Taken from the signed-in profile, not from the visit, so it is null when
                        // SecurityService or its UserProfile is null.
                        inspectionDetails.UpdatedBy = SecurityService?.UserProfile?.UserId;
                        // Caps the user name at 50 characters; a 62-character inspector name keeps
                        // its first 50. Null or whitespace names are copied as they are.
                        if (!string.IsNullOrWhiteSpace(inspectionDetails.InspectorName) && inspectionDetails.InspectorName.Length > 50)
                        {
                            inspectionDetails.UpdatedByUserName = inspectionDetails.InspectorName.Substring(0, 50);
                        }
                        else
                        {
                            inspectionDetails.UpdatedByUserName = inspectionDetails.InspectorName;
                        }
                        vesInspectionReport.InspectionDetails = inspectionDetails;
                        // The four lists are created empty, so the report carries them even when
                        // no rows are added to them.
                        vesInspectionReport.VESInspectionSectionList = new List<API_Contacts.VESInspectionSection>();

                        vesInspectionReport.VESInspectionSectionDetailsList = new List<API_Contacts.VESInspectionSectionDetails>();
                        vesInspectionReport.UserDefinedQuestionAnswerList = new List<UserDefinedQuestionAnswer>();
                        vesInspectionReport.RISKMANDEFICList = new List<RISKMANDEFIC>();
                        // Because of the ref parameter, after this call vesInspectionSectionList
                        // refers to the shared sortedList field. The write-back loops after the
                        // server call walk that same list. If no section has a blank VisIdParent,
                        // the list becomes empty and no sections are sent.
                        SortSectionHierarchyTree(ref vesInspectionSectionList);
                        // Sums the section totals over the whole visit; it is only used for
                        // VST_VesRating2 below.
                        decimal OveralltotalRiskRating = 0;
                        foreach (var vesinspectionsection in vesInspectionSectionList)
                        {
                            // Each local section maps to one API section. A blank CreatedBy or
                            // UpdatedBy falls back to the visit's UserId, an unset DateTime
                            // becomes today, and a null Sequence becomes 0.
                            API_Contacts.VESInspectionSection vesinsepctionsection = new API_Contacts.VESInspectionSection()
                            {
                                VST_ID = vesVisit.VstIDNew != null ? vesVisit.VstIDNew : vesinspectionsection.VstId,
                                PGR_ID = vesinspectionsection.SystemAreaId,
                                PTR_ID = vesinspectionsection.PtrId,
                                SCL_ID_ConditonRating = vesinspectionsection.ConditionalRating,
                                SCL_ID_PerformanceRating = vesinspectionsection.OperationalRating,
                                VIS_Sequence = vesinspectionsection.Sequence ?? 0,
                                SEC_ID = vesinspectionsection.SecId,
                                VIS_App_RefID = vesinspectionsection.VisID,
                                VIS_App_RefID_Parent = vesinspectionsection.VisIdParent,
                                VIS_CouldNotInspect = vesinspectionsection.VisCouldNotInspect,
                                VIS_Remark = ReplaceInvalidJSonCharacter(vesinspectionsection.Remark),
                                VIS_CreatedBy = string.IsNullOrWhiteSpace(vesinspectionsection.CreatedBy) ? vesVisit.UserId : vesinspectionsection.CreatedBy,
                                VIS_CreatedOn = vesinspectionsection.CreatedOn == default(DateTime) ? DateTime.Today : vesinspectionsection.CreatedOn,
                                VIS_Deleted = vesinspectionsection.IsDeleted,
                                VIS_UpdatedBy = string.IsNullOrWhiteSpace(vesinspectionsection.UpdatedBy) ? vesVisit.UserId : vesinspectionsection.UpdatedBy,
                                VIS_UpdatedOn = vesinspectionsection.UpdatedOn == default(DateTime) ? DateTime.Today : vesinspectionsection.UpdatedOn,
                            };
                            // Only answers that carry a UserDefAnsId add to this total, and a null
                            // RiskRating counts as 0. For example, answers rated 2 and null with
                            // UserDefAnsIds, plus one answer without one, give 2.
                            decimal sectiontotalRiskRating = 0;
                            if (vesinspectionsection.InspectionSectionDetails != null && vesinspectionsection.InspectionSectionDetails.Any())
                            {
                                foreach (var sectionDetails in vesinspectionsection.InspectionSectionDetails)
                                {
                                    // Detail rows are sent as a flat list; VIS_App_RefID, the
                                    // owning section's VisID, is what ties each row back to its
                                    // section.
                                    vesInspectionReport.VESInspectionSectionDetailsList.Add(new API_Contacts.VESInspectionSectionDetails()
                                    {
                                        IAL_ID_QuestionType = sectionDetails.QuestionType,
                                        IAL_ID_Type = sectionDetails.Type,
                                        SCL_ID_ConditonRating = sectionDetails.ScaleAnswer,
                                        SDL_ID = sectionDetails.SdlId,
                                        VIS_App_RefID = vesinspectionsection.VisID,
                                        VSD_App_RefID = sectionDetails.VsdId,
                                        VSD_BoleanAnswer = sectionDetails.BooleanAnswer,
                                        VSD_Comment = ReplaceInvalidJSonCharacter(sectionDetails.Comment),
                                        VSD_CreatedBy = string.IsNullOrWhiteSpace(sectionDetails.CreatedBy) ? vesVisit.UserId : sectionDetails.CreatedBy,
                                        VSD_CreatedOn = sectionDetails.CreatedOn == default(DateTime) ? DateTime.Today : sectionDetails.CreatedOn,
                                        VSD_DateAnswer = sectionDetails.DateAnswer,
                                        VSD_Deleted = sectionDetails.IsDeleted,
                                        VSD_Description = sectionDetails.Description,
                                        VSD_NumericAnswer = sectionDetails.NumericAnswer,
                                        VSD_Sequence = sectionDetails.Sequence,
                                        VSD_TextAnswer = ReplaceInvalidJSonCharacter(sectionDetails.TextAnswer),
                                        VSD_UpdatedBy = string.IsNullOrWhiteSpace(sectionDetails.UpdatedBy) ? vesVisit.UserId : sectionDetails.UpdatedBy,
                                        VSD_UpdatedOn = sectionDetails.UpdatedOn == default(DateTime) ? DateTime.Today : sectionDetails.UpdatedOn,
                                        VSD_QuestionReferenceNumber = sectionDetails.QuestionReferenceNumber
                                    });
                                    // Answers linked to a user-defined option also send that
                                    // option row. Its VLA_RiskRatingValue comes from the looked-up
                                    // answer's QALRiskRating, or null if the lookup returns
                                    // nothing. The section total, by contrast, adds the detail's
                                    // own RiskRating.
                                    if (!string.IsNullOrWhiteSpace(sectionDetails.UserDefAnsId))
                                    {
                                        var selectedAnswer = await _LocalInspectionService.GetUserDefinedQuestionAnswer(sectionDetails.UserDefAnsId);
                                        vesInspectionReport.UserDefinedQuestionAnswerList.Add(new UserDefinedQuestionAnswer()
                                        {
                                            QAL_ID = sectionDetails.UserDefAnsId,
                                            VLA_CreatedBy = string.IsNullOrWhiteSpace(sectionDetails.CreatedBy) ? vesVisit.UserId : sectionDetails.CreatedBy,
                                            VLA_CreatedOn = sectionDetails.CreatedOn == default(DateTime) ? DateTime.Today : sectionDetails.CreatedOn,
                                            VLA_UpdatedBy = string.IsNullOrWhiteSpace(sectionDetails.UpdatedBy) ? vesVisit.UserId : sectionDetails.UpdatedBy,
                                            VLA_UpdatedOn = sectionDetails.UpdatedOn == default(DateTime) ? DateTime.Today : sectionDetails.UpdatedOn,
                                            VLA_IsDeleted = false,
                                            VSD_App_RefID = sectionDetails.VsdId,
                                            VLA_RiskRatingValue = selectedAnswer?.QALRiskRating
                                        });
                                        sectiontotalRiskRating += sectionDetails.RiskRating ?? 0;
                                    }
                                }
                            }
                            OveralltotalRiskRating += sectiontotalRiskRating;
                            // The section's rating is stored on the API row before it is added to
                            // the report, so the sent value includes every answer in the section.
                            vesinsepctionsection.VIS_RiskRatingValue = sectiontotalRiskRating;
                            vesInspectionReport.VESInspectionSectionList.Add(vesinsepctionsection);
                            // Findings are stored on the local section object itself so the
                            // write-back loop after the server call can update these same objects.
                            vesinspectionsection.FindingsList = await _LocalInspectionService.GetFindingsList(vesinspectionsection.VstId, vesinspectionsection.SecId, vesinspectionsection.PtrId, false);
                            if (vesinspectionsection.FindingsList != null && vesinspectionsection.FindingsList.Any())
                            {
                                foreach (var findingsDetails in vesinspectionsection.FindingsList)
                                {
                                    // DEF_SirNo is the text of RefNumber, and the response is
                                    // later matched back to each finding through DefSirNo against
                                    // RefNumber. VES_ID comes from the selected wrapper rather
                                    // than from the loaded visit.
                                    vesInspectionReport.RISKMANDEFICList.Add(new RISKMANDEFIC()
                                    {
                                        DEF_App_RefID = findingsDetails.DefId,
                                        DEF_Deleted = findingsDetails.IsDeleted,
                                        DEF_Details = ReplaceInvalidJSonCharacter(findingsDetails.Details),
                                        DEF_DueDate = findingsDetails.DueDate,
                                        DEF_SirNo = findingsDetails.RefNumber.ToString(),
                                        DEF_RaiseTechnicalDefect = findingsDetails.IsRaiseTechnicalDefect,
                                        DEF_UpdatedBy = string.IsNullOrWhiteSpace(findingsDetails.UpdatedBy) ? vesVisit.UserId : findingsDetails.UpdatedBy,
                                        DEF_UpdatedOn = findingsDetails.UpdatedOn == default(DateTime) ? DateTime.Today : findingsDetails.UpdatedOn,
                                        DTP_ID = findingsDetails.DtpId,
                                        NTY_ID = findingsDetails.NtyId,
                                        PGR_ID = findingsDetails.PgrId,
                                        PTR_ID = vesinspectionsection.PtrId,
                                        RMC_ID = findingsDetails.RmcId,
                                        VES_ID = _SelectedVesVisitWrapper.Entity.VesId,
                                        VST_ID = vesVisit.VstIDNew != null ? vesVisit.VstIDNew : findingsDetails.VstId,
                                        VIS_App_RefID = vesinspectionsection.VisID,
                                        DEF_DatIss = findingsDetails.CreatedOn == default(DateTime) ? DateTime.Today : findingsDetails.CreatedOn
                                    });
                                }
                            }
                        }
                        // VST_VesRating2 is set only in two cases. With IsUpdatedForRiskRating it
                        // needs IsRiskRatingApplicable true, and null counts as false. Without
                        // that flag it needs IsGradingScaleApplicable false or null. In every
                        // other case the report keeps the property's default.
                        if (vesVisit.IsUpdatedForRiskRating)
                        {
                            if (vesVisit.IsRiskRatingApplicable.GetValueOrDefault())
                            {
                                vesInspectionReport.VST_VesRating2 = OveralltotalRiskRating;
                            }
                        }
                        else
                        {
                            if (!vesVisit.IsGradingScaleApplicable.GetValueOrDefault())
                            {
                                vesInspectionReport.VST_VesRating2 = OveralltotalRiskRating;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ExceptionService.Error(GetType().Name, ex);
                        IsPopupOpen = false;
                        await this._pageDialogService.DisplayAlertAsync("Failed", ex.Message, "OK");
                        return;
                    }
                    SyncDataProgressPercentage = 40;
                    StrSyncDataProgressPercentage = "40% complete";
                    SyncResponse syncResponse = null;
                    // Serializes the report, deletes the six-character escape text Json.NET writes
                    // for a vertical-tab character, then deserializes. The report sent is a copy
                    // with vertical tabs stripped from every string.
                    var output = JsonConvert.SerializeObject(vesInspectionReport);
                    vesInspectionReport = JsonConvert.DeserializeObject<VesInspectionReport>(output.Replace("\\u000b", ""));
                    try
                    {
                        // The callback is the only place syncResponse gets set. If it never runs,
                        // or the call throws and is only logged here, syncResponse stays null and
                        // the popup closes without a message.
                        var token = GetCurrentCancellationToken();
                        syncResponse = null;
                        await this.InvokeWebCallAsync(
                        () => _ServerConnectionService.SyncInspectionDetails(vesInspectionReport, token),
                        (response) =>
                        {
                            syncResponse = response;
                        });
                    }
                    catch (Exception ex)
                    {
                        ExceptionService.Error(GetType().Name, ex);
                    }


                    SyncDataProgressPercentage = 90;
                    StrSyncDataProgressPercentage = "90% complete";
                    if (syncResponse != null)
                    {
                        // If the visit already has a VstIDNew, a different non-blank SyncId
                        // replaces it. Otherwise VstIDNew is set only when SyncId differs from
                        // VstID. For example, with VstID "A": SyncId "A" leaves VstIDNew null, and
                        // SyncId "B" sets it to "B". A blank SyncId changes no IDs.
                        if (!string.IsNullOrWhiteSpace(syncResponse.SyncId) && !string.IsNullOrWhiteSpace(vesVisit.VstIDNew))
                        {
                            if (vesVisit.VstIDNew != syncResponse.SyncId)
                            {
                                vesVisit.VstIDNew = syncResponse.SyncId;
                            }
                        }
                        else if (!string.IsNullOrWhiteSpace(syncResponse.SyncId))
                        {
                            if (vesVisit.VstID != syncResponse.SyncId)
                            {
                                vesVisit.VstIDNew = syncResponse.SyncId;
                            }
                        }
                        // The flag is copied to both the stored visit and the UI wrapper and saved
                        // even when the server reports failure, so a failed sync is stored as not
                        // synced.
                        vesVisit.IsDataSynced = syncResponse.IsSyncSuccessful;
                        _SelectedVesVisitWrapper.Entity.IsDataSynced = syncResponse.IsSyncSuccessful;
                        await _LocalInspectionService.SaveVesselVisit(vesVisit);
                        // Each detail in every section gets the server VSD_ID whose VSD_App_RefID
                        // equals its VsdId. A detail with no match gets null. All details are then
                        // saved in one call.
                        if (syncResponse.VESInspectionSectionDetailsList != null && syncResponse.VESInspectionSectionDetailsList.Any())
                        {
                            List<Dbo.VESInspectionSectionDetails> detlist = new List<Dbo.VESInspectionSectionDetails>();
                            foreach (var sec in vesInspectionSectionList)
                            {
                                if (sec.InspectionSectionDetails != null && sec.InspectionSectionDetails.Any())
                                {
                                    foreach (var det in sec.InspectionSectionDetails)
                                    {
                                        det.Vsd_ID_DB = syncResponse.VESInspectionSectionDetailsList.FirstOrDefault(x => x.VSD_App_RefID == det.VsdId)?.VSD_ID;
                                        detlist.Add(det);
                                    }
                                }
                            }
                            await _LocalInspectionService.SaveVesInspectionSectionQuestionsDetails(detlist, false);
                        }
                        // Findings are matched on DefSirNo against RefNumber, since RefNumber was
                        // sent as DEF_SirNo. An unmatched finding gets a null DefId_Db, and each
                        // finding is saved on its own.
                        if (syncResponse.InspectionFindingDetailList != null && syncResponse.InspectionFindingDetailList.Any())
                        {
                            List<API_Contacts.VESInspectionFindingDetails> findingslist = new List<API_Contacts.VESInspectionFindingDetails>();
                            foreach (var sec in vesInspectionSectionList)
                            {
                                if (sec.FindingsList != null && sec.FindingsList.Any())
                                {
                                    foreach (var findingData in sec.FindingsList)
                                    {
                                        findingData.DefId_Db = syncResponse.InspectionFindingDetailList.FirstOrDefault(x => x.DefSirNo == findingData.RefNumber)?.FindingId;
                                        var response = await _LocalInspectionService.SaveFinding(findingData);
                                    }
                                }
                            }

                        }
                        SyncDataProgressPercentage = 100;
                        StrSyncDataProgressPercentage = "100% complete";
                        // The document lookup uses the wrapper's original VstID, not the server ID
                        // just stored, to find attachments.
                        if (syncResponse.IsSyncSuccessful)
                        {

                            IsPopupOpen = false;
                            List<Inspection.Management.Model.Entities.Dbo.DocAttachmentTemp> doclist = await _LocalInspectionService.GetDocumentDetailsUsingVisitId(_SelectedVesVisitWrapper.Entity.VstID);
                            // When documents are waiting but photo and document sync was not
                            // requested, the success text depends on whether the user is an office
                            // user.
                            if (!IsSyncPhotoDocs && doclist.Count() > 0)
                            {
                                await this._pageDialogService.DisplayAlertAsync("Success", AppConfiguration.IsOfficeUser ? Constants.SyncDetailsSuccessMessage : Constants.SyncDetailtoVesselSuccessMessage, "OK");
                            }


                            // With no attachments the visit counts as fully done: data and
                            // documents are both flagged as synced and the report status becomes
                            // Completed.
                            if (!(doclist.Count() > 0))
                            {
                                IsPopupOpen = false;
                                // This is the same object as vesVisit, so it is saved again with
                                // the server ID written above.
                                VesVisit vesvisit = vesVisit;
                                vesvisit.IsDocumentSynced = true;
                                vesvisit.IsDataSynced = true;
                                vesvisit.ReportStatus = ReportStatus.Completed.GetEnumKeyValue();
                                await _LocalInspectionService.SaveVesselVisit(vesvisit);

                                await this._pageDialogService.DisplayAlertAsync("Success", Constants.InspectionReportCompleteSuccessMessage, "OK");
                            }
                            else
                            {
                                // With attachments and IsSyncPhotoDocs set, document sync starts
                                // for the same wrapper. Initialize then runs after every
                                // successful branch.
                                if (IsSyncPhotoDocs)
                                {
                                    SyncDataProgressPercentage = 100;
                                    ExecuteSyncDocumentCommand(_SelectedVesVisitWrapper);
                                }
                            }
                            await Initialize();
                        }
                        else
                        {
                            // The server's ErrorMessage is shown as given; the local IDs and flags
                            // saved above stay as written.
                            IsPopupOpen = false;
                            await this._pageDialogService.DisplayAlertAsync("Failed", syncResponse.ErrorMessage, "OK");
                        }
                    }
                    else
                    {
                        IsPopupOpen = false;
                    }
                }
                else
                {
                    IsPopupOpen = false;
                    await this._pageDialogService.DisplayAlertAsync("Failed", Constants.NoDetailsToSyncMessage, "OK");

                }
            }
            catch (Exception ex)
            {
                ExceptionService.Error(GetType().Name, ex);
                IsPopupOpen = false;
                await this._pageDialogService.DisplayAlertAsync("Failed", ex.Message, "OK");
            }
        }
        /// <summary>
        /// Deletes each occurrence of the six-character text backslash, u, 0, 0, 0, b from the
        /// value; null is returned unchanged.
        /// </summary>
        private string ReplaceInvalidJSonCharacter(string value)
        {
            if (value != null)
            {
                value = value.Replace("\\u000b", "");
            }
            return value;
        }
        /// <summary>
        /// Orders sections as a tree. Roots, meaning sections with a blank VisIdParent, keep their
        /// input order, and each root is followed by whatever AddSortedChildList appends for its
        /// VisID. sortedList is a field that is cleared on every call, so callers share one list
        /// instance.
        /// </summary>
        private void SortSectionHierarchyTree(ref List<Dbo.VESInspectionSection> vesInspectionSectionList)
        {
            // The input list is kept in _localSaveList before sorting begins.
            _localSaveList = vesInspectionSectionList;
            if (sortedList == null)
            {
                sortedList = new List<Dbo.VESInspectionSection>();
            }
            sortedList.Clear();
            // A null list, or one with no root section, leaves sortedList empty.
            if (vesInspectionSectionList != null && vesInspectionSectionList.Any(x => string.IsNullOrWhiteSpace(x.VisIdParent)))
            {
                foreach (var g in vesInspectionSectionList.Where(x => string.IsNullOrWhiteSpace(x.VisIdParent)))
                {
                    sortedList.Add(g);
                    AddSortedChildList(g.VisID);
                }
            }
            // Replaces the caller's list with sortedList. Only roots and what AddSortedChildList
            // appends reach the caller.
            vesInspectionSectionList = sortedList;
        }
        /// <summary>
        /// Closes both the confirmation popup and the progress popup.
        /// </summary>
        private void ExecuteCloseSyncDataPopupCommand()
        {
            IsDataSyncPopupOpen = false;
            IsPopupOpen = false;
        }
        /// <summary>
        /// Parses the token as a JWT and returns the value of its CustomerId claim, compared
        /// case-insensitively. If several claims match, the last one wins; for example
        /// "customerid"=7 followed by "CustomerId"=9 gives "9". With no match the result is the
        /// empty string. Malformed input makes ReadToken throw, and nothing here catches it.
        /// </summary>
        public string GetCustomerIdFromToken(string omniToken)
        {
            var customerId = "";
            var handler = new JwtSecurityTokenHandler();
            var token = handler.ReadToken(omniToken) as JwtSecurityToken;
            foreach (var c in token.Claims.Where(x => x.Type.ToLower() == "CustomerId".ToLower()))
            {
                customerId = c.Value;
            }

            return customerId;
        }
        #endregion
    }
}
