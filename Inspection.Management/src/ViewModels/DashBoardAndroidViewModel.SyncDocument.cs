/*
 * Uploads a visit's photographs to the server and handles the remaining dashboard commands:
 * starting a data sync, navigation shortcuts, a completeness check, and parent-child ordering of
 * visits. Document sync runs in two phases. First, the metadata of all attachments is sent as one
 * list and the server DatIds are saved locally. Then each attachment not yet marked IsDBSync has
 * its content uploaded, with a per-item metadata call for any that still lack an id.
 * SyncDataProgressPercentage reports progress while IsPopupOpen shows the popup, and a full count
 * marks the visit document-synced and Completed.
 */
using Inspection.Management.Common;
using Inspection.Management.Model;
using Inspection.Management.Model.Config;
using Inspection.Management.Model.Entities.API_Contacts;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Model.Entities.Shared;
using Inspection.Management.Models.Entities.Wrappers;
using Inspection.Management.Models.Helper;
using Inspection.Management.Services;
using Inspection.Management.Services.DependencyService;
using Inspection.Management.Views;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Inspection.Management.ViewModels
{
    public partial class DashBoardAndroidViewModel : Base.BaseViewModel
    {
        /// <summary>
        /// CanSyncDataAndDocument gates the sync before any popup appears. The sync itself needs
        /// obj to be a VesVisitWrapper: a null obj closes the popup without syncing.
        /// </summary>
        private async void ExecuteSyncDocumentCommand(object obj)
        {
            if (obj != null)
            {
                _SelectedVesVisitWrapper = obj as VesVisitWrapper;
            }
            if (!(await CanSyncDataAndDocument()))
            {
                return;
            }
            SyncMessage = Constants.SyncDocumentMessage;
            IsPopupOpen = true;
            await Task.Delay(150);
            SyncDataProgressPercentage = 0;
            try
            {
                if (!CommonFunctions.IsInternetAvailable())
                {
                    IsPopupOpen = false;
                    await _pageDialogService.DisplayAlertAsync("No Internet", Constants.NoNetworkAccess, "OK");
                    return;
                }
                if (obj is not null)
                {
                    if (obj is VesVisitWrapper)
                    {
                        System.Threading.CancellationToken cancelToken = this.GetCurrentCancellationToken();
                        _SelectedVesVisitWrapper = obj as VesVisitWrapper;
                        if (_SelectedVesVisitWrapper.Entity.IsExporteddata)
                        {
                            IsPopupOpen = false;
                            return;
                        }
                        if (_SelectedVesVisitWrapper.Entity.IsUsbdatatransfer)
                        {
                            IsPopupOpen = false;
                            return;
                        }
                        // Format used for the start and end fields: two-digit day, month and year,
                        // then the time with hundredths of a second.
                        string datetimestringformat = "dd-MM-yy HH:mm:ss:ff";

                        List<DocAttachmentTemp> doclist = await _LocalInspectionService.GetDocumentDetailsUsingVisitId(_SelectedVesVisitWrapper.Entity.VstID);
                        List<RiskManDefic> findinglist = await _LocalInspectionService.GetFindingsListbyVstId(_SelectedVesVisitWrapper.Entity.VstID);
                        List<DocumentDetail> docAttchmentRequest = new List<DocumentDetail>();
                        // Phase one builds one DocumentDetail per stored attachment. For a finding
                        // photo, the local finding whose DefId equals Finding_Photo_ID supplies a
                        // RefNumber, and the server maps that RefNumber to a FindingId used as
                        // SourceId. Other photos use their section's server id. If the lookup
                        // yields no FindingId, SourceId stays unset.
                        foreach (DocAttachmentTemp doc in doclist)
                        {
                            DocumentDetail docattchment = new DocumentDetail();
                            if (!string.IsNullOrWhiteSpace(doc.Finding_Photo_ID))
                            {
                                var sirno = findinglist?.FirstOrDefault(x => x.DefId == doc.Finding_Photo_ID)?.RefNumber;
                                InspectionFindingDetail docAttchmentFindingResponse = new InspectionFindingDetail();
                                // If the callback isn't invoked, the empty InspectionFindingDetail
                                // created above is the object that gets read.
                                await InvokeWebCallAsync(async () => await _ServerConnectionService.GetFindingIdByReferenceId(doc.VisID, sirno, cancelToken), (response) =>
                                {
                                    docAttchmentFindingResponse = response;
                                });
                                string FindingId = "";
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
                                docattchment.SourceId = doc.SectionDetail?.Vsd_ID_DB;
                            }
                            docattchment.DatId = doc.Dat_Id_DB;
                            docattchment.Title = doc.FileNameWithoutExtension;
                            docattchment.Description = doc.DatDescription;
                            docattchment.RequiredToSync = true;
                            // Finding photos and section photos are tagged with different fixed
                            // SsmId values, while DctId is the same for both.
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
                            // new Guid throws on a UniqueIdentifier that isn't a valid GUID
                            // string; the outer catch then reports the sync as failed.
                            docattchment.UniqueIdentifier = new Guid(doc.UniqueIdentifier);
                            docattchment.IsDeleted = false;
                            docattchment.CreatedBy = ((Models.BaseModels.BaseDboEntities)doc).CreatedBy;
                            docattchment.CreatedOn = doc.CreatedOn;
                            docattchment.UpdatedOn = ((Models.BaseModels.BaseDboEntities)doc).UpdatedOn;
                            docattchment.UpdatedBy = ((Models.BaseModels.BaseDboEntities)doc).UpdatedBy;
                            docAttchmentRequest.Add(docattchment);
                        }
                        UpdateResponse<List<DocumentDetail>> docAttchmentResponse = new UpdateResponse<List<DocumentDetail>>();
                        await InvokeWebCallAsync(async () => await _ServerConnectionService.SyncDocumentAttchmentList(docAttchmentRequest, cancelToken), (response) =>
                        {
                            docAttchmentResponse = response;
                        });
                        // Server rows are matched back to local rows by comparing the stored
                        // string with Guid.ToString(), which is lower-case with hyphens, so the
                        // stored form must match that exactly. Each matched row takes the returned
                        // DatId, and the whole list is then saved in one call.
                        if (docAttchmentResponse != null && docAttchmentResponse.Result is not null)
                        {
                            foreach (DocumentDetail docResponse in docAttchmentResponse.Result)
                            {
                                DocAttachmentTemp doclocal = doclist.FirstOrDefault(x => ((Models.BaseModels.BaseDboEntities)x).UniqueIdentifier == docResponse.UniqueIdentifier.ToString());
                                if (doclocal != null)
                                {
                                    doclocal.Dat_Id_DB = docResponse.DatId;
                                }
                            }
                            await _LocalInspectionService.SaveOrUpdateDocumentAttachmentList(doclist);
                        }
                        // The count and the list loaded below come from separate queries. The loop
                        // indexes the list up to the count, so a shorter list throws and ends in
                        // the failure alert of the catch further down.
                        int totalDoctoSyncCount = await _LocalInspectionService.GetDocumentDetailsUsingVisitIdCount(_SelectedVesVisitWrapper.Entity.VstID);
                        int documetSynced = 0;

                        // With no attachments, or with the visit already document-synced, the else
                        // branch marks the visit Completed straight away.
                        if (totalDoctoSyncCount > 0 && !_SelectedVesVisitWrapper.Entity.IsDocumentSynced)
                        {
                            try
                            {
                                var docs = await _LocalInspectionService.GetDocumentDetailsListByVstId(_SelectedVesVisitWrapper.Entity.VstID);
                                // Progress uses integer division: with 4 attachments, the third
                                // counted item gives 3*100/4 = 75. Items synced in an earlier run
                                // count toward the total without being uploaded again.
                                for (int i = 1; i <= totalDoctoSyncCount; i++)
                                {
                                    DocAttachment doc = docs[i - 1];
                                    doc.VesId = _SelectedVesVisitWrapper.Entity.VesId;
                                    // Connectivity is checked again for each item. Losing it
                                    // returns at once, leaving the visit's flags unchanged while
                                    // items already uploaded stay marked.
                                    if (!CommonFunctions.IsInternetAvailable())
                                    {
                                        IsPopupOpen = false;
                                        await _pageDialogService.DisplayAlertAsync("No Internet", Constants.NoNetworkAccess, "OK");
                                        return;
                                    }
                                    if (doc.IsDBSync)
                                    {
                                        documetSynced = documetSynced + 1;
                                        SyncDataProgressPercentage = Convert.ToInt32((documetSynced * 100) / totalDoctoSyncCount);
                                    }
                                    else
                                    {
                                        // Items still lacking a server DatId after phase one are
                                        // registered one at a time before their content is
                                        // uploaded.
                                        if (string.IsNullOrWhiteSpace(doc.Dat_Id_DB))
                                        {
                                            var docstarttime = DateTime.Now;
                                            doc.DocAttachmentStartTime = docstarttime.ToString(datetimestringformat);
                                            // The JSON round trip produces a separate copy to
                                            // send, and DocInString is emptied on the copy so the
                                            // request carries metadata only. Audit fields are then
                                            // defaulted on both the copy and the local row. Blank
                                            // user fields take the visit's UserId or the signed-in
                                            // full name, and DateTime.MinValue dates take today.
                                            var docAttachment = JsonConvert.DeserializeObject<DocAttachment>(JsonConvert.SerializeObject(doc));
                                            docAttachment.DocInString = string.Empty;
                                            ((Models.BaseModels.BaseDboEntities)docAttachment).CreatedBy = string.IsNullOrWhiteSpace(((Models.BaseModels.BaseDboEntities)docAttachment).CreatedBy) ? _SelectedVesVisitWrapper.Entity.UserId : ((Models.BaseModels.BaseDboEntities)docAttachment).CreatedBy;
                                            ((Models.BaseModels.BaseDboEntities)doc).CreatedBy = string.IsNullOrWhiteSpace(((Models.BaseModels.BaseDboEntities)doc).CreatedBy) ? _SelectedVesVisitWrapper.Entity.UserId : ((Models.BaseModels.BaseDboEntities)doc).CreatedBy;
                                            ((Models.BaseModels.BaseDboEntities)docAttachment).CreatedByName = string.IsNullOrWhiteSpace(((Models.BaseModels.BaseDboEntities)docAttachment).CreatedByName) ? AppConfiguration.UserFullName : ((Models.BaseModels.BaseDboEntities)docAttachment).CreatedByName;
                                            ((Models.BaseModels.BaseDboEntities)doc).CreatedByName = string.IsNullOrWhiteSpace(((Models.BaseModels.BaseDboEntities)doc).CreatedByName) ? AppConfiguration.UserFullName : ((Models.BaseModels.BaseDboEntities)doc).CreatedByName;
                                            ((Models.BaseModels.BaseDboEntities)docAttachment).UpdatedBy = string.IsNullOrWhiteSpace(((Models.BaseModels.BaseDboEntities)docAttachment).UpdatedBy) ? _SelectedVesVisitWrapper.Entity.UserId : ((Models.BaseModels.BaseDboEntities)docAttachment).UpdatedBy;
                                            ((Models.BaseModels.BaseDboEntities)doc).UpdatedBy = string.IsNullOrWhiteSpace(((Models.BaseModels.BaseDboEntities)doc).UpdatedBy) ? _SelectedVesVisitWrapper.Entity.UserId : ((Models.BaseModels.BaseDboEntities)doc).UpdatedBy;

                                            ((Models.BaseModels.BaseDboEntities)docAttachment).CreatedOn = ((Models.BaseModels.BaseDboEntities)docAttachment).CreatedOn == DateTime.MinValue ? DateTime.Today : ((Models.BaseModels.BaseDboEntities)docAttachment).CreatedOn;
                                            ((Models.BaseModels.BaseDboEntities)doc).CreatedOn = ((Models.BaseModels.BaseDboEntities)doc).CreatedOn == DateTime.MinValue ? DateTime.Today : ((Models.BaseModels.BaseDboEntities)doc).CreatedOn;
                                            ((Models.BaseModels.BaseDboEntities)docAttachment).UpdatedOn = ((Models.BaseModels.BaseDboEntities)docAttachment).UpdatedOn == DateTime.MinValue ? DateTime.Today : ((Models.BaseModels.BaseDboEntities)docAttachment).UpdatedOn;
                                            ((Models.BaseModels.BaseDboEntities)doc).UpdatedOn = ((Models.BaseModels.BaseDboEntities)doc).UpdatedOn == DateTime.MinValue ? DateTime.Today : ((Models.BaseModels.BaseDboEntities)doc).UpdatedOn;
                                            // If the callback isn't invoked, docAttachment is
                                            // still the copy, whose Dat_Id_DB is blank, so the
                                            // item is skipped. A skipped item is not counted,
                                            // which later leads to the partial-sync message.
                                            await this.InvokeWebCallAsync(async () => await _ServerConnectionService.SyncDocumentDetails(docAttachment, cancelToken), (response) =>
                                            {
                                                docAttachment = response;
                                            });
                                            if (docAttachment is null || string.IsNullOrWhiteSpace(docAttachment.Dat_Id_DB))
                                            {
                                                continue;
                                            }
                                            // These duration fields are overwritten by the upload
                                            // timing further down when the upload succeeds.
                                            var datendtime = DateTime.Now;
                                            doc.DocAttachmentEndTime = datendtime.ToString(datetimestringformat);
                                            doc.DocAttachmentDurationSec = (datendtime - docstarttime).TotalSeconds.ToString();
                                            doc.DocAttchmentDurationMin = (datendtime - docstarttime).TotalMinutes.ToString();
                                            doc.Dat_Id_DB = docAttachment.Dat_Id_DB;
                                            await _LocalInspectionService.SaveOrUpdateDocumentAttachment(doc);
                                        }
                                        var docuploadstarttime = DateTime.Now;
                                        doc.DocUploadStartTime = docuploadstarttime.ToString(datetimestringformat);
                                        // The file content is loaded separately by DatId as base64
                                        // text. FromBase64String throws on invalid input, and the
                                        // catch turns that into the failure alert.
                                        var docInStringval = await _LocalInspectionService.GetDocInStringUsingDatID(doc.DatId);
                                        doc.DocInString = docInStringval;

                                        byte[] byteArray = Convert.FromBase64String(doc.DocInString);

                                        var fileName = doc.FileName;
                                        // The extension becomes DocumentFileType with its first
                                        // letter capitalised, so photo.jpg gives Jpg. A file name
                                        // without an extension leaves an empty string, and
                                        // indexing [0] then throws.
                                        string DocumentFileType = System.IO.Path.GetExtension(doc.FileName);
                                        DocumentFileType = string.Format("{0}{1}", DocumentFileType.Replace(".", "")[0].ToString().ToUpper(), DocumentFileType.Replace(".", "").Substring(1));
                                        // The category separates finding photos from section
                                        // images, and MatchedId ties the uploaded content to the
                                        // DatId registered earlier.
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
                                        // CreatedOn is sent as a long date string, and today is
                                        // used when the field is unset.
                                        inputParams.Add("CreatedOn", ((Models.BaseModels.BaseDboEntities)doc).CreatedOn != DateTime.MinValue ? ((Models.BaseModels.BaseDboEntities)doc).CreatedOn.ToLongDateString() : DateTime.Today.ToLongDateString());
                                        inputParams.Add("CreatedBy", string.IsNullOrWhiteSpace(((Models.BaseModels.BaseDboEntities)doc).CreatedBy) ? _SelectedVesVisitWrapper.Entity.UserId : ((Models.BaseModels.BaseDboEntities)doc).CreatedBy);

                                        var data = JsonConvert.SerializeObject(inputParams);
                                        var stream = new System.IO.MemoryStream(byteArray);
                                        CloudDocumentUploadResponse ucdr = null;
                                        await this.InvokeWebCallAsync(async () => await _ServerConnectionService.UploadDocument(stream, fileName, inputParams, cancelToken), (response) =>
                                        {
                                            ucdr = response;
                                        });
                                        // An item counts as synced only when the upload reports
                                        // success and returns a non-empty Identifier. Otherwise
                                        // IsDBSync stays false, and the next run uploads the item
                                        // again.
                                        if (ucdr != null && ucdr.OperationSuccess)
                                        {
                                            if (!string.IsNullOrWhiteSpace(ucdr.Identifier))
                                            {
                                                var docuploadendTime = DateTime.Now;
                                                doc.DocUploadEndTime = docuploadendTime.ToString(datetimestringformat);
                                                doc.DocAttachmentDurationSec = (docuploadendTime - docuploadstarttime).TotalSeconds.ToString();
                                                doc.DocAttchmentDurationMin = (docuploadendTime - docuploadstarttime).TotalMinutes.ToString();
                                                try
                                                {
                                                    // IsDBSync is saved so that a later run skips this
                                                    // item. The item is counted before the save, so a
                                                    // save error is logged but the item still counts
                                                    // toward completion.
                                                    doc.IsDBSync = true;
                                                    documetSynced = documetSynced + 1;
                                                    await _LocalInspectionService.SaveOrUpdateDocumentAttachment(doc);
                                                    SyncDataProgressPercentage = Convert.ToInt32((documetSynced * 100) / totalDoctoSyncCount);
                                                }
                                                catch (Exception ex)
                                                {
                                                    ExceptionService.Error(GetType().Name, ex);
                                                }
                                            }
                                        }
                                    }
                                }
                                // Completion needs all totalDoctoSyncCount items counted in this
                                // run, whether uploaded now or synced earlier. _ = Initialize()
                                // starts the dashboard reload without waiting for it.
                                if (documetSynced == totalDoctoSyncCount)
                                {
                                    try
                                    {
                                        var vesvisit = _SelectedVesVisitWrapper.Entity;
                                        vesvisit.IsDocumentSynced = true;
                                        vesvisit.ReportStatus = Model.Enums.ReportStatus.Completed.GetEnumKeyValue();
                                        await _LocalInspectionService.SaveVesselVisit(vesvisit);
                                        IsPopupOpen = false;
                                        await _pageDialogService.DisplayAlertAsync("Success", Constants.SyncDocumentSuccessMessage, "OK");
                                        _ = Initialize();
                                    }
                                    catch (Exception ex)
                                    {
                                        ExceptionService.Error(GetType().Name, ex);
                                    }
                                }
                                else
                                {
                                    // Any shortfall saves IsDocumentSynced as false and shows the
                                    // partial-sync message, leaving the report status as it was.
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
                                        ExceptionService.Error(GetType().Name, ex);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                ExceptionService.Error(GetType().Name, ex);
                                IsPopupOpen = false;
                                await _pageDialogService.DisplayAlertAsync("Failed", $"{Constants.DocumemtNotSyncMessage}\t{ex.Message}", "OK");
                            }
                        }
                        else
                        {
                            // With nothing to upload, the visit is completed directly, and the
                            // reload starts before the success alert.
                            IsPopupOpen = false;
                            var vesvisit = _SelectedVesVisitWrapper.Entity;
                            vesvisit.IsDocumentSynced = true;
                            vesvisit.ReportStatus = Model.Enums.ReportStatus.Completed.GetEnumKeyValue();
                            await _LocalInspectionService.SaveVesselVisit(vesvisit);
                            _ = Initialize();
                            await _pageDialogService.DisplayAlertAsync("Success", Constants.InspectionReportCompleteSuccessMessage, "OK");

                        }
                    }
                }
                else
                {
                    IsPopupOpen = false;
                }
            }
            catch (Exception ex)
            {
                ExceptionService.Error(GetType().Name, ex);
                IsPopupOpen = false;
                await _pageDialogService.DisplayAlertAsync("Failed", $"{Constants.DocumemtNotSyncMessage}\t{ex.Message}", "OK");
            }
        }

        /// <summary>
        /// Both navigation shortcuts open their page without parameters.
        /// </summary>
        private async void ExecuteManageReportCommand()
        {
            await NavigateAsync(PageLibrary.ReportListPage);
        }

        private async void ExecuteNavigatePlanInspectionListPageCommand()
        {
            await NavigateAsync(PageLibrary.AddEditPlanInspectionPage);
        }

        /// <summary>
        /// Needs a selected visit with both dates set and a non-blank FromPortId. Because
        /// &amp;&amp; binds tighter than ||, the ActivityTypeId test sits beside an alternative
        /// that already requires FromPortId, so it never changes the result.
        /// </summary>
        private bool CheckInspectionDetailsCompleted()
        {
            Models.Entities.Dbo.VesVisit selectedVisit = _SelectedVesVisitWrapper?.Entity;
            return selectedVisit is not null && selectedVisit.VstFromDate.HasValue && selectedVisit.VstTodate.HasValue && (!string.IsNullOrWhiteSpace(selectedVisit.ActivityTypeId) && !string.IsNullOrWhiteSpace(selectedVisit.FromPortId) || !string.IsNullOrWhiteSpace(selectedVisit.FromPortId));
        }

        /// <summary>
        /// A null context keeps the previous selection. Exported, USB-transferred and
        /// already-copied visits return early.
        /// </summary>
        private async void ExecuteCopyPreviousData(object selectedContext)
        {
            if (selectedContext != null)
            {
                _SelectedVesVisitWrapper = selectedContext as VesVisitWrapper;
            }
            if (_SelectedVesVisitWrapper.Entity.IsExporteddata)
            {
                return;
            }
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
        /// Prepares a data sync for the selected visit. Exported and USB-transferred visits are
        /// ignored before CanSyncDataAndDocument runs. If required visit details are missing, the
        /// user may open the visit for editing instead, which ends this command; declining
        /// continues with the popup reopened. The command ends by setting IsSyncPhotoDocs and
        /// opening the data-sync popup.
        /// </summary>
        private async void ExecuteSyncDataCommand(object selectedContext)
        {
            if (selectedContext != null)
            {
                _SelectedVesVisitWrapper = selectedContext as VesVisitWrapper;
            }
            if (_SelectedVesVisitWrapper.Entity.IsExporteddata)
            {
                return;
            }
            if (_SelectedVesVisitWrapper.Entity.IsUsbdatatransfer)
            {
                return;
            }
            if (!(await CanSyncDataAndDocument()))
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
            IsSyncPhotoDocs = true;
            IsDataSyncPopupOpen = true;
        }

        /// <summary>
        /// Appends to sortedList, depth first, every _localSaveList entry below visID, with each
        /// child followed by its own descendants; visID itself is not added. Example: with A as
        /// parent of B and C, and B as parent of D, a call with A gives B, D, C. A cycle in the
        /// parent links would recurse without end.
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
    }
}
