/*
 * Dashboard command handlers for a selected visit, held in the shared `_SelectedVesVisitWrapper`
 * field. The main handler syncs the visit's documents in two passes. The first pass sends metadata
 * for every local document in one batch and stores the server ids it gets back. The second pass
 * registers any document still lacking an id, uploads each file's content, and then marks the
 * visit complete or not. Other handlers navigate to report and planning pages, check that visit
 * details are filled in, start the data-sync popup, and build a parent-first child list.
 */
using Inspection.Management.Common;
using Inspection.Management.Model.Config;
using Inspection.Management.Model.Entities.API_Contacts;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Model.Entities.Shared;
using Inspection.Management.Model.Enums;
using Inspection.Management.Models.BaseModels;
using Inspection.Management.Models.Entities.Wrappers;
using Inspection.Management.Models.Helper;
using Inspection.Management.ViewModels.Base;
using Inspection.Management.Services;
using Inspection.Management.Services.DependencyService;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Inspection.Management.ViewModels
{

    public partial class DashBoardViewModel : BaseViewModel
    {

        /// <summary>
        /// Async void command handler, so a caller cannot await it. The outer try block catches
        /// failures after the popup opens, closes the popup and shows them to the user.
        /// </summary>
        private async void ExecuteSyncDocumentCommand(object obj)
        {
            // A non-null parameter replaces the selected visit, and `as` yields null for any other
            // type. A null parameter keeps the earlier selection for the `CanSyncDataAndDocument`
            // check.
            if (obj != null)
            {
                _SelectedVesVisitWrapper = obj as VesVisitWrapper;
            }
            // When the check fails, the handler returns before any popup or progress state is
            // touched.
            if (!await CanSyncDataAndDocument())
                return;

            SyncMessage = Constants.SyncDocumentMessage;
            IsPopupOpen = true;
            await Task.Delay(150);
            SyncDataProgressPercentage = 0;
            try
            {
                // The popup is closed before the alert, so the user is not left behind an open
                // sync popup.
                if (!CommonFunctions.IsInternetAvailable())
                {
                    IsPopupOpen = false;
                    await _pageDialogService.DisplayAlertAsync("No Internet", Constants.NoNetworkAccess, "OK");
                    return;
                }

                // The sync body runs only when the parameter itself is a `VesVisitWrapper`; with a
                // null parameter nothing below runs.
                if (obj != null && obj is VesVisitWrapper)
                {
                    // One token is fetched here and shared by every server call in this sync, for
                    // both metadata and uploads.
                    System.Threading.CancellationToken cancelToken = GetCurrentCancellationToken();
                    _SelectedVesVisitWrapper = obj as VesVisitWrapper;
                    // Visits that were exported or moved by USB are never synced from here; the
                    // popup just closes.
                    if (_SelectedVesVisitWrapper.Entity.IsExporteddata || _SelectedVesVisitWrapper.Entity.IsUsbdatatransfer)
                    {
                        IsPopupOpen = false;
                        return;
                    }
                    // Timestamp format: day-month-two-digit-year, 24-hour time, and hundredths of
                    // a second after the last colon.
                    string datetimestringformat = "dd-MM-yy HH:mm:ss:ff";

                    #region Document Attachment
                    // Metadata pass: one `DocumentDetail` is built per local document, all are
                    // sent in a single call, and the returned `DatId` values are written back
                    // locally.
                    var doclist = await _LocalInspectionService.GetDocumentDetailsUsingVisitId(_SelectedVesVisitWrapper.Entity.VstID);

                    var findinglist = await _LocalInspectionService.GetFindingsListbyVstId(_SelectedVesVisitWrapper.Entity.VstID);
                    var docAttchmentRequest = new List<DocumentDetail>();
                    foreach (var doc in doclist)
                    {
                        DocumentDetail docattchment = new DocumentDetail();

                        // Finding photos are linked by looking up the finding's `RefNumber`
                        // through its `DefId`, then asking the server for the matching
                        // `FindingId`. `sirno` is null when no local finding matches, and it is
                        // passed on as is.
                        if (!string.IsNullOrWhiteSpace(doc.Finding_Photo_ID))
                        {
                            var sirno = findinglist?.FirstOrDefault(x => x.DefId == doc.Finding_Photo_ID)?.RefNumber;

                            var docAttchmentFindingResponse = new InspectionFindingDetail();
                            // The response reaches `docAttchmentFindingResponse` only through the
                            // callback; otherwise the empty instance created above stays. In
                            // either case, `SourceId` is set only when a non-null `FindingId`
                            // comes back.
                            await InvokeWebCallAsync(async () =>
                            {
                                return await _ServerConnectionService.GetFindingIdByReferenceId(doc.VisID, sirno, cancelToken);
                            }, response => { docAttchmentFindingResponse = response; });

                            string FindingId = "";
                            if(docAttchmentFindingResponse != null)
                            {
                                FindingId = docAttchmentFindingResponse.FindingId;
                                if (FindingId != null)
                                {
                                    docattchment.SourceId = FindingId;
                                }
                            }
                            
                        }
                        else
                        {
                            // Section documents use the section's database id as `SourceId`, which
                            // is null when the document has no `SectionDetail`.
                            docattchment.SourceId = doc.SectionDetail?.Vsd_ID_DB ;
                        }
                        docattchment.DatId = doc.Dat_Id_DB;
                        docattchment.Title = doc.FileNameWithoutExtension;
                        docattchment.Description = doc.DatDescription;
                        docattchment.RequiredToSync = true;
                        // Finding photos and section documents get different fixed `SsmId` codes,
                        // while `DctId` below is the same fixed code for both.
                        if (!string.IsNullOrWhiteSpace(doc.Finding_Photo_ID))
                        {
                            docattchment.SsmId = "GLAS00000082";
                        }
                        else
                        {
                            docattchment.SsmId = "GLAS00000048";
                        }
                        docattchment.VesId = _SelectedVesVisitWrapper.Entity.VesId;
                        docattchment.DctId = "GLAS00000005";
                        // `new Guid(string)` throws on a null or malformed identifier. The outer
                        // catch then ends the whole sync with a failure alert.
                        docattchment.UniqueIdentifier = new Guid(doc.UniqueIdentifier);
                        docattchment.IsDeleted = false;
                        docattchment.CreatedBy = doc.CreatedBy;
                        docattchment.CreatedOn = doc.CreatedOn;
                        docattchment.UpdatedOn = doc.UpdatedOn;
                        docattchment.UpdatedBy = doc.UpdatedBy;

                        docAttchmentRequest.Add(docattchment);
                    }

                    var docAttchmentResponse = new UpdateResponse<List<DocumentDetail>>();
                    await InvokeWebCallAsync(async () =>
                    {
                        return await _ServerConnectionService.SyncDocumentAttchmentList(docAttchmentRequest, cancelToken);
                    }, response => { docAttchmentResponse = response; });

                    // Server results are matched to local documents by identifier.
                    // `Guid.ToString()` gives the lowercase hyphenated form, so the local string
                    // must be stored that way to match.
                    if (docAttchmentResponse != null && docAttchmentResponse.Result != null)
                    {
                        foreach (var docResponse in docAttchmentResponse.Result)
                        {
                            var doclocal = doclist.FirstOrDefault(x => x.UniqueIdentifier == docResponse.UniqueIdentifier.ToString());
                            if (doclocal != null)
                            {
                                doclocal.Dat_Id_DB = docResponse.DatId;
                            }
                        }
                        // The whole list is saved, including documents the server did not return,
                        // which keep their old `Dat_Id_DB`.
                        await _LocalInspectionService.SaveOrUpdateDocumentAttachmentList(doclist);
                    }
                    #endregion

                    // The loop below takes its count from this separate query and indexes `docs`
                    // by it. If `docs` holds fewer items, the index error is caught by the inner
                    // catch below.
                    int totalDoctoSyncCount = await _LocalInspectionService.GetDocumentDetailsUsingVisitIdCount(_SelectedVesVisitWrapper.Entity.VstID);

                    int documetSynced = 0;

                    // When there are no documents, or the visit is already flagged as synced, the
                    // else branch marks the visit complete without uploading.
                    if (totalDoctoSyncCount > 0 && !_SelectedVesVisitWrapper.Entity.IsDocumentSynced)
                    {
                        try
                        {
                            var docs = await _LocalInspectionService.GetDocumentDetailsListByVstId(_SelectedVesVisitWrapper.Entity.VstID);
                            // The index counts from 1 so the progress value can be taken directly;
                            // the item read is `i - 1`.
                            for (int i = 1; i <= totalDoctoSyncCount; i++)
                            {
                                var doc = docs[i - 1];
                                doc.VesId = _SelectedVesVisitWrapper.Entity.VesId;
                                // Connectivity is checked before each document. Returning here
                                // leaves the visit flag unchanged, but documents already uploaded
                                // keep `IsDBSync` in the local store.
                                if (!CommonFunctions.IsInternetAvailable())
                                {
                                    IsPopupOpen = false;
                                    await _pageDialogService.DisplayAlertAsync("No Internet", Constants.NoNetworkAccess, "OK");
                                    return;
                                }
                                // Documents already uploaded count toward progress. With integer
                                // division, 1 of 3 gives 100 / 3 = 33, and 3 of 4 gives 75.
                                if (doc.IsDBSync)
                                {
                                    documetSynced++;
                                    SyncDataProgressPercentage = Convert.ToInt32((documetSynced * 100) / totalDoctoSyncCount);
                                }
                                else
                                {
                                    // A document with no server id is first registered on its own.
                                    // If that call fails, `continue` skips the upload and the
                                    // document is not counted, so the final check below reports a
                                    // partial sync.
                                    if (string.IsNullOrWhiteSpace(doc.Dat_Id_DB))
                                    {
                                        DateTime datStartTime = DateTime.Now;
                                        doc.DocAttachmentStartTime = datStartTime.ToString(datetimestringformat);

                                        // The JSON round trip copies matching properties of `doc`
                                        // into a separate `DocAttachment`. Clearing `DocInString`
                                        // keeps file content out of the metadata call.
                                        var docAttachment = JsonConvert.DeserializeObject<DocAttachment>(JsonConvert.SerializeObject(doc));
                                        docAttachment.DocInString = string.Empty;
                                        // Each default is applied to both the copy and the local
                                        // `doc`, so the server and local records agree. Blank
                                        // users fall back to the visit's user or the configured
                                        // full name, and unset dates fall back to today.
                                        docAttachment.CreatedBy = string.IsNullOrWhiteSpace(docAttachment.CreatedBy) ? _SelectedVesVisitWrapper.Entity.UserId : docAttachment.CreatedBy;
                                        doc.CreatedBy = string.IsNullOrWhiteSpace(doc.CreatedBy) ? _SelectedVesVisitWrapper.Entity.UserId : doc.CreatedBy;
                                        docAttachment.CreatedByName = string.IsNullOrWhiteSpace(docAttachment.CreatedByName) ? AppConfiguration.UserFullName : docAttachment.CreatedByName;
                                        doc.CreatedByName = string.IsNullOrWhiteSpace(doc.CreatedByName) ? AppConfiguration.UserFullName : doc.CreatedByName;
                                        docAttachment.UpdatedBy = string.IsNullOrWhiteSpace(docAttachment.UpdatedBy) ? _SelectedVesVisitWrapper.Entity.UserId : docAttachment.UpdatedBy;
                                        doc.UpdatedBy = string.IsNullOrWhiteSpace(doc.UpdatedBy) ? _SelectedVesVisitWrapper.Entity.UserId : doc.UpdatedBy;
                                        docAttachment.CreatedOn = (docAttachment.CreatedOn == default(DateTime)) ? DateTime.Today : docAttachment.CreatedOn;
                                        doc.CreatedOn = (doc.CreatedOn == default(DateTime)) ? DateTime.Today : doc.CreatedOn;
                                        docAttachment.UpdatedOn = (docAttachment.UpdatedOn == default(DateTime)) ? DateTime.Today : docAttachment.UpdatedOn;
                                        doc.UpdatedOn = (doc.UpdatedOn == default(DateTime)) ? DateTime.Today : doc.UpdatedOn;

                                        // The response replaces `docAttachment`. A null response
                                        // or a blank `Dat_Id_DB` is treated as failure by the
                                        // check that follows.
                                        await InvokeWebCallAsync(async () =>
                                        {
                                            return await _ServerConnectionService.SyncDocumentDetails(docAttachment, cancelToken);
                                        }, response =>
                                        {
                                            docAttachment = response;
                                        });
                                        if (docAttachment != null && !string.IsNullOrWhiteSpace(docAttachment.Dat_Id_DB))
                                        {
                                            DateTime datEndTime = DateTime.Now;
                                            doc.DocAttachmentEndTime = datEndTime.ToString(datetimestringformat);
                                            // Durations are stored as strings of the total seconds
                                            // and total minutes between the start and end times.
                                            doc.DocAttachmentDurationSec = (datEndTime - datStartTime).TotalSeconds.ToString();
                                            doc.DocAttchmentDurationMin = (datEndTime - datStartTime).TotalMinutes.ToString();
                                            // The new server id is saved locally before the
                                            // upload, so a later retry skips this registration
                                            // step.
                                            doc.Dat_Id_DB = docAttachment.Dat_Id_DB;
                                            await _LocalInspectionService.SaveOrUpdateDocumentAttachment(doc);
                                        }
                                        else
                                        {
                                            continue;
                                        }
                                    }
                                    DateTime docuploadstarttime = DateTime.Now;
                                    doc.DocUploadStartTime = docuploadstarttime.ToString(datetimestringformat);

                                    // The content is read separately by `DatId` and must be
                                    // Base64. `Convert.FromBase64String` throws on null or invalid
                                    // text, which ends the loop through the inner catch.
                                    string docInStringval = await _LocalInspectionService.GetDocInStringUsingDatID(doc.DatId);
                                    doc.DocInString = docInStringval;
                                    byte[] byteArray = Convert.FromBase64String(doc.DocInString);
                                    var fileName = doc.FileName;
                                    string DocumentFileType = Path.GetExtension(doc.FileName);
                                    // Drops the dot and uppercases the first letter, so ".pdf"
                                    // becomes "Pdf". An empty extension makes `[0]` throw, which
                                    // is caught by the inner catch.
                                    DocumentFileType = $"{DocumentFileType.Replace(".", "")[0].ToString().ToUpper()}{DocumentFileType.Replace(".", "").Substring(1)}";

                                    // Form parameters for the upload. `MatchedId` ties the file to
                                    // the registered server record, and `DocumentCategory` depends
                                    // on whether the document belongs to a finding.
                                    Dictionary<string, string> inputParams = new Dictionary<string, string>();
                                    inputParams.Add("FileName", doc.FileNameWithoutExtension);
                                    if (!string.IsNullOrWhiteSpace(doc.Finding_Photo_ID))
                                    {
                                        inputParams.Add("DocumentCategory", "InspectionFinding");
                                    }
                                    else
                                    {
                                        inputParams.Add("DocumentCategory", "VesselInspectioSectionImage");
                                    }
                                    inputParams.Add("DocumentFileType", DocumentFileType);
                                    inputParams.Add("FileDescription", doc.FileNameWithoutExtension);
                                    inputParams.Add("MatchedId", doc.Dat_Id_DB);
                                    inputParams.Add("VesselId", doc.VesId);
                                    // `CreatedOn` is sent in long date format, and today's date is
                                    // used when it is unset.
                                    inputParams.Add("CreatedOn", doc.CreatedOn == default(DateTime) ? DateTime.Today.ToLongDateString() : doc.CreatedOn.ToLongDateString());
                                    inputParams.Add("CreatedBy", string.IsNullOrWhiteSpace(doc.CreatedBy) ? _SelectedVesVisitWrapper.Entity.UserId : doc.CreatedBy);

                                    string data = JsonConvert.SerializeObject(inputParams);

                                    // The stream wraps the decoded bytes and is handed to
                                    // `UploadDocument` together with the file name and parameters.
                                    Stream stream = new MemoryStream(byteArray);

                                    CloudDocumentUploadResponse ucdr = null;
                                    await InvokeWebCallAsync(async () =>
                                    {
                                        return await _ServerConnectionService.UploadDocument(stream, fileName, inputParams, cancelToken);
                                    }, response =>
                                    {
                                        ucdr = response;
                                    }, null, true, false, true, true);

                                    // An upload counts only when `OperationSuccess` is true and a
                                    // non-blank `Identifier` is returned. Otherwise the document
                                    // stays unsynced and the loop moves on.
                                    if (ucdr != null && ucdr.OperationSuccess && !string.IsNullOrWhiteSpace(ucdr.Identifier))
                                    {
                                        try
                                        {
                                            DateTime docuploadendTime = DateTime.Now;
                                            doc.DocUploadEndTime = docuploadendTime.ToString(datetimestringformat);
                                            // The upload timing overwrites the duration fields
                                            // that the registration step may have filled earlier.
                                            doc.DocAttachmentDurationSec = (docuploadendTime - docuploadstarttime).TotalSeconds.ToString();
                                            doc.DocAttchmentDurationMin = (docuploadendTime - docuploadstarttime).TotalMinutes.ToString();
                                            // `IsDBSync` is set and saved right away, so a retry
                                            // counts this document without uploading it again.
                                            doc.IsDBSync = true;
                                            documetSynced++;
                                            await _LocalInspectionService.SaveOrUpdateDocumentAttachment(doc);

                                            SyncDataProgressPercentage = Convert.ToInt32((documetSynced * 100) / totalDoctoSyncCount);
                                        }
                                        catch (Exception ex)
                                        {
                                            // A failure while saving after a successful upload is
                                            // logged here. The document has already been counted
                                            // in `documetSynced`.
                                            ExceptionService.Error(this.GetType().Name, ex, true);
                                        }
                                    }
                                }
                            }
                            // Only a full count marks the visit complete. `Initialize` is started
                            // without awaiting it, after the success alert.
                            if (documetSynced == totalDoctoSyncCount)
                            {
                                try
                                {
                                    var vesvisit = _SelectedVesVisitWrapper.Entity;
                                    vesvisit.IsDocumentSynced = true;
                                    vesvisit.ReportStatus = ReportStatus.Complete.GetEnumKeyValue();
                                    await _LocalInspectionService.SaveVesselVisit(vesvisit);
                                    IsPopupOpen = false;
                                    await _pageDialogService.DisplayAlertAsync("Success", Constants.SyncDocumentSuccessMessage, "OK");
                                    _ = Initialize();
                                }
                                catch (Exception ex)
                                {
                                    ExceptionService.Error(this.GetType().Name, ex, true);
                                }
                            }
                            else
                            {
                                // On a partial sync the visit is saved with `IsDocumentSynced`
                                // false, so a later run repeats the loop and skips documents
                                // already uploaded.
                                try
                                {
                                    var vesvisit = _SelectedVesVisitWrapper.Entity;
                                    vesvisit.IsDocumentSynced = false;
                                    await _LocalInspectionService.SaveVesselVisit(vesvisit);
                                    IsPopupOpen = false;
                                    await _pageDialogService.DisplayAlertAsync("Failed", Constants.SomeDocumentNotSyncMessage, "OK");
                                }
                                catch (Exception ex)
                                {
                                    ExceptionService.Error(this.GetType().Name, ex, true);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Catches errors from the per-document loop, such as indexing or
                            // decoding failures. It closes the popup and shows the exception
                            // message.
                            ExceptionService.Error(this.GetType().Name, ex, true);
                            IsPopupOpen = false;
                            await _pageDialogService.DisplayAlertAsync("Failed", $"{Constants.DocumemtNotSyncMessage}\t{ex.Message}", "OK");
                        }
                    }
                    else
                    {
                        // The visit is marked complete here, and `Initialize` starts before the
                        // completion alert is shown.
                        IsPopupOpen = false;
                        var vesvisit = _SelectedVesVisitWrapper.Entity;
                        vesvisit.IsDocumentSynced = true;
                        vesvisit.ReportStatus = ReportStatus.Complete.GetEnumKeyValue();
                        await _LocalInspectionService.SaveVesselVisit(vesvisit);
                        _ = Initialize();
                        await _pageDialogService.DisplayAlertAsync("Success", Constants.InspectionReportCompleteSuccessMessage, "OK");
                    }
                }

            }
            catch (Exception ex)
            {
                // Catches failures from the metadata pass or anything else above that is not
                // caught by an inner handler.
                ExceptionService.Error(this.GetType().Name, ex, true);
                IsPopupOpen = false;
                await _pageDialogService.DisplayAlertAsync("Failed", $"{Constants.DocumemtNotSyncMessage}\t{ex.Message}", "OK");
            }
        }
        /// <summary>
        /// Opens the report list page.
        /// </summary>
        private async void ExecuteManageReportCommand()
        {
            await NavigateAsync(PageLibrary.ReportListPage);
        }
        /// <summary>
        /// Opens the add/edit plan inspection page.
        /// </summary>
        private async void ExecuteNavigatePlanInspectionListPageCommand()
        {
            await NavigateAsync(PageLibrary.AddEditPlanInspectionPage);
        }
        /// <summary>
        /// Returns true only when a visit is selected and both of its dates are non-null. Because
        /// `&amp;&amp;` binds tighter than `||`, the grouped clause is true whenever `FromPortId`
        /// is non-blank, so `ActivityTypeId` alone does not change the result.
        /// </summary>
        private bool CheckInspectionDetailsCompleted()
        {
            var vesselvisit = _SelectedVesVisitWrapper?.Entity;
            if (vesselvisit != null && vesselvisit.VstFromDate !=null && vesselvisit.VstTodate != null 
                    && (!string.IsNullOrWhiteSpace(vesselvisit.ActivityTypeId) && !string.IsNullOrWhiteSpace(vesselvisit.FromPortId) || !string.IsNullOrWhiteSpace(vesselvisit.FromPortId)))
            {
                return true;
            }
            return false;
        }
        private async void ExecuteCopyPreviousData(object selectedContext)
        {
            // A non-null parameter replaces the selected visit, as in the other handlers.
            if (selectedContext != null)
            {
                _SelectedVesVisitWrapper = selectedContext as VesVisitWrapper;
            }

            if (_SelectedVesVisitWrapper.Entity.IsExporteddata)
                return;

            if (_SelectedVesVisitWrapper.Entity.IsUsbdatatransfer)
            {
                return;
            }
            if (_SelectedVesVisitWrapper.Entity.IsPrevinspectionCopied)
            {
                return;
            }
        }
        /// <summary>
        /// Starts data sync for the selected visit after the same checks used by document sync: not
        /// exported, not USB-transferred, allowed by `CanSyncDataAndDocument`, and online.
        /// </summary>
        private async void ExecuteSyncDataCommand(object selectedContext)
        {
            if (selectedContext != null)
            {
                _SelectedVesVisitWrapper = selectedContext as VesVisitWrapper;
            }

            // Reads `Entity` from the shared selection, which comes from an earlier command when
            // the parameter is null.
            if (_SelectedVesVisitWrapper.Entity.IsExporteddata)
                return;

            if (_SelectedVesVisitWrapper.Entity.IsUsbdatatransfer)
            {
                return;
            }

            if (!await CanSyncDataAndDocument())
            {
                return;
            }

            SyncDataProgressPercentage = 0;
            await Task.Delay(150);

            if (!CommonFunctions.IsInternetAvailable())
            {
                IsPopupOpen = false;
                await _pageDialogService.DisplayAlertAsync("No Internet", Constants.NoNetworkAccess, "OK");
                return;
            }

            // When visit details are incomplete, the user is asked first. "Yes" opens the edit
            // page and stops; "No" reopens the popup and continues.
            if (!CheckInspectionDetailsCompleted())
            {
                IsPopupOpen = false;
                bool confirm = await _pageDialogService.DisplayAlertAsync("Confirm", Constants.InspectionDetailsMissingMessage, "Yes", "No");
                if (confirm)
                {
                    ExecuteOngoingEditInspectionCommand(_SelectedVesVisitWrapper);
                    return;
                }
                IsPopupOpen = true;
            }
                // These two flags open the data-sync popup, with photos and documents included.
                IsSyncPhotoDocs = true;

                IsDataSyncPopupOpen = true;

        }
        /// <summary>
        /// Depth-first and parent-first: each entry whose `VisIdParent` equals `visID` is appended
        /// to `sortedList`, followed at once by its own children. For example, if B's parent is A
        /// and C's parent is B, a call with A's id appends B and then C.
        /// </summary>
        private void AddSortedChildList(string visID)
        {
            // With no `_localSaveList`, nothing is added.
            if(_localSaveList != null)
            if (_localSaveList.Any(x => x.VisIdParent == visID))
            {
                foreach (var item in _localSaveList.Where(x => x.VisIdParent == visID))
                {
                    sortedList.Add(item);
                    AddSortedChildList(item.VisID);
                }
            }
        }
    }

}
