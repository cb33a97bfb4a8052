/*
 * Builds one upload report for the selected vessel visit from locally stored inspection data,
 * sends it to the server, and writes the returned server ids and sync flags back into local
 * storage. SyncConfirmedInspectionData drives the whole run: it reads the sections, puts them in
 * tree order with SortSectionHierarchyTree, and maps sections, answers and findings into API
 * contract lists while adding up risk ratings. It then strips escaped vertical-tab sequences and
 * calls the server through InvokeWebCallAsync. After that it either marks the visit complete or
 * passes on to document sync. Progress percentage and popup flags are shared view state, and the
 * sort reuses the sortedList and _localSaveList fields with AddSortedChildList.
 * CanSyncDataAndDocument is a separate vessel-match check that only applies to non-office users.
 */
using Inspection.Management.Common;
using Inspection.Management.Model.Config;
using Inspection.Management.Model.Entities.API_Contacts;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Model.Enums;
using Inspection.Management.Models.Entities.Dbo;
using Inspection.Management.Models.Entities.Wrappers;
using Inspection.Management.Models.Helper;
using Inspection.Management.Services;
using Inspection.Management.Services.DependencyService;
using Inspection.Management.ViewModels.Base;
using Newtonsoft.Json;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Inspection.Management.ViewModels
{
    public partial class DashBoardAndroidViewModel : BaseViewModel
    {
        #region Private Methods

        /// <summary>
        /// Validation to Sync
        /// </summary>
        /// <returns>boo</returns>
        private async Task<bool> CanSyncDataAndDocument()
        {
            // Office users may sync any visit, so only vessel-side users get the vessel match
            // check.
            if (!AppConfiguration.IsOfficeUser)
            {
                // The sync is blocked only when every object in the chain is present and the
                // vessel ids differ. If the connection service or its vessel details are missing,
                // the check passes and true is returned.
                if (_SelectedVesVisitWrapper != null && _SelectedVesVisitWrapper.Entity != null && _ServerConnectionService != null && _ServerConnectionService.VesselDetails != null && _SelectedVesVisitWrapper.Entity.VesId != _ServerConnectionService.VesselDetails.VesselId)
                {
                    // The alert names both the visit's vessel and the connected vessel so the user
                    // can see the mismatch.
                    await _pageDialogService.DisplayAlertAsync("Failed", string.Format(Constants.SyncOperationFailedStringFormat, _SelectedVesVisitWrapper.Entity.VesName, _ServerConnectionService.VesselDetails.VesselName), "OK");
                    return false;
                }

                return true;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// Sync Confirmed Inspection Data
        /// </summary>
        private async void SyncConfirmedInspectionData()
        {
            // Closes the confirmation popup, resets progress to 0% and opens the progress popup.
            // The short delay yields to the UI before the work starts.
            IsDataSyncPopupOpen = false;
            SyncDataProgressPercentage = 0;
            StrSyncDataProgressPercentage = "0% complete";
            IsPopupOpen = true;
            await Task.Delay(150);
            try
            {
                // Without a connection, the method closes the progress popup and returns before
                // any local data is read.
                if (!CommonFunctions.IsInternetAvailable())
                {
                    IsPopupOpen = false;
                    await _pageDialogService.DisplayAlertAsync("No Internet", Constants.NoNetworkAccess, "OK");
                    return;
                }

                SyncMessage = Constants.SyncDataMessage;
                VesInspectionReport vesInspectionReport = new VesInspectionReport();
                List<Model.Entities.Dbo.VESInspectionSection> vesInspectionSectionList = null;

                try
                {
                    // The visit id may be null if no visit is selected. Failures are logged and
                    // rethrown, so the outer catch closes the popup and shows the exception
                    // message.
                    vesInspectionSectionList = await _LocalInspectionService.GetSyncDataDetails(_SelectedVesVisitWrapper?.Entity?.VstID);
                }
                catch (Exception ex)
                {
                    ExceptionService.Error(GetType().Name, ex);
                    throw;
                }
                SyncDataProgressPercentage = 20;
                StrSyncDataProgressPercentage = "20% complete";

                VesVisit vesVisit = null;

                // A null or empty section list skips all building and sending and ends with the
                // "no details" alert in the else branch.
                if (vesInspectionSectionList != null && vesInspectionSectionList.Any())
                {
                    try
                    {
                        vesVisit = await _LocalInspectionService.GetVesVisitDetails(_SelectedVesVisitWrapper?.Entity?.VstID);

                        // The server-side id (VstIDNew, set from SyncId after an earlier sync) is
                        // preferred over the local VstID wherever an id is sent.
                        vesInspectionReport.VST_ID = vesVisit.VstIDNew ?? vesVisit.VstID;

                        vesInspectionReport.VST_ExecutiveSummary = ReplaceInvalidJSonCharacter(vesVisit.ExecuteSummary);
                        vesInspectionReport.USR_ID = vesVisit.UserId;
                        //Inspection Details
                        var inspectionDetails = new Model.Entities.Dbo.InspectionDetails();
                        // The AppId sent with the report depends on whether the app runs on UWP or
                        // on another platform.
                        if (Device.RuntimePlatform == Device.UWP)
                        {
                            inspectionDetails.AppId = Constants.UWPAppId;
                        }
                        else
                        {
                            inspectionDetails.AppId = Constants.MobileAppId;
                        }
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
                        // Where starts as the departure port and gets the arrival port appended
                        // when one exists. For example, FromPort "A" with ToPort "B" gives "A to
                        // B", and a blank ToPort leaves just "A".
                        inspectionDetails.Where = vesVisit.FromPort;
                        inspectionDetails.CompanyId = vesVisit.CompanyId;
                        inspectionDetails.CompanyName = vesVisit.CompanyName;
                        inspectionDetails.DepartmentId = vesVisit.DepartmentId;
                        inspectionDetails.InspectorTitle = vesVisit.InspectorTitle;
                        inspectionDetails.UserId = vesVisit.UserId;
                        inspectionDetails.ToPortId = vesVisit.ToPortId;
                        inspectionDetails.ToPortName = vesVisit.ToPort;
                        if (!string.IsNullOrWhiteSpace(inspectionDetails.ToPortName))
                        {
                            inspectionDetails.Where += " to " + inspectionDetails.ToPortName;
                        }
                        inspectionDetails.PlaId = vesVisit.ActivityTypeId;
                        inspectionDetails.InspectorName = vesVisit.VstInspectorName;
                        inspectionDetails.InspectorForename = vesVisit.VstInspForeName;
                        inspectionDetails.InspectorSurname = vesVisit.VstInspSurName;
                        inspectionDetails.UpdatedBy = SecurityService?.UserProfile?.UserId;
                        // UpdatedByUserName is capped at 50 characters. A 60-character inspector
                        // name keeps its first 50, and a shorter or blank name is copied as is.
                        if (!string.IsNullOrWhiteSpace(inspectionDetails.InspectorName) && inspectionDetails.InspectorName.Length > 50)
                        {
                            inspectionDetails.UpdatedByUserName = inspectionDetails.InspectorName.Substring(0, 50);
                        }
                        else
                        {
                            inspectionDetails.UpdatedByUserName = inspectionDetails.InspectorName;
                        }
                        vesInspectionReport.InspectionDetails = inspectionDetails;
                        //VES Inspection Section List Details
                        vesInspectionReport.VESInspectionSectionList = new List<Model.Entities.API_Contacts.VESInspectionSection>();
                        //VES Inspection Section Details List
                        vesInspectionReport.VESInspectionSectionDetailsList = new List<Model.Entities.API_Contacts.VESInspectionSectionDetails>();
                        //User Defined Answer List
                        vesInspectionReport.UserDefinedQuestionAnswerList = new List<UserDefinedQuestionAnswer>();

                        vesInspectionReport.RISKMANDEFICList = new List<RISKMANDEFIC>();
                        // Replaces the list with the tree-ordered shared list, which later loops
                        // also walk. If no section has a blank parent id, the list becomes empty
                        // and a report with no sections is still sent.
                        SortSectionHierarchyTree(ref vesInspectionSectionList);
                        // Running sum of every section's risk total; it may end up in
                        // VST_VesRating2 depending on the visit's rating flags.
                        decimal OveralltotalRiskRating = default;
                        // Each local section becomes one API section. A blank CreatedBy or
                        // UpdatedBy falls back to the visit user, and a default date falls back to
                        // today.
                        foreach (Model.Entities.Dbo.VESInspectionSection vesinspectionsection in vesInspectionSectionList)
                        {
                            decimal sectiontotalRiskRating = default;
                            var vesinsepctionsection = new Model.Entities.API_Contacts.VESInspectionSection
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
                                VIS_Sequence = vesinspectionsection.Sequence ?? 0,
                                VIS_Remark = ReplaceInvalidJSonCharacter(vesinspectionsection.Remark),
                                VIS_CreatedBy = string.IsNullOrWhiteSpace(vesinspectionsection.CreatedBy) ? vesVisit.UserId : vesinspectionsection.CreatedBy,
                                VIS_CreatedOn = vesinspectionsection.CreatedOn == default(DateTime) ? DateTime.Today : vesinspectionsection.CreatedOn,
                                VIS_Deleted = vesinspectionsection.IsDeleted,
                                VIS_UpdatedBy = string.IsNullOrWhiteSpace(vesinspectionsection.UpdatedBy) ? vesVisit.UserId : vesinspectionsection.UpdatedBy,
                                VIS_UpdatedOn = vesinspectionsection.UpdatedOn == default(DateTime) ? DateTime.Today : vesinspectionsection.UpdatedOn
                            };

                            // Answers from every section are flattened into one report-wide list
                            // and linked back to their section through VIS_App_RefID.
                            if (vesinspectionsection.InspectionSectionDetails != null && vesinspectionsection.InspectionSectionDetails.Any())
                            {
                                foreach (Model.Entities.Dbo.VESInspectionSectionDetails sectionDetails in vesinspectionsection.InspectionSectionDetails)
                                {
                                    //Inspection Section Details List
                                    vesInspectionReport.VESInspectionSectionDetailsList.Add(new Model.Entities.API_Contacts.VESInspectionSectionDetails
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
                                    // Only answers that carry a user-defined answer id produce an
                                    // answer entry and count toward the section risk. The
                                    // looked-up answer's QALRiskRating is sent per answer, while
                                    // the section total uses the detail's own RiskRating.
                                    if (!string.IsNullOrWhiteSpace(sectionDetails.UserDefAnsId))
                                    {
                                        var selectedAnswer = await _LocalInspectionService.GetUserDefinedQuestionAnswer(sectionDetails.UserDefAnsId);

                                        vesInspectionReport.UserDefinedQuestionAnswerList.Add(new UserDefinedQuestionAnswer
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
                                        // A null RiskRating adds zero. For example, two qualifying
                                        // answers rated 2 and null give a section total of 2.
                                        sectiontotalRiskRating += sectionDetails.RiskRating ?? default;
                                    }
                                }
                            }
                            // The section total is added to the overall sum and stamped on the API
                            // section before the section is added to the report.
                            OveralltotalRiskRating += sectiontotalRiskRating;
                            vesinsepctionsection.VIS_RiskRatingValue = sectiontotalRiskRating;
                            vesInspectionReport.VESInspectionSectionList.Add(vesinsepctionsection);

                            //FINDINGS
                            vesinspectionsection.FindingsList = await _LocalInspectionService.GetFindingsList(vesinspectionsection.VstId, vesinspectionsection.SecId, vesinspectionsection.PtrId);
                            // Findings are stored on the local section entity so the write-back
                            // loop after the response can update the same objects.
                            if (vesinspectionsection.FindingsList != null && vesinspectionsection.FindingsList.Any())
                            {
                                // Each finding is sent with its RefNumber as the SIR number, the
                                // selected wrapper's vessel id and the parent section's app
                                // reference id.
                                foreach (RiskManDefic findingsDetails in vesinspectionsection.FindingsList)
                                {
                                    //Finding Details List
                                    vesInspectionReport.RISKMANDEFICList.Add(new RISKMANDEFIC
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
                        // For a visit updated for risk rating, the overall rating is sent only
                        // when risk rating is explicitly true. Otherwise it is sent unless grading
                        // scale is explicitly true, so a null grading flag still sends it. In
                        // every other case VST_VesRating2 keeps its default.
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
                        // Any mapping failure is logged and rethrown to the outer catch, so no
                        // partial report is sent.
                        ExceptionService.Error(GetType().Name, ex);
                        throw;
                    }
                    SyncDataProgressPercentage = 40;
                    StrSyncDataProgressPercentage = "40% complete";
                    SyncResponse syncResponse = null;
                    var output = JsonConvert.SerializeObject(vesInspectionReport).Replace("\\u000b", "");
                    vesInspectionReport = JsonConvert.DeserializeObject<VesInspectionReport>(output);
                    try
                    {
                        // syncResponse is set only by the success callback. A failed call is
                        // logged and not rethrown, so syncResponse stays null and the popup just
                        // closes further down.
                        var token = GetCurrentCancellationToken();
                        syncResponse = null;
                        await InvokeWebCallAsync(async () => { return await _ServerConnectionService.SyncInspectionDetails(vesInspectionReport, token); }, (response) =>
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
                        var syncResponseStr = Newtonsoft.Json.JsonConvert.SerializeObject(syncResponse);
                        // When the visit already has a server id, that id is replaced if SyncId
                        // differs. Otherwise SyncId is stored only when it differs from the local
                        // id. For example, VstID "L1" with SyncId "S9" sets VstIDNew to "S9",
                        // while SyncId "L1" leaves it unset.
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
                        // The success flag goes on both the stored visit and the in-memory
                        // wrapper, and the visit is saved even when the server reports failure.
                        vesVisit.IsDataSynced = syncResponse.IsSyncSuccessful;
                        _SelectedVesVisitWrapper.Entity.IsDataSynced = syncResponse.IsSyncSuccessful;
                        await _LocalInspectionService.SaveVesselVisit(vesVisit);

                        /******Update Inspection Section Qusetion & Answer *****/
                        if (syncResponse.VESInspectionSectionDetailsList != null && syncResponse.VESInspectionSectionDetailsList.Any())
                        {
                            // Every answer of every sorted section is saved again, not just the
                            // matched ones; answers with no matching app reference id in the
                            // response get a null database id.
                            List<Model.Entities.Dbo.VESInspectionSectionDetails> detlist = new List<Model.Entities.Dbo.VESInspectionSectionDetails>();
                            foreach (var sec in vesInspectionSectionList)
                            {
                                if (sec.InspectionSectionDetails != null && sec.InspectionSectionDetails.Any())
                                {
                                    foreach (var det in sec.InspectionSectionDetails)
                                    {
                                        // Matches the server row by the app's answer id and keeps
                                        // the server's VSD_ID.
                                        det.Vsd_ID_DB = syncResponse.VESInspectionSectionDetailsList.FirstOrDefault(x => x.VSD_App_RefID == det.VsdId)?.VSD_ID;
                                        detlist.Add(det);
                                    }
                                }
                            }
                            await _LocalInspectionService.SaveVesInspectionSectionQuestionsDetails(detlist);
                        }
                        /******END :: Update Inspection Section Qusetion & Answer *****/

                        /******Update Findings Sync Response *****/
                        if (syncResponse.InspectionFindingDetailList != null && syncResponse.InspectionFindingDetailList.Any())
                        {
                            foreach (var sec in vesInspectionSectionList)
                            {
                                if (sec.FindingsList != null && sec.FindingsList.Any())
                                {
                                    foreach (var findingData in sec.FindingsList)
                                    {
                                        // Findings are matched by SIR number against RefNumber and
                                        // saved one at a time. An unmatched finding stores a null
                                        // database id.
                                        findingData.DefId_Db = syncResponse.InspectionFindingDetailList.FirstOrDefault(x => x.DefSirNo == findingData.RefNumber)?.FindingId;
                                        await _LocalInspectionService.SaveFinding(findingData);
                                    }
                                }
                            }
                        }
                        /******END :: Update Findings Sync Response *****/


                        SyncDataProgressPercentage = 100;
                        StrSyncDataProgressPercentage = "100% complete";
                        // The progress popup closes either way; the outcome decides between the
                        // document steps and an error alert with the server's message.
                        if (syncResponse.IsSyncSuccessful)
                        {
                            IsPopupOpen = false;

                            // Documents are looked up by the wrapper's local visit id, not the
                            // server id.
                            List<Model.Entities.Dbo.DocAttachmentTemp> doclist = await _LocalInspectionService.GetDocumentDetailsUsingVisitId(_SelectedVesVisitWrapper.Entity.VstID);

                            // With photo and document sync turned off, pending documents only
                            // produce a success alert and are left unsynced.
                            if (!IsSyncPhotoDocs)
                            {
                                if (doclist.Count() > 0)
                                {
                                    await _pageDialogService.DisplayAlertAsync("Success", AppConfiguration.IsOfficeUser ? Constants.SyncDetailsSuccessMessage : Constants.SyncDetailtoVesselSuccessMessage, "OK");
                                }
                            }

                            // Without any documents, the visit is marked data-synced,
                            // document-synced and completed, and it is saved before the completion
                            // alert.
                            if (doclist.Count() <= 0)
                            {
                                IsPopupOpen = false;
                                var vesvisit = vesVisit;
                                vesvisit.IsDocumentSynced = true;
                                vesvisit.IsDataSynced = true;
                                vesvisit.ReportStatus = ReportStatus.Completed.GetEnumKeyValue();
                                await _LocalInspectionService.SaveVesselVisit(vesvisit);
                                await _pageDialogService.DisplayAlertAsync("Success", Constants.InspectionReportCompleteSuccessMessage, "OK");
                            }
                            else
                            {
                                // With pending documents and photo and document sync on, control
                                // passes to the document sync command for the same visit.
                                if (IsSyncPhotoDocs)
                                {
                                    SyncDataProgressPercentage = 100;
                                    ExecuteSyncDocumentCommand(_SelectedVesVisitWrapper);
                                }
                            }

                            // Initialize runs after every successful sync, whatever happened with
                            // the documents.
                            await Initialize();
                        }
                        else
                        {
                            IsPopupOpen = false;
                            await _pageDialogService.DisplayAlertAsync("Failed", syncResponse.ErrorMessage, "OK");
                        }
                    }
                    else
                    {
                        // A missing response has already been logged, so the popup is closed
                        // without an alert.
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
                // Catches the rethrown read and mapping failures and anything else. It logs the
                // error, closes the popup and shows the exception message.
                ExceptionService.Error(GetType().Name, ex);
                IsPopupOpen = false;
                await _pageDialogService.DisplayAlertAsync("Failed", ex.Message, "OK");
            }
        }

        private string ReplaceInvalidJSonCharacter(string value)
        {
            return value?.Replace("\\u000b", "");
        }

        /// <summary>
        /// The ref parameter lets the caller's list variable be pointed at the reordered list.
        /// _localSaveList keeps the unsorted input for AddSortedChildList to read.
        /// </summary>
        private void SortSectionHierarchyTree(ref List<Model.Entities.Dbo.VESInspectionSection> vesInspectionSectionList)
        {
            _localSaveList = vesInspectionSectionList;

            // sortedList is a field reused across syncs, so it is created once and cleared to drop
            // the order from an earlier run.
            if (sortedList == null)
            {
                sortedList = new List<Model.Entities.Dbo.VESInspectionSection>();
            }

            sortedList.Clear();

            // Root sections (blank parent id) are taken in their stored order, and each is
            // followed by what AddSortedChildList appends for its VisID.
            if (vesInspectionSectionList != null && vesInspectionSectionList.Any(x => string.IsNullOrWhiteSpace(x.VisIdParent)))
            {
                foreach (Model.Entities.Dbo.VESInspectionSection section in vesInspectionSectionList.Where(x => string.IsNullOrWhiteSpace(x.VisIdParent)))
                {
                    sortedList.Add(section);

                    AddSortedChildList(section.VisID);
                }
            }
            // After this, the caller's list and the sortedList field are the same object, so
            // clearing sortedList on a later sort also empties that list.
            vesInspectionSectionList = sortedList;
        }

        #endregion Private Methods

        #region Command Methods

        /// <summary>
        /// Closes both the confirmation popup and the progress popup without starting a sync.
        /// </summary>
        private void ExecuteCloseSyncDataPopupCommand()
        {
            IsDataSyncPopupOpen = false;
            IsPopupOpen = false;
        }
        #endregion Command Methods
    }
}
