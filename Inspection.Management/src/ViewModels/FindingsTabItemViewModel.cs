/*
 * Drives a Findings tab for one inspection section. It loads the section's findings from the local
 * inspection service into a bound list, opens an info popup for a finding, navigates to the
 * add-findings page to add or edit one, soft-deletes a finding, and saves a finding's stored
 * images to device storage. Whether the list has any items sets the tab's completed and
 * data-entered flags. The section's flags and the sync state set whether findings are mandatory. A
 * MessagingCenter message from AddFindingViewModel triggers a full reload. A second path resizes
 * picked images: it uses a saved resize option, or asks for one in a dialog, and then checks each
 * image's type and size.
 */
using Inspection.Management.Common;
using Inspection.Management.Data.LocalDBOEntities;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Model.Entities.Wrappers;
using Inspection.Management.Model.Enums;
using Inspection.Management.Services;
using Inspection.Management.Services.DependencyService;
using Inspection.Management.ViewModels.Base;
using Plugin.Clipboard;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using Prism.Services;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Inspection.Management.Models;
using Inspection.Management.Models.BaseModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Inspection.Management.Model.Entities.Shared;
using Inspection.Management.Model.Events;
using Inspection.Management.Model.Config;
using Inspection.Management.Models.Entities.Wrappers;
using Inspection.Management.Models.Helper;
using Prism.Services.Dialogs;

namespace Inspection.Management.ViewModels
{
    public class FindingsTabItemViewModel : BaseTabItemViewModel
    {
        #region private varaiables

        ILocalInspectionService _localInspectionService;
        IPageDialogService _pageDialogService;
        INavigationService _navigationService;
        IExceptionService _exceptionService;
        IMediaService _mediaService;
        IEventAggregator _eventAggregrator;
        IConnectivityService _connectivityService;
        ISecurityService _securityService;
        /// <summary>
        /// Section being inspected; its VstId scopes the findings query and the navigation
        /// parameters, and its flags feed SetMandatory, so most methods assume it is not null.
        /// </summary>
        VESInspectionSection _VESInspectionSection;
        /// <summary>
        /// Equipment node whose Entity supplies SecId, PtrId, SystemAreaId and VisID; it is read
        /// with null-conditionals, so a missing node yields null ids instead of an exception.
        /// </summary>
        SectionHierarchy _SectionEquipmentNode;
        ISettingService _settingService;
        /// <summary>
        /// Picked media held while the resize dialog is open; ExecuteReSizeSelectionChangedCommand
        /// processes it and then sets it back to null.
        /// </summary>
        MediaResult imageobj;
        /// <summary>
        /// When true the section is treated as already synced: editing is refused, IsMandatory is
        /// forced false and IsDataEntered is left unchanged.
        /// </summary>
        bool _IsSynced;
        /// <summary>
        /// System area id for the section, taken from the node or, failing that, from the section
        /// type details lookup in SetSystemAreaId.
        /// </summary>
        string _PgrId;
        DateTime _StartDate;
        private readonly IDialogService _DialogService;
        private string _vesselId;
        bool _isAddedNew = false;
        /// <summary>
        /// Holds the list count taken just before a reload triggered by a delete or by the refresh
        /// message.
        /// </summary>
        int _itemsCount = 0;
        /// <summary>
        /// Attachment rebuilt for each image during validation; each image overwrites the one
        /// before, so after a loop it describes only the last image.
        /// </summary>
        DocAttachment _DocAttachment;

        #endregion


        #region public variables
        public bool IsSynced
        {
            get { return _IsSynced; }
            set { SetProperty(ref _IsSynced, value); }
        }

        public string PgrId
        {
            get { return _PgrId; }
            set { SetProperty(ref _PgrId, value); }
        }

        public DateTime StartDate
        {
            get { return _StartDate; }
            set { SetProperty(ref _StartDate, value); }
        }

        public string VesselId
        {
            get { return _vesselId; }
            set { SetProperty(ref _vesselId, value); }
        }

        /// <summary>
        /// Finding whose images are being downloaded; ExecuteDownloadFindingImgCommand assigns it.
        /// </summary>
        RiskManDefic _FindingDetail = new RiskManDefic();
        public RiskManDefic FindingDetail
        {
            get { return _FindingDetail; }
            set { SetProperty(ref _FindingDetail, value); }
        }

        RiskManDeficWrapper _SelectedFinding;
        /// <summary>
        /// Finding shown in the info popup; set together with IsPopupVisible by
        /// ExecuteFindingsInfoCommand.
        /// </summary>
        public RiskManDeficWrapper SelectedFinding
        {
            get { return _SelectedFinding; }
            set { SetProperty(ref _SelectedFinding, value); }
        }

        bool _IsPopupVisible;
        public bool IsPopupVisible
        {
            get { return _IsPopupVisible; }
            set { SetProperty(ref _IsPopupVisible, value); }
        }

        private ObservableCollection<RiskManDeficWrapper> _InspectionFindingList;
        /// <summary>
        /// Bound list of findings; GetFindingsList clears and refills this same instance, so views
        /// bound to it keep their binding.
        /// </summary>
        public ObservableCollection<RiskManDeficWrapper> InspectionFindingList
        {
            get { return _InspectionFindingList; }
            set { SetProperty(ref _InspectionFindingList, value); }
        }


        /// <summary>
        /// Picked images are only turned into attachments and validated while this is not null;
        /// when it is null the loops still resize but set no error flags.
        /// </summary>
        PhotographDetailsWrapper _SelectedItem;
        /// <summary>
        /// Image streams handled by the UWP branch of ExecuteReSizeSelectionChangedCommand; they
        /// are closed, cleared and set to null after one pass so the same images are not processed
        /// again.
        /// </summary>
        List<ImageDetails> strstrems;

        private DelegateCommand _AddFindingsCommand;
        private DelegateCommand<object> _EditFindingsCommand;
        private DelegateCommand<object> _DeleteFindingsCommand;
        private DelegateCommand<object> _FindingsInfoCommand;
        private DelegateCommand _PopUpCancelCommand;
        private DelegateCommand<object> _DownloadFindingImgCommand;

        /// <summary>
        /// Each command is created on first access and cached, so every binding gets the same
        /// instance.
        /// </summary>
        public DelegateCommand AddFindingsCommand => _AddFindingsCommand ?? (_AddFindingsCommand = new DelegateCommand(ExecuteAddFindingsCommand));
        public DelegateCommand<object> EditFindingsCommand => _EditFindingsCommand ?? (_EditFindingsCommand = new DelegateCommand<object>(ExecuteEditFindingsCommand));
        public DelegateCommand<object> DeleteFindingsCommand => _DeleteFindingsCommand ?? (_DeleteFindingsCommand = new DelegateCommand<object>(ExecuteDeleteFindingsCommand));
        public DelegateCommand<object> FindingsInfoCommand => _FindingsInfoCommand ?? (_FindingsInfoCommand = new DelegateCommand<object>(ExecuteFindingsInfoCommand));
        public DelegateCommand PopUpCancelCommand => _PopUpCancelCommand ?? (_PopUpCancelCommand = new DelegateCommand(ExecutePopUpCancelCommand));
        public DelegateCommand<object> DownloadFindingImgCommand => _DownloadFindingImgCommand ?? (_DownloadFindingImgCommand = new DelegateCommand<object>(ExecuteDownloadFindingImgCommand));


        private string _DefaultResizeOption = "Image Resizing";
        /// <summary>
        /// Label for the resize option; it becomes "Image Resizing ( name )" once an option is
        /// saved or chosen.
        /// </summary>
        public string DefaultResizeOption
        {
            get { return _DefaultResizeOption; }
            set { SetProperty(ref _DefaultResizeOption, value); }
        }


        /// <summary>
        /// Keeps the due date, type ids, details and technical-defect flag of the finding as they
        /// were just before a download starts.
        /// </summary>
        RiskManDefic previousFindingDetails = new RiskManDefic();
        #endregion

        /// <summary>
        /// The base class gets the "Findings" title and icon. The constructor itself loads nothing;
        /// the list is filled when Initialize runs.
        /// </summary>
        public FindingsTabItemViewModel(ILocalInspectionService localInspectionService,
                                        ISecurityService securityService,
                                        INavigationService navigationService,
                                        IMediaService mediaService,
                                        IExceptionService exceptionService,
                                        IConnectivityService connectivityService,
                                        IPageDialogService pageDialogService,
                                        ISettingService settingService,
                                        IDialogService dialogService,
                                        VESInspectionSection vesInspectionSection, IEventAggregator eventAggregrator,
                                        SectionHierarchy sectionEquipmentNode, bool isSynced, Action onInitializeCompleted) : base(securityService, navigationService, exceptionService, connectivityService, "Findings", IconResources.Ic_Findings, onInitializeCompleted)
        {
            _localInspectionService = localInspectionService;
            _navigationService = navigationService;
            _securityService = securityService;
            _exceptionService = exceptionService;
            _mediaService = mediaService;
            _DialogService = dialogService;
            _connectivityService = connectivityService;
            _VESInspectionSection = vesInspectionSection;
            _SectionEquipmentNode = sectionEquipmentNode;
            _eventAggregrator = eventAggregrator;
            _settingService = settingService;
            _pageDialogService = pageDialogService;
            IsSynced = isSynced;
            // Any property change on the section recomputes IsMandatory, so flags such as
            // VisCouldNotInspect take effect without a reload.
            if (_VESInspectionSection != null)
            {
                _VESInspectionSection.PropertyChanged += _VESInspectionSection_PropertyChanged;
            }
            // Unsubscribing first means this instance is never registered twice for the refresh
            // token, even if it is constructed against an existing subscription.
            MessagingCenter.Unsubscribe<AddFindingViewModel, bool>(this, MessagingTokens.RefreshDetailsToken);
            MessagingCenter.Subscribe<AddFindingViewModel, bool>(this, MessagingTokens.RefreshDetailsToken, MessagingCallbackValue);
        }
        /// <summary>
        /// Handles the refresh message from AddFindingViewModel. The bool payload is ignored: the
        /// count is recorded and Initialize reloads both the system area and the list.
        /// </summary>
        private void MessagingCallbackValue(AddFindingViewModel sender, bool args)
        {
            _itemsCount = InspectionFindingList.Count();
            Initialize();
        }
        private void _VESInspectionSection_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            SetMandatory();
        }

        /// <summary>
        /// VisCouldNotInspect overrides IsFindingsRequired, and a synced section is never
        /// mandatory. For example, could-inspect with findings required and not synced gives true;
        /// the same section once synced gives false.
        /// </summary>
        private void SetMandatory()
        {
            if (_VESInspectionSection.VisCouldNotInspect)
            {
                IsMandatory = false;
            }
            else
            {
                IsMandatory = _VESInspectionSection.IsFindingsRequired;
            }
            IsMandatory = IsMandatory && (!IsSynced);
        }

        /// <summary>
        /// Both loads start together and write different properties (PgrId and the list), so
        /// neither waits on the other; base.Initialize runs only after both have finished.
        /// </summary>
        public async override Task Initialize()
        {
            await Task.WhenAll(SetSystemAreaId(), GetFindingsList());
            await base.Initialize();
        }

        /// <summary>
        /// Flips visibility; the popup's cancel closes it because the info command had set it to
        /// true.
        /// </summary>
        private void ExecutePopUpCancelCommand()
        {
            IsPopupVisible = !IsPopupVisible;
        }
        /// <summary>
        /// Uses the node's SystemAreaId when present. Otherwise it queries the section's type
        /// details filtered to the SystemArea detail key, passing !IsSynced as the third argument,
        /// and takes RefKey from the first matching row. With no match, PgrId stays empty.
        /// </summary>
        private async Task SetSystemAreaId()
        {
            PgrId = _SectionEquipmentNode?.Entity?.SystemAreaId;
            if (string.IsNullOrWhiteSpace(PgrId))
            {
                var systemAreaTypeDetailId = EnumHelper.GetKeyValue(VesInspectionDetailType.SystemArea).ToString();
                // SecId may be null here when the node or its Entity is null; the lookup then
                // receives a null section id.
                var attributesList = await _localInspectionService.GetInspectionSectionTypeDetailsList(_SectionEquipmentNode?.Entity?.SecId, new List<string>() { systemAreaTypeDetailId },!IsSynced);
                if (attributesList != null)
                {
                    // The Any check guards the FirstOrDefault dereference on the next line, so a
                    // list with no SystemArea row leaves PgrId unchanged.
                    if (attributesList.Any(x => x.DetailType == systemAreaTypeDetailId))
                    {
                        PgrId = attributesList.FirstOrDefault(x => x.DetailType == systemAreaTypeDetailId).RefKey;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the bound list from the local store and then recomputes IsCompleted and
        /// IsDataEntered. An empty or null result still clears the list, which sets IsCompleted to
        /// false.
        /// </summary>
        private async Task GetFindingsList()
        {
            if (InspectionFindingList == null)
            {
                InspectionFindingList = new ObservableCollection<RiskManDeficWrapper>();
            }
            InspectionFindingList.Clear();
            // _VESInspectionSection is dereferenced without a null check, so the section must be
            // supplied; the final true is passed as the service's fourth argument.
            var findingsList = await _localInspectionService.GetFindingsList(_VESInspectionSection.VstId, _SectionEquipmentNode?.Entity.SecId, _SectionEquipmentNode?.Entity.PtrId, true);

            if (findingsList != null && findingsList.Any())
            {
                foreach (var item in findingsList)
                {
                    InspectionFindingList.Add(new RiskManDeficWrapper(item));
                }
            }
            CheckMandatoryFindingsAdded();
            CheckDataEnteredFindingsAdded();
        }


        /// <summary>
        /// Only RiskManDeficWrapper arguments open the popup; any other parameter does nothing.
        /// </summary>
        private async void ExecuteFindingsInfoCommand(object selectedItem)
        {
            if (selectedItem is RiskManDeficWrapper item)
            {
                IsPopupVisible = true;
                SelectedFinding = item;
            }
        }

        /// <summary>
        /// Asks for confirmation before checking the argument type. On Yes it marks the entity
        /// IsDeleted and saves it, so the row is kept in the store and flagged rather than removed.
        /// A positive save result counts as success and reloads the tab through Refresh. A zero
        /// result shows "No changes saved." and the entity keeps IsDeleted set in memory.
        /// </summary>
        private async void ExecuteDeleteFindingsCommand(object selectedItem)
        {
            var confirm = await _pageDialogService.DisplayAlertAsync("Confirm", "Are you sure you want to delete selected finding?", "Yes", "No");
            if (confirm)
            {
                if (selectedItem is RiskManDeficWrapper item)
                {
                    item.Entity.IsDeleted = true;

                    int response = await _localInspectionService.SaveFinding(item.Entity);
                    _itemsCount = InspectionFindingList.Count();
                    if (response > 0)
                    {
                        await _pageDialogService.DisplayAlertAsync("Success", "Finding Deleted Successfully", "Ok");
                        // On UWP a 200 ms pause follows the success alert, before the reload
                        // starts.
                        if (DeviceInfo.Platform == DevicePlatform.UWP)
                        {
                            await Task.Delay(200);
                        }
                        await Refresh();
                    }
                    else
                    {
                        await _pageDialogService.DisplayAlertAsync("Failed", "No changes saved.", "OK");
                    }
                }
            }
        }


        /// <summary>
        /// Editing is refused for synced sections. The target page gets the section parameters plus
        /// the finding's DefId and PtrId, so it opens on an existing finding rather than a new one.
        /// </summary>
        private async void ExecuteEditFindingsCommand(object SelectedItem)
        {
            if (!IsSynced)
            {
                if (SelectedItem is RiskManDeficWrapper item)
                {
                    NavigationParameters parameter = new NavigationParameters();
                    setNavigationParameter(parameter);
                    parameter.Add(NavigationParams.DefId, item.Entity.DefId);
                    parameter.Add(NavigationParams.PtrId, item.Entity.PtrId);
                    var res = await NavigateAsync(PageLibrary.AddFindings, parameter);
                }
            }
        }

        /// <summary>
        /// There is no sync check and no DefId here, so the add-findings page opens for a new
        /// finding in the current section.
        /// </summary>
        private async void ExecuteAddFindingsCommand()
        {
            NavigationParameters parameter = new NavigationParameters();
            setNavigationParameter(parameter);
            var res = await NavigateAsync(PageLibrary.AddFindings, parameter);
        }
        /// <summary>
        /// Copies the current values into previousFindingDetails before asking for confirmation;
        /// the download runs only on Yes, keyed by the finding's DefId.
        /// </summary>
        private async void ExecuteDownloadFindingImgCommand(object SelectedItem)
        {
            if (SelectedItem is RiskManDeficWrapper item)
            {
                FindingDetail = item.Entity;
                previousFindingDetails.DueDate = FindingDetail.DueDate;
                previousFindingDetails.DtpId = FindingDetail.DtpId;
                previousFindingDetails.RmcId = FindingDetail.RmcId;
                previousFindingDetails.NtyId = FindingDetail.NtyId;
                previousFindingDetails.Details = FindingDetail.Details;
                previousFindingDetails.IsRaiseTechnicalDefect = FindingDetail.IsRaiseTechnicalDefect;
                var confirm = await _pageDialogService.DisplayAlertAsync(Constants.ConfirmTitle, Constants.DownloadImageConfirmMessage, Constants.Yes, Constants.No);
                if (confirm)
                {
                    await DownloadFindingImages(FindingDetail.DefId);
                }
            }

        }
        

        /// <summary>
        /// Fetches the finding's stored attachments, decodes each from base64 and writes each photo
        /// into "imagesFolder" through the platform ISave service. Any failure sets hasSaveError,
        /// which selects the failure alert. Otherwise UWP shows the path in an action sheet with a
        /// copy button, and other platforms show a generic success message. IsBusy is reset after
        /// whichever alert is shown.
        /// </summary>
        private async Task DownloadFindingImages(string defFindingID)
        {
            List<DocAttachment> findingsimageList = await _localInspectionService.FetchFindingImages(defFindingID);
            if (findingsimageList != null && findingsimageList.Any())
            {
                // Holds the path of the last file written, which is the one shown and copied on
                // UWP.
                string fileFullPath = "";
                bool hasSaveError = false;

                try
                {
                    // The permission request runs before any file is written, so the prompt
                    // appears before the first image is saved.
                    bool isWriteAccess = await CheckAndRequestWriteStoragePermission();
                    foreach (DocAttachment item in findingsimageList)
                    {
                        await Task.Delay(150);
                        // Decoding sits outside the per-item try, so a malformed base64 string
                        // jumps to the outer catch and the remaining attachments are not
                        // processed.
                        byte[] byteArray = Convert.FromBase64String(item.DocInString);
                        MemoryStream stream = new MemoryStream(byteArray);
                        
                        try
                        {
                            // Android uses the GetDownloadedImageDocFilePathn variant and other
                            // platforms use GetDownloadedImageDocFilePath. Attachments without
                            // Finding_Photo_ID are skipped on both paths.
                            if (Xamarin.Forms.Device.RuntimePlatform == "Android")
                            {
                                if (item.Finding_Photo_ID != null)
                                {
                                    string resImgPath = await DependencyService.Get<ISave>().GetDownloadedImageDocFilePathn(item.FileExtension, stream, "imagesFolder", "", true);
                                    fileFullPath = resImgPath;
                                }
                            }
                            else
                            {
                                if (item.Finding_Photo_ID != null)
                                {
                                    string resImgPath = await DependencyService.Get<ISave>().GetDownloadedImageDocFilePath(item.FileExtension, stream, "imagesFolder", "", true);
                                    fileFullPath = resImgPath;
                                }
                            }

                        }
                        catch (Exception ex)
                        {
                            // A failed write is recorded and the loop moves on, so the other
                            // images are still attempted.
                            hasSaveError = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    hasSaveError = true;
                }
                if (hasSaveError)
                {
                    await _pageDialogService.DisplayAlertAsync("Failed", "Some attachments could not be downloaded.", "Ok");
                }
                else if (Xamarin.Forms.Device.RuntimePlatform == "UWP")
                {
                    // The action sheet closes over fileFullPath, so the copy button puts the last
                    // saved path on the clipboard.
                    var selectAAction = ActionSheetButton.CreateButton("Copy file path", () =>
                    {
                        CrossClipboard.Current.SetText(fileFullPath);
                    });
                    await _pageDialogService.DisplayActionSheetAsync("Attachments downloaded in " + fileFullPath + " successfully.", selectAAction);
                }
                else
                {
                    await _pageDialogService.DisplayAlertAsync("Success", "Attachments downloaded Successfully in download folder", "Ok");
                }
            }
            else
            {
                await _pageDialogService.DisplayAlertAsync("No Downloaded images Found", Constants.NoDetailsForDownload, "OK");
            }
            IsBusy = false;
        }

        /// <summary>
        /// Type and size errors take precedence over the 30-item limit. If both type and size are
        /// invalid, the two messages are joined with a space. The limit alert is shown only when
        /// there is no type or size error.
        /// </summary>
        private async Task ShowFileValidation(bool isInvalidFileType, bool isInvalidFileSize, bool isMaxImgages=false)
        {
            if (isInvalidFileType || isInvalidFileSize)
            {
                string message = (isInvalidFileType && isInvalidFileSize) ? Constants.FileTypeValidationMessage + " " + Constants.FileSizeInvalidMessage : isInvalidFileType ? Constants.FileTypeValidationMessage : Constants.FileSizeInvalidMessage;
                await _pageDialogService.DisplayAlertAsync("", message, "Ok");
            }else if (isMaxImgages)
            {
                await _pageDialogService.DisplayAlertAsync("Alert", "Max 30 media items can be uploaded at one time.", Constants.PopupOkButtonText);
            }
        }
        /// <summary>
        /// Runs after the resize dialog returns a choice. It stops listening for media results,
        /// then saves the option under "DocumentResizeimageCode", updating the setting when
        /// SettingId exists and adding it otherwise. It then processes pending UWP streams and any
        /// held media with that option. Validation flags build up across images and are reported
        /// once at the end.
        /// </summary>
        private async void ExecuteReSizeSelectionChangedCommand(string imageoption)
        {
            if (_eventAggregrator != null)
            {
                _eventAggregrator?.GetEvent<MediaResultEvent>().Unsubscribe(OnImageSelected);
            }
            var DocumentSetting = await _settingService.GetSetting("DocumentResizeimageCode");
            if (DocumentSetting == null)
            {
                DocumentSetting = new AppSetting();
            }
            DocumentSetting.Settingname = "DocumentResizeimageCode";
            DocumentSetting.SettingValue = imageoption;
            if (DocumentSetting.SettingId.HasValue)
            {
                await _settingService.UpdateSetting(DocumentSetting);
            }
            else
            {
                await _settingService.AddSetting(DocumentSetting);
            }
            // Shows the raw option string in the label; GetDefaultResizeOption later shows the
            // mapped friendly name instead.
            DefaultResizeOption = "Image Resizing ( " + imageoption + " ) ";
            
            if (imageoption != null && Xamarin.Forms.Device.RuntimePlatform == "UWP")
            {
                if(strstrems != null)
                {
                    bool isInvalidFileType = false;
                    bool isInvalidFileSize = false;
                    foreach (var stream in strstrems)
                    {
                        try
                        {
                            if (stream != null)
                            {
                                long actualfilesize = 0;
                                byte[] bstream;
                                // Disposing the BinaryReader also closes ImageStream, so the
                                // length is read inside the block before that happens; the cast to
                                // int limits a single stream to int.MaxValue bytes.
                                using (BinaryReader br = new BinaryReader(stream.ImageStream))
                                {
                                    actualfilesize = stream.ImageStream.Length;
                                    bstream = br.ReadBytes((int)stream.ImageStream.Length);
                                }
                                PhotoDimensions photoDimensions = _mediaService.GetPhotoDimensions(bstream);
                                if (imageoption != null)
                                {
                                    // The size check below uses the resized length, so a large
                                    // original that shrinks under the limit passes.
                                    bstream = await ResizeImageWindows(bstream, photoDimensions.Height, photoDimensions.Width, imageoption);
                                    actualfilesize = bstream.Length;
                                }
                                string str = Convert.ToBase64String(bstream);
                                if (_SelectedItem != null)
                                {

                                    string imgfileFullPath = await DependencyService.Get<ISave>().GetImageFilePath(stream.ImageExtension);
                                    var filepathWithLowerExtension = ChangeToLowerExtension(imgfileFullPath);
                                    _DocAttachment = new DocAttachment()
                                    {
                                        LengthInBytes = actualfilesize,
                                        DocInString = str,
                                        FileNameWithoutExtension = Path.GetFileNameWithoutExtension(filepathWithLowerExtension),
                                        FileExtension = Path.GetExtension(filepathWithLowerExtension)
                                    };
                                    if (_DocAttachment != null && !string.IsNullOrEmpty(_DocAttachment.DocInString))
                                    {
                                        bool isvalidfiletype = false;
                                        // Compares the lower-cased extension, which includes the
                                        // leading dot from Path.GetExtension, with each configured
                                        // file type key; the loop stops at the first match.
                                        foreach (DocumentFileType doctype in AppConfiguration.ValidDocumentFileTypes)
                                        {
                                            if (doctype.GetEnumKeyValue().ToString().ToLower() == _DocAttachment.FileExtension.ToLower().ToString())
                                            {
                                                isvalidfiletype = true;
                                                break;
                                            }
                                        }
                                        // An unsupported type is recorded without checking size.
                                        // Size is tested only for allowed types, against 2097152
                                        // bytes (2 MiB); for example, a 2,500,000-byte resized
                                        // image sets isInvalidFileSize.
                                        if (!isvalidfiletype)
                                        {
                                            isInvalidFileType = true;
                                        }
                                        else if (_DocAttachment.LengthInBytes > 2097152) //2097152- 2mb filesize 
                                        {
                                            isInvalidFileSize = true;
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {

                        }

                    }
                    if (strstrems != null)
                    {
                        // Each stream is closed in its own try, so one failure does not keep the
                        // rest open; the list is then dropped so a later choice cannot reuse it.
                        foreach (var stram in strstrems)
                        {
                            try
                            {
                                stram.ImageStream.Close();
                            }
                            catch (Exception ex)
                            {

                            }
                        }
                        strstrems.Clear();
                        strstrems = null;
                    }
                    await ShowFileValidation(isInvalidFileType, isInvalidFileSize);
                }
               
            }
            if (imageoption != null && imageobj != null)
            {
                bool isInvalidFileType = false;
                bool isInvalidFileSize = false;
                PhotoDimensions photodimensions = null;
                int count = 0;
                // Every item is counted but only the first 30 are processed. For example, 35
                // picked images resize 30, leave count at 35 and trigger the limit alert.
                foreach (var imagedata in imageobj.Images)
                {
                    count++;
                    if(count > 30)
                    {
                        continue;
                    }
                    byte[] bytes = File.ReadAllBytes(imagedata.FilePath);
                    photodimensions = _mediaService.GetPhotoDimensions(bytes);
                    bytes = ResizeImage(bytes, photodimensions.Height, photodimensions.Width, imageoption);
                    string str = Convert.ToBase64String(bytes);
                    var actualfilesize = bytes.Length;
                    if (_SelectedItem != null)
                    {

                        var filepathWithLowerExtension = ChangeToLowerExtension(imagedata.FileName);
                        _DocAttachment = new DocAttachment()
                        {
                            LengthInBytes = actualfilesize,
                            DocInString = str,
                            FileNameWithoutExtension = Path.GetFileNameWithoutExtension(filepathWithLowerExtension),
                            FileExtension = Path.GetExtension(filepathWithLowerExtension)
                        };
                        if (_DocAttachment != null && !string.IsNullOrEmpty(_DocAttachment.DocInString))
                        {
                            bool isvalidfiletype = false;
                            foreach (DocumentFileType doctype in AppConfiguration.ValidDocumentFileTypes)
                            {
                                if (doctype.GetEnumKeyValue().ToString().ToLower() == _DocAttachment.FileExtension.ToLower().ToString())
                                {
                                    isvalidfiletype = true;
                                    break;
                                }
                            }
                            if (!isvalidfiletype)
                            {
                                isInvalidFileType = true;
                            }
                            else if (_DocAttachment.LengthInBytes > 2097152) //2097152- 2mb filesize 
                            {
                                isInvalidFileSize = true;
                            }
                        }
                    }
                }
                // Clearing the held result means the next dialog choice does not process these
                // images again.
                imageobj = null;
                await ShowFileValidation(isInvalidFileType, isInvalidFileSize, (count>30));
            }
        }
        /// <summary>
        /// Returns true at once when write access is already granted. A denied iOS permission
        /// returns false without prompting again. Any other state triggers a request, and the
        /// result of that request is returned.
        /// </summary>
        public async Task<bool> CheckAndRequestWriteStoragePermission()
        {
            PermissionStatus status = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();
            if (status == PermissionStatus.Granted)
                return status == PermissionStatus.Granted;
            if (status == PermissionStatus.Denied && DeviceInfo.Platform == DevicePlatform.iOS)
            {
                // On iOS once a permission has been denied it may not be requested again from the application
                return status == PermissionStatus.Granted;
            }

            if (Permissions.ShouldShowRationale<Permissions.StorageWrite>())
            {
            }

            status = await Permissions.RequestAsync<Permissions.StorageWrite>();
            return status == PermissionStatus.Granted;
        }
        /// <summary>
        /// The first letter of the option picks a target box by orientation. A and L both give 300
        /// high (300, 250 or 350 wide), M gives 250 high (250, 200 or 300 wide) and S gives 200
        /// high (200, 150 or 250 wide). For example, Small on a 600-high, 800-wide photo gives 200
        /// by 250. Any other letter keeps the original size, and an empty option makes Substring
        /// throw.
        /// </summary>
        private Task<byte[]> ResizeImageWindows(byte[] bytes, int height, int width, string imageoption)
        {
            string imShortCode = imageoption.Substring(0, 1);
            int imgheight = height;
            int imgwidth = width;
            //Actual
            if (imShortCode.Equals("A"))
            {
                if (height == width)
                {
                    imgheight = 300;
                    imgwidth = 300;
                }
                else if (height > width)
                {
                    imgheight = 300;
                    imgwidth = 250;
                }
                else if (height < width)
                {
                    imgheight = 300;
                    imgwidth = 350;
                }
            }
            //Small
            else if (imShortCode.Equals("S"))
            {
                if (height == width)
                {
                    imgheight = 200;
                    imgwidth = 200;
                }
                else if (height > width)
                {
                    imgheight = 200;
                    imgwidth = 150;
                }
                else if (height < width)
                {
                    imgheight = 200;
                    imgwidth = 250;
                }
            }
            //Medium
            else if (imShortCode.Equals("M"))
            {
                if (height == width)
                {
                    imgheight = 250;
                    imgwidth = 250;
                }
                else if (height > width)
                {
                    imgheight = 250;
                    imgwidth = 200;
                }
                else if (height < width)
                {
                    imgheight = 250;
                    imgwidth = 300;
                }
            }

            //Large
            if (imShortCode.Equals("L"))
            {
                if (height == width)
                {
                    imgheight = 300;
                    imgwidth = 300;
                }
                else if (height > width)
                {
                    imgheight = 300;
                    imgwidth = 250;
                }
                else if (height < width)
                {
                    imgheight = 300;
                    imgwidth = 350;
                }
            }
            // Width is passed before height to the media service's Windows resize.
            return _mediaService.ResizeImageWindows(bytes, imgwidth, imgheight, true);
        }

        /// <summary>
        /// Reads the saved resize option and returns it, or null when it is missing or blank. It
        /// also sets the label from the option's first letter, so "Medium" gives "Image Resizing (
        /// Medium )"; an unknown letter leaves empty brackets.
        /// </summary>
        private async Task<string> GetDefaultResizeOption()
        {
            string imageoption = null;
            var DocumentSetting = await _settingService.GetSetting("DocumentResizeimageCode");
            if (DocumentSetting != null && !string.IsNullOrWhiteSpace(DocumentSetting.SettingValue))
            {
                imageoption = DocumentSetting.SettingValue;

                string imShortCode = DocumentSetting.SettingValue.Substring(0, 1);
                string strdefaultName = "";
                if (imShortCode.Equals("A"))
                {
                    strdefaultName = "Actual Size";
                }
                else if (imShortCode.Equals("S"))
                {
                    strdefaultName = "Small";
                }
                else if (imShortCode.Equals("M"))
                {
                    strdefaultName = "Medium";
                }
                else if (imShortCode.Equals("L"))
                {
                    strdefaultName = "Large";
                }
                DefaultResizeOption = "Image Resizing ( " + strdefaultName + " )";
            }
            else
            {
                DefaultResizeOption = "Image Resizing";
            }
            return imageoption;
        }

        /// <summary>
        /// Handles picked media. With no saved option it holds the media and opens the resize
        /// dialog, and the dialog result finishes the work. With a saved option it resizes and
        /// validates the first 30 images at once, stops listening for media results and reports the
        /// outcome. GetDefaultResizeOption never returns whitespace, so only one of the two
        /// branches runs.
        /// </summary>
        private async void OnImageSelected(MediaResult obj)
        {
            if (obj != null && obj.Images != null && obj.Images.Any())
            {

                string imageoption = await GetDefaultResizeOption();
                if (string.IsNullOrWhiteSpace(imageoption))
                {
                    imageobj = obj;
                    await OpenFileSizePopup();
                }


                if (imageoption != null)
                {
                    PhotoDimensions photoDimensions = new PhotoDimensions();
                    bool isInvalidFileType = false;
                    bool isInvalidFileSize = false;
                    int count = 0;
                    foreach (var imagedata in obj.Images)
                    {
                        count++;
                        if (count > 30)
                        {
                            continue;
                        }
                        // Reads the picked file from disk in full; the file name, not the path,
                        // supplies the extension that is checked below.
                        byte[] bytes = File.ReadAllBytes(imagedata.FilePath);
                        photoDimensions = _mediaService.GetPhotoDimensions(bytes);
                        bytes = ResizeImage(bytes, photoDimensions.Height, photoDimensions.Width, imageoption);
                        string str = Convert.ToBase64String(bytes);
                        var actualfilesize = bytes.Length;
                        if (_SelectedItem != null)
                        {

                            var filepathWithLowerExtension = ChangeToLowerExtension(imagedata.FileName);
                            _DocAttachment = new DocAttachment()
                            {
                                LengthInBytes = actualfilesize,
                                DocInString = str,
                                FileNameWithoutExtension = Path.GetFileNameWithoutExtension(filepathWithLowerExtension),
                                FileExtension = Path.GetExtension(filepathWithLowerExtension)
                            };
                            if (_DocAttachment != null && !string.IsNullOrEmpty(_DocAttachment.DocInString))
                            {
                                bool isvalidfiletype = false;
                                foreach (DocumentFileType doctype in AppConfiguration.ValidDocumentFileTypes)
                                {
                                    if (doctype.GetEnumKeyValue().ToString().ToLower() == _DocAttachment.FileExtension.ToLower().ToString())
                                    {
                                        isvalidfiletype = true;
                                        break;
                                    }
                                }
                                if (!isvalidfiletype)
                                {
                                    isInvalidFileType = true;
                                }
                                else if (_DocAttachment.LengthInBytes > 2097152) //2097152- 2mb filesize 
                                {
                                    isInvalidFileSize = true;
                                }
                            }
                        }
                    }

                    // Unsubscribing means a later media result is not handled here again until
                    // something subscribes anew.
                    if (_eventAggregrator != null)
                    {
                        _eventAggregrator?.GetEvent<MediaResultEvent>().Unsubscribe(OnImageSelected);
                    }
                    await ShowFileValidation(isInvalidFileType, isInvalidFileSize, (count > 30));
                }
            }
        }

        /// <summary>
        /// Same size table as ResizeImageWindows, but calls the media service's synchronous
        /// ResizeImage. This is the variant used for held media and for images resized as soon as
        /// they are picked.
        /// </summary>
        private byte[] ResizeImage(byte[] bytes, int height, int width, string imageoption)
        {
            string imShortCode = imageoption.Substring(0, 1);
            int imgheight = height;
            int imgwidth = width;
            //Actual
            if (imShortCode.Equals("A"))
            {
                if (height == width)
                {
                    imgheight = 300;
                    imgwidth = 300;
                }
                else if (height > width)
                {
                    imgheight = 300;
                    imgwidth = 250;
                }
                else if (height < width)
                {
                    imgheight = 300;
                    imgwidth = 350;
                }
            }
            //Small
            else if (imShortCode.Equals("S"))
            {
                if (height == width)
                {
                    imgheight = 200;
                    imgwidth = 200;
                }
                else if (height > width)
                {
                    imgheight = 200;
                    imgwidth = 150;
                }
                else if (height < width)
                {
                    imgheight = 200;
                    imgwidth = 250;
                }
            }
            //Medium
            else if (imShortCode.Equals("M"))
            {
                if (height == width)
                {
                    imgheight = 250;
                    imgwidth = 250;
                }
                else if (height > width)
                {
                    imgheight = 250;
                    imgwidth = 200;
                }
                else if (height < width)
                {
                    imgheight = 250;
                    imgwidth = 300;
                }
            }

            //Large
            if (imShortCode.Equals("L"))
            {
                if (height == width)
                {
                    imgheight = 300;
                    imgwidth = 300;
                }
                else if (height > width)
                {
                    imgheight = 300;
                    imgwidth = 250;
                }
                else if (height < width)
                {
                    imgheight = 300;
                    imgwidth = 350;
                }
            }
            return _mediaService.ResizeImage(bytes, imgwidth, imgheight, true);
        }

        /// <summary>
        /// Waits 150 ms on Android and 100 ms elsewhere before showing the dialog. Any saved option
        /// is passed in so the dialog can preselect it. An exception while opening is caught, and
        /// then no choice is made and any held media stays unprocessed.
        /// </summary>
        private async Task OpenFileSizePopup()
        {
            if (Xamarin.Forms.Device.RuntimePlatform == "Android")
            {
                await Task.Delay(150);
            }
            else
            {
                await Task.Delay(100);
            }
            try
            {
                string defaultImageOption = await GetDefaultResizeOption();
                DialogParameters param = new DialogParameters();
                if (!string.IsNullOrWhiteSpace(defaultImageOption))
                {
                    param.Add(NavigationParams.DefaultImageOption, defaultImageOption);
                }

                _DialogService.ShowDialog(PageLibrary.ImageResizeOptionPopupView, param, ImageResizeOptionPopupResult);
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Acts only when the dialog returns a DefaultImageOption value. Closing without one leaves
        /// imageobj set and processes nothing. The resize handler is async void, so this method
        /// returns before resizing finishes.
        /// </summary>
        private void ImageResizeOptionPopupResult(IDialogResult result)
        {
            string DefaultImageOption = null; ;
            if (result != null && result.Parameters != null)
            {
                if (result.Parameters != null && result.Parameters.Any())
                {
                    if (result.Parameters.ContainsKey(NavigationParams.DefaultImageOption))
                    {
                        DefaultImageOption = result.Parameters.GetValue<string>(NavigationParams.DefaultImageOption);
                        ExecuteReSizeSelectionChangedCommand(DefaultImageOption);
                    }
                }
            }
        }
        /// <summary>
        /// The tab counts as complete as soon as at least one finding exists.
        /// </summary>
        private void CheckMandatoryFindingsAdded()
        {
            if (InspectionFindingList.Any())
            {
                IsCompleted = true;
            }
            else
            {
                IsCompleted = false;
            }
        }
        /// <summary>
        /// Lower-cases only the extension. For example, "IMG_01.JPG" becomes "IMG_01.jpg", so the
        /// type check and the stored extension match the lower-case keys.
        /// </summary>
        private string ChangeToLowerExtension(string path)
        {
            var currentExtension = Path.GetExtension(path);

            var fileName = Path.ChangeExtension(path, currentExtension.ToLower());
            return fileName;
        }
        /// <summary>
        /// For synced sections IsDataEntered keeps its previous value; otherwise it reflects
        /// whether any finding exists.
        /// </summary>
        private void CheckDataEnteredFindingsAdded()
        {
            if (!IsSynced)
            {
                if (InspectionFindingList.Any())
                {
                    IsDataEntered = true;
                }
                else
                {
                    IsDataEntered = false;
                }
            }
        }
        #region Helpers
        /// <summary>
        /// Fills in the section context that both the add and edit navigations need. VstId comes
        /// from the section, which must not be null. VesselId and StartDate are whatever was set on
        /// this view model beforehand.
        /// </summary>
        private void setNavigationParameter(NavigationParameters parameter)
        {
            parameter.Add(NavigationParams.SectionId, _SectionEquipmentNode?.Entity.SecId);
            parameter.Add(NavigationParams.PtrId, _SectionEquipmentNode?.Entity.PtrId);
            parameter.Add(NavigationParams.PgrId, _SectionEquipmentNode?.Entity.SystemAreaId);
            parameter.Add(NavigationParams.VstId, _VESInspectionSection.VstId);
            parameter.Add(NavigationParams.vesid, VesselId);
            parameter.Add(NavigationParams.StartDate, StartDate);
            parameter.Add(NavigationParams.VesInpsectionSectionId, _SectionEquipmentNode?.Entity.VisID);

        }
        #endregion
        /// <summary>
        /// Detaches the section handler and the refresh subscription before base cleanup, so no
        /// events reach this instance after the tab is destroyed.
        /// </summary>
        public override void Destroy()
        {
            if (_VESInspectionSection != null)
            {
                _VESInspectionSection.PropertyChanged -= _VESInspectionSection_PropertyChanged;
            }
            MessagingCenter.Unsubscribe<AddFindingViewModel, bool>(this, MessagingTokens.RefreshDetailsToken);
            base.Destroy();
        }
    }
}
