/*
 * Imports inspection records into local storage by two routes: a TCP listener on iOS that takes a
 * JSON payload framed by "START;" and "END;" from a Windows peer, and a file picker that reads a
 * JSON file of the same shape. The socket route shares the fields socket, connectedSocket,
 * stayConnected, skipdata and receivedDataStr between the import command, the accept callback and
 * a background receive loop, and reports each step through SocketOpenStatus. Both file routes
 * deserialize a list of ExportInspectionDetails, ask the server when online which entries are
 * already synced, and save entries through SaveUSBTransferedData before refreshing with
 * Initialize. The close commands clear stayConnected and close both sockets, which ends the loop.
 */
using Acr.UserDialogs;
using Inspection.Management.Common;
using Inspection.Management.Models.Entities.Dbo;
using Inspection.Management.Model.Entities.Shared;
using Inspection.Management.Models.Entities.Wrappers;
using Inspection.Management.Services;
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
using Telerik.XamarinForms.DataGrid;
using Xamarin.Essentials;
using Xamarin.Forms;
using iMobileDevice;
using iMobileDevice.iDevice;
using System.Net;
using System.Text;
using System.Runtime.CompilerServices;
using System.Net.Sockets;

using Inspection.Management.Model.Entities.API_Contacts;

namespace Inspection.Management.ViewModels
{
    public partial class DashBoardViewModel : BaseViewModel
    {
        /// <summary>
        /// Does anything only when the runtime platform is iOS; the obj argument is not read. The
        /// listener is set up synchronously, then BeginAccept returns at once, so the command
        /// finishes while still waiting for a peer and all later work happens in callbacks and a
        /// background task.
        /// </summary>
        private async void ExecuteImportiostouwpInspcCommand(VesVisitWrapper obj)
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                // The receive popup is opened before the socket work so the SocketOpenStatus
                // messages set below are visible while the listener starts.
                this.IsDataReceivePopupOpen = true;
                try
                {
                    try
                    {

                        this.SocketOpenStatus = "Opening Connection...";
                        // Binds to IPAddress.Loopback on portid, so only connections that arrive
                        // on the loopback interface reach this listener; Listen(100) allows up to
                        // 100 pending connections in the backlog.
                        this.socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                        this.socket.Bind(new IPEndPoint(IPAddress.Loopback, this.portid));
                        this.SocketOpenStatus = "Started Connection...";
                        this.socket.Listen(100);
                        this.SocketOpenStatus = string.Format("Started Listninig to port{0}...", this.portid);
                    }
                    catch (Exception ex)
                    {
                        // Any setup failure closes whatever sockets this view model still holds
                        // and retries the same bind once; a failure on the retry propagates to the
                        // outer catch, which only shows its message.
                        try
                        {

                            this.connectedSocket?.Close();
                            this.connectedSocket = null;
                            this.socket?.Close();
                            this.socket = null;
                        }
                        catch (Exception exp)
                        {
                            this.SocketOpenStatus = exp.Message;
                        }
                        this.socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                        this.socket.Bind(new IPEndPoint(IPAddress.Loopback, this.portid));
                        this.SocketOpenStatus = "Started Connection...";
                        this.socket.Listen(100);
                        this.SocketOpenStatus = string.Format("Started Listninig to port{0}...", this.portid);

                    }
                    this.SocketOpenStatus = string.Format("Awaiting from Windows device....");
                    // stayConnected is set before the accept so the loop starts in the running
                    // state, and receivedDataStr is emptied so text left from an earlier transfer
                    // is not prepended to this one.
                    stayConnected = true;
                    this.receivedDataStr = string.Empty;
                    // BeginAccept takes a single connection and is not re-armed afterwards, so a
                    // second transfer needs the command run again. The listener is passed as the
                    // state object so the callback can call EndAccept on it.
                    this.socket.BeginAccept((ar) =>
                    {
                        try
                        {
                            var client = (Socket)ar.AsyncState;
                            // The accepted socket is kept in a field so the close commands and the
                            // error paths can close it from outside this callback.
                            this.connectedSocket = client.EndAccept(ar);

                            // The receive loop runs on a thread-pool task so the accept callback
                            // can return. It ends when stayConnected is cleared, by "END;", by the
                            // close command, or when the connection closes or a read fails.
                            Task.Run(async () =>
                            {

                                try
                                {

                                    while (stayConnected)
                                    {
                                        try
                                        {
                                            uint receivedBytes = 0;
                                            // A fresh buffer per read means bytes from the
                                            // previous chunk never carry over; the unused tail
                                            // stays zero, which is why the text below is trimmed
                                            // of char.MinValue.
                                            byte[] _inboxBuffer = new byte[this.dataBufferSize];
                                            // The data is not handled in the ReceiveFromUWP
                                            // callback; EndReceive below is called on the same
                                            // IAsyncResult, which blocks this task until the read
                                            // completes or fails.
                                            IAsyncResult result = this.connectedSocket.BeginReceive(_inboxBuffer, 0, _inboxBuffer.Length, SocketFlags.None, new AsyncCallback(this.ReceiveFromUWP), this.connectedSocket);
                                            if (result != null)
                                            {
                                                try
                                                {
                                                    Socket socket = result.AsyncState as Socket;
                                                    // The return value is the byte count of this read;
                                                    // zero means the peer closed its side.
                                                    receivedBytes = (uint)socket.EndReceive(result);

                                                    if (receivedBytes != 0)
                                                    {
                                                        this.SocketOpenStatus = "Receiving Data...";
                                                        // The whole buffer is decoded, not just
                                                        // receivedBytes of it, so the string carries
                                                        // trailing NUL characters; with ASCII decoding any
                                                        // byte above 127 becomes '?'.
                                                        string dataStr = Encoding.ASCII.GetString(_inboxBuffer);
                                                        if (!string.IsNullOrWhiteSpace(dataStr))
                                                        {
                                                            // A marker is only recognised when a chunk holds
                                                            // exactly "START;" or "END;" once NULs are trimmed.
                                                            // skipdata keeps a "START;" chunk out of the payload;
                                                            // an "END;" chunk is added, so the text below ends
                                                            // with it and is saved.
                                                            if (dataStr.Trim(char.MinValue) == "START;")
                                                            {
                                                                // The flag keeps only this chunk out of the payload,
                                                                // since it is cleared again after every non-empty
                                                                // read.
                                                                this.skipdata = true;
                                                            }
                                                            else if (dataStr.Trim(char.MinValue) == "END;")
                                                            {
                                                                // The loop exits after this iteration even if the
                                                                // accumulated text does not parse.
                                                                stayConnected = false;
                                                            }
                                                            if (!this.skipdata)
                                                            {
                                                                dataStr = dataStr.Trim(char.MinValue);
                                                                // Chunks are appended in arrival order. For example,
                                                                // reads of "[{...", "...}]" and "END;" leave
                                                                // receivedDataStr as "[{......}]END;", which passes
                                                                // the EndsWith check below.
                                                                this.receivedDataStr = this.receivedDataStr + dataStr;
                                                            }
                                                            // Parsing and saving run once the accumulated text
                                                            // ends with "END;".
                                                            if (!string.IsNullOrWhiteSpace(this.receivedDataStr) && this.receivedDataStr.Trim(char.MinValue).EndsWith("END;"))
                                                            {
                                                                stayConnected = false;
                                                                this.SocketOpenStatus = "Receiving Data...";
                                                                if (!stayConnected)
                                                                {
                                                                    if (!string.IsNullOrWhiteSpace(this.receivedDataStr))
                                                                    {
                                                                        this.receivedDataStr = this.receivedDataStr.TrimEnd(char.MinValue);
                                                                        // This catches a "START;" that arrived in the same
                                                                        // chunk as data, where skipdata did not apply;
                                                                        // Replace removes every occurrence in the text, not
                                                                        // only the leading one.
                                                                        if (this.receivedDataStr.StartsWith("START;"))
                                                                        {
                                                                            this.receivedDataStr = this.receivedDataStr.Replace("START;", "");
                                                                        }
                                                                        if (this.receivedDataStr.Trim(char.MinValue).EndsWith("END;"))
                                                                        {
                                                                            // Like the start marker, Replace strips every "END;"
                                                                            // in the text, leaving only the JSON for the parser.
                                                                            this.receivedDataStr = this.receivedDataStr.Replace("END;", "");
                                                                        }
                                                                        this.receivedDataStr = this.receivedDataStr.Trim(char.MinValue);
                                                                    }
                                                                    this.SocketOpenStatus = "Received Data Successfully. Saving locally....";
                                                                    if (!string.IsNullOrWhiteSpace(this.receivedDataStr))
                                                                    {
                                                                        try
                                                                        {

                                                                            // The payload must be a JSON array of
                                                                            // ExportInspectionDetails; text that does not parse
                                                                            // throws into the catch below, which writes the
                                                                            // message to the error file and shows it as the
                                                                            // status.
                                                                            var importlistobj = JsonConvert.DeserializeObject<List<ExportInspectionDetails>>(this.receivedDataStr);
                                                                            if (importlistobj != null && importlistobj.Any())
                                                                            {
                                                                                foreach (var importobj in importlistobj)
                                                                                {
                                                                                    if (importobj.VesVisitDetails != null)
                                                                                    {
                                                                                        // These flags are cleared here and cleared again in
                                                                                        // ImportSaveInspection, which also sets
                                                                                        // IsSyncedCheckApplicable before saving.
                                                                                        importobj.VesVisitDetails.IsUsbdatatransferuwptoios = false;
                                                                                        importobj.VesVisitDetails.IsUsbdatatransfer = false;
                                                                                        importobj.VesVisitDetails.IsExporteddata = false;
                                                                                        if (string.IsNullOrWhiteSpace(importobj.VesVisitDetails.VstIdPrevious))
                                                                                        {
                                                                                            // Records the VstID of an entry with no
                                                                                            // VstIdPrevious; when several entries qualify, the
                                                                                            // last one in list order wins.
                                                                                            this._usbTransferedVstID = importobj.VesVisitDetails.VstID;
                                                                                        }
                                                                                    }
                                                                                    // Entries are saved one at a time in list order;
                                                                                    // ImportSaveInspection catches its own failures, so
                                                                                    // one failed entry does not stop the rest.
                                                                                    await this.ImportSaveInspection(importobj);
                                                                                }
                                                                            }
                                                                            else
                                                                            {

                                                                                SocketOpenStatus = "Not properly transfered";
                                                                            }
                                                                        }
                                                                        catch (Exception ex)
                                                                        {
                                                                            WriteErrorToFile(ex.Message);
                                                                            this.SocketOpenStatus = ex.Message;
                                                                        }
                                                                        // Set once the end marker has been processed,
                                                                        // whether or not parsing or saving succeeded.
                                                                        this.isSyncedUsingUsb = true;
                                                                        try
                                                                        {
                                                                            // Only the accepted connection is closed after a
                                                                            // complete payload; the listening socket stays open
                                                                            // until a close command runs.
                                                                            this.connectedSocket?.Close();
                                                                            this.connectedSocket = null;
                                                                        }
                                                                        catch (Exception exp)
                                                                        {
                                                                            this.SocketOpenStatus = exp.Message;
                                                                        }

                                                                    }
                                                                }
                                                            }
                                                        }
                                                        // Reset after every non-empty read so that only the
                                                        // "START;" chunk itself is skipped.
                                                        this.skipdata = false;
                                                    }
                                                    else
                                                    {
                                                        // A zero-byte read means the sender closed the connection.
                                                        stayConnected = false;
                                                    }
                                                }
                                                catch (Exception exp)
                                                {
                                                    // A failed read ends the loop and drops the
                                                    // connection, while the listener itself is left
                                                    // open.
                                                    stayConnected = false;
                                                    try
                                                    {
                                                        this.connectedSocket?.Close();
                                                        this.connectedSocket = null;
                                                    }
                                                    catch (Exception ex1)
                                                    {
                                                        this.SocketOpenStatus = ex1.Message;
                                                    }
                                                    this.SocketOpenStatus = exp.Message;

                                                }
                                            }
                                        }
                                        catch (Exception e)
                                        {
                                            // An error raised while starting a read is only
                                            // reported; the loop tries again for as long as
                                            // stayConnected stays set.
                                            this.SocketOpenStatus = e.Message;
                                        }
                                    }
                                }
                                catch (Exception e)
                                {
                                    this.SocketOpenStatus = e.Message;
                                }
                            });

                        }
                        catch (Exception exp)
                        {
                            // EndAccept throws when the listener was closed before a peer
                            // connected, for example by the close command, and the error lands
                            // here.
                            try
                            {
                                this.connectedSocket?.Close();
                                this.connectedSocket = null;
                            }
                            catch (Exception ex1)
                            {
                                this.SocketOpenStatus = ex1.Message;
                            }
                            this.SocketOpenStatus = exp.Message;
                        }
                    }, this.socket);
                }
                catch (Exception ex)
                {
                    this.SocketOpenStatus = ex.Message;
                }
            }
        }
        /// <summary>
        /// Passed to BeginReceive as the completion callback; the body does nothing, and the bytes
        /// are taken through EndReceive in the loop instead.
        /// </summary>
        private void ReceiveFromUWP(IAsyncResult asyncResult)
        {
        }

        /// <summary>
        /// Starts listening until a device is plugged in.
        /// </summary>
        public void BeginListening()
        {
            // Subscribes _eventCallback to device events through the libimobiledevice iDevice API;
            // what happens when a device appears is handled by that callback, not here.
            try
            {
                this.SocketOpenStatus = "Searching Device...";
                var _iDeviceApi = LibiMobileDevice.Instance.iDevice;
                var _lockdownApi = LibiMobileDevice.Instance.Lockdown;

                // The API instance is kept in a field for use outside this method.
                this._iDeviceApi = _iDeviceApi;
                // new IntPtr() is IntPtr.Zero, so the subscription is registered with a zero
                // user-data pointer.
                UniqueUserId = new IntPtr();
                _iDeviceApi.idevice_event_subscribe(_eventCallback, UniqueUserId);
            }
            catch (Exception ex)
            {
                this.SocketOpenStatus = ex.Message;

            }
        }

        /// <summary>
        /// Imports a file without a selected inspection. At least one entry's CustomerId must equal the
        /// customer id taken from the token.
        /// </summary>
        private async Task PickAndShowNew(string[] fileTypes)
        {
            // IsBusy is cleared at the end of the method on every path except the early return for
            // an already synced inspection, which clears it there.
            IsBusy = true;
            if (Device.RuntimePlatform == Device.iOS)
            {
                await Task.Delay(50);
            }
            try
            {               
                // PickAsync(null) uses default options, so any file can be chosen and the
                // fileTypes argument is not consulted. A cancelled pick returns null, data stays
                // empty and the method ends with no alert.
                FileResult result = await FilePicker.PickAsync(null);
            
                string data = string.Empty;
                if (result != null)
                    data = File.ReadAllText(result.FullPath);
                if(!string.IsNullOrWhiteSpace(data))
                {
                    string currentAppVersion = _DeviceInformation.GetDeviceDetails().AppDisplayVersion;
                    string strcurrentAppVersion = "";
                    if (currentAppVersion.Contains("d"))
                        strcurrentAppVersion = "d";
                    else if (currentAppVersion.Contains("u"))
                        strcurrentAppVersion = "u";
                    else
                        strcurrentAppVersion = "l";
                    // A plain substring test on the raw text; the file only has to contain
                    // "VesselDetails" somewhere to go on to parsing.
                    if (data.Contains("VesselDetails"))
                    {
                        try
                        {
                            string customerIDFromToken = GetCustomerIdFromToken(SecurityService.Token);
                            // The customer check below accepts the whole list as soon as any entry
                            // matches, so entries carrying other CustomerId values are saved with
                            // it.
                            var importlistobj = JsonConvert.DeserializeObject<List<ExportInspectionDetails>>(data);
                            var request = new List<InpectionSynedDetails>();
                            //Check for only downloaded data, so that images can be downloaded and used in the offline mode.
                            if (importlistobj != null && importlistobj.Any(vessel => vessel.VesVisitDetails.CustomerId == customerIDFromToken))
                            {
                                foreach (var importobj in importlistobj)
                                {
                                    if (importobj.VesVisitDetails.IsPreviousInspectionDownloaded)
                                    {
                                        // IsDocAvailable is true when the entry has any documents,
                                        // and DatId comes from the first document whose
                                        // DatApiDownloadedYN is set, or null when none is.
                                        request.Add(new InpectionSynedDetails() { VstId = importobj.VesVisitDetails.VstID, IsDocAvailable = importobj.DocDetails.Any(), DatId = importobj.DocDetails.FirstOrDefault(doc => doc.DatApiDownloadedYN)?.DatId });
                                    }
                                }
                                // Records whether the online branch already saved the list, so the
                                // offline save below does not save it a second time.
                                bool isImported = false;
                                //If internet is avaiable and the request has the confirmation mainly Prev version and prev doc details.
                                if (CommonFunctions.IsInternetAvailable())
                                {
                                    List<InpectionSynedDetails> syncedInpectionList = null;
                                    try
                                    {
                                        var token = GetCurrentCancellationToken();
                                        // syncedInpectionList is assigned only through the result
                                        // callback, so it stays null when no list is delivered.
                                        // Here the request is sent even when no entry was marked
                                        // as downloaded.
                                        await InvokeWebCallAsync(async () => await _ServerConnectionService.GetSyncedInspectionsWithDocCheck(token, request), syncedList => syncedInpectionList = syncedList);
                                        if (syncedInpectionList != null && syncedInpectionList.Any())
                                        {
                                            foreach (var syncedInspetion in syncedInpectionList)
                                            {
                                                //Check first inspection is synced. If it is synced, check if that need doc sync or not.
                                                if (syncedInspetion.IsVesVisitSynced && (!syncedInspetion.IsDocAvailable || syncedInspetion.IsDocSynced))
                                                {
                                                    //It means both the inspection and documents are synced so that cannot sync.
                                                    await _pageDialogService.DisplayAlertAsync("Alert", "This inspection is already synced. You cannot import file.", "OK");
                                                    // The first fully synced entry aborts the whole
                                                    // import, so nothing from the file is saved.
                                                    IsBusy = false;
                                                    return;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Saving happens here only when the server returned no
                                            // list or an empty one; each save runs on a
                                            // thread-pool task and is awaited before the next.
                                            foreach (var importobj in importlistobj)
                                            {
                                                importobj.VesVisitDetails.IsExporteddata = false;
                                                await Task.Run(async () => await _LocalInspectionService.SaveUSBTransferedData(importobj));
                                            }
                                            
                                            await _pageDialogService.DisplayAlertAsync("Success",
                                         "Inspection imported successfully, can be updated on this device only.",
                                         "OK");
                                            isImported = true;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // A failed web call is logged, and because isImported is
                                        // still false the list is then saved by the block below.
                                        ExceptionService.Error(this.GetType().Name, ex, true, null, "Error");
                                    }
                                }
                                // Reached when offline, when the web call threw, or when the
                                // server listed entries but none was fully synced. For example, a
                                // returned entry with IsVesVisitSynced true, IsDocAvailable true
                                // and IsDocSynced false does not block, so the file is saved here.
                                if (!isImported)
                                {
                                foreach (var importobj in importlistobj)
                                {
                                    importobj.VesVisitDetails.IsExporteddata = false;
                                    await Task.Run(async () => await _LocalInspectionService.SaveUSBTransferedData(importobj));
                                }
                                await _pageDialogService.DisplayAlertAsync("Success",
                                          "Inspection imported successfully, can be updated on this device only.",
                                          "OK");
                                }
                            }
                            else
                            {
                                // The rejection text depends on the customer id from the token:
                                // ids "6" and "96889" share one message, and any id not listed
                                // gets the same message as "1".
                                if (customerIDFromToken == "1")
                                    await _pageDialogService.DisplayAlertAsync("Alert",
                                             "This inspection is not of Evrato. Please import the correct inspection file.",
                                             "OK");
                                else if (customerIDFromToken == "6")
                                    await _pageDialogService.DisplayAlertAsync("Alert",
                                             "This inspection is not of Bluewave Marine. Please import the correct inspection file.",
                                             "OK");
                                else if (customerIDFromToken == "96889")
                                    await _pageDialogService.DisplayAlertAsync("Alert",
                                             "This inspection is not of Bluewave Marine. Please import the correct inspection file.",
                                             "OK");
                                else if (customerIDFromToken == "1001")
                                    await _pageDialogService.DisplayAlertAsync("Alert",
                                             "This inspection is not of TALVILIX. Please import the correct inspection file.",
                                             "OK");
                                else
                                    await _pageDialogService.DisplayAlertAsync("Alert",
                                             "This inspection is not of Evrato. Please import the correct inspection file.",
                                             "OK");

                            }
                        }
                        catch (Exception ex)
                        {
                            // Errors from parsing, the customer lookup or saving are shown as an
                            // alert, and the dashboard refresh below still runs.
                            await _pageDialogService.DisplayAlertAsync("Alert",
                                  ex.Message,
                                  "OK");
                        }

                        // Initialize is started without being awaited, so IsBusy is cleared before
                        // the refresh finishes.
                        _ = Initialize();
                    }
                    else
                    {

                        await _pageDialogService.DisplayAlertAsync("Alert",
                                          "Vessel details are not present in the file.",
                                          "OK");

                    }
                }
            }
            catch (Exception ex)
            {
                await _pageDialogService.DisplayAlertAsync("Alert",
                    ex.Message,
          "OK");
            }
            IsBusy = false;
        }

        /// <summary>
        /// The selected item is expected to be a VesVisitWrapper; anything else gives a null VstID,
        /// which PickAndShow then rejects. PickAndShow is posted to the main thread without
        /// awaiting, so IsBusy is cleared below before the picker opens, and PickAndShow sets it
        /// again itself.
        /// </summary>
        private async void ExecuteImportInspectionCommand(object selectedItem)
        {
            IsBusy = true;

            try
            {
                string[] fileTypes = null;

                string selectedinspection_vstid = (selectedItem as VesVisitWrapper)?.Entity.VstID;
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await PickAndShow(fileTypes, selectedinspection_vstid);
                });
            }
            catch (Exception ex)
            {
                ExceptionService.Error(this.GetType().Name, ex, true, null, "Error");
            }
            IsBusy = false;
        }

        /// <summary>
        /// Unlike PickAndShowNew this path has no customer check, requires an internet connection,
        /// and accepts a file only when it holds the selected inspection among its downloaded
        /// entries.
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
                FileResult result = await FilePicker.PickAsync(null);
                string data = string.Empty;
                if (result != null)
                    data = File.ReadAllText(result.FullPath);
                if (!string.IsNullOrWhiteSpace(data))
                {
                    if (data.Contains("VesselDetails"))
                    {
                        string currentAppVersion = _DeviceInformation.GetDeviceDetails().AppDisplayVersion;
                        string strcurrentAppVersion = "";
                        if (currentAppVersion.Contains("d"))
                            strcurrentAppVersion = "d";
                        else if (currentAppVersion.Contains("u"))
                            strcurrentAppVersion = "u";
                        else
                            strcurrentAppVersion = "l";
                        try
                        {
                            // A file whose JSON is the literal null deserializes to null and
                            // throws in the loop below, ending in the alert from the catch.
                            var importlistobj = JsonConvert.DeserializeObject<List<ExportInspectionDetails>>(data);
                            var request = new List<InpectionSynedDetails>();
                            //Check for only downloaded data, so that images can be downloaded and used in the offline mode.
                            foreach (var importobj in importlistobj)
                            {
                                if (importobj.VesVisitDetails.IsPreviousInspectionDownloaded)
                                {
                                    request.Add(new InpectionSynedDetails() { VstId = importobj.VesVisitDetails.VstID, IsDocAvailable = importobj.DocDetails.Any(), DatId = importobj.DocDetails.FirstOrDefault(doc => doc.DatApiDownloadedYN)?.DatId });
                                }
                            }
                            //If internet is avaiable and the request has the confirmation mainly Prev version and prev doc details.
                            if (CommonFunctions.IsInternetAvailable())
                            {
                                List<InpectionSynedDetails> syncedInpectionList = null;
                                try
                                {
                                    // The server is queried only when at least one entry was
                                    // marked as downloaded; with an empty request the selection
                                    // check below rejects the file.
                                    if (request != null && request.Any())
                                    {
                                        var token = GetCurrentCancellationToken();
                                        await InvokeWebCallAsync(async () => await _ServerConnectionService.GetSyncedInspectionsWithDocCheck(token, request), syncedList => syncedInpectionList = syncedList);
                                        if (syncedInpectionList != null && syncedInpectionList.Any())
                                        {
                                            foreach (var syncedInspetion in syncedInpectionList)
                                            {
                                                //Check first inspection is synced. If it is synced, check if that need doc sync or not.
                                                if (syncedInspetion.IsVesVisitSynced && (!syncedInspetion.IsDocAvailable || syncedInspetion.IsDocSynced))
                                                {
                                                    //It means both the inspection and documents are synced so that cannot sync.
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
                                    // Unlike PickAndShowNew, a failed web call here aborts the
                                    // import without saving anything.
                                    ExceptionService.Error(this.GetType().Name, ex, true, null, "Error");
                                    IsBusy = false;
                                    return;
                                }
                                // The selected VstID must be among the downloaded entries, but
                                // once it is, every entry in the file is saved. For example, with
                                // entry A downloaded and entry B not, selecting A saves both A and
                                // B, while selecting B is rejected because B never entered the
                                // request.
                                if (request.Select(item => item.VstId).Contains(selectedinspection_vstid))
                                {
                                    foreach (var importobj in importlistobj)
                                    {
                                        importobj.VesVisitDetails.IsExporteddata = false;
                                        await Task.Run(async () => await _LocalInspectionService.SaveUSBTransferedData(importobj));
                                    }
                                }
                                else
                                {
                                    await _pageDialogService.DisplayAlertAsync("Alert", "Selected file is not belongs to this inspection. Please select a valid file.", "OK");
                                    IsBusy = false;
                                    return;
                                }
                                

                                await _pageDialogService.DisplayAlertAsync("Success",
                             "Inspection imported successfully, can be updated on this device only.",
                             "OK");
                            }
                            else
                            {
                                // Without a connection nothing is saved, though the dashboard is
                                // still refreshed below.
                                await _pageDialogService.DisplayAlertAsync("Alert", "Internet connection is required to import this file.", "OK");
                            }
                        }
                        catch (Exception e)
                        {
                            await _pageDialogService.DisplayAlertAsync("Alert",
                      e.Message,
                      "OK");
                        }
                        // Runs after both successful and failed imports and is not awaited.
                        _ = Initialize();
                    }
                    else
                    {

                        await _pageDialogService.DisplayAlertAsync("Alert",
                                          "Incorrect file format. You cannot import file. Vessel details not found",
                                          "OK");

                    }
                }
            }
            catch (Exception ex)
            {
                await _pageDialogService.DisplayAlertAsync("Alert",
                    ex.Message,
          "OK");
            }
            IsBusy = false;
        }

        /// <summary>
        /// A null argument is skipped silently; any other failure, including a null
        /// VesVisitDetails, is caught and shown as the status, so callers in a loop move on to the
        /// next entry. Each successful save overwrites the status with the same message.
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
                catch (Exception exp)
                {
                    SocketOpenStatus = exp.Message;
                }
            }
        }



        /// <summary>
        /// Keeps the close command disabled while IsDataTransfering is true.
        /// </summary>
        private bool CanExecuteCloseSocketConnectionCommand()
        {
            return !this.IsDataTransfering;
        }



        /// <summary>
        /// Clearing stayConnected makes the receive loop exit after its current read; closing
        /// connectedSocket makes a pending EndReceive throw, and that is handled by the loop's own
        /// catch. Only the transfer popup is closed here; the receive popup is closed by
        /// ExecuteCloseReceiveDataCommand.
        /// </summary>
        private void ExecuteCloseSocketConnectionCommand()
        {
            this.stayConnected = false;
            this.isFilefound = true;
            this.SocketOpenStatus = "Closing Connection...";
            try
            {
                this.connectedSocket?.Close();
                this.connectedSocket = null;
                this.socket?.Close();
                this.socket = null;
                this.SocketOpenStatus = "Connection closed...";
            }
            catch (Exception ex)
            {
                this.SocketOpenStatus = ex.Message;
            }
            this.IsDataTransferPopupOpen = false;
        }
        /// <summary>
        /// Tears the sockets down first so the loop and the listener stop, then hides the receive
        /// popup and starts an unawaited dashboard refresh.
        /// </summary>
        private void ExecuteCloseReceiveDataCommand()
        {
            this.ExecuteCloseSocketConnectionCommand();
            this.IsDataReceivePopupOpen = false;
            _ = Initialize();
        }
    }
}
