using Inspection.Management.Common;
using Inspection.Management.Model.Entities.API_Contacts;
using Inspection.Management.Model.Entities.Shared;
using Inspection.Management.Services;
using Inspection.Management.Services.DependencyService;
using Inspection.Management.ViewModels.Base;
using Inspection.Management.Models.Entities.Wrappers;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.IO;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace Inspection.Management.ViewModels
{
    public partial class DashBoardAndroidViewModel : BaseViewModel
    {
        #region import

        /// <summary>
        /// Imports a picked file that is not tied to a selected inspection. It needs at least one
        /// entry owned by the signed-in customer, checks sync state with the server only when
        /// online, and falls back to importing every entry when offline or when the server check
        /// does not import. Every path that does not return early ends by restarting Initialize and
        /// clearing IsBusy.
        /// </summary>
        private async Task PickAndShowNew(string[] fileTypes)
        {
            // IsBusy is cleared at the end of the method and before each early return, so every
            // exit path leaves it false.
            IsBusy = true;
            if (Device.RuntimePlatform == Device.iOS)
            {
                await Task.Delay(50);
            }
            try
            {
                // PickAsync with null options shows the default picker; a cancelled pick yields
                // null, leaving data empty so the method does nothing but clear IsBusy.
                var result = await FilePicker.PickAsync(null);
                string data = string.Empty;
                if (result != null)
                {
                    // The whole file is read as one string because the content is expected to be a
                    // single JSON array.
                    data = File.ReadAllText(result.FullPath);
                }

                if (!string.IsNullOrWhiteSpace(data))
                {
                    // Reduces the app display version to one letter: "d" if it contains a d, else
                    // "u" if it contains a u, else "l". For example "2.3.1d" gives "d" and "2.3.1"
                    // gives "l"; a version containing both d and u gives "d" because that test
                    // runs first.
                    string currentAppVersion = _DeviceInformation.GetDeviceDetails().AppDisplayVersion;
                    string strcurrentAppVersion = "";
                    if (currentAppVersion.Contains("d"))
                    {
                        strcurrentAppVersion = "d";
                    }
                    else if (currentAppVersion.Contains("u"))
                    {
                        strcurrentAppVersion = "u";
                    }
                    else
                    {
                        strcurrentAppVersion = "l";
                    }

                    // A plain substring test, not a format check; text that contains the marker
                    // but is not valid JSON fails at deserialization and is shown by the catch
                    // below.
                    if (data.Contains("VesselDetails"))
                    {
                        {
                            try
                            {

                                // Customer IDs are compared as strings, both here and against each
                                // entry's VesVisitDetails.CustomerId.
                                var customerIDFromToken = GetCustomerIdFromToken(SecurityService.Token);

                                // The file is expected in the shape written by export: a JSON
                                // array with the current inspection followed by its previous one.
                                // A JSON literal null deserializes to null, which the check below
                                // handles.
                                var importlistobj = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ExportInspectionDetails>>(data);

                                // check if any inspection is synced
                                List<InpectionSynedDetails> request = new List<InpectionSynedDetails>();


                                // One matching entry is enough to proceed: it needs non-null
                                // VesVisitDetails, IsExporteddata false and a CustomerId equal to
                                // the token's. The loops below then process every entry in the
                                // list, matching or not.
                                if (importlistobj != null && importlistobj.Any(c => c.VesVisitDetails != null && c.VesVisitDetails.IsExporteddata == false && c.VesVisitDetails.CustomerId == customerIDFromToken))
                                {
                                    // if previous inspection is downloaded, selected the previous inspection with isdownloaded true.
                                    foreach (var importobj in importlistobj)
                                    {

                                        // Only entries whose previous inspection was downloaded go
                                        // into the server query. IsDocAvailable is true when the
                                        // entry has any document, and DatId is taken from the
                                        // first document that is neither an external Word task nor
                                        // an external PDF task, or is null if there is none.
                                        if (importobj.VesVisitDetails.IsPreviousInspectionDownloaded)
                                        {
                                            request.Add(new InpectionSynedDetails
                                            {
                                                VstId = importobj.VesVisitDetails.VstID,
                                                IsDocAvailable = importobj.DocDetails.Any(),
                                                DatId = importobj.DocDetails.FirstOrDefault(d => d.IsExtTaskWord == false && d.IsExtTaskPdf == false)?.DatId
                                            });
                                        }
                                    }


                                    // isImported records whether the online branch already saved
                                    // the entries, so the fallback loop below does not save them a
                                    // second time.
                                    List<string> synvstidscResponse = null;
                                    bool isImported = false;

                                    // When offline, the server check is skipped entirely and the
                                    // fallback loop imports the file.
                                    if (CommonFunctions.IsInternetAvailable())
                                    {
                                        List<InpectionSynedDetails> syncedInpectionList = new List<InpectionSynedDetails>();

                                        try
                                        {
                                            var token = GetCurrentCancellationToken();
                                            // The callback replaces syncedInpectionList with the
                                            // server result; if the callback never runs, the list
                                            // stays the empty one created above and the file is
                                            // treated as not synced.
                                            await InvokeWebCallAsync(() => _ServerConnectionService.GetSyncedInspectionsWithDocCheck(token, request), syncedInpectionList1 =>
                                            {
                                                syncedInpectionList = syncedInpectionList1;
                                            }, null);

                                            // An empty or null answer means no entry is synced, so
                                            // the entries are imported right here; a non-empty
                                            // answer is scanned for an entry that blocks the
                                            // import.
                                            if (syncedInpectionList != null && syncedInpectionList.Any())
                                            {
                                                foreach (var syncedInspetion in syncedInpectionList)
                                                {
                                                    // An entry blocks the import when its visit is
                                                    // synced and its document is either absent or also
                                                    // synced. For example, visit synced true, document
                                                    // available true and document synced false does not
                                                    // block; the import then goes through the fallback
                                                    // loop because isImported stays false.
                                                    if (syncedInspetion.IsVesVisitSynced && (!syncedInspetion.IsDocAvailable || syncedInspetion.IsDocSynced))
                                                    {
                                                        await _pageDialogService.DisplayAlertAsync("Alert", "This inspection is already synced. You cannot import file.", "OK");
                                                        IsBusy = false;
                                                        // This return also skips the Initialize call at the
                                                        // end of the outer try.
                                                        return;
                                                    }

                                                }

                                            }
                                            else
                                            {
                                                // Importing the inspection
                                                foreach (var importobj in importlistobj)
                                                {
                                                    // The exported flag is cleared on the object before
                                                    // saving; ImportSaveInspection clears it again along
                                                    // with the USB transfer flags.
                                                    importobj.VesVisitDetails.IsExporteddata = false;
                                                    // The file's recorded app version is reduced to a
                                                    // single letter the same way as the device version;
                                                    // a null version leaves the letter empty.
                                                    string strimportedfileversion = importobj.CurrentAppVersion;
                                                    string strimportedAppVersion = "";
                                                    if (strimportedfileversion != null)
                                                    {
                                                        if (strimportedfileversion.Contains("d"))
                                                        {
                                                            strimportedAppVersion = "d";
                                                        }
                                                        else if (strimportedfileversion.Contains("u"))
                                                        {
                                                            strimportedAppVersion = "u";
                                                        }
                                                        else
                                                        {
                                                            strimportedAppVersion = "l";
                                                        }
                                                    }

                                                    // Each save runs on a thread-pool thread but is
                                                    // awaited before the next entry starts, so entries
                                                    // are saved one at a time in file order.
                                                    await Task.Run(async () =>
                                                    {
                                                        // ImportSaveInspection is wrapped as a call that
                                                        // returns true with an empty result callback, so it
                                                        // goes through the same InvokeWebCallAsync path as
                                                        // server calls.
                                                        await InvokeWebCallAsync(async () => { await ImportSaveInspection(importobj); return true; }, _ => { });
                                                    });
                                                }

                                                await _pageDialogService.DisplayAlertAsync("Success", "Inspection imported successfully, can be updated on this device only.", "OK");
                                                isImported = true;



                                            }
                                        }
                                        catch (Exception ex)
                                        {

                                            // Failures from the server check or from the online
                                            // import loop are only logged. isImported is still
                                            // false at this point, so the fallback loop below
                                            // saves every entry.
                                            ExceptionService.Error(GetType().Name, ex);
                                        }
                                    }

                                    // Reached when offline, when the server check threw, or when
                                    // the server returned synced entries of which none blocks the
                                    // import.
                                    if (!isImported)
                                    {
                                    foreach (var importobj in importlistobj)
                                    {
                                        importobj.VesVisitDetails.IsExporteddata = false;

                                        string strimportedfileversion = importobj.CurrentAppVersion;
                                        string strimportedAppVersion = "";
                                        if (strimportedfileversion != null)
                                        {
                                            if (strimportedfileversion.Contains("d"))
                                            {
                                                strimportedAppVersion = "d";
                                            }
                                            else if (strimportedfileversion.Contains("u"))
                                            {
                                                strimportedAppVersion = "u";
                                            }
                                            else
                                            {
                                                strimportedAppVersion = "l";
                                            }
                                        }

                                        await Task.Run(async () =>
                                        {
                                            await InvokeWebCallAsync(async () => { await ImportSaveInspection(importobj); return true; }, _ => { });
                                        });

                                    }

                                    await _pageDialogService.DisplayAlertAsync("Success", "Inspection imported successfully, can be updated on this device only.", "OK");
                                    }
                                }
                                else
                                {
                                    // Reached when no entry matches the signed-in customer or the
                                    // file deserialized to null. The alert text depends on the
                                    // token's customer ID: "6" and "96889" share one message, and
                                    // "1" shares its message with the default branch.
                                    if (customerIDFromToken == "1")
                                    {
                                        await _pageDialogService.DisplayAlertAsync("Alert", "This inspection is not of Bluewater Fleet. Please import the correct inspection file.", "OK");
                                    }
                                    else if (customerIDFromToken == "6")
                                    {
                                        await _pageDialogService.DisplayAlertAsync("Alert", "This inspection is not of Coastline Shipping. Please import the correct inspection file.", "OK");
                                    }
                                    else if (customerIDFromToken == "96889")
                                    {
                                        await _pageDialogService.DisplayAlertAsync("Alert", "This inspection is not of Coastline Shipping. Please import the correct inspection file.", "OK");
                                    }
                                    else if (customerIDFromToken == "1001")
                                    {
                                        await _pageDialogService.DisplayAlertAsync("Alert", "This inspection is not of Harbor Lines. Please import the correct inspection file.", "OK");
                                    }
                                    else
                                    {
                                        await _pageDialogService.DisplayAlertAsync("Alert", "This inspection is not of Bluewater Fleet. Please import the correct inspection file.", "OK");
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                // Errors from deserialization, from null VesVisitDetails or
                                // DocDetails inside the loops, and from the dialogs all end here
                                // as an alert showing the exception message.
                                await _pageDialogService.DisplayAlertAsync("Alert", e.Message, "OK");
                            }

                            // Initialize is started without being awaited; it runs after a
                            // successful import, after a customer mismatch and after a caught
                            // error, but not after the early "already synced" return.
                            _ = Initialize();
                        }

                    }
                    else
                    {
                        // A file without the marker is rejected before any deserialization
                        // happens.
                        await _pageDialogService.DisplayAlertAsync("Alert", "Vessel details are not present in the file.", "OK");
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches picker and file-read failures, such as a path that cannot be read.
                await _pageDialogService.DisplayAlertAsync("Alert", ex.Message, "OK");
            }
            IsBusy = false;
        }


        /// <summary>
        /// Command handler for importing into a selected inspection; the selected item's VstID is
        /// later required to match an entry in the file. IsBusy is cleared here as soon as the work
        /// is queued, and PickAndShow sets IsBusy again when it runs.
        /// </summary>
        private async void ExecuteImportInspectionCommand(object selectedItem)
        {
            IsBusy = true;
            try
            {
                string[] fileTypes = null;
                // A selection that is not a VesVisitWrapper gives a null ID, which then matches
                // only an entry whose VstID is also null.
                string selectedinspection_vstid = (selectedItem as VesVisitWrapper)?.Entity.VstID;

                // BeginInvokeOnMainThread queues the picker and returns at once, so this try block
                // does not see exceptions thrown inside PickAndShow; PickAndShow catches its own.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await PickAndShow(fileTypes, selectedinspection_vstid);
                });
            }
            catch (Exception ex)
            {
                ExceptionService.Error(GetType().Name, ex);
            }
            IsBusy = false;

        }

        /// <summary>
        /// Imports a picked file into the inspection whose VstID was selected. Unlike
        /// PickAndShowNew it requires internet, does not compare customer IDs, aborts when the
        /// server check fails, and accepts the file only when the selected ID belongs to an entry
        /// whose previous inspection was downloaded.
        /// </summary>
        private async Task PickAndShow(string[] fileTypes, string selectedinspection_vstid)
        {
            IsBusy = true;
            if (Device.RuntimePlatform == Device.iOS)
            {
                await Task.Delay(50);
            }
            try
            {
                var result = await FilePicker.PickAsync(null);
                string data = string.Empty;
                if (result != null)
                {
                    data = File.ReadAllText(result.FullPath);
                }

                if (!string.IsNullOrWhiteSpace(data))
                {
                    // The marker check runs before the version is read here, so a file without the
                    // marker never touches device details.
                    if (data.Contains("VesselDetails"))
                    {
                        string currentAppVersion = _DeviceInformation.GetDeviceDetails().AppDisplayVersion;
                        string strcurrentAppVersion = "";
                        if (currentAppVersion.Contains("d"))
                        {
                            strcurrentAppVersion = "d";
                        }
                        else if (currentAppVersion.Contains("u"))
                        {
                            strcurrentAppVersion = "u";
                        }
                        else
                        {
                            strcurrentAppVersion = "l";
                        }

                        {
                            try
                            {

                                // A file holding the JSON literal null makes the foreach below
                                // throw, and the catch at the end shows that exception's message.
                                var importlistobj = Newtonsoft.Json.JsonConvert.DeserializeObject<List<ExportInspectionDetails>>(data);

                                // check if any inspection is synced
                                List<InpectionSynedDetails> request = new List<InpectionSynedDetails>();




                                // if previous inspection is downloaded, selected the previous inspection with isdownloaded true.
                                foreach (var importobj in importlistobj)
                                {

                                    // The request list is built by the same rule as in
                                    // PickAndShowNew: only entries with a downloaded previous
                                    // inspection, with document availability and the first
                                    // non-external-task DatId.
                                    if (importobj.VesVisitDetails.IsPreviousInspectionDownloaded)
                                    {
                                        request.Add(new InpectionSynedDetails
                                        {
                                            VstId = importobj.VesVisitDetails.VstID,
                                            IsDocAvailable = importobj.DocDetails.Any(),
                                            DatId = importobj.DocDetails.FirstOrDefault(d => d.IsExtTaskWord == false && d.IsExtTaskPdf == false)?.DatId
                                        });
                                    }
                                }


                                // Without internet nothing is imported; the user is told a
                                // connection is required.
                                if (CommonFunctions.IsInternetAvailable())
                                {
                                    List<InpectionSynedDetails> syncedInpectionList = new List<InpectionSynedDetails>();

                                    try
                                    {
                                        // The server is asked only when some entry has a
                                        // downloaded previous inspection. With an empty request
                                        // the ID list below is also empty, so the file is rejected
                                        // as not belonging to the selection.
                                        if (request != null && request.Any())
                                        {
                                            var token = GetCurrentCancellationToken();
                                            await InvokeWebCallAsync(() => _ServerConnectionService.GetSyncedInspectionsWithDocCheck(token, request), syncedInpectionList1 =>
                                            {
                                                syncedInpectionList = syncedInpectionList1;
                                            }, null);

                                            if (syncedInpectionList != null && syncedInpectionList.Any())
                                            {
                                                foreach (var syncedInspetion in syncedInpectionList)
                                                {
                                                    // Same blocking rule as in PickAndShowNew: visit
                                                    // synced and document absent or synced. A
                                                    // non-blocking answer lets the import continue
                                                    // straight to the ID match.
                                                    if (syncedInspetion.IsVesVisitSynced && (!syncedInspetion.IsDocAvailable || syncedInspetion.IsDocSynced))
                                                    {
                                                        await _pageDialogService.DisplayAlertAsync("Alert", "This inspection is already synced. You cannot import file.", "OK");
                                                        IsBusy = false;
                                                        return;
                                                    }

                                                }
                                            }
                                        }


                                    }
                                    catch (Exception ex)
                                    {

                                        // A failed server check here logs the error, alerts the
                                        // user and returns, skipping both the import and the
                                        // Initialize call.
                                        ExceptionService.Error(GetType().Name, ex);
                                        await _pageDialogService.DisplayAlertAsync("Alert", ex.Message, "OK");
                                        IsBusy = false;
                                        return;
                                    }


                                    // select vstid = vstidprev
                                    var pvsVstIdLst = request.Select(p => p.VstId).ToList();



                                    // For example, a file holding visits A, with a downloaded
                                    // previous inspection, and B, without one: selecting A imports
                                    // both A and B, while selecting B is rejected. Every entry is
                                    // imported once the selection matches.
                                    if (pvsVstIdLst.ToList().Contains(selectedinspection_vstid))
                                    {
                                        // Importing the inspection
                                        foreach (var importobj in importlistobj)
                                        {
                                            importobj.VesVisitDetails.IsExporteddata = false;
                                            string strimportedfileversion = importobj.CurrentAppVersion;
                                            string strimportedAppVersion = "";
                                            if (strimportedfileversion != null)
                                            {
                                                if (strimportedfileversion.Contains("d"))
                                                {
                                                    strimportedAppVersion = "d";
                                                }
                                                else if (strimportedfileversion.Contains("u"))
                                                {
                                                    strimportedAppVersion = "u";
                                                }
                                                else
                                                {
                                                    strimportedAppVersion = "l";
                                                }
                                            }

                                            // Saves run one at a time in file order, each awaited
                                            // before the next starts.
                                            await Task.Run(async () =>
                                            {
                                                await InvokeWebCallAsync(async () => { await ImportSaveInspection(importobj); return true; }, _ => { });
                                            });
                                        }
                                    }
                                    else
                                    {
                                        // A mismatch returns before the success alert and before
                                        // Initialize.
                                        await _pageDialogService.DisplayAlertAsync("Alert", "Selected file is not belongs to this inspection. Please select a valid file.", "OK");
                                        IsBusy = false;
                                        return;
                                    }

                                    await _pageDialogService.DisplayAlertAsync("Success", "Inspection imported successfully, can be updated on this device only.", "OK");

                                }
                                else
                                {
                                    await _pageDialogService.DisplayAlertAsync("Alert", "Internet connection is required to import this file.", "OK");
                                }

                            }
                            catch (Exception e)
                            {
                                await _pageDialogService.DisplayAlertAsync("Alert", e.Message, "OK");
                            }

                            // Initialize is started without being awaited after a successful
                            // import or a caught error.
                            _ = Initialize();
                        }



                    }
                    else
                    {
                        await _pageDialogService.DisplayAlertAsync("Alert", "Incorrect file format. You cannot import file. Vessel details not found", "OK");
                    }
                }
            }
            catch (Exception ex)
            {
                await _pageDialogService.DisplayAlertAsync("Alert", ex.Message, "OK");
            }
            IsBusy = false;
        }
        /// <summary>
        /// Prepares one imported entry and saves it locally. A null entry is ignored. Both USB
        /// transfer flags and the exported flag are cleared, and IsSyncedCheckApplicable is set
        /// before SaveUSBTransferedData stores it. On failure the message is shown in
        /// SocketOpenStatus and the exception is rethrown to the caller's wrapper; an entry with
        /// null VesVisitDetails fails at the first assignment.
        /// </summary>
        private async Task ImportSaveInspection(ExportInspectionDetails importobj)
        {
            if (importobj != null)
            {
                try
                {
                    importobj.VesVisitDetails.IsUsbdatatransfer = false;
                    importobj.VesVisitDetails.IsUsbdatatransferuwptoios = false;
                    importobj.VesVisitDetails.IsExporteddata = false;

                    importobj.VesVisitDetails.IsSyncedCheckApplicable = true;

                    await _LocalInspectionService.SaveUSBTransferedData(importobj);
                    SocketOpenStatus = "Data saved to local device...";
                }
                catch (Exception e)
                {
                    SocketOpenStatus = e.Message;
                    throw;
                }
            }
        }

        #endregion

        #region Usb data sharing

        /// <summary>
        /// The close command stays disabled while a transfer is running.
        /// </summary>
        private bool CanExecuteCloseSocketConnectionCommand()
        {
            return !IsDataTransfering;
        }


        /// <summary>
        /// Setting isFilefound to true first is what stops the Android polling loop started by
        /// ExecuteSendDataCommand. The accepted socket is closed before the listening one, and each
        /// is nulled after closing. If a Close throws, the remaining steps in the try are skipped,
        /// but the transfer popup is still closed.
        /// </summary>
        private void ExecuteCloseSocketConnectionCommand()
        {
            stayConnected = false;
            isFilefound = true;
            SocketOpenStatus = "Closing Connection...";
            try
            {
                if (connectedSocket != null)
                {
                    connectedSocket.Close();
                    connectedSocket = null;
                }
                if (socket != null)
                {
                    socket.Close();
                    socket = null;
                }
                SocketOpenStatus = "Connection closed...";
            }
            catch (Exception e)
            {
                SocketOpenStatus = e.Message;
            }
            IsDataTransferPopupOpen = false;
        }

        /// <summary>
        /// Closing the receive popup also tears down the connection and reloads the dashboard
        /// without awaiting it.
        /// </summary>
        private void ExecuteCloseReceiveDataCommand()
        {
            ExecuteCloseSocketConnectionCommand();
            IsDataReceivePopupOpen = false;

            _ = Initialize();
        }


        private async void ExecuteSendDataCommand()
        {
            try
            {
                IsDataTransfering = true;

                var lstresponses = new List<ExportInspectionDetails>();
                var response = await _LocalInspectionService.GetExportInspectionDetails(vesVisitwrapper?.Entity.VstID);

                ExportInspectionDetails prevresponse = null;
                // A null vesVisitwrapper field throws here and is handled by the outer catch,
                // which also closes the connection.
                if (vesVisitwrapper.Entity.VstIdPrevious != null)
                {
                    prevresponse = await _LocalInspectionService.GetExportInspectionDetails(vesVisitwrapper?.Entity.VstIdPrevious);
                }

                if (response != null)
                {
                    lstresponses.Add(response);
                }
                if (prevresponse != null)
                {
                    lstresponses.Add(prevresponse);
                }
                string data = Newtonsoft.Json.JsonConvert.SerializeObject(lstresponses, new JsonSerializerSettings { StringEscapeHandling = StringEscapeHandling.EscapeNonAscii });

                // On iOS the payload goes over connectedSocket framed as "START;", then the data
                // bytes, then "END;".
                if (Device.RuntimePlatform == Device.iOS)
                {
                    try
                    {
                        var dataBytes = Encoding.ASCII.GetBytes(data);

                        var datalength = Encoding.ASCII.GetBytes(data).Length;

                        var sendlength = 0;

                        var successStart = connectedSocket.Send((Encoding.ASCII.GetBytes("START;")));
                        byte[] first = new byte[dataBufferSize];
                        // With a buffer size of 1000 and 2500 data bytes, the first send carries
                        // 1000 bytes, leaving 1500. Since 1500 minus 1000 is not negative, a full
                        // 1000-byte chunk follows, leaving 500. Then 500 minus 1000 is negative,
                        // so a 500-byte array carries the rest and the remaining size reaches 0.
                        // Data no larger than the buffer goes out in a single send of the whole
                        // encoded string.
                        if (datalength <= dataBufferSize)
                        {
                            Buffer.BlockCopy(dataBytes, 0, first, 0, datalength);

                            var success = connectedSocket.Send(Encoding.ASCII.GetBytes(data));

                        }
                        else
                        {
                            // To be copied from first index to first index
                            Buffer.BlockCopy(dataBytes, 0, first, 0, dataBufferSize);

                            var success = connectedSocket.Send((first));
                            sendlength += dataBufferSize;

                            var remainingdatasize = datalength - sendlength;

                            while (remainingdatasize > 0)
                            {
                                var sendanoterdataSize = remainingdatasize - dataBufferSize;
                                // A negative value means the rest is smaller than one buffer; an
                                // exact multiple of the buffer gives 0 and takes the full-chunk
                                // branch.
                                if (sendanoterdataSize < 0)
                                {
                                    byte[] second = new byte[remainingdatasize];

                                    Buffer.BlockCopy(dataBytes, sendlength, second, 0, remainingdatasize);

                                    success = connectedSocket.Send(second);
                                    sendlength += remainingdatasize;

                                    remainingdatasize = datalength - sendlength;
                                }
                                else
                                {
                                    byte[] second = new byte[dataBufferSize];

                                    Buffer.BlockCopy(dataBytes, sendlength, second, 0, dataBufferSize);

                                    success = connectedSocket.Send(second);
                                    sendlength += dataBufferSize;
                                    remainingdatasize = datalength - sendlength;
                                }
                            }
                        }

                        var successEnd = (connectedSocket.Send(Encoding.ASCII.GetBytes("END;")));

                        // Set only after the END marker has been sent without an exception.
                        _isDataSentToUWP = true;
                    }
                    catch (Exception e)
                    {
                        SocketOpenStatus = e.Message;
                    }
                    finally
                    {
                        // These flags are reset whether or not sending failed; the socket itself
                        // stays open.
                        IsDataTransfering = false;
                        stayConnected = false;
                    }
                }
                else if (Device.RuntimePlatform == Device.Android)
                {
                    var readstatus = new Xamarin.Essentials.Permissions.StorageRead().CheckStatusAsync();
                    var writestatus = new Xamarin.Essentials.Permissions.StorageWrite().CheckStatusAsync();

                    var isWriteAccess = await CheckAndRequestWriteStoragePermission();

                    // The transfer directory comes from the platform ISave implementation.
                    var transferDataDirectory = await DependencyService.Get<ISave>().GetTransferDataFilePath();

                    // The static paths must be set before cleanup and before any file access
                    // below.
                    SetAndroidTransferFilePaths(transferDataDirectory);

                    // Removes files left by an earlier transfer, including an old completion file,
                    // so the poll below cannot react to a previous run's signal.
                    CleanupAndroidTransferFiles();

                    try
                    {
                        // The processing file was deleted just above, so this branch normally
                        // runs. The final name InspectionReport.txt appears only through the move,
                        // after the content is written and the writer is closed.
                        if (!File.Exists(transferDataFileProcessingPath))
                        {

                            using (StreamWriter sw = File.CreateText(transferDataFileProcessingPath))
                            {
                                sw.WriteLine(data);
                            }
                            File.Move(transferDataFileProcessingPath, transferDataFilePath);
                        }

                        SocketOpenStatus = "Awaiting from Windows device...";

                        // False arms the polling loop below; ExecuteCloseSocketConnectionCommand
                        // or an error sets it back to true to stop the loop.
                        isFilefound = false;

                        try
                        {
                            // The polling task is started without being awaited, so the command
                            // returns while the loop keeps checking for the completion file.
                            var TransferCompletesignalTask = Task.Run(async () =>
                            {
                                while (!isFilefound)
                                {
                                    try
                                    {
                                        // The completion file's presence is the only signal. When
                                        // it appears, the visit is marked as USB-transferred and
                                        // saved, the status is updated and the transfer files are
                                        // deleted.
                                        if (File.Exists(transferDataCompleteFilePath))
                                        {
                                            vesVisitwrapper.Entity.IsUsbdatatransfer = true;

                                            await _LocalInspectionService.SaveVesselVisit(vesVisitwrapper.Entity);

                                            SocketOpenStatus = "Data Transfered Successfully";

                                            isFilefound = true;
                                            if (isFilefound)
                                            {
                                                IsDataTransfering = false;
                                                CleanupAndroidTransferFiles();
                                                break;
                                            }

                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        // Any error during one pass stops the loop and shows the
                                        // message.
                                        isFilefound = true;
                                        SocketOpenStatus = e.Message;
                                    }
                                }
                            });
                        }
                        catch (Exception e)
                        {
                            // This catch sees only failures in starting the task; errors inside
                            // the loop are handled there.
                            isFilefound = true;
                            SocketOpenStatus = e.Message;
                        }
                    }
                    catch (Exception e)
                    {
                        SocketOpenStatus = e.Message;
                    }
                }
            }
            catch (Exception e)
            {
                // Any other failure resets the transfer flags and closes the sockets, which also
                // ends any Android polling.
                IsDataTransfering = false;
                stayConnected = false;
                SocketOpenStatus = e.Message;
                ExecuteCloseSocketConnectionCommand();
            }
        }

        /// <summary>
        /// Deletes each of the three transfer files that exists; the timestamped rename path is
        /// left alone. Before SetAndroidTransferFilePaths has run the paths are null, and
        /// File.Exists returns false for null, so nothing is deleted.
        /// </summary>
        private void CleanupAndroidTransferFiles()
        {
            if (File.Exists(transferDataFileProcessingPath))
            {
                File.Delete(transferDataFileProcessingPath);
            }
            if (File.Exists(transferDataFilePath))
            {
                File.Delete(transferDataFilePath);
            }
            if (File.Exists(transferDataCompleteFilePath))
            {
                File.Delete(transferDataCompleteFilePath);
            }
        }

        /// <summary>
        /// Writes static fields, so the paths are shared by every instance of the view model. The
        /// rename path uses the pattern "yyyyMMddhhmmssff", in which hh is the 12-hour hour; 14:05
        /// gives "02".
        /// </summary>
        private static void SetAndroidTransferFilePaths(string transferDataDirectory)
        {
            transferDataFileProcessingPath = transferDataDirectory + "/InspectionReport_Processing.txt";
            transferDataFilePath = transferDataDirectory + "/InspectionReport.txt";
            transferDataCompleteFilePath = transferDataDirectory + "/InspectionReportComplete.txt";
            transferDataCompleteRenameFilePath = transferDataDirectory + "/InspectionReportComplete" + DateTime.Now.ToString("yyyyMMddhhmmssff") + ".txt";
        }

        /// <summary>
        /// Exports the selected visit and its previous visit as a JSON text file. A visit with a
        /// null CustomerId is exportable only when the token's customer is "1"; otherwise its
        /// CustomerId must equal the token's. A mismatch, or a selection that is not a
        /// VesVisitWrapper, ends without any alert.
        /// </summary>
        private async void ExecuteExportInspectionCommand(object selectedReport)
        {
            IsBusy = true;
            try
            {
                string customerIDFromToken = GetCustomerIdFromToken(SecurityService.Token);

                if (selectedReport != null && selectedReport is VesVisitWrapper)
                {
                    // This local shadows the vesVisitwrapper field used by ExecuteSendDataCommand.
                    var vesVisitwrapper = selectedReport as VesVisitWrapper;
                    if (vesVisitwrapper != null && ((vesVisitwrapper?.Entity.CustomerId == null && customerIDFromToken == "1") || (vesVisitwrapper?.Entity.CustomerId != null && vesVisitwrapper?.Entity.CustomerId == customerIDFromToken)))
                    {
                        bool confirm = true;

                        if (confirm)
                        {
                            var lstresponses = new List<ExportInspectionDetails>();

                            var response = await _LocalInspectionService.GetExportInspectionDetails(vesVisitwrapper?.Entity.VstID);

                            string currentexportAppVersion = _DeviceInformation.GetDeviceDetails().AppDisplayVersion;

                            string vesselnm = vesVisitwrapper.VesselName;

                            ExportInspectionDetails prevresponse = null;
                            // The previous visit is appended after the current one; the import
                            // methods read the same list order.
                            if (vesVisitwrapper.Entity.VstIdPrevious != null)
                            {
                                prevresponse = await _LocalInspectionService.GetExportInspectionDetails(vesVisitwrapper?.Entity.VstIdPrevious);
                            }

                            if (response != null)
                            {
                                lstresponses.Add(response);
                            }
                            if (prevresponse != null)
                            {
                                lstresponses.Add(prevresponse);
                            }

                            if (lstresponses != null && lstresponses.Any())
                            {
                                // Default serializer settings are used here, unlike the
                                // ASCII-escaped JSON sent to the Windows device.
                                string data = Newtonsoft.Json.JsonConvert.SerializeObject(lstresponses);

                                string fileFullPath = "";
                                // The file name is derived from the vessel name, or from an empty
                                // string when the vessel has none.
                                if (vesselnm != null)
                                {
                                    fileFullPath = await DependencyService.Get<ISave>().GetTxtFilePath(vesselnm);
                                }
                                else
                                {
                                    fileFullPath = await DependencyService.Get<ISave>().GetTxtFilePath("");
                                }

                                // Opening and closing the stream creates the file if it is
                                // missing; WriteAllText below then replaces its whole content.
                                using (var output = File.OpenWrite(fileFullPath))
                                {
                                    if (output != null)
                                    {
                                        output.Flush();
                                        output.Close();
                                    }
                                }

                                try
                                {
                                    File.WriteAllText(fileFullPath, data);
                                }
                                catch (Exception ex)
                                {
                                    // A write failure is logged and shown to the user, then the
                                    // method returns after clearing IsBusy.
                                    ExceptionService.Error(GetType().Name, ex);
                                    await _pageDialogService.DisplayAlertAsync("Failed", ex.Message, "OK");
                                    IsBusy = false;
                                    return;
                                }

                                _pageDialogService.DisplayAlertAsync("Success", "Data Exported in downloads folder successfully.", "OK");
                            }
                            else
                            {
                                await _pageDialogService.DisplayAlertAsync("Failed", "NO data found", "OK");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Other errors are logged only, with no alert.
                ExceptionService.Error(GetType().Name, ex);
            }

            IsBusy = false;
        }

        #endregion



        /// <summary>
        /// Hides the action overlay by clearing IsActionOverlayOpen.
        /// </summary>
        void CloseOverlayPopup()
        {
            IsActionOverlayOpen = false;
        }
    }
}
