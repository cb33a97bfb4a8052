/*
 * Holds the desktop dashboard state: bindable flags that open and close popups and overlays, the
 * list and count of ongoing visits, and the status and progress text of device transfers, each
 * raising change notification through SetProperty. Commands are created on first access and route
 * to handlers that take the selected VesVisitWrapper, fetch that visit and its previous visit from
 * the local inspection service, and serialize them to JSON. The file export writes that JSON to a
 * text file and marks the visit as exported. The USB export keeps the selection in a field,
 * escapes non-ASCII characters and passes the text to the transfer step. IsDataTransfering gates
 * the close-connection command, and closing shuts both sockets before hiding the transfer popup.
 */
using Acr.UserDialogs;
using iMobileDevice;
using iMobileDevice.iDevice;
using iMobileDevice.Lockdown;
using Inspection.Management.Common;
using Inspection.Management.Data.LocalDBOEntities;
using Inspection.Management.Model.Config;
using Inspection.Management.Model.Entities;
using Inspection.Management.Model.Entities.API_Contacts;
using Inspection.Management.Model.Entities.Shared;
using Inspection.Management.Models.Entities.Dbo;
using Inspection.Management.Models.Entities.Wrappers;
using Inspection.Management.Services;
using Inspection.Management.Services.DependencyService;
using Inspection.Management.ViewModels.Base;
using Newtonsoft.Json;
using Plugin.Clipboard;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Inspection.Management.ViewModels
{
    public partial class DashboardUwpViewModel : BaseViewModel
    {
        #region Global declaration.
        protected readonly IServiceResources _serviceResources;
        /// <summary>
        /// The visit whose menu was last acted on. The export handlers replace it only when a
        /// non-null parameter arrives, so a null parameter reuses the earlier selection, and that
        /// selection's menu popup is then closed.
        /// </summary>
        private Models.Entities.Wrappers.VesVisitWrapper _SelectedVesVisitWrapper;
        private IServerConnectionService _ServerConnectionService;
        private ILocalInspectionService _LocalInspectionService;
        private IPageDialogService _pageDialogService;
        private IDeviceInformation _DeviceInformation;
        private ISettingService _SettingService;
        private bool _IsActionOverlayOpen;
        private ObservableCollection<OverlayActionItem> _OngoingActionList;
        private ObservableCollection<Model.Entities.Wrappers.InspectionTemplateSectionDetailsWrapper> _QuestionsList;
        private bool _IsDataSyncPopupOpen;
        public bool IsActionOverlayOpen
        {
            get { return _IsActionOverlayOpen; }
            set
            {
                SetProperty(ref _IsActionOverlayOpen, value);
            }
        }


        public bool IsOngoingSelected
        {
            get { return _IsOngoingSelected; }
            set
            {
                // SetProperty returns true only when the stored value actually changes, so setting
                // the same value twice sends no second toggle message, and the message carries the
                // new value.
                if (SetProperty(ref _IsOngoingSelected, value))
                {
                    // This should always fire after value is set.
                    MessagingCenter.Send(this, MessagingTokens.DashboardToggleTabToken, value);
                }
            }
        }

        public ObservableCollection<OverlayActionItem> OngoingActionList
        {
            get { return _OngoingActionList; }
            set
            {
                SetProperty(ref _OngoingActionList, value);
            }
        }
        public ObservableCollection<Model.Entities.Wrappers.InspectionTemplateSectionDetailsWrapper> QuestionsList
        {
            get { return _QuestionsList; }
            set
            {
                SetProperty(ref _QuestionsList, value);
            }
        }

        /// <summary>
        /// Status text for the socket transfer. The close command writes its progress here, or the
        /// exception message if closing fails, and the USB export writes here too when preparation
        /// throws.
        /// </summary>
        public string SocketOpenStatus
        {
            get { return _SocketOpenStatus; }
            set
            {
                SetProperty(ref _SocketOpenStatus, value);
            }
        }

        public double SocketReceiveProgress
        {
            get { return _SocketReceiveProgress; }
            set
            {
                SetProperty(ref _SocketReceiveProgress, value);
            }
        }

        public bool IsDataTransferPopupOpen
        {
            get { return _IsDataTransferPopupOpen; }
            set
            {
                SetProperty(ref _IsDataTransferPopupOpen, value);
            }
        }


        public bool IsDataReceivePopupOpen
        {
            get { return _IsDataReceivePopupOpen; }
            set
            {
                SetProperty(ref _IsDataReceivePopupOpen, value);
            }
        }

        //For update app confirmation.
        public bool IsUpdateAppPopupContentVisible
        {
            get { return _IsUpdateAppPopupContentVisible; }
            set
            {
                SetProperty(ref _IsUpdateAppPopupContentVisible, value);
            }
        }

        //For Activate confirmation.
        public bool IsActivateContentVisible
        {
            get { return _IsActivateContentVisible; }
            set
            {
                SetProperty(ref _IsActivateContentVisible, value);
            }
        }

        //For Activate confirmation.
        public bool IsSwipeActivateContentVisible
        {
            get { return _IsSwipeActivateContentVisible; }
            set
            {
                SetProperty(ref _IsSwipeActivateContentVisible, value);
            }
        }
        private bool _IsMenuEditPopupOpen;
        public bool IsMenuEditPopupOpen
        {
            get { return _IsMenuEditPopupOpen; }
            set
            {
                SetProperty(ref _IsMenuEditPopupOpen, value);
            }
        }
        public bool IsDataTransfering
        {
            get { return _IsDataTransfering; }
            set
            {
                // Each real change makes the close command re-query
                // CanExecuteCloseSocketConnectionCommand, so the close button turns off while a
                // transfer runs and back on when it ends.
                if (SetProperty(ref _IsDataTransfering, value))
                {
                    CloseSocketConnectionCommand.RaiseCanExecuteChanged();
                }
            }
        }
        public bool IsImportFromUWP
        {
            get { return _IsImportFromUWP; }
            set
            {
                SetProperty(ref _IsImportFromUWP, value);
            }
        }
        private int _OngoingInspectionCount;
        public int OngoingInspectionCount
        {
            get { return _OngoingInspectionCount; }
            set
            {
                SetProperty(ref _OngoingInspectionCount, value);
            }
        }
        private int _vesVisitCount;
        public int VesVisitCount
        {
            get { return _vesVisitCount; }
            set
            {
                SetProperty(ref _vesVisitCount, value);
            }
        }

        private ObservableCollection<AppUpdateDetails> _AppUpdateDetails;
        public ObservableCollection<AppUpdateDetails> AppUpdateDetails
        {
            get { return _AppUpdateDetails; }
            set
            {
                SetProperty(ref _AppUpdateDetails, value);
            }
        }

        private ObservableCollection<Models.Entities.Wrappers.VesVisitWrapper> _OngoingInspection;
        public ObservableCollection<Models.Entities.Wrappers.VesVisitWrapper> OngoingInspection
        {
            get { return _OngoingInspection; }
            set
            {
                SetProperty(ref _OngoingInspection, value);
            }
        }

        private int _SyncDataProgressPercentage;
        public int SyncDataProgressPercentage
        {
            get { return _SyncDataProgressPercentage; }
            set
            {
                SetProperty(ref _SyncDataProgressPercentage, value);
            }
        }

        private string _StrSyncDataProgressPercentage;
        public string StrSyncDataProgressPercentage
        {
            get { return _StrSyncDataProgressPercentage; }
            set
            {
                SetProperty(ref _StrSyncDataProgressPercentage, value);
            }
        }

        private IMediaService _mediaService;

        private bool _IsPopupOpen;
        public bool IsPopupOpen
        {
            get { return _IsPopupOpen; }
            set
            {
                try
                {
                    if (Device.RuntimePlatform == Device.UWP)
                        Task.Delay(20);

                    if (SetProperty(ref _IsPopupOpen, value))
                    {
                    }
                }
                catch (Exception ex)
                {
                    // If raising the change throws, the error is logged and SetProperty is called
                    // once more with the same value.
                    ExceptionService.Error(GetType().Name, ex, true);
                    SetProperty(ref _IsPopupOpen, value);
                }
            }
        }

        public bool IsSyncPhotoDocs
        {
            get { return _IsSyncPhotoDocs; }
            set { SetProperty(ref _IsSyncPhotoDocs, value); }
        }

        #endregion

        #region Property
        private string _syncMessage;
        public string SyncMessage
        {
            get { return _syncMessage; }
            set { SetProperty(ref _syncMessage, value); }
        }

        private string _LatestVersionNumber;
        public string LatestVersionNumber
        {
            get { return _LatestVersionNumber; }
            set { SetProperty(ref _LatestVersionNumber, value); }
        }

        private ObservableCollection<Model.Entities.Dbo.InspectionTemplateScale> _InspectionScaleList;
        public ObservableCollection<Model.Entities.Dbo.InspectionTemplateScale> InspectionScaleList
        {
            get { return _InspectionScaleList; }
            set { SetProperty(ref _InspectionScaleList, value); }
        }

        private VesVisit _VesVisitDetails;
        public VesVisit VesVisitDetails
        {
            get { return _VesVisitDetails; }
            set { SetProperty(ref _VesVisitDetails, value); }
        }

        IiDeviceApi _iDeviceApi;
        iDeviceEventCallBack _eventCallback;
        /// <summary>
        /// The close command shuts connectedSocket first and then socket, and sets both to null so
        /// that a later close skips them.
        /// </summary>
        private Socket connectedSocket;
        iDeviceConnectionHandle _connection;
        /// <summary>
        /// Set by the USB export before PrepareFilesToSendDataToIOS runs, which reads this field
        /// instead of taking a parameter. The file export uses a local of the same name and leaves
        /// this field as it was.
        /// </summary>
        private Models.Entities.Wrappers.VesVisitWrapper vesVisitwrapper;
        private Socket socket;
        #endregion

        #region Commands

        private DelegateCommand _UpdateCommand;

        public DelegateCommand UpdateAPPCommand => _UpdateCommand ?? (_UpdateCommand = new DelegateCommand(async () =>
        {
            // Both popup flags are cleared before the await so the confirmation closes at once.
            // Only office users then get the update address opened in the system browser; for
            // everyone else the popup simply closes.
            IsUpdateAppPopupContentVisible = false;
            IsPopupOpen = false;

            if (AppConfiguration.IsOfficeUser)
            {
                await Browser.OpenAsync(AppConfiguration.UpadteAppURLPath, BrowserLaunchMode.SystemPreferred);
            }
        }));

        private DelegateCommand _CancleUpdateCommand;

        public DelegateCommand CancleUpdateCommand => _CancleUpdateCommand ?? (_CancleUpdateCommand = new DelegateCommand(() =>
        {
            // Clears the same two flags as UpdateAPPCommand without opening anything.
            IsUpdateAppPopupContentVisible = false;
            IsPopupOpen = false;
        }));

        private DelegateCommand<object> _OngoingEditInspectionCommand;
        private DelegateCommand<object> _UpcomingEditInspectionCommand;
        private DelegateCommand<object> _ViewInspectionCommand;
        private DelegateCommand<object> _DownloadReportCommand;
        private DelegateCommand<object> _DownloadImageCommand;
        private DelegateCommand<object> _DownloadQuestionReportCommand;

        /// <summary>
        /// Each command is built on its first read through ??, so the same DelegateCommand instance
        /// is returned for the whole life of the view model.
        /// </summary>
        public DelegateCommand<object> OngoingEditInspectionCommand => _OngoingEditInspectionCommand ?? (_OngoingEditInspectionCommand = new DelegateCommand<object>(ExecuteOngoingEditInspectionCommand));
        public DelegateCommand<object> UpcomingEditInspectionCommand => _UpcomingEditInspectionCommand ?? (_UpcomingEditInspectionCommand = new DelegateCommand<object>(ExecuteUpcomingEditInspectionCommand));

        public DelegateCommand<object> ViewInspectionCommand => _ViewInspectionCommand ?? (_ViewInspectionCommand = new DelegateCommand<object>(ExecuteViewInspectionCommand));


        public DelegateCommand<object> DownloadReportCommand => _DownloadReportCommand ?? (_DownloadReportCommand = new DelegateCommand<object>(ExecuteDownloadReportCommand));


        public DelegateCommand<object> DownloadImageCommand => _DownloadImageCommand ?? (_DownloadImageCommand = new DelegateCommand<object>(ExecuteDownloadImageCommand));


        public DelegateCommand<object> DownloadQuestionReportCommand => _DownloadQuestionReportCommand ?? (_DownloadQuestionReportCommand = new DelegateCommand<object>(ExecuteDownloadQuestionReportCommand));

        private DelegateCommand _CloseSyncDataPopupCommand;

        public DelegateCommand CloseSyncDataPopupCommand => _CloseSyncDataPopupCommand ?? (_CloseSyncDataPopupCommand = new DelegateCommand(ExecuteCloseSyncDataPopupCommand));
        private void ExecuteCloseSyncDataPopupCommand()
        {
            IsDataSyncPopupOpen = false;
        }

        private DelegateCommand _SyncInspectionDataCommand;

        public DelegateCommand SyncInspectionDataCommand => _SyncInspectionDataCommand ?? (_SyncInspectionDataCommand = new DelegateCommand(SyncConfirmedInspectionData));

        private DelegateCommand<object> _DeleteInspectionCommand;

        public DelegateCommand<object> DeleteInspectionCommand => _DeleteInspectionCommand ?? (_DeleteInspectionCommand = new DelegateCommand<object>(ConfirmDeleteReport));
        private DelegateCommand<object> _ExportInspectionCommand;

        public DelegateCommand<object> ExportInspectionCommand => _ExportInspectionCommand ?? (_ExportInspectionCommand = new DelegateCommand<object>(ExecuteExportInspectionCommand));



        private DelegateCommand _SendDataCommand;

        public DelegateCommand SendDataCommand => _SendDataCommand ?? (_SendDataCommand = new DelegateCommand(ExecuteSendDataCommand));

        private DelegateCommand _CloseSocketConnectionCommand;

        /// <summary>
        /// The second delegate makes the command unavailable whenever IsDataTransfering is true.
        /// </summary>
        public DelegateCommand CloseSocketConnectionCommand => _CloseSocketConnectionCommand ?? (_CloseSocketConnectionCommand = new DelegateCommand(ExecuteCloseSocketConnectionCommand, CanExecuteCloseSocketConnectionCommand));

        bool CanExecuteCloseSocketConnectionCommand()
        {
            return !IsDataTransfering;
        }
        private void ExecuteCloseSocketConnectionCommand()
        {
            SocketOpenStatus = "Closing Connection...";
            try
            {
                // The null-conditional calls let this run when either socket was never opened or
                // was already closed.
                connectedSocket?.Close();
                connectedSocket = null;
                socket?.Close();
                socket = null;
                SocketOpenStatus = "Connection closed...";
            }
            catch (Exception ex)
            {
                // If a Close call throws, its message replaces the status, and the fields from the
                // failing step onward keep their values. The popup is hidden below in every case.
                SocketOpenStatus = ex.Message;
            }
            IsDataTransferPopupOpen = false;
        }

        private DelegateCommand _CloseReceiveDataCommand;
        public DelegateCommand CloseReceiveDataCommand => _CloseReceiveDataCommand ?? (_CloseReceiveDataCommand = new DelegateCommand(ExecuteCloseReceiveDataCommand));

        private void ExecuteCloseReceiveDataCommand()
        {
            IsDataReceivePopupOpen = false;
        }
        private async void ExecuteSendDataCommand()
        {
        }
        private async void ExecuteExportInspectionCommand(object selectedReport)
        {
            // IsBusy is set before any work and cleared at the end. Both try blocks catch
            // everything, so once inside them the flag is reset even on failure.
            IsBusy = true;
            if (selectedReport != null)
            {
                _SelectedVesVisitWrapper = selectedReport as Models.Entities.Wrappers.VesVisitWrapper;
            }
            _SelectedVesVisitWrapper.IsMenuPopupOpen = false;
            // The customer ID is read from the current token before the try, because it is stamped
            // onto the exported visit further down.
            string customerIDFromToken = GetCustomerIdFromToken(SecurityService.Token);
            try
            {
                if (selectedReport != null && selectedReport is Models.Entities.Wrappers.VesVisitWrapper)
                {
                    // This local shadows the field of the same name, so a file export never
                    // changes what the USB transfer will send.
                    var vesVisitwrapper = selectedReport as Models.Entities.Wrappers.VesVisitWrapper;
                    var confirm = true;
                    if (confirm)
                    {
                        List<ExportInspectionDetails> lstresponses = new List<ExportInspectionDetails>();
                        // A null Entity passes a null ID to the service. What comes back then
                        // decides whether anything is exported.
                        var response = await _LocalInspectionService.GetExportInspectionDetails(vesVisitwrapper?.Entity?.VstID);
                        var currentexportAppVersion = _DeviceInformation.GetDeviceDetails().AppDisplayVersion;
                        string vesselnm = vesVisitwrapper.VesselName;
                        ExportInspectionDetails prevresponse = null;

                        // The previous visit is fetched only when VstIdPrevious is set. It goes
                        // into the same file so both visits travel together.
                        if (vesVisitwrapper.Entity.VstIdPrevious != null)
                        {
                            prevresponse = await _LocalInspectionService.GetExportInspectionDetails(vesVisitwrapper?.Entity?.VstIdPrevious);
                        }

                        if (response != null)
                        {
                            // Only the current visit gets the sync-check flag and the customer ID.
                            // The previous visit is added exactly as the service returned it.
                            response.VesVisitDetails.IsSyncedCheckApplicable = true;
                            response.VesVisitDetails.CustomerId = customerIDFromToken;
                            lstresponses.Add(response);
                        }
                        if (prevresponse != null)
                        {
                            lstresponses.Add(prevresponse);
                        }

                        // The list holds zero, one or two entries, in the order current then
                        // previous. When it is empty, no file is written and "NO data found" is
                        // shown.
                        if (lstresponses.Count > 0)
                        {
                            var data = JsonConvert.SerializeObject(lstresponses);

                            string fileFullPath = "";
                            string newfileFullPath = "";

                            // A null vessel name is replaced by an empty string before the file
                            // path is requested.
                            if (vesselnm != null)
                            {
                                fileFullPath = await DependencyService.Get<ISave>().GetTxtFilePath(vesselnm);
                            }
                            else
                            {
                                fileFullPath = await DependencyService.Get<ISave>().GetTxtFilePath("");
                            }

                            // This export folder path is used only by the clipboard button below.
                            // The message itself shows fileFullPath.
                            string fileExportFullPath = await DependencyService.Get<ISave>().GetFileexportPath();
                            // OpenWrite creates the file if it does not exist, and the stream is
                            // closed straight away. WriteAllText then replaces whatever the file
                            // held with the JSON.
                            using (var output = File.OpenWrite(fileFullPath))
                                if (output != null)
                                {
                                    output.Flush();
                                    output.Close();
                                }
                            try
                            {
                                File.WriteAllText(fileFullPath, data);
                                // The exported and transfer flags are set and saved only after the
                                // write succeeds. A failure in writing or saving goes to the catch
                                // below and shows "Data export failed."
                                vesVisitwrapper.Entity.IsExporteddata = true;
                                vesVisitwrapper.Entity.IsUsbdatatransferuwptoios = true;
                                vesVisitwrapper.Entity.IsSyncedCheckApplicable = true;
                                await _LocalInspectionService.SaveVesselVisit(vesVisitwrapper.Entity);

                                // On UWP an action sheet offers to copy the export folder path to
                                // the clipboard. Other platforms only show an alert naming the
                                // Downloads folder.
                                if (Device.RuntimePlatform == Device.UWP)
                                {
                                    var selectAAction = ActionSheetButton.CreateButton("Copy file path", new Action(() =>
                                    {
                                        CrossClipboard.Current.SetText(fileExportFullPath);
                                    }));
                                    await _pageDialogService.DisplayActionSheetAsync("Data Exported in " + fileFullPath + " successfully.", selectAAction);
                                }
                                else
                                {
                                    await _pageDialogService.DisplayAlertAsync("Success", "Data Exported in Downloads folder successfully.", "OK");
                                }
                            }
                            catch (Exception ex)
                            {
                                ExceptionService.Error(GetType().Name, ex, true);
                                await _pageDialogService.DisplayAlertAsync("Failed", "Data export failed.", "OK");
                            }
                        }
                        else
                        {
                            await _pageDialogService.DisplayAlertAsync("Failed", "NO data found", "OK");
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                // Any other error, including one from the service lookups, is logged. The user
                // sees no alert for it, and IsBusy is still cleared afterwards.
                ExceptionService.Error(GetType().Name, exc, true);
            }
            IsBusy = false;
        }


        private DelegateCommand<string> _ToggleTabsCommand;
        public DelegateCommand<string> ToggleTabsCommand => _ToggleTabsCommand ?? (_ToggleTabsCommand = new DelegateCommand<string>(ExecuteToggleTabCommand));

        private void ExecuteToggleTabCommand(string param)
        {
            // Null or blank parameters are ignored. "O" selects the ongoing tab, and any other
            // text, for example "U", sets IsOngoingSelected to false.
            if (!string.IsNullOrWhiteSpace(param))
            {
                IsOngoingSelected = param.Equals("O");
            }
        }
        private DelegateCommand<object> _RefreshInspectionCommand;
        public DelegateCommand<object> RefreshInspectionCommand => _RefreshInspectionCommand ?? (_RefreshInspectionCommand = new DelegateCommand<object>(ExecuteRefreshInspectionCommand));

        private async void ExecuteRefreshInspectionCommand(object obj)
        {
            try
            {
                // Refresh re-runs Initialize. Any exception it throws is discarded, with no log
                // and no alert.
                await Initialize();
            }
            catch (Exception)
            {
            }
        }
        private DelegateCommand<Models.Entities.Wrappers.VesVisitWrapper> _ImportNewInspectionCommand;
        public DelegateCommand<Models.Entities.Wrappers.VesVisitWrapper> ImportNewInspectionCommand => _ImportNewInspectionCommand ?? (_ImportNewInspectionCommand = new DelegateCommand<Models.Entities.Wrappers.VesVisitWrapper>(ExecuteImportNewInspectionCommand));

        private DelegateCommand _ImportFromAndroidDeviceCommand;

        public DelegateCommand ImportFromAndroidDeviceCommand => _ImportFromAndroidDeviceCommand ?? (_ImportFromAndroidDeviceCommand = new DelegateCommand(ExecuteImportFromAndroidCommand));
        private DelegateCommand<Models.Entities.Wrappers.VesVisitWrapper> _ImportiostouwpInspcCommand;

        /// <summary>
        /// Import from the mobile device is handled by ReceiveDataFromUSB with the bound wrapper.
        /// </summary>
        public DelegateCommand<Models.Entities.Wrappers.VesVisitWrapper> ImportiostouwpInspcCommand => _ImportiostouwpInspcCommand ?? (_ImportiostouwpInspcCommand = new DelegateCommand<Models.Entities.Wrappers.VesVisitWrapper>(ReceiveDataFromUSB));

        private DelegateCommand<object> _ExportToUSBInspectionCommand;
        public DelegateCommand<object> ExportToUSBInspectionCommand => _ExportToUSBInspectionCommand ?? (_ExportToUSBInspectionCommand = new DelegateCommand<object>(ExecuteExportToUSBInspectionCommand));

        nint UniqueUserId;

        private async void ExecuteExportToUSBInspectionCommand(object selectedReport)
        {
            IsBusy = true;
            if (selectedReport != null)
            {
                _SelectedVesVisitWrapper = selectedReport as Models.Entities.Wrappers.VesVisitWrapper;
            }
            _SelectedVesVisitWrapper.IsMenuPopupOpen = false;

            // The transfer runs only on UWP. On other platforms this handler just closes the menu
            // popup and toggles IsBusy.
            if (Device.RuntimePlatform == Device.UWP)
            {
                try
                {
                    if (selectedReport != null && selectedReport is Models.Entities.Wrappers.VesVisitWrapper)
                    {
                        // The selection is stored in the field because PrepareFilesToSendDataToIOS
                        // reads it from there. It is stored before the confirmation, so it is set
                        // even if the user answers No.
                        vesVisitwrapper = selectedReport as Models.Entities.Wrappers.VesVisitWrapper;
                        String confirmMessage = "Are you sure, you want to transfer data from Desktop application to Mobile Device ?";
                        var confirm = await _pageDialogService.DisplayAlertAsync("Confirm", confirmMessage, "Yes", "No");
                        if (confirm)
                        {
                            try
                            {
                                IsBusy = true;

                                // FilePath is set first to the InspectionManagerSyncData folder
                                // under the app data directory, joined with a backslash, before
                                // the two awaited steps run in order: clearing comes before
                                // preparing new data.
                                FilePath = Xamarin.Essentials.FileSystem.AppDataDirectory + "\\InspectionManagerSyncData";

                                await DeleteUSBTransferReceiveFiles();

                                await PrepareFilesToSendDataToIOS();
                            }
                            catch (Exception ex)
                            {
                                // Failures in clearing or preparing are shown in SocketOpenStatus
                                // instead of going to the exception service.
                                SocketOpenStatus = ex.Message;
                            }
                        }
                    }
                }
                catch (Exception exc)
                {
                    ExceptionService.Error(GetType().Name, exc, true);
                }
            }
            IsBusy = false;
        }

        private async Task PrepareFilesToSendDataToIOS()
        {
            try
            {
                // With no stored selection, the method returns without sending anything or showing
                // a message.
                if (vesVisitwrapper != null)
                {
                    List<ExportInspectionDetails> lstresponses = new List<ExportInspectionDetails>();
                    var response = await _LocalInspectionService.GetExportInspectionDetails(vesVisitwrapper?.Entity?.VstID);
                    var currentexportAppVersion = _DeviceInformation.GetDeviceDetails().AppDisplayVersion;
                    string vesselnm = vesVisitwrapper.VesselName;
                    ExportInspectionDetails prevresponse = null;

                    if (vesVisitwrapper.Entity.VstIdPrevious != null)
                    {
                        prevresponse = await _LocalInspectionService.GetExportInspectionDetails(vesVisitwrapper?.Entity?.VstIdPrevious);
                    }

                    // Unlike the file export, this path neither stamps the customer ID or
                    // sync-check flag nor saves any export flags on the visit.
                    if (response != null)
                    {
                        lstresponses.Add(response);
                    }
                    if (prevresponse != null)
                    {
                        lstresponses.Add(prevresponse);
                    }

                    if (lstresponses.Count > 0)
                    {
                        var data = JsonConvert.SerializeObject(lstresponses, new JsonSerializerSettings { StringEscapeHandling = StringEscapeHandling.EscapeNonAscii });

                        // The serialized list is handed to WriteToFileToSend for the transfer
                        // connection instead of being saved as an export file. The transfer
                        // program sends it as ASCII, so characters outside it are escaped.
                        await WriteToFileToSend(data);
                    }
                    else
                    {
                        // Neither the visit nor its previous visit was found, so nothing is passed
                        // on for transfer.
                        await _pageDialogService.DisplayAlertAsync("Failed", "NO data found", "OK");
                    }
                }
            }
            catch (Exception exc)
            {
                // Errors here, including those from WriteToFileToSend, are logged and not
                // rethrown, so the caller's own catch does not see them.
                ExceptionService.Error(GetType().Name, exc, true);
            }
        }


        private DelegateCommand _ManageReportCommand;

        private DelegateCommand<Models.Entities.Wrappers.VesVisitWrapper> _ImportInspectionCommand;

        private DelegateCommand<object> _NavigateMainSectionCommand;

        private DelegateCommand _NavigatePlanInspectionCommand;

        public DelegateCommand<Models.Entities.Wrappers.VesVisitWrapper> ImportInspectionCommand => _ImportInspectionCommand ?? (_ImportInspectionCommand = new DelegateCommand<Models.Entities.Wrappers.VesVisitWrapper>(ExecuteImportInspectionCommand));

        private DelegateCommand<object> _NavigateSyncDataCommand;

        private DelegateCommand<object> _syncDocumentCommand;
        private DelegateCommand<object> _ShowAcionsCommand;

        private OverlayActionItem _SelectedOngoingAction;


        private DelegateCommand _CloseAcionsCommand;



        private DelegateCommand _NavigateChangeViewCommand;


        #endregion
    }
}
