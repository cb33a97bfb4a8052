/*
 * Uploads one locally stored vessel inspection to the server and writes the server's reply back to
 * local storage. SyncConfirmedInspectionData loads the selected visit's sections and orders them
 * parent-first with SortSectionHierarchyTree and AddSortedChildList. It then flattens sections,
 * answers, user-defined answers and findings into a single report, with free text passed through
 * ReplaceInvalidJSonCharacter. After the report is posted, server ids for the visit, answers and
 * findings are saved locally; on success the visit is either marked completed or handed to
 * document sync. The two sort methods share the _localSaveList and sortedList fields, and the list
 * the sort returns is the sortedList field itself.
 */
using Inspection.Management.Common;
using Inspection.Management.Model.Config;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Model.Enums;
using Inspection.Management.Models.Entities.Dbo;
using Inspection.Management.Models.Entities.Wrappers;
using Inspection.Management.Models.Helper;
using Inspection.Management.Services;
using Inspection.Management.Services.DependencyService;
using Inspection.Management.ViewModels.Base;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Services;
using Rg.Plugins.Popup.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using Xamarin.Essentials;
using Xamarin.Forms;
using ApiContracts = Inspection.Management.Model.Entities.API_Contacts;
using DboEntities = Inspection.Management.Models.BaseModels;
using WrapperEntities = Inspection.Management.Models.Entities.Wrappers;
namespace Inspection.Management.ViewModels
{
    public partial class DashboardUwpViewModel : BaseViewModel
    {
        /// <summary>
        /// Runs as async void, so callers cannot await it. An exception that escapes the inner
        /// blocks is logged by the outer catch, which closes the progress popup without an alert.
        /// Progress moves through 0, 20, 40, 90 and 100. Initialize is awaited at the end on every
        /// path except the no-internet return.
        /// </summary>
        private async void SyncConfirmedInspectionData()
        {
            // Closes the popup bound to IsDataSyncPopupOpen and resets progress before opening the
            // one bound to IsPopupOpen. Every exit path below sets IsPopupOpen back to false.
            IsDataSyncPopupOpen = false;
            SyncDataProgressPercentage = 0;
            StrSyncDataProgressPercentage = "0% complete";
            IsPopupOpen = true;
            // Yields for 150 ms after the popup flag is raised and before the connectivity check.
            await Task.Delay(150);

            try
            {
                // Without a connection the popup is closed and an alert is shown. The return then
                // skips the final Initialize call.
                if (!CommonFunctions.IsInternetAvailable())
                {
                    IsPopupOpen = false;
                    await _pageDialogService.DisplayAlertAsync("No Internet", Constants.NoNetworkAccess, "OK");
                    return;
                }
                SyncMessage = Constants.SyncDataMessage;
                ApiContracts.VesInspectionReport vesInspectionReport = new ApiContracts.VesInspectionReport();
                VesVisit vesVisit = null;
                List<VESInspectionSection> vesInspectionSectionList = null;
                try
                {
                    // A failure while loading sections is only logged. The list then stays null
                    // and the flow reaches the no-details alert, exactly as an empty list would.
                    vesInspectionSectionList = await _LocalInspectionService.GetSyncDataDetails(_SelectedVesVisitWrapper?.Entity?.VstID);
                }
                catch (Exception ex)
                {
                    ExceptionService.Error(GetType().Name, ex);
                }
                SyncDataProgressPercentage = 20;
                StrSyncDataProgressPercentage = "20% complete";
                if (vesInspectionSectionList != null && vesInspectionSectionList.Any())
                {
                    try
                    {
                        //Get Visit details
                        vesVisit = await _LocalInspectionService.GetVesVisitDetails(_SelectedVesVisitWrapper?.Entity?.VstID);
                        // The server-assigned VstIDNew wins over the local VstID whenever it is
                        // not null. The same rule is applied to the inspection, section and
                        // finding ids below, so once VstIDNew is set every part of the report
                        // carries it.
                        vesInspectionReport.VST_ID = vesVisit.VstIDNew ?? vesVisit.VstID;
                        vesInspectionReport.VST_ExecutiveSummary = ReplaceInvalidJSonCharacter(vesVisit.ExecuteSummary);
                        vesInspectionReport.USR_ID = vesVisit.UserId;

                        InspectionDetails inspectionDetails = new InspectionDetails();
                        // The AppId sent depends only on whether the app runs on UWP; every other
                        // platform sends the mobile id.
                        if (Device.RuntimePlatform == Device.UWP)
                            inspectionDetails.AppId = Constants.UWPAppId;
                        else
                            inspectionDetails.AppId = Constants.MobileAppId;
                        inspectionDetails.InspectionId = vesVisit.VstIDNew ?? vesVisit.VstID;
                        inspectionDetails.TplId = vesVisit.TemplateId;
                        inspectionDetails.FromDate = vesVisit.VstFromDate;
                        inspectionDetails.EndDate = vesVisit.VstTodate;
                        inspectionDetails.NextVisit = vesVisit.NextVisit;
                        inspectionDetails.VesselId = vesVisit.VesId;
                        inspectionDetails.VesselName = vesVisit.VesName;
                        inspectionDetails.InspectionTypeId = vesVisit.VrpId;
                        inspectionDetails.PortId = vesVisit.FromPortId;
                        inspectionDetails.PortName = vesVisit.FromPort;
                        inspectionDetails.Where = vesVisit.FromPort;
                        inspectionDetails.CompanyId = vesVisit.CompanyId;
                        inspectionDetails.CompanyName = vesVisit.CompanyName;
                        inspectionDetails.DepartmentId = vesVisit.DepartmentId;
                        inspectionDetails.InspectorTitle = vesVisit.InspectorTitle;
                        inspectionDetails.UserId = vesVisit.UserId;
                        // Where starts as the departure port and gains the destination only when
                        // ToPort has text. For example, FromPort "A" and ToPort "B" give "A to B",
                        // and a null FromPort gives " to B".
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
                        inspectionDetails.UpdatedBy = SecurityService?.UserProfile?.UserId;
                        // UpdatedByUserName is capped at 50 characters, so a 62-character
                        // inspector name is sent as its first 50. Shorter, blank or null names are
                        // copied as they are.
                        if (!string.IsNullOrWhiteSpace(inspectionDetails.InspectorName) && inspectionDetails.InspectorName.Length > 50)
                        {
                            inspectionDetails.UpdatedByUserName = inspectionDetails.InspectorName.Substring(0, 50);
                        }
                        else
                        {
                            inspectionDetails.UpdatedByUserName = inspectionDetails.InspectorName;
                        }

                        vesInspectionReport.InspectionDetails = inspectionDetails;
                        // The four report lists start empty and are filled only inside the section
                        // loop. A section with no answers and no findings therefore adds just its
                        // own entry.
                        vesInspectionReport.VESInspectionSectionList = new List<ApiContracts.VESInspectionSection>();
                        vesInspectionReport.VESInspectionSectionDetailsList = new List<ApiContracts.VESInspectionSectionDetails>();
                        vesInspectionReport.UserDefinedQuestionAnswerList = new List<ApiContracts.UserDefinedQuestionAnswer>();
                        vesInspectionReport.RISKMANDEFICList = new List<ApiContracts.RISKMANDEFIC>();
                        //Sort section list based on level (parent/Main > child > sub child)
                        SortSectionHierarchyTree(ref vesInspectionSectionList);
                        // Collects each section's total. It becomes VST_VesRating2 only under the
                        // flag rules after the loop.
                        decimal OveralltotalRiskRating = 0;
                        foreach (VESInspectionSection vesinspectionsection in vesInspectionSectionList)
                        {
                            // Blank CreatedBy or UpdatedBy falls back to the visit's UserId, and a
                            // default date becomes today's date. The same fallbacks recur for
                            // answers, user-defined answers and findings. A null Sequence is sent
                            // as 0.
                            ApiContracts.VESInspectionSection vesinsepctionsection = new ApiContracts.VESInspectionSection
                            {
                                VST_ID = vesVisit.VstIDNew ?? vesinspectionsection.VstId,
                                PGR_ID = vesinspectionsection.SystemAreaId,
                                PTR_ID = vesinspectionsection.PtrId,
                                SCL_ID_ConditonRating = vesinspectionsection.ConditionalRating,
                                SCL_ID_PerformanceRating = vesinspectionsection.OperationalRating,
                                SEC_ID = vesinspectionsection.SecId,
                                VIS_App_RefID = vesinspectionsection.VisID,
                                VIS_App_RefID_Parent = vesinspectionsection.VisIdParent,
                                VIS_CouldNotInspect = vesinspectionsection.VisCouldNotInspect,
                                VIS_Remark = ReplaceInvalidJSonCharacter(vesinspectionsection.Remark),
                                VIS_Sequence = vesinspectionsection.Sequence ?? default(decimal),
                                VIS_CreatedBy = string.IsNullOrWhiteSpace(vesinspectionsection.CreatedBy) ? vesVisit.UserId : vesinspectionsection.CreatedBy,
                                VIS_CreatedOn = vesinspectionsection.CreatedOn == default(DateTime) ? DateTime.Today : vesinspectionsection.CreatedOn,
                                VIS_Deleted = vesinspectionsection.IsDeleted,
                                VIS_UpdatedBy = string.IsNullOrWhiteSpace(vesinspectionsection.UpdatedBy) ? vesVisit.UserId : vesinspectionsection.UpdatedBy,
                                VIS_UpdatedOn = vesinspectionsection.UpdatedOn == default(DateTime) ? DateTime.Today : vesinspectionsection.UpdatedOn
                            };
                            // Only answers that carry a user-defined answer id add to this total,
                            // and a null RiskRating adds 0. For example, RiskRating 2.5 and 1 on
                            // two such answers, plus an answer with no id, give 3.5.
                            decimal sectiontotalRiskRating = 0;
                            if (vesinspectionsection.InspectionSectionDetails != null && vesinspectionsection.InspectionSectionDetails.Any())
                            {
                                foreach (VESInspectionSectionDetails sectionDetails in vesinspectionsection.InspectionSectionDetails)
                                {
                                    // Answers go into one flat report list rather than being
                                    // nested. The section's VisID in VIS_App_RefID is what ties
                                    // each answer back to its section.
                                    vesInspectionReport.VESInspectionSectionDetailsList.Add(new ApiContracts.VESInspectionSectionDetails()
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
                                    if (!string.IsNullOrWhiteSpace(sectionDetails.UserDefAnsId))
                                    {
                                        // Looks up the chosen answer once per answered
                                        // user-defined question, inside the loop. If no answer is
                                        // found, VLA_RiskRatingValue is sent as null.
                                        var selectedAnswer = await _LocalInspectionService.GetUserDefinedQuestionAnswer(sectionDetails.UserDefAnsId);
                                        vesInspectionReport.UserDefinedQuestionAnswerList.Add(new ApiContracts.UserDefinedQuestionAnswer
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
                                        sectiontotalRiskRating += sectionDetails.RiskRating ?? default(decimal);
                                    }

                                }
                            }
                            OveralltotalRiskRating += sectiontotalRiskRating;
                            // The section entry gets its total and joins the report only after all
                            // of its answers have been processed.
                            vesinsepctionsection.VIS_RiskRatingValue = sectiontotalRiskRating;
                            vesInspectionReport.VESInspectionSectionList.Add(vesinsepctionsection);
                            // Findings are stored on the local section object, not only copied
                            // into the report. The response handling later walks these same
                            // FindingsList collections to record server ids.
                            vesinspectionsection.FindingsList = await _LocalInspectionService.GetFindingsList(vesinspectionsection.VstId, vesinspectionsection.SecId, vesinspectionsection.PtrId);

                            if (vesinspectionsection.FindingsList != null && vesinspectionsection.FindingsList.Any())
                            {
                                foreach (var findingsDetails in vesinspectionsection.FindingsList)
                                {
                                    vesInspectionReport.RISKMANDEFICList.Add(new ApiContracts.RISKMANDEFIC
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
                                        VST_ID = vesVisit.VstIDNew ?? findingsDetails.VstId,
                                        VIS_App_RefID = vesinspectionsection.VisID,
                                        DEF_DatIss = findingsDetails.CreatedOn == default(DateTime) ? DateTime.Today : findingsDetails.CreatedOn

                                    });
                                }
                            }

                        }
                        // VST_VesRating2 is set when IsUpdatedForRiskRating and
                        // IsRiskRatingApplicable are both true, or when IsUpdatedForRiskRating is
                        // false and IsGradingScaleApplicable is false or null. Otherwise it keeps
                        // its default. For example, section totals 3.5 and 2 send 5.5.
                        if (vesVisit.IsUpdatedForRiskRating)
                        {
                            if (vesVisit.IsRiskRatingApplicable == true)
                            {
                                vesInspectionReport.VST_VesRating2 = OveralltotalRiskRating;
                            }
                        }
                        else
                        {
                            if (vesVisit.IsGradingScaleApplicable != true)
                            {
                                vesInspectionReport.VST_VesRating2 = OveralltotalRiskRating;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ExceptionService.Error(GetType().Name, ex);
                        // Rethrows after logging, so a failure while building the report reaches
                        // the outer catch. That catch closes the popup with no alert, and no
                        // upload happens.
                        throw;
                    }
                    SyncDataProgressPercentage = 40;
                    StrSyncDataProgressPercentage = "40% complete";


                    ApiContracts.SyncResponse syncResponse = null;
                    string output = JsonConvert.SerializeObject(vesInspectionReport);
                    vesInspectionReport = JsonConvert.DeserializeObject<ApiContracts.VesInspectionReport>(output.Replace("\\u000b", ""));
                    //Sync details to External Server
                    try
                    {
                        // The token is read once before the call and captured by the lambda.
                        var token = GetCurrentCancellationToken();
                        syncResponse = null;
                        // syncResponse is assigned only in the response callback. If the call
                        // throws, the error is logged and syncResponse stays null, which later
                        // closes the popup with no message.
                        await InvokeWebCallAsync<ApiContracts.SyncResponse>(
                            async () =>
                            {
                                return await _ServerConnectionService.SyncInspectionDetails(vesInspectionReport, token);
                            }
                            , response =>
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
                        // If the visit already has a VstIDNew, a non-blank SyncId that differs
                        // from it replaces it. If not, SyncId becomes VstIDNew only when it
                        // differs from the local VstID, so an echoed local id leaves VstIDNew
                        // null. A blank SyncId changes nothing.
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
                        // The server's success flag is copied to both the stored visit and the
                        // selected wrapper. The visit is saved before the success check, so a
                        // failed sync is also persisted with the flag false.
                        vesVisit.IsDataSynced = syncResponse.IsSyncSuccessful;
                        _SelectedVesVisitWrapper.Entity.IsDataSynced = syncResponse.IsSyncSuccessful;
                        await _LocalInspectionService.SaveVesselVisit(vesVisit);

                        if (syncResponse.VESInspectionSectionDetailsList != null && syncResponse.VESInspectionSectionDetailsList.Any())
                        {
                            // Answers from every section are gathered and saved in one call. Each
                            // gets the VSD_ID whose VSD_App_RefID equals its VsdId; with no match
                            // it gets null, and with duplicates the first match wins.
                            List<VESInspectionSectionDetails> detlist = new List<VESInspectionSectionDetails>();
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
                            await _LocalInspectionService.SaveVesInspectionSectionQuestionsDetails(detlist);
                        }

                        if (syncResponse.InspectionFindingDetailList != null && syncResponse.InspectionFindingDetailList.Any())
                        {
                            // Each finding is saved on its own with the FindingId whose DefSirNo
                            // equals its RefNumber, or null when none matches. The save result is
                            // not used.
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
                        if (syncResponse.IsSyncSuccessful)
                        {
                            IsPopupOpen = false;
                            // Documents are looked up by the selected visit's local VstID, not by
                            // the server id.
                            var doclist = await _LocalInspectionService.GetDocumentDetailsUsingVisitId(_SelectedVesVisitWrapper.Entity.VstID);
                            // When photo and document sync is not requested but documents exist,
                            // only the success alert is shown. The visit is not marked completed
                            // here.
                            if (!IsSyncPhotoDocs && doclist.Count() > 0)
                            {
                                await _pageDialogService.DisplayAlertAsync("Success", AppConfiguration.IsOfficeUser ? Constants.SyncDetailsSuccessMessage : Constants.SyncDetailtoVesselSuccessMessage, "OK");
                            }
                            // With no documents the visit is complete. Both sync flags are set,
                            // the status becomes Completed, and the visit is saved a second time
                            // before the completion alert.
                            if (doclist.Count() <= 0)
                            {
                                IsPopupOpen = false;
                                // Marks the visit saved above, with its server id, as fully synced and completed.
                                VesVisit vesvisit = vesVisit;
                                vesvisit.IsDocumentSynced = true;
                                vesvisit.IsDataSynced = true;
                                vesvisit.ReportStatus = ReportStatus.Completed.GetEnumKeyValue();
                                await _LocalInspectionService.SaveVesselVisit(vesvisit);
                                await _pageDialogService.DisplayAlertAsync("Success", Constants.InspectionReportCompleteSuccessMessage, "OK");
                            }
                            else
                            {
                                // With documents present and IsSyncPhotoDocs set, document sync is
                                // started through ExecuteSyncDocumentCommand without an await
                                // here.
                                if (IsSyncPhotoDocs)
                                {
                                    SyncDataProgressPercentage = 100;

                                    ExecuteSyncDocumentCommand(_SelectedVesVisitWrapper);
                                }
                            }

                            // On success Initialize runs here and again at the end of the method.
                            await Initialize();
                        }
                        else
                        {
                            IsPopupOpen = false;
                            // A response that reports failure shows the server's ErrorMessage. The
                            // visit has already been saved with IsDataSynced false above.
                            await _pageDialogService.DisplayAlertAsync("Failed", syncResponse.ErrorMessage, "OK");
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
                    await _pageDialogService.DisplayAlertAsync("Failed", Constants.NoDetailsToSyncMessage, "OK");
                }
            }
            catch (Exception ex)
            {
                ExceptionService.Error(GetType().Name, ex);
                IsPopupOpen = false;
            }
            await Initialize();
        }
        private string ReplaceInvalidJSonCharacter(string value)
        {
            if (value != null)
                return value.Replace("\\u000b", "");
            return value;
        }
        /// <summary>
        /// Orders sections depth-first: each root (blank VisIdParent) is followed by its whole
        /// subtree before the next root, and siblings keep their input order. For example, [B child
        /// of A, A, C, D child of B] becomes [A, B, D, C]. Sections whose parent id matches no
        /// VisID are left out, and a list with no root becomes empty.
        /// </summary>
        private void SortSectionHierarchyTree(ref List<VESInspectionSection> vesInspectionSectionList)
        {
            // AddSortedChildList reads the input through this field, so it must be set before the
            // recursion starts.
            _localSaveList = vesInspectionSectionList;
            if (sortedList == null)
            {
                sortedList = new List<VESInspectionSection>();
            }
            // sortedList is cleared rather than replaced, so any earlier result that still refers
            // to it is emptied as well.
            sortedList.Clear();
            if (vesInspectionSectionList != null && vesInspectionSectionList.Any(x => string.IsNullOrWhiteSpace(x.VisIdParent)))
            {
                foreach (var item in vesInspectionSectionList.Where(x => string.IsNullOrWhiteSpace(x.VisIdParent)))
                {
                    sortedList.Add(item);
                    AddSortedChildList(item.VisID);
                }
            }
            // The caller's variable now refers to the shared sortedList field, not to a new list.
            vesInspectionSectionList = sortedList;
        }

        /// <summary>
        /// Appends the direct children of visID in input order. Each child is immediately followed
        /// by its own subtree, found by recursing on that child's VisID.
        /// </summary>
        private void AddSortedChildList(string visID)
        {
            if (_localSaveList != null && _localSaveList.Any(x => x.VisIdParent == visID))
            {
                foreach (var item in _localSaveList.Where(x => x.VisIdParent == visID))
                {
                    sortedList.Add(item);
                    AddSortedChildList(item.VisID);
                }
            }
        }
        /// <summary>
        /// Always completes with true; it has no await, so it finishes synchronously.
        /// </summary>
        private async Task<bool> CanSyncDataAndDocument()
        {
            return true;
        }
    }
}
