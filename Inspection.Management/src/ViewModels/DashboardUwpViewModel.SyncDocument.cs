/*
 * Pushes one inspection visit's documents to the server and keeps the visit's sync state up to
 * date, and also holds the dashboard's sync-data entry point, navigation commands and a
 * completeness check. The document sync runs in three stages. First it sends metadata for every
 * local attachment in one batch and stores the returned DatIds locally. It then re-reads the
 * attachments and, for each one not yet marked IsDBSync, registers its metadata if needed and
 * uploads its file content. It finally marks the visit as document-synced or not. Every step
 * shares _SelectedVesVisitWrapper, which each command sets from its argument, and one cancellation
 * token.
 */
using Inspection.Management.Common;
using Inspection.Management.Data;
using Inspection.Management.Model.Entities.API_Contacts;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Model.Entities.Shared;
using Inspection.Management.Models.Entities.Wrappers;
using Inspection.Management.Models.Helper;
using Inspection.Management.Services.DependencyService;
using Inspection.Management.ViewModels.Base;
using Newtonsoft.Json;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Inspection.Management.Model.Config;
using Inspection.Management.Model.Enums;
using Inspection.Management.Models.BaseModels;
using Inspection.Management.Models.Entities.Dbo;
using Inspection.Management.Services;

namespace Inspection.Management.ViewModels
{
    public partial class DashboardUwpViewModel : BaseViewModel
    {
        #region Sync Document

        /// <summary>
        /// Runs the full document sync for the visit passed in, or for the one already selected
        /// when obj is null. Popup and progress properties are updated as it goes, and the finally
        /// block closes the popup on every exit path, including the early returns inside the try.
        /// </summary>
        private async void ExecuteSyncDocumentCommand(object obj)
        {
            if (obj != null)
            {
                _SelectedVesVisitWrapper = obj as VesVisitWrapper;
            }

            _SelectedVesVisitWrapper.IsMenuPopupOpen = false;

            // Runs before any popup is shown, so a refusal leaves the UI untouched.
            if (!await CanSyncDataAndDocument())
                return;

            SyncMessage = Constants.SyncDocumentMessage;
            IsPopupOpen = true;
            // Yields for 150 ms before the progress reset, with the popup already open.
            await Task.Delay(150);
            SyncDataProgressPercentage = 0;
            StrSyncDataProgressPercentage = "0% complete";
            try
            {
                if (!CommonFunctions.IsInternetAvailable())
                {
                    IsPopupOpen = false;
                    await _pageDialogService.DisplayAlertAsync("No Internet", Constants.NoNetworkAccess, "OK");
                    return;
                }

                // The stages below run only when a VesVisitWrapper was passed in; with a null obj
                // the method only reaches the finally block.
                if (obj != null && obj is VesVisitWrapper)
                {
                    // One token is taken up front and shared by every server call in this run.
                    var cancelToken = GetCurrentCancellationToken();

                    _SelectedVesVisitWrapper = obj as VesVisitWrapper;

                    // Exported visits and visits marked for USB transfer are never synced here;
                    // the finally block still closes the popup.
                    if (_SelectedVesVisitWrapper.Entity.IsExporteddata)
                        return;

                    if (_SelectedVesVisitWrapper.Entity.IsUsbdatatransferuwptoios)
                        return;

                    // Timestamp format used for every start and end time written to the local
                    // attachment records.
                    string datetimestringformat = "dd-MM-yy HH:mm:ss:ff";

                    #region Document Attachment Temp Insert

                    // Both lists are loaded once. doclist is later updated in place and saved
                    // back, and findinglist maps finding photo ids to reference numbers.
                    var doclist = await _LocalInspectionService.GetDocumentDetailsUsingVisitId(_SelectedVesVisitWrapper.Entity.VstID);
                    var findinglist = await _LocalInspectionService.GetFindingsListbyVstId(_SelectedVesVisitWrapper.Entity.VstID);
                    List<DocumentDetail> docAttchmentRequest = new List<DocumentDetail>();
                    // Builds one request item per local attachment, so the batch below contains
                    // every attachment of the visit, whether or not it was synced earlier.
                    foreach (var doc in doclist)
                    {
                        DocumentDetail docattchment = new DocumentDetail();
                        if (!string.IsNullOrWhiteSpace(doc.Finding_Photo_ID))
                        {
                            // Looks up the finding's RefNumber; when no finding matches, sirno is
                            // null and is still sent to the server.
                            var sirno = findinglist?.FirstOrDefault(x => x.DefId == doc.Finding_Photo_ID)?.RefNumber;
                            InspectionFindingDetail docAttchmentFindingResponse = new InspectionFindingDetail();
                            // Asks the server for the finding id behind this reference. The result
                            // arrives through the callback, so the default empty object stays in
                            // place if the callback does not run.
                            await InvokeWebCallAsync<InspectionFindingDetail>(async () => {
                                return await _ServerConnectionService.GetFindingIdByReferenceId(doc.VisID, sirno, cancelToken);
                            }, (response) => {
                                docAttchmentFindingResponse = response;
                            }, null);
                            // If the response or its FindingId is null, SourceId is left unset for
                            // this attachment.
                            var FindingId = "";
                            if (docAttchmentFindingResponse != null)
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
                            // Attachments with no finding photo id are tied to their section
                            // through its database id; with no SectionDetail, SourceId is null.
                            docattchment.SourceId = doc.SectionDetail?.Vsd_ID_DB;
                        }
                        docattchment.DatId = doc.Dat_Id_DB;
                        docattchment.Title = doc.FileNameWithoutExtension;
                        docattchment.Description = doc.DatDescription;
                        docattchment.RequiredToSync = true;
                        // The SsmId is chosen by the same test as SourceId: one fixed id for
                        // finding photos and another for section images.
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
                        // Throws FormatException if the stored identifier is not a valid GUID,
                        // which ends the run in the outer catch without a dialog.
                        docattchment.UniqueIdentifier = new Guid(doc.UniqueIdentifier);
                        docattchment.IsDeleted = false;
                        docattchment.CreatedBy = doc.CreatedBy;
                        docattchment.CreatedOn = doc.CreatedOn;
                        docattchment.UpdatedOn = doc.UpdatedOn;
                        docattchment.UpdatedBy = doc.UpdatedBy;

                        docAttchmentRequest.Add(docattchment);

                    }
                    UpdateResponse<List<DocumentDetail>> docAttchmentResponse = new UpdateResponse<List<DocumentDetail>>();
                    // Sends the whole batch in one call and keeps the response only when the
                    // callback runs.
                    await InvokeWebCallAsync<UpdateResponse<List<DocumentDetail>>>(async () =>
                    {
                        return await _ServerConnectionService.SyncDocumentAttchmentList(docAttchmentRequest, cancelToken);
                    }, (response) =>
                    {
                        docAttchmentResponse = response;
                    }, null);

                    // Without a result, the local DatIds stay as they were and the per-document
                    // stage goes on with them.
                    if (docAttchmentResponse != null && docAttchmentResponse.Result != null)
                    {
                        foreach (var docResponse in docAttchmentResponse.Result)
                        {
                            // Matches on the GUID's string form, which Guid.ToString gives in
                            // lowercase hyphenated form, so local identifiers must be stored in
                            // that same form to match.
                            var doclocal = doclist.FirstOrDefault(x => x.UniqueIdentifier == docResponse.UniqueIdentifier.ToString());
                            if (doclocal != null)
                            {
                                doclocal.Dat_Id_DB = docResponse.DatId;
                            }
                        }
                        // Saves the whole list back, including entries that got no match in the
                        // response.
                        await _LocalInspectionService.SaveOrUpdateDocumentAttachmentList(doclist);
                    }
                    #endregion

                    // The count drives the loop bound and the progress maths. The list loaded
                    // below must hold at least this many entries, or the indexing throws into the
                    // catch further down.
                    var totalDoctoSyncCount = await _LocalInspectionService.GetDocumentDetailsUsingVisitIdCount(_SelectedVesVisitWrapper.Entity.VstID);

                    var documetSynced = 0;
                    // A visit with no documents, or one already flagged as document-synced, goes
                    // straight to the completion branch at the end.
                    if (totalDoctoSyncCount > 0 && !_SelectedVesVisitWrapper.Entity.IsDocumentSynced)
                    {
                        try
                        {
                            var docs = await _LocalInspectionService.GetDocumentDetailsListByVstId(_SelectedVesVisitWrapper.Entity.VstID);
                            for (int currentdoc = 1; currentdoc <= totalDoctoSyncCount; currentdoc++)
                            {
                                // The loop counter starts at 1 for the progress maths, so the list
                                // index is one less.
                                var doc = docs[currentdoc - 1];
                                doc.VesId = _SelectedVesVisitWrapper.Entity.VesId;
                                #region Document Attachment API Call
                                // Connectivity is checked again before each document, so a lost
                                // connection stops the run mid-way; the documents already uploaded
                                // keep their IsDBSync flag.
                                if (!CommonFunctions.IsInternetAvailable())
                                {
                                    IsPopupOpen = false;
                                    await _pageDialogService.DisplayAlertAsync("No Internet", Constants.NoNetworkAccess, "OK");
                                    return;
                                }
                                // Documents uploaded in an earlier run count toward progress
                                // without any server call, which lets a partial sync resume. With
                                // 1 of 3 done, progress is 1*100/3 = 33 by integer division.
                                if (doc.IsDBSync)
                                {
                                    documetSynced = documetSynced + 1;
                                    SyncDataProgressPercentage = Convert.ToInt32((documetSynced * 100) / totalDoctoSyncCount);
                                    StrSyncDataProgressPercentage = SyncDataProgressPercentage + "% complete";
                                    continue;
                                }
                                // The metadata step runs only when the document has no server
                                // DatId yet. Documents that got one from the batch above skip
                                // straight to the upload.
                                if (string.IsNullOrWhiteSpace(doc.Dat_Id_DB))
                                {
                                    var datStartTime = DateTime.Now;
                                    doc.DocAttachmentStartTime = datStartTime.ToString(datetimestringformat);
                                    // The JSON round trip copies matching properties into a
                                    // separate DocAttachment. The content string is then cleared
                                    // so the file is not sent with the metadata.
                                    DocAttachment docAttachment = JsonConvert.DeserializeObject<DocAttachment>(JsonConvert.SerializeObject(doc));
                                    docAttachment.DocInString = string.Empty;
                                    // Missing audit fields are filled on both the request copy and
                                    // the local record, so the saved record matches what was sent.
                                    // The visit's UserId and the configured full name act as the
                                    // fallbacks, and DateTime.Today stands in for unset dates.
                                    docAttachment.CreatedBy = string.IsNullOrWhiteSpace(docAttachment.CreatedBy) ? _SelectedVesVisitWrapper.Entity.UserId : docAttachment.CreatedBy;
                                    doc.CreatedBy = string.IsNullOrWhiteSpace(doc.CreatedBy) ? _SelectedVesVisitWrapper.Entity.UserId : doc.CreatedBy;
                                    docAttachment.CreatedByName = string.IsNullOrWhiteSpace(docAttachment.CreatedByName) ? AppConfiguration.UserFullName : docAttachment.CreatedByName;
                                    doc.CreatedByName = string.IsNullOrWhiteSpace(doc.CreatedByName) ? AppConfiguration.UserFullName : doc.CreatedByName;
                                    docAttachment.UpdatedBy = string.IsNullOrWhiteSpace(docAttachment.UpdatedBy) ? _SelectedVesVisitWrapper.Entity.UserId : docAttachment.UpdatedBy;
                                    doc.UpdatedBy = string.IsNullOrWhiteSpace(doc.UpdatedBy) ? _SelectedVesVisitWrapper.Entity.UserId : doc.UpdatedBy;
                                    docAttachment.CreatedOn = docAttachment.CreatedOn == default(DateTime) ? DateTime.Today : docAttachment.CreatedOn;
                                    doc.CreatedOn = doc.CreatedOn == default(DateTime) ? DateTime.Today : doc.CreatedOn;
                                    docAttachment.UpdatedOn = docAttachment.UpdatedOn == default(DateTime) ? DateTime.Today : docAttachment.UpdatedOn;
                                    doc.UpdatedOn = doc.UpdatedOn == default(DateTime) ? DateTime.Today : doc.UpdatedOn;

                                    // On success the response replaces docAttachment; otherwise it
                                    // keeps the request copy, whose Dat_Id_DB came from the blank
                                    // local value.
                                    await InvokeWebCallAsync<DocAttachment>(async () =>
                                    {
                                        return await _ServerConnectionService.SyncDocumentDetails(docAttachment, cancelToken);
                                    }, (response) =>
                                    {
                                        docAttachment = response;
                                    }, null, true, false, true, true);
                                    // A DatId in the response is stored and saved locally before
                                    // the upload, so a failed upload does not redo this step next
                                    // time.
                                    if (docAttachment != null && !string.IsNullOrWhiteSpace(docAttachment.Dat_Id_DB))
                                    {
                                        var datEndTime = DateTime.Now;
                                        doc.DocAttachmentEndTime = datEndTime.ToString(datetimestringformat);
                                        doc.DocAttachmentDurationSec = (datEndTime - datStartTime).TotalSeconds.ToString();
                                        doc.DocAttchmentDurationMin = (datEndTime - datStartTime).TotalMinutes.ToString();

                                        doc.Dat_Id_DB = docAttachment.Dat_Id_DB;
                                        await _LocalInspectionService.SaveOrUpdateDocumentAttachment(doc);
                                    }
                                    else
                                    {
                                        // With no DatId the document is skipped and not counted,
                                        // so the run ends in the failure branch.
                                        continue;
                                    }
                                }

                                var docuploadstarttime = DateTime.Now;
                                doc.DocUploadStartTime = docuploadstarttime.ToString(datetimestringformat);

                                // File content is fetched as a base64 string by the local DatId
                                // only at this point, one document at a time.
                                var docInStringval = await _LocalInspectionService.GetDocInStringUsingDatID(doc.DatId);
                                doc.DocInString = docInStringval;
                                byte[] byteArray = Convert.FromBase64String(doc.DocInString);
                                string fileName = doc.FileName;
                                string DocumentFileType = Path.GetExtension(doc.FileName);
                                // Strips the dot from the extension and capitalises its first
                                // letter; for example ".pdf" becomes "Pdf".
                                DocumentFileType = DocumentFileType.Replace(".", "")[0].ToString().ToUpper() + DocumentFileType.Replace(".", "").Substring(1);

                                Dictionary<string, string> inputParams = new Dictionary<string, string>();
                                inputParams.Add("FileName", doc.FileNameWithoutExtension);
                                // The category follows the same finding photo test as SsmId above.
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
                                // MatchedId links the uploaded file to the server DatId from the
                                // metadata step.
                                inputParams.Add("MatchedId", doc.Dat_Id_DB);
                                inputParams.Add("VesselId", doc.VesId);
                                inputParams.Add("CreatedOn", doc.CreatedOn != default(DateTime) ? doc.CreatedOn.ToLongDateString() : DateTime.Today.ToLongDateString());
                                inputParams.Add("CreatedBy", string.IsNullOrWhiteSpace(doc.CreatedBy) ? _SelectedVesVisitWrapper.Entity.UserId : doc.CreatedBy);

                                var data = JsonConvert.SerializeObject(inputParams);

                                Stream stream = new MemoryStream(byteArray);
                                CloudDocumentUploadResponse ucdr = null;
                                await InvokeWebCallAsync<CloudDocumentUploadResponse>(async () =>
                                {
                                    return await _ServerConnectionService.UploadDocument(stream, fileName, inputParams, cancelToken);
                                }, (response) =>
                                {
                                    ucdr = response;
                                }, null, true, false, true, true);
                                // A document counts as uploaded only when the response reports
                                // success and carries an Identifier. Otherwise IsDBSync stays
                                // false and a later run retries the upload.
                                if (ucdr != null && ucdr.OperationSuccess == true && !string.IsNullOrWhiteSpace(ucdr.Identifier))
                                {
                                    try
                                    {
                                        var docuploadendTime = DateTime.Now;
                                        doc.DocUploadEndTime = docuploadendTime.ToString(datetimestringformat);
                                        // The upload reuses the duration fields from the metadata
                                        // step, so after a successful upload they hold the upload
                                        // time.
                                        doc.DocAttachmentDurationSec = (docuploadendTime - docuploadstarttime).TotalSeconds.ToString();
                                        doc.DocAttchmentDurationMin = (docuploadendTime - docuploadstarttime).TotalMinutes.ToString();
                                        // The flag is set before saving, so the local record marks
                                        // the document as done for later runs.
                                        doc.IsDBSync = true;
                                        documetSynced = documetSynced + 1;
                                        await _LocalInspectionService.SaveOrUpdateDocumentAttachment(doc);
                                        SyncDataProgressPercentage = Convert.ToInt32((documetSynced * 100) / totalDoctoSyncCount);
                                        StrSyncDataProgressPercentage = SyncDataProgressPercentage + "% complete";
                                    }
                                    catch (Exception ex)
                                    {
                                        ExceptionService.Error(GetType().Name, ex);

                                    }
                                }
                                #endregion
                            }

                            // Success needs every document counted, whether it was uploaded now or
                            // earlier; any skip or failed upload leads to the other branch.
                            if (documetSynced == totalDoctoSyncCount)
                            {
                                try
                                {
                                    VesVisit vesvisit = _SelectedVesVisitWrapper.Entity;
                                    vesvisit.IsDocumentSynced = true;
                                    // Marks the report Complete along with the sync flag. The
                                    // success text depends on whether this run was started through
                                    // the data sync popup.
                                    vesvisit.ReportStatus = EnumExtensions.GetEnumKeyValue(ReportStatus.Complete);
                                    await _LocalInspectionService.SaveVesselVisit(vesvisit);
                                    IsPopupOpen = false;
                                    await _pageDialogService.DisplayAlertAsync("Success", IsSyncPhotoDocs ? Constants.SyncDataAndDocumentSuccessMessage : Constants.SyncDocumentSuccessMessage, "OK");
                                    // Reloads the dashboard without awaiting it.
                                    _ = Initialize();
                                }
                                catch (Exception ex)
                                {
                                    ExceptionService.Error(GetType().Name, ex);
                                }
                            }
                            else
                            {
                                try
                                {
                                    // Clears the flag so the next run goes through the
                                    // per-document loop again.
                                    VesVisit vesvisit = _SelectedVesVisitWrapper.Entity;
                                    vesvisit.IsDocumentSynced = false;
                                    await _LocalInspectionService.SaveVesselVisit(vesvisit);
                                    IsPopupOpen = false;
                                    await _pageDialogService.DisplayAlertAsync("Failed", Constants.SomeDocumentNotSyncMessage, "OK");
                                }
                                catch (Exception ex)
                                {
                                    ExceptionService.Error(GetType().Name, ex);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any exception inside the document loop ends the run with a dialog
                            // that shows the exception message.
                            ExceptionService.Error(GetType().Name, ex);
                            IsPopupOpen = false;
                            await _pageDialogService.DisplayAlertAsync("Failed", $"{Constants.DocumemtNotSyncMessage}\t{ex.Message}", "OK");
                        }
                    }
                    else
                    {
                        // With nothing to upload, the visit is marked synced and Complete straight
                        // away.
                        IsPopupOpen = false;
                        VesVisit vesvisit = _SelectedVesVisitWrapper.Entity;
                        vesvisit.IsDocumentSynced = true;
                        vesvisit.ReportStatus = EnumExtensions.GetEnumKeyValue(ReportStatus.Complete);
                        await _LocalInspectionService.SaveVesselVisit(vesvisit);
                        _ = Initialize();
                        await _pageDialogService.DisplayAlertAsync("Success", Constants.InspectionReportCompleteSuccessMessage, "OK");
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures outside the loop, such as a bad GUID or a failed local read, are logged
                // with no dialog.
                ExceptionService.Error(GetType().Name, ex);
            }
            finally
            {
                IsPopupOpen = false;
            }
        }

        #endregion

        #region Sync Data And Document

        /// <summary>
        /// Recomputes the selected visit's completion level from local data and sets its data sync
        /// flag; it does nothing when no visit is selected.
        /// </summary>
        private async void RefreshData(bool args)
        {
            if (_SelectedVesVisitWrapper != null && _SelectedVesVisitWrapper.Entity != null)
            {
                _SelectedVesVisitWrapper.Entity.CompletionLevel = await _LocalInspectionService.GetVeselInspectioncompletionlevel(_SelectedVesVisitWrapper.Entity.VstID);
                _SelectedVesVisitWrapper.Entity.IsDataSyncActivate = true;
            }
        }

        private async void ExecuteManageReportCommand()
        {
            await NavigateAsync(PageLibrary.ReportListUWPPage);
        }

        private async void ExecuteNavigatePlanInspectionListPageCommand()
        {
            await NavigateAsync(PageLibrary.AddEditPlanInspectionPage);
        }

        private async void ExecuteNavigateChangeViewCommand()
        {
            await NavigateAsync(PageLibrary.DashboardUWPDemo);
        }

        /// <summary>
        /// In effect, this passes when both dates are non-null and FromPortId is non-blank, since
        /// ActivityTypeId does not change the outcome.
        /// </summary>
        private bool CheckInspectionDetailsCompleted()
        {
            var vesVisit = _SelectedVesVisitWrapper?.Entity;

            return (vesVisit != null && vesVisit.VstFromDate != null && vesVisit.VstTodate != null && ((!string.IsNullOrWhiteSpace(vesVisit.ActivityTypeId) && !string.IsNullOrWhiteSpace(vesVisit.FromPortId)) || !string.IsNullOrWhiteSpace(vesVisit.FromPortId)));
        }

        /// <summary>
        /// Goes through SetProperty so bound views see the change.
        /// </summary>
        public bool IsDataSyncPopupOpen
        {
            get
            {
                return _IsDataSyncPopupOpen;
            }
            set
            {
                SetProperty(ref _IsDataSyncPopupOpen, value);
            }
        }

        /// <summary>
        /// Performs no sync itself. It runs the same checks as the document sync plus the
        /// completeness check, then opens the data sync popup with IsSyncPhotoDocs set, which later
        /// picks the combined success message.
        /// </summary>
        private async void ExecuteSyncDataCommand(object selectedContext)
        {
            if (selectedContext != null)
            {
                // Unlike the document sync, a null argument is tolerated here: the checks below
                // test for a missing selection.
                _SelectedVesVisitWrapper = selectedContext as VesVisitWrapper;
                _SelectedVesVisitWrapper.IsMenuPopupOpen = false;
            }

            if (_SelectedVesVisitWrapper != null && _SelectedVesVisitWrapper.Entity.IsExporteddata)
                return;

            if (_SelectedVesVisitWrapper != null && _SelectedVesVisitWrapper.Entity.IsUsbdatatransferuwptoios)
            {
                return;
            }

            if (!await CanSyncDataAndDocument())
            {
                return;
            }

            if (!CommonFunctions.IsInternetAvailable())
            {
                IsPopupOpen = false;
                await _pageDialogService.DisplayAlertAsync("No Internet", Constants.NoNetworkAccess, "OK");
                return;
            }

            // If details are missing and the user agrees, the edit screen opens instead. If the
            // user declines, the popup still opens below.
            if (!CheckInspectionDetailsCompleted())
            {
                IsPopupOpen = false;
                var confirm = await _pageDialogService.DisplayAlertAsync("Confirm", Constants.InspectionDetailsMissingMessage, "Yes", "No");

                if (confirm)
                {
                    ExecuteOngoingEditInspectionCommand(_SelectedVesVisitWrapper);
                    return;
                }
            }
            IsSyncPhotoDocs = true;
            IsDataSyncPopupOpen = true;
        }
        #endregion


    }
}
