/*
 * Creates or edits one inspection finding (a RiskManDefic record) together with its file
 * attachments. Initialize reads the navigation parameters to load or seed the finding, loads its
 * inspection section and stored attachments, and then fills three lookup lists; choosing an entry
 * in a list writes that entry's id back into the finding. Attachments arrive in several ways: a
 * desktop picker, files dropped on the add tile, or a camera, gallery or document dialog on
 * Android and iOS. Each one is base64-encoded, resized if it is an image, checked against the
 * allowed types and a size limit, and appended to ItemSourceFindingDetails. The fields
 * _SelectedItem, _DocAttachment, strstrems and imageobj carry state from a chooser to its
 * callbacks. Saving writes, in order, the attachments, the deleted attachments, the finding and
 * the section's findings flag.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Inspection.Management.Common;
using Inspection.Management.Data.LocalDBOEntities;
using Inspection.Management.Model.Config;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Model.Entities.Shared;
using Inspection.Management.Model.Entities.Wrappers;
using Inspection.Management.Model.Enums;
using Inspection.Management.Model.Events;
using Inspection.Management.Models.Entities.Shared.DataAttributes;
using Inspection.Management.Models.Helper;
using Inspection.Management.Services;
using Inspection.Management.Services.DependencyService;
using Inspection.Management.ViewModels.Base;
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using Telerik.XamarinForms.DataControls.ListView.Commands;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Inspection.Management.ViewModels
{
    /// <summary>
    /// Uses members inherited from BaseViewModel, such as NavigationParameters, IsBusy, Title,
    /// NavigateAsync and NavigateBack, alongside the services injected below.
    /// </summary>
    public class AddFindingViewModel : BaseViewModel
    {
        private DelegateCommand _SelectDateCommand;
        private ILocalInspectionService _localInspectionService;
        private IMediaService _mediaService;
        private IPageDialogService _pageDialogService;
        /// <summary>
        /// Starts as an empty RiskManDefic. Initialize can then write SecId, PtrId and the other
        /// ids even when no DefId parameter loads a stored finding.
        /// </summary>
        private RiskManDefic _FindingDetail = new RiskManDefic();
        /// <summary>
        /// Set in Initialize only when a VstId parameter is present. GenerateLookUpAttributesList
        /// reads its VesGenType and IalIdSystemAreaGroup to query the system areas, so the query
        /// needs this field to be filled.
        /// </summary>
        private Models.Entities.Dbo.VesVisit vesVisit;
        public RiskManDefic FindingDetail
        {
            get { return _FindingDetail; }
            set { SetProperty(ref _FindingDetail, value); }
        }
        /// <summary>
        /// Image streams that came from the desktop picker or from a drop. On UWP,
        /// ExecuteReSizeSelectionChangedCommand processes whatever is still held here after a
        /// resize option is chosen, then closes the streams and sets the field to null.
        /// </summary>
        private List<ImageDetails> strstrems;
        /// <summary>
        /// Attachments that were already stored (non-empty DatId) and that the user removed. They
        /// are flagged IsDeleted and written one by one during save, so storage records the
        /// removal.
        /// </summary>
        List<PhotographDetailsWrapper> _RemovedItems = new List<PhotographDetailsWrapper>();
        /// <summary>
        /// The add tile that was last tapped or dropped onto. Every new attachment copies its
        /// ImageViewFace and Entity fields, and each add path checks this field for null before it
        /// adds anything.
        /// </summary>
        private PhotographDetailsWrapper _SelectedItem;
        /// <summary>
        /// Label text for the resize option. GetDefaultResizeOption and
        /// ExecuteReSizeSelectionChangedCommand replace it with a version that names the chosen
        /// size.
        /// </summary>
        private string _DefaultResizeOption = "Image Resizing";
        private ISettingService _settingService;
        private IEventAggregator _eventAggregrator;
        /// <summary>
        /// A media result held while the resize popup is open. ExecuteReSizeSelectionChangedCommand
        /// processes it once an option is chosen and then clears it.
        /// </summary>
        private MediaResult imageobj;
        private IDialogService _DialogService;
        List<LookUpAttribute> _TypeList = new List<LookUpAttribute>();
        List<LookUpAttribute> _AssignToList = new List<LookUpAttribute>();
        List<LookUpAttribute> _SystemAreaList = new List<LookUpAttribute>();
        /// <summary>
        /// Its first entry is the add tile (IsAddItem) inserted by GetAllFindingImages. Every other
        /// entry wraps one DocAttachment.
        /// </summary>
        ObservableCollection<PhotographDetailsWrapper> _ItemSourceFindingDetails = new ObservableCollection<PhotographDetailsWrapper>();
        /// <summary>
        /// Lower bound for the due-date picker. It stays at the default DateTime, year 1, when no
        /// StartDate parameter is passed.
        /// </summary>
        private DateTime _StartDate;
        /// <summary>
        /// Holds the number of visible attachments in parentheses, for example "(3)".
        /// </summary>
        private string _AttachmentsCount;
        private DocAttachment _DocAttachment;
        private VESInspectionSection _VESInspectionSection;
        private DelegateCommand<object> _EditFindingsPhotosCommand;
        /// <summary>
        /// When true, ExecuteSaveCommand skips both the mandatory-field check and the navigation
        /// back. It is reset to false at the end of every save that runs.
        /// </summary>
        private bool isAutoSaveImages = false;
        private LookUpAttribute _SystemArea;
        private LookUpAttribute _AssignTo;
        private LookUpAttribute _Type;
        /// <summary>
        /// Visit id taken from navigation. It is copied onto every attachment at save time.
        /// </summary>
        private string vstId;
        private DelegateCommand _SaveCommand;
        private DelegateCommand _CancelCommand;
        private DelegateCommand<object> _ItemTapCommand;
        /// <summary>
        /// Filled lazily from AppConfiguration.ValidMediaFileTypes the first time
        /// CheckHasInvalidExtension runs while the list is empty.
        /// </summary>
        private List<string> _validDocExtension = new List<string>();
        /// <summary>
        /// Created for each date prompt. OnNavigatedFrom and Destroy cancel it so that a prompt
        /// still open does not outlive the page.
        /// </summary>
        private CancellationTokenSource tokenSource;
        private DelegateCommand<PhotographDetailsWrapper> _DeleteCommand;
        private PhotographDetailsWrapper _viewImage;

        public string AttachmentsCount
        {
            get
            {
                return _AttachmentsCount;
            }
            set
            {
                SetProperty(ref _AttachmentsCount, value);
            }
        }
        public string DefaultResizeOption
        {
            get { return _DefaultResizeOption; }
            set { SetProperty(ref _DefaultResizeOption, value); }
        }
        public VESInspectionSection VESInspectionSection
        {
            get { return _VESInspectionSection; }
            set { SetProperty(ref _VESInspectionSection, value); }
        }
        /// <summary>
        /// Each command is built on first access and cached in its backing field, so bindings
        /// always receive the same instance.
        /// </summary>
        public DelegateCommand<object> EditFindingsPhotosCommand => _EditFindingsPhotosCommand ?? (_EditFindingsPhotosCommand = new DelegateCommand<object>(ExecuteEditFindingsPhotosCommand));
        public List<PhotographDetailsWrapper> RemovedItems
        {
            get { return _RemovedItems; }
            set { SetProperty(ref _RemovedItems, value); }
        }
        public List<LookUpAttribute> TypeList
        {
            get { return _TypeList; }
            set { SetProperty(ref _TypeList, value); }
        }
        public List<LookUpAttribute> AssignToList
        {
            get { return _AssignToList; }
            set { SetProperty(ref _AssignToList, value); }
        }
        public List<LookUpAttribute> SystemAreaList
        {
            get { return _SystemAreaList; }
            set { SetProperty(ref _SystemAreaList, value); }
        }
        /// <summary>
        /// A null value is ignored and the current selection is kept. FindingDetail.NtyId is
        /// updated only when the selection has a non-empty AttributeId. For example, setting this
        /// to null after choosing an area leaves both _SystemArea and NtyId unchanged.
        /// </summary>
        public LookUpAttribute SystemArea
        {
            get { return _SystemArea; }
            set
            {
                if (value != null)
                {
                    SetProperty(ref _SystemArea, value);
                }
                if (SystemArea != null && !string.IsNullOrEmpty(SystemArea.AttributeId))
                {
                    FindingDetail.NtyId = SystemArea.AttributeId;
                }
            }
        }
        /// <summary>
        /// Follows the same null-ignoring pattern as SystemArea, but writes the selected id into
        /// FindingDetail.RmcId.
        /// </summary>
        public LookUpAttribute AssignTo
        {
            get { return _AssignTo; }
            set
            {
                if (value != null)
                {
                    SetProperty(ref _AssignTo, value);
                }
                if (AssignTo != null && !string.IsNullOrEmpty(AssignTo.AttributeId))
                {
                    FindingDetail.RmcId = AssignTo.AttributeId;
                }
            }
        }
        /// <summary>
        /// Follows the same null-ignoring pattern, writing the selected id into
        /// FindingDetail.DtpId.
        /// </summary>
        public LookUpAttribute Type
        {
            get { return _Type; }
            set
            {
                if (value != null)
                {
                    SetProperty(ref _Type, value);
                }
                if (Type != null && !string.IsNullOrEmpty(Type.AttributeId))
                {
                    FindingDetail.DtpId = Type.AttributeId;
                }
            }
        }
        public ObservableCollection<PhotographDetailsWrapper> ItemSourceFindingDetails
        {
            get { return _ItemSourceFindingDetails; }
            set { SetProperty(ref _ItemSourceFindingDetails, value); }
        }
        public object PhotoPath { get; private set; }
        public List<string> ValidDocExtension
        {
            get { return _validDocExtension; }
            set { SetProperty(ref _validDocExtension, value); }
        }
        public DelegateCommand SelectDateCommand => _SelectDateCommand ?? (_SelectDateCommand = new DelegateCommand(ExecuteSelectDateCommand));
        public DelegateCommand SaveCommand => _SaveCommand ?? (_SaveCommand = new DelegateCommand(ExecuteSaveCommand));
        public DelegateCommand CancelCommand => _CancelCommand ?? (_CancelCommand = new DelegateCommand(ExecuteCancelCommand));
        public DelegateCommand<object> ItemTapCommand => _ItemTapCommand ?? (_ItemTapCommand = new DelegateCommand<object>(ExecuteItemTapCommand));
        public DelegateCommand<PhotographDetailsWrapper> DeleteCommand => _DeleteCommand ?? (_DeleteCommand = new DelegateCommand<PhotographDetailsWrapper>(ExecuteDeletePhotoCommand));
        /// <summary>
        /// Parameters are resolved by dependency injection. Four of them go to BaseViewModel and
        /// the rest are kept in fields for lookups, media, settings, dialogs and events.
        /// </summary>
        public AddFindingViewModel(IPageDialogService pageDialogService
            , ILocalInspectionService localInspectionService
            , IMediaService mediaService
            , ISecurityService securityService
            , INavigationService navigationService
            , IExceptionService exceptionService
            , IEventAggregator eventAggregrator
            , IDialogService dialogService
            , ISettingService settingService
            , IConnectivityService connectivityService
            ) : base(securityService, navigationService, exceptionService, connectivityService)
        {
            Title = "Findings";
            _localInspectionService = localInspectionService;
            _pageDialogService = pageDialogService;
            _mediaService = mediaService;
            _settingService = settingService;
            _eventAggregrator = eventAggregrator;
            _DialogService = dialogService;

            // Unsubscribing first keeps this instance from holding two handlers for the same
            // token. The handler removes an image that was deleted from inside ViewImageViewModel.
            MessagingCenter.Unsubscribe<ViewImageViewModel, PhotographDetailsWrapper>(this, MessagingTokens.DeleteImageToken);
            MessagingCenter.Subscribe<ViewImageViewModel, PhotographDetailsWrapper>(this, MessagingTokens.DeleteImageToken, (sender, arg) =>
            {
                ExecuteDeletePhotoFromViewCommand(arg);
            });
        }
        /// <summary>
        /// The DefId branch must run first, because it replaces FindingDetail. Each later parameter
        /// is then written onto the stored finding, or onto the default empty one.
        /// </summary>
        public override async Task Initialize()
        {
            if (NavigationParameters != null && NavigationParameters.Any())
            {
                if (NavigationParameters.ContainsKey(NavigationParams.DefId))
                {
                    string defId = NavigationParameters.GetValue<string>(NavigationParams.DefId);
                    if (!string.IsNullOrWhiteSpace(defId))
                    {
                        // The stored finding replaces the default instance. The section, pointer,
                        // group and visit ids that follow overwrite the matching fields on it.
                        FindingDetail = await _localInspectionService.GetFindingsDetailsById(defId);
                    }
                }
                if (NavigationParameters.ContainsKey(NavigationParams.SectionId))
                {
                    string sectionId = NavigationParameters.GetValue<string>(NavigationParams.SectionId);
                    FindingDetail.SecId = sectionId;
                }
                if (NavigationParameters.ContainsKey(NavigationParams.PtrId))
                {
                    string ptrId = NavigationParameters.GetValue<string>(NavigationParams.PtrId);
                    FindingDetail.PtrId = ptrId;
                }
                if (NavigationParameters.ContainsKey(NavigationParams.StartDate))
                {
                    // Used later by ExecuteSelectDateCommand as the earliest due date the user can
                    // pick.
                    _StartDate = NavigationParameters.GetValue<DateTime>(NavigationParams.StartDate);
                }
                if (NavigationParameters.ContainsKey(NavigationParams.PgrId))
                {
                    string pgrId = NavigationParameters.GetValue<string>(NavigationParams.PgrId);
                    FindingDetail.PgrId = pgrId;
                }
                if (NavigationParameters.ContainsKey(NavigationParams.VstId))
                {
                    vstId = NavigationParameters.GetValue<string>(NavigationParams.VstId);
                    FindingDetail.VstId = vstId;
                    // The visit is fetched here because GenerateLookUpAttributesList needs its
                    // type and group values for the system-area query.
                    vesVisit = await _localInspectionService.GetVesVisitDetails(FindingDetail.VstId, false, false);
                }
                if (NavigationParameters.ContainsKey(NavigationParams.VesInpsectionSectionId))
                {
                    string visId = NavigationParameters.GetValue<string>(NavigationParams.VesInpsectionSectionId);
                    FindingDetail.VisId = visId;
                }
                if (NavigationParameters.ContainsKey(NavigationParams.vesid))
                {
                    string vesId = NavigationParameters.GetValue<string>(NavigationParams.vesid);
                    FindingDetail.VesId = vesId;
                }
                // A finding with no DefId is new, so its reference number comes from a per-visit
                // counter. For example, a counter of 7 gives RefNumber "7" and RefNumberInteger 7.
                // DefId stays empty until ExecuteSaveCommand assigns a Guid.
                if (string.IsNullOrWhiteSpace(FindingDetail.DefId))
                {
                    int counter = await _localInspectionService.GetFindingCounter(FindingDetail.VstId);
                    FindingDetail.RefNumber = counter.ToString();
                    FindingDetail.RefNumberInteger = counter;
                }
            }
            if (FindingDetail != null)
            {
                // This section object is the one that ExecuteSaveCommand later marks with
                // IsFindingsFilled and saves back.
                VESInspectionSection = await _localInspectionService.GetVesInspectionSectionDetails(FindingDetail.VstId, FindingDetail.SecId, FindingDetail.PtrId, true, true);
                // Rebuilds the attachment list, always including the add tile, and loads any
                // stored attachments for the finding.
                await GetAllFindingImages(FindingDetail.DefId);
            }
            // Called without being awaited, because the method is async void. base.Initialize can
            // therefore run while the lookup lists are still loading, and the selections are
            // applied whenever the lists arrive.
            GenerateLookUpAttributesList();
            await base.Initialize();
        }
        /// <summary>
        /// Cancels any open date prompt before leaving the page. An exception from Cancel is
        /// swallowed so that the base navigation still runs.
        /// </summary>
        public override void OnNavigatedFrom(INavigationParameters parameters)
        {
            try
            {
                tokenSource?.Cancel();
            }
            catch (Exception)
            {
            }
            base.OnNavigatedFrom(parameters);
        }
        /// <summary>
        /// Same cancellation as OnNavigatedFrom, done when the view model is torn down.
        /// </summary>
        public override void Destroy()
        {
            try
            {
                tokenSource?.Cancel();
            }
            catch (Exception)
            {
            }
            base.Destroy();
        }
        /// <summary>
        /// Builds the three lookup lists: types and assignees sorted by name, system areas in the
        /// order the service returns them. It then maps the ids already stored on FindingDetail
        /// back to selected entries. Type is restored only for a finding that already has a DefId,
        /// while SystemArea and AssignTo are restored whenever their own id is set.
        /// </summary>
        private async void GenerateLookUpAttributesList()
        {
            var typeList = await _localInspectionService.GetFindingsTypeList();
            if (typeList != null && typeList.Any())
            {
                TypeList = new List<LookUpAttribute>(typeList.OrderBy(x => x.Name)?.Select(x => new LookUpAttribute()
                {
                    AttributeName = x.Name,
                    AttributeId = x.DtpId
                })?.ToList());
            }
            var assignToList = await _localInspectionService.GetFindingsCorrectionActionAssingedToList();
            // Unlike typeList, this result is used without a null check, so the service must
            // return a list. An empty list gives an empty AssignToList.
            AssignToList = new List<LookUpAttribute>(assignToList.OrderBy(x => x.Name)?.Select(x => new LookUpAttribute()
            {
                AttributeName = x.Name,
                AttributeId = x.RmcId
            })?.ToList());
            // Requires vesVisit to be set, which happens only when Initialize received a VstId
            // parameter.
            var systemAreaList = await _localInspectionService.GetFindingsSystemAreaList(vesVisit.VesGenType, vesVisit.IalIdSystemAreaGroup);
            SystemAreaList = new List<LookUpAttribute>(systemAreaList?.Select(x => new LookUpAttribute()
            {
                AttributeName = x.Description,
                AttributeId = x.NtyId
            })?.ToList());
            if (FindingDetail != null && !string.IsNullOrWhiteSpace(FindingDetail.DefId))
            {
                // FirstOrDefault returns null when the stored id is missing from the list. The
                // Type setter ignores null, so the earlier selection stays in that case.
                Type = !string.IsNullOrWhiteSpace(FindingDetail.DtpId) ? TypeList.FirstOrDefault(x => x.AttributeId == FindingDetail.DtpId) : null;
            }
            if (FindingDetail != null && !string.IsNullOrWhiteSpace(FindingDetail.NtyId))
            {
                SystemArea = !string.IsNullOrWhiteSpace(FindingDetail.NtyId) ? SystemAreaList.FirstOrDefault(x => x.AttributeId == FindingDetail.NtyId) : null;
            }
            if (FindingDetail != null && !string.IsNullOrWhiteSpace(FindingDetail.RmcId))
            {
                AssignTo = !string.IsNullOrWhiteSpace(FindingDetail.RmcId) ? AssignToList.FirstOrDefault(x => x.AttributeId == FindingDetail.RmcId) : null;
            }
            // The attachment list is rebuilt from storage only while it holds nothing but the add
            // tile, so attachments added since the page opened are kept.
            if (FindingDetail != null && !string.IsNullOrWhiteSpace(FindingDetail.RmcId) && ItemSourceFindingDetails.All(x => x.IsAddItem))
            {
                await GetAllFindingImages(FindingDetail.DefId);
            }
        }
        /// <summary>
        /// Opens an Acr.UserDialogs date prompt. The earliest date allowed is the page's start
        /// date, and the initial date is the existing due date or today. The cancel button is
        /// labelled Clear, and any result that is not Ok clears DueDate.
        /// </summary>
        private async void ExecuteSelectDateCommand()
        {
            DatePromptConfig config = new DatePromptConfig();
            tokenSource = new CancellationTokenSource();
            CancellationToken token = tokenSource.Token;

            config.MinimumDate = _StartDate.Date;
            if (FindingDetail.DueDate != null)
            {
                config.SelectedDate = FindingDetail.DueDate.Value.Date;
            }
            else
            {
                config.SelectedDate = DateTime.Now.Date;
            }
            // Only UWP marks the prompt as cancellable explicitly. The other platforms keep the
            // library's default for IsCancellable.
            if (Device.RuntimePlatform == "UWP")
            {
                config.IsCancellable = true;
            }
            config.CancelText = "Clear";
            config.OkText = "Done";
            config.iOSPickerStyle = iOSPickerStyle.Compact;
            // Any exception, including one raised when tokenSource is cancelled, ends the method
            // and leaves DueDate as it was.
            try
            {
                var result = await UserDialogs.Instance.DatePromptAsync(config, token);
                if (result.Ok)
                {
                    var date = result.SelectedDate;
                    // A selected date in year 1 is the default DateTime and is treated as no date.
                    // For example, 0001-01-01 clears DueDate, while 2030-05-10 is stored as given.
                    if (result.SelectedDate.Year == 1)
                    {
                        FindingDetail.DueDate = null;
                    }
                    else
                    {
                        FindingDetail.DueDate = result.SelectedDate;
                    }
                }
                else
                {
                    FindingDetail.DueDate = null;
                }
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Telerik's list view passes an ItemTapCommandContext, and the tapped row sits in its Item
        /// property. Taps that are not in that form are ignored.
        /// </summary>
        private void ExecuteItemTapCommand(object item)
        {
            if (item != null && item is ItemTapCommandContext)
            {
                var selectedItem = (item as ItemTapCommandContext).Item as PhotographDetailsWrapper;
                ItemSelected(selectedItem);
            }
        }
        /// <summary>
        /// Tapping the add tile records it as _SelectedItem and opens the chooser. Tapping an
        /// attachment opens the image viewer when its extension is one of six image types, and
        /// otherwise writes the file out and opens it through ExecuteDownloadDocAttachment.
        /// </summary>
        private async void ItemSelected(PhotographDetailsWrapper item)
        {
            if (item != null && item.IsAddItem)
            {
                _SelectedItem = item;
                await ShowImageChooserDialog();
            }
            else
            {
                var ext = item.ImageDetails.FileExtension;
                if (!string.IsNullOrWhiteSpace(ext))
                {
                    // The extension is compared case-insensitively against .jpg, .bmp, .gif,
                    // .jpeg, .png and .tif. Any other non-blank extension is treated as a
                    // document.
                    if (ext.ToLower().Equals(".jpg") || ext.ToLower().Equals(".bmp") || ext.ToLower().Equals(".gif") || ext.ToLower().Equals(".jpeg") || ext.ToLower().Equals(".png") || ext.ToLower().Equals(".tif"))
                    {
                        // Keeps the item being viewed. A delete sent back from the viewer arrives
                        // through the DeleteImageToken subscription.
                        _viewImage = item;
                        NavigationParameters parameter = new NavigationParameters();
                        parameter.Add(NavigationParams.ImageData, item);
                        await NavigateAsync(PageLibrary.ViewImage, parameter);
                    }
                    else
                    {
                        ExecuteDownloadDocAttachment(item.ImageDetails);
                    }
                }
            }
        }
        /// <summary>
        /// Leaves without saving. Edits to FindingDetail stay only in this view model's memory.
        /// </summary>
        private async void ExecuteCancelCommand()
        {
            await NavigateBack();
        }
        /// <summary>
        /// Validates the mandatory fields, unless isAutoSaveImages is set, in which case both
        /// validation and navigation are skipped. Steps run in a fixed order: attachments first,
        /// then removed items, the finding, and finally the section's findings flag.
        /// </summary>
        private async void ExecuteSaveCommand()
        {
            bool isValid = true;

            // Every one of these must be present for the save to pass: DueDate, a non-blank
            // RefNumber, the type, assignee and system-area ids, and Details.
            isValid = FindingDetail.DueDate != null && !string.IsNullOrWhiteSpace(FindingDetail.RefNumber.ToString())
                && !string.IsNullOrWhiteSpace(FindingDetail.DtpId) && !string.IsNullOrWhiteSpace(FindingDetail.RmcId) && !string.IsNullOrWhiteSpace(FindingDetail.NtyId)
                && !string.IsNullOrWhiteSpace(FindingDetail.Details);

            if (isValid || isAutoSaveImages)
            {
                // The Guid is assigned before the attachments are processed, because each
                // attachment copies DefId into Finding_Photo_ID.
                if (FindingDetail != null && string.IsNullOrWhiteSpace(FindingDetail.DefId))
                {
                    FindingDetail.DefId = Guid.NewGuid().ToString();
                }

                List<DocAttachment> findingsDocs = new List<DocAttachment>();
                if (ItemSourceFindingDetails.Any(x => !x.IsAddItem))
                {
                    // Collects the DocAttachment of every entry except the add tile. These
                    // collected attachments are the ones updated and saved below.
                    findingsDocs.AddRange(ItemSourceFindingDetails.Where(x => !x.IsAddItem)?.ToList()?.Select(x => x.ImageDetails)?.ToList());

                    foreach (var photoItem in findingsDocs)
                    {
                        int counter = 0;
                        var fileFullPath = "";

                        // Each attachment waits 150 ms before it is processed. For example, four
                        // attachments add at least 600 ms to the save.
                        await Task.Delay(150);

                        counter++;

                        // An empty DatId marks an attachment that has not been saved yet. It gets
                        // a new Guid, and its base64 content is decoded and written through ISave
                        // into "imagesFolder", on Android and iOS only. Any exception from the
                        // write is swallowed, and the attachment is still saved below.
                        if (string.IsNullOrWhiteSpace(photoItem.DatId))
                        {
                            photoItem.DatId = Guid.NewGuid().ToString();
                            byte[] byteArray = Convert.FromBase64String(photoItem.DocInString);
                            var stream = new System.IO.MemoryStream(byteArray);

                            try
                            {
                                // Permission is checked, and requested when needed, before the
                                // platform write is attempted.
                                var isWriteAccess = await CheckAndRequestWriteStoragePermission();
                                if (Device.RuntimePlatform == "Android")
                                {
                                    fileFullPath = await Xamarin.Forms.DependencyService.Get<ISave>(DependencyFetchTarget.GlobalInstance).GetDownloadedImagesFilePath(photoItem.FileExtension, stream, "imagesFolder", "", true);
                                }
                                else if (Device.RuntimePlatform == "iOS")
                                {
                                    fileFullPath = await Xamarin.Forms.DependencyService.Get<ISave>(DependencyFetchTarget.GlobalInstance).GetDownloadedImageDocFilePath(photoItem.FileExtension, stream, "imagesFolder", "", true);
                                }

                            }
                            catch (Exception ex)
                            {

                            }
                        }
                        // Every collected attachment, new or already stored, receives the visit
                        // id, the section id, the finding id and the same fixed SsmId value.
                        photoItem.VstId = vstId;
                        photoItem.VisID = FindingDetail.VisId;
                        photoItem.Finding_Photo_ID = FindingDetail.DefId;
                        photoItem.SsmId = "GLAS00000082";
                    }
                    // On iOS, ISave.DeleteDirectory runs after all attachments have been written
                    // and before they are saved.
                    if (Device.RuntimePlatform == "iOS")
                    {
                        Xamarin.Forms.DependencyService.Get<ISave>(DependencyFetchTarget.GlobalInstance).DeleteDirectory();
                    }
                    // All collected attachments are saved in a single call.
                    int responsen = await _localInspectionService.SaveOrUpdateFindingDocumentAttachmentList(findingsDocs);
                }
                try
                {
                    // Removed attachments carry IsDeleted = true and are saved one by one. An
                    // exception stops this loop but not the save, so the finding is still written
                    // afterwards.
                    if (RemovedItems != null && RemovedItems.Any())
                    {
                        foreach (var item in RemovedItems)
                        {
                            await _localInspectionService.SaveOrUpdateDocumentAttachment(item.ImageDetails);
                        }
                    }
                }
                catch (Exception ex)
                {
                    
                }
                

                int response = await _localInspectionService.SaveFinding(FindingDetail);

                // The section now has a finding, as the manage-findings save records it.
                VESInspectionSection.IsFindingsFilled = true;
                response = await _localInspectionService.SaveVesInspectionSectionDetails(VESInspectionSection);

                // On a normal save, the page sends RefreshDetailsToken to listeners and navigates
                // back with IsFromAddFindings set. UWP waits 200 ms between the message and the
                // navigation.
                if (!isAutoSaveImages)
                {
                    NavigationParameters parameter = new NavigationParameters();
                    parameter.Add(NavigationParams.IsFromAddFindings, true);

                    MessagingCenter.Send<AddFindingViewModel, Boolean>(this, MessagingTokens.RefreshDetailsToken,true);

                    if (DeviceInfo.Platform == DevicePlatform.UWP)
                    {
                        await Task.Delay(200);
                    }
                    await NavigateBack(parameter);
                }
                isAutoSaveImages = false;
            }
            else
            {
                // Reached only when a mandatory field is missing and no auto-save is in progress.
                // Nothing is written in that case.
                await _pageDialogService.DisplayAlertAsync("Failed", "Please fill all mandatory details.", "OK");
            }
        }
        /// <summary>
        /// Returns true at once when write access is already granted. On iOS a Denied status
        /// returns false without asking again. In every other case the user is asked. For example,
        /// Denied on Android leads to RequestAsync, and the method returns whatever the user
        /// answers.
        /// </summary>
        public async Task<Boolean> CheckAndRequestWriteStoragePermission()
        {
            var status = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();

            if (status == PermissionStatus.Granted)
                return status == PermissionStatus.Granted;
            if (status == PermissionStatus.Denied && DeviceInfo.Platform == DevicePlatform.iOS)
            {
                return status == PermissionStatus.Granted;
            }

            if (Permissions.ShouldShowRationale<Permissions.StorageWrite>())
            {
            }

            status = await Permissions.RequestAsync<Permissions.StorageWrite>();
            return status == PermissionStatus.Granted;
        }
        /// <summary>
        /// Decodes the attachment's base64 content into a file at a path from ISave.GetFilePath,
        /// then opens it: with Launcher on Android and UWP, and with ISave.ShowMediaFile on iOS. A
        /// failed decode is written to the console, other write errors are swallowed, and the open
        /// is attempted either way.
        /// </summary>
        private async void ExecuteDownloadDocAttachment(DocAttachment docAttachment)
        {
            string fileFullPath = await DependencyService.Get<ISave>().GetFilePath("IM_Doc_Attachment_", docAttachment.FileExtension);
            try
            {
                using (System.IO.Stream output = File.OpenWrite(fileFullPath))
                {
                    try
                    {
                        byte[] byteArray = Convert.FromBase64String(docAttachment.DocInString);
                        await output.WriteAsync(byteArray, 0, byteArray.Count());
                    }
                    catch (Exception exp)
                    {
                        Console.Write(exp.Message);
                    }

                    if (output != null)
                    {
                        output.Flush();
                        output.Close();
                    }
                }
            }
            catch (Exception ex)
            {

            }

            if (Device.RuntimePlatform == "Android")
            {
                await Launcher.OpenAsync(new OpenFileRequest { File = new ReadOnlyFile(fileFullPath) });

            }
            if (Device.RuntimePlatform == "iOS")
            {
                DependencyService.Get<ISave>().ShowMediaFile(fileFullPath);
            }
            if (Device.RuntimePlatform == "UWP")
            {
                await Launcher.OpenAsync(new OpenFileRequest { File = new ReadOnlyFile(fileFullPath) });
            }
        }
        /// <summary>
        /// Triggered by the viewer's delete message, and removes the item without asking for
        /// confirmation. An unsaved item is simply dropped. A stored one is also flagged IsDeleted
        /// and queued in RemovedItems for the next save.
        /// </summary>
        private async void ExecuteDeletePhotoFromViewCommand(PhotographDetailsWrapper item)
        {
            if (item != null && item.ImageDetails != null)
            {
                if (string.IsNullOrWhiteSpace(item.ImageDetails.DatId))
                {
                    ItemSourceFindingDetails.Remove(item);
                }
                else
                {
                    item.ImageDetails.IsDeleted = true;
                    RemovedItems.Add(item);
                    ItemSourceFindingDetails.Remove(item);
                }
                // Counts the entries that are neither the add tile nor deleted. For example, the
                // add tile plus three attachments, after one delete, gives "(2)".
                int nAttachmentsCount = ItemSourceFindingDetails.ToList().Where(x => !x.IsAddItem && !x.ImageDetails.IsDeleted).Count();
                AttachmentsCount = string.Format("({0})", nAttachmentsCount);
            }
        }
        /// <summary>
        /// Expects a VESInspectionSectionDetails and ignores anything else. It first restores the
        /// lookup selections from FindingDetail. It then appends the finding images of every
        /// section image that belongs to the same VisId, without clearing the list first.
        /// </summary>
        private async void ExecuteEditFindingsPhotosCommand(object SelectedItem)
        {
            VESInspectionSectionDetails item = SelectedItem as VESInspectionSectionDetails;

            if (item != null)
            {
                if (FindingDetail != null)
                {
                    SetSelectedValues();
                }
                List<VESInspectionSectionDetails> imageList = await _localInspectionService.GetVesInspectionSectionImagesList(item.VisId);
                if (imageList != null && imageList.Any())
                {
                    foreach (var photoItem in imageList)
                    {
                        if (photoItem.IsFindingImage)
                        {
                            foreach (var imagedetail in photoItem.ImageDetails)
                            {
                                // IsBusy is set and cleared around each single add, so it is false
                                // again after every image.
                                IsBusy = true;
                                ItemSourceFindingDetails.Add(new PhotographDetailsWrapper(new InspectionTemplateSectionDetails() { Description = photoItem.Description, Sequence = photoItem.Sequence, SectionDetailId = photoItem.SdlId, DetailType = photoItem.Type, QuestionType = photoItem.QuestionType, IsRequired = false }, photoItem.VsdId, imagedetail, false));
                                IsBusy = false;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Re-applies the stored ids to the three selections. The public setters ignore null, so
        /// the else branches clear the backing fields directly and raise the change notification
        /// themselves, which empties the pickers.
        /// </summary>
        private void SetSelectedValues()
        {
            if (FindingDetail != null && !string.IsNullOrWhiteSpace(FindingDetail.DefId))
            {
                Type = !string.IsNullOrWhiteSpace(FindingDetail.DtpId) ? TypeList.FirstOrDefault(x => x.AttributeId == FindingDetail.DtpId) : null;
            }
            else
            {
                _Type = null;
                RaisePropertyChanged(nameof(Type));
            }
            if (FindingDetail != null && !string.IsNullOrWhiteSpace(FindingDetail.NtyId))
            {
                SystemArea = !string.IsNullOrWhiteSpace(FindingDetail.NtyId) ? SystemAreaList.FirstOrDefault(x => x.AttributeId == FindingDetail.NtyId) : null;
            }
            else
            {
                _SystemArea = null;
                RaisePropertyChanged(nameof(SystemArea));
            }
            if (FindingDetail != null && !string.IsNullOrWhiteSpace(FindingDetail.RmcId))
            {
                AssignTo = !string.IsNullOrWhiteSpace(FindingDetail.RmcId) ? AssignToList.FirstOrDefault(x => x.AttributeId == FindingDetail.RmcId) : null;
            }
            else
            {
                _AssignTo = null;
                RaisePropertyChanged(nameof(AssignTo));
            }
        }
        /// <summary>
        /// Resets the list to just the add tile, then appends the finding's stored attachments.
        /// AttachmentsCount is updated only when some are found, so with none it keeps its earlier
        /// text. For example, two stored attachments give three entries and "(2)". IsBusy is
        /// cleared at the end.
        /// </summary>
        private async Task GetAllFindingImages(string defFindingID)
        {
            if (ItemSourceFindingDetails == null)
            {
                ItemSourceFindingDetails = new ObservableCollection<PhotographDetailsWrapper>();
            }
            ItemSourceFindingDetails.Clear();
            // The add tile's ImagesDropped callback is AddDroppedImagesToItemsSource, so a drop
            // passes the tile itself along with the dropped images.
            ItemSourceFindingDetails.Add(new PhotographDetailsWrapper(new InspectionTemplateSectionDetails(), null, null, true) { IsAddItem = true, Source = "Assets/ic_addimage.png", ImagesDropped = AddDroppedImagesToItemsSource });
            // A null id skips the fetch. An empty id still queries the service.
            if (defFindingID != null)
            {
                List<DocAttachment> findingsimageList = await _localInspectionService.FetchFindingImages(defFindingID);
                if (findingsimageList != null && findingsimageList.Any())
                {
                    var nAttachmentsCount = findingsimageList.Count;
                    AttachmentsCount = string.Format("({0})", nAttachmentsCount);

                    if (findingsimageList != null)
                    {
                        foreach (var photoItem in findingsimageList)
                        {
                            ItemSourceFindingDetails.Add(new PhotographDetailsWrapper(new InspectionTemplateSectionDetails(), photoItem.VsdId, photoItem, false));
                        }
                    }
                }
            }
            IsBusy = false;
        }
        /// <summary>
        /// Handles images dropped on the add tile. For each stream it reads the bytes, takes the
        /// dimensions, gets a file path from ISave for the name and extension, and resizes when the
        /// file is an image. It then checks the type and size and appends it. Type and size
        /// failures are reported together once after the loop. Any exception ends the method
        /// silently.
        /// </summary>
        private async void AddDroppedImagesToItemsSource(PhotographDetailsWrapper selectedPhotoAddItem, List<ImageDetails> imageStreamlist)
        {
            try
            {
                _SelectedItem = selectedPhotoAddItem;
                strstrems = imageStreamlist;
                if (strstrems != null && strstrems.Any())
                {
                    bool isInvalidFileType = false;
                    bool isInvalidFileSize = false;
                    if (strstrems != null)
                    {
                        foreach (var stream in strstrems)
                        {
                            if (stream != null)
                            {
                                long actualfilesize = 0;
                                byte[] bstream;
                                // Disposing the BinaryReader also closes ImageStream, so each
                                // stream can be read only once here.
                                using (var br = new BinaryReader(stream.ImageStream))
                                {
                                    actualfilesize = stream.ImageStream.Length;
                                    bstream = br.ReadBytes((int)stream.ImageStream.Length);
                                }
                                var photoDimensions = _mediaService.GetPhotoDimensions(bstream);
                                var imgfileFullPath = await Xamarin.Forms.DependencyService.Get<ISave>(DependencyFetchTarget.GlobalInstance).GetImageDocFilePath(stream.ImageExtension);
                                // Only the extension is lowercased, so that the stored
                                // FileExtension matches the lowercased allowed types. For example,
                                // ".../IMG_1.JPG" becomes ".../IMG_1.jpg".
                                var filepathWithLowerExtension = ChangeToLowerExtension(imgfileFullPath);
                                
                                string ext = Path.GetExtension(imgfileFullPath);
                                if (ext.ToLower().Equals(".jpg") || ext.ToLower().Equals(".bmp") || ext.ToLower().Equals(".gif") || ext.ToLower().Equals(".jpeg") || ext.ToLower().Equals(".png") || ext.ToLower().Equals(".tif"))
                                {
                                    // Uses the stored resize setting. When none is stored, "Actual
                                    // Size" is saved as the setting and used. strstrems is set to
                                    // null first, so the UWP branch of
                                    // ExecuteReSizeSelectionChangedCommand finds nothing to
                                    // process again.
                                    var imageoption = await GetDefaultResizeOption();
                                    if (!string.IsNullOrWhiteSpace(imageoption))
                                    {
                                        bstream = await ResizeImageWindows(bstream, photoDimensions.Height, photoDimensions.Width, imageoption);
                                        actualfilesize = bstream.Length;
                                    }
                                    else
                                    {
                                        string defaultsize = "Actual Size";
                                        if (defaultsize != null)
                                        {
                                            strstrems = null;
                                            ExecuteReSizeSelectionChangedCommand(defaultsize);
                                            bstream = await ResizeImageWindows(bstream, photoDimensions.Height, photoDimensions.Width, defaultsize);
                                            actualfilesize = bstream.Length;
                                        }
                                    }
                                }

                                string str = Convert.ToBase64String(bstream);
                                if (_SelectedItem != null)
                                {
                                    _DocAttachment = new DocAttachment()
                                    {
                                        LengthInBytes = actualfilesize,
                                        DocInString = str,
                                        FileNameWithoutExtension = Path.GetFileNameWithoutExtension(filepathWithLowerExtension),
                                        FileExtension = Path.GetExtension(filepathWithLowerExtension),
                                    };
                                    if (_DocAttachment != null && !string.IsNullOrEmpty(_DocAttachment.DocInString))
                                    {
                                        bool isvalidfiletype = false;
                                        // The extension must equal, ignoring case, the key value
                                        // that EnumExtensions gives for one of
                                        // AppConfiguration.ValidDocumentFileTypes.
                                        foreach (var filetype in AppConfiguration.ValidDocumentFileTypes)
                                        {
                                            if (EnumExtensions.GetEnumKeyValue(filetype).ToString().ToLower() == _DocAttachment.FileExtension.ToLower().ToString())
                                            {
                                                isvalidfiletype = true;
                                                break;
                                            }
                                        }
                                        if (!isvalidfiletype)
                                        {
                                            isInvalidFileType = true;
                                        }
                                        else
                                        {
                                            // The limit is 2,097,152 bytes (2 MiB), checked after
                                            // resizing. So an image over the limit can pass once
                                            // it has been shrunk.
                                            if (_DocAttachment.LengthInBytes > 2097152L)
                                            {
                                                isInvalidFileSize = true;
                                            }
                                            else
                                            {
                                                await AddPhotographToFidingsItemSourceAsync();
                                            }
                                        }
                                    }
                                }
                            }
                        }                        
                        await ShowFileValidation(isInvalidFileType, isInvalidFileSize);
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Type and size errors produce a single alert, with both messages joined when both
        /// occurred. The 30-item alert appears only when neither error happened. For example,
        /// (true, false, true) shows only the file-type message.
        /// </summary>
        private async Task ShowFileValidation(bool isInvalidFileType, bool isInvalidFileSize, bool isMaxImgages = false)
        {
            if (isInvalidFileType || isInvalidFileSize)
            {
                var message = (isInvalidFileType & isInvalidFileSize) ? Constants.FileTypeValidationMessage + " " + Constants.FileSizeInvalidMessage : (isInvalidFileType ? Constants.FileTypeValidationMessage : Constants.FileSizeInvalidMessage);
                await _pageDialogService.DisplayAlertAsync("", message, "Ok");
            }
            else if (isMaxImgages)
            {
                await _pageDialogService.DisplayAlertAsync("Alert", "Max 30 media items can be uploaded at one time.", Constants.PopupOkButtonText);
            }
        }

        /// <summary>
        /// Reads _DocAttachment and _SelectedItem, so callers must set both first. The new entry
        /// copies the add tile's description and template fields and has no VsdId. The method
        /// contains no await, so it runs to completion synchronously even where callers do not
        /// await it.
        /// </summary>
        private async Task AddPhotographToFidingsItemSourceAsync()
        {
            _DocAttachment.DatDescription = _SelectedItem.ImageViewFace;
            _DocAttachment.IsNew = false;
            ItemSourceFindingDetails.Add(new PhotographDetailsWrapper(new InspectionTemplateSectionDetails() { Description = _SelectedItem.ImageViewFace, QuestionType = _SelectedItem.Entity.QuestionType, Sequence = _SelectedItem.Entity.Sequence, SectionDetailId = _SelectedItem.Entity.SectionDetailId, DetailType = _SelectedItem.Entity.DetailType, IsRequired = _SelectedItem.Entity.IsRequired }, null, _DocAttachment, false));

            int nAttachmentsCount = ItemSourceFindingDetails.ToList().Where(x => !x.IsAddItem && !x.ImageDetails.IsDeleted).Count();
            AttachmentsCount = string.Format("({0})", nAttachmentsCount);
        }
        /// <summary>
        /// Replaces only the extension with its lowercase form and leaves the rest of the path as
        /// it is.
        /// </summary>
        private string ChangeToLowerExtension(string path)
        {
            var fileext = Path.GetExtension(path);
            var lowerFile = Path.ChangeExtension(path, fileext.ToLower());
            return lowerFile;
        }
        /// <summary>
        /// Reads the DocumentResizeimageCode setting and returns its full value, or null when it is
        /// missing or blank. The first letter chooses the label. For example, "Medium" sets "Image
        /// Resizing ( Medium )" and returns "Medium". A value starting with any other letter
        /// returns that value with an empty name in the label.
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
        /// Picks a target box from the first letter of imageoption and the image's orientation. A
        /// and L give 300×300 for a square image, 250 wide by 300 high for portrait, and 350 by 300
        /// for landscape. M gives 250, 200 by 250, and 300 by 250. S gives 200, 150 by 200, and 250
        /// by 200. Any other letter keeps the original size. For example, 3000 high by 4000 wide
        /// with "Small" becomes 250 wide by 200 high. imageoption must be non-empty.
        /// </summary>
        private Task<byte[]> ResizeImageWindows(byte[] bytes, int height, int width, string imageoption)
        {
            string imShortCode = imageoption.Substring(0, 1);
            int nheight = height;
            int nwidth = width;
            if (imShortCode.Equals("A"))
            {
                if (height == width)
                {
                    nheight = 300;
                    nwidth = 300;
                }
                else if (height > width)
                {
                    nheight = 300;
                    nwidth = 250;
                }
                else if (height < width)
                {
                    nheight = 300;
                    nwidth = 350;
                }
            }
            else if (imShortCode.Equals("S"))
            {
                if (height == width)
                {
                    nheight = 200;
                    nwidth = 200;
                }
                else if (height > width)
                {
                    nheight = 200;
                    nwidth = 150;
                }
                else if (height < width)
                {
                    nheight = 200;
                    nwidth = 250;
                }
            }
            else if (imShortCode.Equals("M"))
            {
                if (height == width)
                {
                    nheight = 250;
                    nwidth = 250;
                }
                else if (height > width)
                {
                    nheight = 250;
                    nwidth = 200;
                }
                else if (height < width)
                {
                    nheight = 250;
                    nwidth = 300;
                }
            }
            if (imShortCode.Equals("L"))
            {
                if (height == width)
                {
                    nheight = 300;
                    nwidth = 300;
                }
                else if (height > width)
                {
                    nheight = 300;
                    nwidth = 250;
                }
                else if (height < width)
                {
                    nheight = 300;
                    nwidth = 350;
                }
            }
            // The media service takes width before height, the reverse of this method's
            // parameters.
            return _mediaService.ResizeImageWindows(bytes, nwidth, nheight, true);
        }
        /// <summary>
        /// Runs as the MediaResultEvent handler, and is also called directly by LoadPhotoAsync and
        /// PickAndShowMedia. With no stored resize option, the result is parked in imageobj and the
        /// resize popup opens, and ExecuteReSizeSelectionChangedCommand finishes the work. With an
        /// option, each file is read from FilePath, resized, validated and appended.
        /// </summary>
        private async void OnImageSelected(MediaResult obj)
        {
            if (obj != null && obj.Images != null && obj.Images.Any())
            {
                var imageoption = await GetDefaultResizeOption();
                if (string.IsNullOrWhiteSpace(imageoption))
                {
                    imageobj = obj;
                    await OpenFileSizePopup();
                }
                if (imageoption != null)
                {
                    PhotoDimensions photodimensions = new PhotoDimensions();
                    bool isInvalidFileType = false;
                    bool isInvalidFileSize = false;
                    int count = 0;
                    foreach (var item in obj.Images)
                    {
                        count++;
                        // Only the first 30 images are processed, but count keeps rising. For
                        // example, 32 images process items 1 to 30, skip 31 and 32, and end with
                        // count 32, which brings up the 30-item alert.
                        if (count > 30)
                        { }
                        else
                        {
                            var bytes = File.ReadAllBytes(item.FilePath);
                            photodimensions = _mediaService.GetPhotoDimensions(bytes);
                            bytes = ResizeImage(bytes, photodimensions.Height, photodimensions.Width, imageoption);
                            String str = Convert.ToBase64String(bytes);
                            var actualfilesize = bytes.Length;
                            if (_SelectedItem != null)
                            {
                                var filepathWithLowerExtension = ChangeToLowerExtension(item.FileName);
                                _DocAttachment = new DocAttachment()
                                {
                                    LengthInBytes = actualfilesize,
                                    DocInString = str,
                                    FileNameWithoutExtension = Path.GetFileNameWithoutExtension(filepathWithLowerExtension),
                                    FileExtension = Path.GetExtension(filepathWithLowerExtension),
                                };

                                if (_DocAttachment != null && !string.IsNullOrEmpty(_DocAttachment.DocInString))
                                {
                                    bool isvalidfiletype = false;
                                    foreach (var doctype in AppConfiguration.ValidDocumentFileTypes)
                                    {
                                        if (EnumExtensions.GetEnumKeyValue(doctype).ToString().ToLower() == _DocAttachment.FileExtension.ToLower().ToString())
                                        {
                                            isvalidfiletype = true;
                                            break;
                                        }
                                    }
                                    if (!isvalidfiletype)
                                    {
                                        isInvalidFileType = true;
                                    }
                                    else
                                    {
                                        if (_DocAttachment.LengthInBytes > 2097152L)
                                        {
                                            isInvalidFileSize = true;
                                        }
                                        else
                                        {
                                            AddPhotographToFidingsItemSourceAsync();
                                        }
                                    }
                                }
                            }
                        }
                    }
                    if (_eventAggregrator != null)
                    {
                        // Unsubscribing means later MediaResultEvent publications add nothing to
                        // this finding until ShowImageChooserDialog subscribes again.
                        _eventAggregrator?.GetEvent<MediaResultEvent>()?.Unsubscribe(OnImageSelected);
                    }
                    await ShowFileValidation(isInvalidFileType, isInvalidFileSize, (count > 30));
                }
            }
        }
        /// <summary>
        /// Waits 150 ms on Android and 100 ms elsewhere, then shows the resize popup with the
        /// current option, if any, as its default. The choice comes back through
        /// ImageResizeOptionPopupResult.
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
                var param = new DialogParameters();
                if (!string.IsNullOrWhiteSpace(defaultImageOption))
                {
                    param.Add(NavigationParams.DefaultImageOption, defaultImageOption);
                }
                _DialogService.ShowDialog(PageLibrary.ImageResizeOptionPopupView, param, ImageResizeOptionPopupResult);
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Passes a chosen option on to ExecuteReSizeSelectionChangedCommand. Closing the popup
        /// without a DefaultImageOption leaves imageobj waiting and adds nothing.
        /// </summary>
        private void ImageResizeOptionPopupResult(IDialogResult result)
        {
            if (result != null && result.Parameters != null)
            {
                String strOpenMode = null;
                if (result.Parameters != null && result.Parameters.Any())
                {
                    if (result.Parameters.ContainsKey(NavigationParams.DefaultImageOption))
                    {
                        strOpenMode = result.Parameters.GetValue<String>(NavigationParams.DefaultImageOption);
                        ExecuteReSizeSelectionChangedCommand(strOpenMode);
                    }
                }
            }

        }
        /// <summary>
        /// Saves the chosen option as the DocumentResizeimageCode setting, updating it when it has
        /// a SettingId and adding it otherwise. It then processes any pending input with that
        /// option: the held streams on UWP, then any parked imageobj. It also unsubscribes
        /// OnImageSelected first, so a late event cannot process the same images twice.
        /// </summary>
        private async void ExecuteReSizeSelectionChangedCommand(string imageoption)
        {
            if (_eventAggregrator != null)
            {
                _eventAggregrator?.GetEvent<MediaResultEvent>()?.Unsubscribe(OnImageSelected);
            }
            var DocumentSetting = await _settingService.GetSetting("DocumentResizeimageCode");
            if (DocumentSetting == null)
            {
                DocumentSetting = new Models.AppSetting();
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

            // Unlike GetDefaultResizeOption, the label here shows the whole option text, with a
            // trailing space. For example, "Small" gives "Image Resizing ( Small ) ".
            DefaultResizeOption = "Image Resizing ( " + imageoption + " ) ";
            if (imageoption != null)
            {
                if (Device.RuntimePlatform == "UWP")
                {
                    if (strstrems != null)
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
                                    using (var br = new BinaryReader(stream.ImageStream))
                                    {
                                        actualfilesize = stream.ImageStream.Length;
                                        bstream = br.ReadBytes((int)stream.ImageStream.Length);
                                    }
                                    var photoDimensions = _mediaService.GetPhotoDimensions(bstream);
                                    if (imageoption != null)
                                    {
                                        bstream = await ResizeImageWindows(bstream, photoDimensions.Height, photoDimensions.Width, imageoption);
                                        actualfilesize = bstream.Length;
                                    }
                                    string str = Convert.ToBase64String(bstream);
                                    if (_SelectedItem != null)
                                    {
                                        // Here the file name and extension come from
                                        // ISave.GetImageFilePath, while the drop and desktop paths
                                        // use GetImageDocFilePath.
                                        var imgfileFullPath = await Xamarin.Forms.DependencyService.Get<ISave>(DependencyFetchTarget.GlobalInstance).GetImageFilePath(stream.ImageExtension);
                                        var filepathWithLowerExtension = ChangeToLowerExtension(imgfileFullPath);
                                        _DocAttachment = new DocAttachment()
                                        {
                                            LengthInBytes = actualfilesize,
                                            DocInString = str,
                                            FileNameWithoutExtension = Path.GetFileNameWithoutExtension(filepathWithLowerExtension),
                                            FileExtension = Path.GetExtension(filepathWithLowerExtension),
};
                                        if (_DocAttachment != null && !string.IsNullOrEmpty(_DocAttachment.DocInString))
                                        {
                                            bool isvalidfiletype = false;
                                            foreach (var filetype in AppConfiguration.ValidDocumentFileTypes)
                                            {
                                                if (EnumExtensions.GetEnumKeyValue(filetype).ToString().ToLower() == _DocAttachment.FileExtension.ToLower().ToString())
                                                {
                                                    isvalidfiletype = true;
                                                    break;
                                                }
                                            }
                                            if (!isvalidfiletype)
                                            {
                                                isInvalidFileType = true;
                                            }
                                            else
                                            {
                                                if (_DocAttachment.LengthInBytes > 2097152L)
                                                {
                                                    isInvalidFileSize = true;
                                                }
                                                else
                                                {
                                                    AddPhotographToFidingsItemSourceAsync();
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            { 
                            }
                        }

                        // Each held stream is closed, ignoring any errors, and the list is cleared
                        // and set to null, so the same streams are never processed again.
                        if (strstrems != null)
                        {
                            foreach (var stream in strstrems)
                            {
                                try
                                {
                                    stream.ImageStream.Close();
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
            }
            // Handles the result parked by OnImageSelected, with the same 30-item limit. imageobj
            // is cleared afterwards, so a second option change does not add the images again.
            if (imageoption != null && imageobj != null)
            {
                bool isInvalidFileType = false;
                bool isInvalidFileSize = false;
                PhotoDimensions photodimensions = null;
                int count = 0;
                foreach (var item in imageobj.Images)
                {
                    count++;
                    if (count > 30)
                    {
                    }
                    else
                    {
                        var bytes = File.ReadAllBytes(item.FilePath);
                        photodimensions = _mediaService.GetPhotoDimensions(bytes);

                        bytes = ResizeImage(bytes, photodimensions.Height, photodimensions.Width, imageoption);
                        String str = Convert.ToBase64String(bytes);
                        var actualfilesize = bytes.Length;
                        if (_SelectedItem != null)
                        {
                            var filepathWithLowerExtension = ChangeToLowerExtension(item.FileName);
                            _DocAttachment = new DocAttachment()
                            {
                                LengthInBytes = actualfilesize,
                                DocInString = str,
                                FileNameWithoutExtension = Path.GetFileNameWithoutExtension(filepathWithLowerExtension),
                                FileExtension = Path.GetExtension(filepathWithLowerExtension),
                            };

                            if (_DocAttachment != null && !string.IsNullOrEmpty(_DocAttachment.DocInString))
                            {
                                bool isvalidfiletype = false;
                                foreach (var doctype in AppConfiguration.ValidDocumentFileTypes)
                                {
                                    if (EnumExtensions.GetEnumKeyValue(doctype).ToString().ToLower() == _DocAttachment.FileExtension.ToLower().ToString())
                                    {
                                        isvalidfiletype = true;
                                        break;
                                    }
                                }
                                if (!isvalidfiletype)
                                {
                                    isInvalidFileType = true;
                                }
                                else
                                {
                                    if (_DocAttachment.LengthInBytes > 2097152L)
                                    {
                                        isInvalidFileSize = true;
                                    }
                                    else
                                    {
                                        AddPhotographToFidingsItemSourceAsync();
                                    }
                                }
                            }
                        }
                    }
                }
                imageobj = null;
                await ShowFileValidation(isInvalidFileType, isInvalidFileSize, (count > 30));
            }
        }
        /// <summary>
        /// Uses the same size table as ResizeImageWindows, but runs synchronously and calls the
        /// media service's ResizeImage. The file-path flows use this method, while the stream flows
        /// use ResizeImageWindows.
        /// </summary>
        private byte[] ResizeImage(byte[] bytes, int height, int width, string imageoption)
        {
            string imShortCode = imageoption.Substring(0, 1);
            int nheight = height;
            int nwidth = width;
            if (imShortCode.Equals("A"))
            {
                if (height == width)
                {
                    nheight = 300;
                    nwidth = 300;
                }
                else if (height > width)
                {
                    nheight = 300;
                    nwidth = 250;
                }
                else if (height < width)
                {
                    nheight = 300;
                    nwidth = 350;
                }
            }
            else if (imShortCode.Equals("S"))
            {
                if (height == width)
                {
                    nheight = 200;
                    nwidth = 200;
                }
                else if (height > width)
                {
                    nheight = 200;
                    nwidth = 150;
                }
                else if (height < width)
                {
                    nheight = 200;
                    nwidth = 250;
                }
            }
            else if (imShortCode.Equals("M"))
            {
                if (height == width)
                {
                    nheight = 250;
                    nwidth = 250;
                }
                else if (height > width)
                {
                    nheight = 250;
                    nwidth = 200;
                }
                else if (height < width)
                {
                    nheight = 250;
                    nwidth = 300;
                }
            }
            if (imShortCode.Equals("L"))
            {
                if (height == width)
                {
                    nheight = 300;
                    nwidth = 300;
                }
                else if (height > width)
                {
                    nheight = 300;
                    nwidth = 250;
                }
                else if (height < width)
                {
                    nheight = 300;
                    nwidth = 350;
                }
            }
            return _mediaService.ResizeImage(bytes, nwidth, nheight, true);
        }        
        /// <summary>
        /// Subscribes OnImageSelected again; the Unsubscribe before it keeps a single handler.
        /// Android and iOS show the attachment-option dialog. Other platforms pick streams through
        /// the media service at once and process them the same way as dropped files.
        /// </summary>
        private async Task ShowImageChooserDialog()
        {
            if (_eventAggregrator != null)
            {
                _eventAggregrator.GetEvent<MediaResultEvent>().Unsubscribe(OnImageSelected);
                _eventAggregrator.GetEvent<MediaResultEvent>().Subscribe(OnImageSelected);
            }
            if (Device.RuntimePlatform == "Android" || Device.RuntimePlatform == "iOS")
            {
                _DialogService.ShowDialog(PageLibrary.AttachmentOptionsDialogView, null, AttachmentOptionPopupResult);
            }
            else
            {
                try
                {
                    // The streams are kept in strstrems, so ExecuteReSizeSelectionChangedCommand
                    // can still reach them if the loop hands off to it.
                    strstrems = await _mediaService.GetImageStreamAsync();
                    if (strstrems != null && strstrems.Any())
                    {
                        bool isInvalidFileType = false;
                        bool isInvalidFileSize = false;
                        if (strstrems != null)
                        {
                            foreach (var stream in strstrems)
                            {
                                if (stream != null)
                                {
                                    long actualfilesize = 0;
                                    byte[] bstream;
                                    using (var br = new BinaryReader(stream.ImageStream))
                                    {
                                        actualfilesize = stream.ImageStream.Length;
                                        bstream = br.ReadBytes((int)stream.ImageStream.Length);
                                    }
                                    var photoDimensions = _mediaService.GetPhotoDimensions(bstream);

                                    var imgfileFullPath = await Xamarin.Forms.DependencyService.Get<ISave>(DependencyFetchTarget.GlobalInstance).GetImageDocFilePath(stream.ImageExtension);
                                    var filepathWithLowerExtension = ChangeToLowerExtension(imgfileFullPath);
                                    string ext = Path.GetExtension(imgfileFullPath);
                                    if (ext.ToLower().Equals(".jpg") || ext.ToLower().Equals(".bmp") || ext.ToLower().Equals(".gif") || ext.ToLower().Equals(".jpeg") || ext.ToLower().Equals(".png") || ext.ToLower().Equals(".tif"))
                                    {
                                        var imageoption = await GetDefaultResizeOption();
                                        if (!string.IsNullOrWhiteSpace(imageoption))
                                        {
                                            bstream = await ResizeImageWindows(bstream, photoDimensions.Height, photoDimensions.Width, imageoption);
                                            actualfilesize = bstream.Length;
                                        }
                                        else
                                        {
                                            string defaultsize = "Actual Size";
                                            if (defaultsize != null)
                                            {
                                                strstrems = null;
                                                ExecuteReSizeSelectionChangedCommand(defaultsize);
                                                bstream = await ResizeImageWindows(bstream, photoDimensions.Height, photoDimensions.Width, defaultsize);
                                                actualfilesize = bstream.Length;
                                            }
                                        }
                                    }

                                    string str = Convert.ToBase64String(bstream);
                                    if (_SelectedItem != null)
                                    {
                                        _DocAttachment = new DocAttachment()
                                        {
                                            LengthInBytes = actualfilesize,
                                            DocInString = str,
                                            FileNameWithoutExtension = Path.GetFileNameWithoutExtension(filepathWithLowerExtension),
                                            FileExtension = Path.GetExtension(filepathWithLowerExtension),
                                        };
                                        if (_DocAttachment != null && !string.IsNullOrEmpty(_DocAttachment.DocInString))
                                        {
                                            bool isvalidfiletype = false;
                                            foreach (var filetype in AppConfiguration.ValidDocumentFileTypes)
                                            {
                                                if (EnumExtensions.GetEnumKeyValue(filetype).ToString().ToLower() == _DocAttachment.FileExtension.ToLower().ToString())
                                                {
                                                    isvalidfiletype = true;
                                                    break;
                                                }
                                            }
                                            if (!isvalidfiletype)
                                            {
                                                isInvalidFileType = true;
                                            }
                                            else
                                            {
                                                if (_DocAttachment.LengthInBytes > 2097152L)
                                                {
                                                    isInvalidFileSize = true;
                                                }
                                                else
                                                {
                                                    await AddPhotographToFidingsItemSourceAsync();
                                                }
                                            }
                                        }
                                    }

                                }
                            }
                            await ShowFileValidation(isInvalidFileType, isInvalidFileSize);
                        }

                    }
                }
                catch (Exception ex)
                {

                }
            }
        }
        /// <summary>
        /// Routes the dialog choice. Camera calls the media service on iOS and TakePhotoAsync
        /// elsewhere. Gallery waits 1000 ms and calls the media service on iOS, and runs
        /// PickAndShowMedia elsewhere. "Document" runs PickAndShow. Any other result, including a
        /// dismissal with no option, unsubscribes OnImageSelected.
        /// </summary>
        private async void AttachmentOptionPopupResult(IDialogResult selectedOption)
        {            
            string documnetOption = "Document";
            string res = "";
            if (selectedOption != null && selectedOption.Parameters != null)
            {                
                if (selectedOption.Parameters != null && selectedOption.Parameters.Any())
                {
                    if (selectedOption.Parameters.ContainsKey(NavigationParams.DocOption))
                    {
                        res = selectedOption.Parameters.GetValue<String>(NavigationParams.DocOption);
                    }
                }
            }
            if (StringResources.Camera.Equals(res))
            {
                if (Device.RuntimePlatform == "iOS")
                {
                    await _mediaService.OpenCamera();
                }
                else
                {
                    await TakePhotoAsync();
                }
            }
            else if (StringResources.Gallery.Equals(res))
            {
                if (Device.RuntimePlatform == "iOS")
                {
                    await Task.Delay(1000);
                    await _mediaService.OpenGallery();
                }
                else
                {
                    await PickAndShowMedia();
                }
            }
            else if(documnetOption.Equals(res))
            {
                // PickAndShow runs on the main thread through an async lambda, and this method
                // does not wait for it to finish.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await PickAndShow();
                });
            }
            else
            {
                if (_eventAggregrator != null)
                {
                    _eventAggregrator?.GetEvent<MediaResultEvent>()?.Unsubscribe(OnImageSelected);
                }
            }
        }
        /// <summary>
        /// Captures a photo with Xamarin.Essentials MediaPicker and passes it to LoadPhotoAsync.
        /// Unsupported-feature and permission exceptions are ignored, and any other exception is
        /// written to the console.
        /// </summary>
        async System.Threading.Tasks.Task TakePhotoAsync()
        {
            try
            {
                var photo = await MediaPicker.CapturePhotoAsync();
                await LoadPhotoAsync(photo);
            }
            catch (FeatureNotSupportedException fnsEx)
            {
            }
            catch (PermissionException pEx)
            {
            }
            catch (Exception ex)
            {
                Console.WriteLine("CapturePhotoAsync THREW: " + ex.Message);
            }
        }
        async Task LoadPhotoAsync(FileResult photo)
        {
            // canceled
            if (photo == null)
            {
                return;
            }

            // _DocAttachment is filled from the photo stream here, but OnImageSelected reads the
            // file again from FullPath and builds its own attachment for the list.
            _DocAttachment = new DocAttachment()
            {
                FileNameWithoutExtension = Path.GetFileNameWithoutExtension(photo.FileName),
                FileExtension = Path.GetExtension(photo.FileName),
            };

            using (var stream = await photo.OpenReadAsync())
            {
                _DocAttachment.LengthInBytes = stream.Length;
                _DocAttachment.DocInString = ConvertStreamToString(stream);
            }
            var mediaresult = new MediaResult();
            var imgresult = new ImageData();
            imgresult.FileName = _DocAttachment.FileName;
            imgresult.FilePath = photo.FullPath;
            mediaresult.Images = new List<ImageData>();
            mediaresult.Images.Add(imgresult);
            OnImageSelected(mediaresult);
        }
        /// <summary>
        /// Picks a single document, lowercases its extension and base64-encodes the whole file
        /// without resizing. It then checks the type and the 2 MiB limit and appends the file
        /// through AddPhotographToItemSourceAsync. Each failure gets its own alert. Returns the
        /// picked file, or null when nothing was picked or an exception was swallowed. On iOS it
        /// waits one second before the picker opens.
        /// </summary>
        async Task<FileResult> PickAndShow()
        {
            if (Device.RuntimePlatform == "iOS")
            {
                await Task.Delay(1000);
            }
            FileResult result = null;
            try
            {
                _DocAttachment = new DocAttachment();
                try
                {
                    result = await FilePicker.PickAsync();
                    if (result != null)
                    {
                        _DocAttachment.FileNameWithoutExtension = Path.GetFileNameWithoutExtension(result.FileName);
                        _DocAttachment.FileExtension = Path.GetExtension(ChangeToLowerExtension(result.FileName));
                        _DocAttachment.FileName = ChangeToLowerExtension(result.FileName);
                        using (var stream = await result.OpenReadAsync())
                        {
                            _DocAttachment.LengthInBytes = stream.Length;
                            _DocAttachment.DocInString = ConvertStreamToString(stream);
                        }

                        if (_DocAttachment != null && !string.IsNullOrEmpty(_DocAttachment.DocInString))
                        {
                            bool isvalidfiletype = false;
                            foreach (var filetype in AppConfiguration.ValidDocumentFileTypes)
                            {
                                if (EnumExtensions.GetEnumKeyValue(filetype).ToString().ToLower() == _DocAttachment.FileExtension.ToLower().ToString())
                                {
                                    isvalidfiletype = true;
                                    break;
                                }
                            }
                            if (!isvalidfiletype)
                            {
                                await _pageDialogService.DisplayAlertAsync("", Constants.FileTypeValidationMessage, Constants.PopupOkButtonText);
                            }
                            else
                            {
                                if (_DocAttachment.LengthInBytes > 2097152L)
                                {
                                    await _pageDialogService.DisplayAlertAsync("", Constants.FileSizeInvalidMessage, Constants.PopupOkButtonText);
                                }
                                else
                                {
                                    AddPhotographToItemSourceAsync();
                                }
                            }
                        }
                    }

                }
                catch (Exception ex)
                {

                }

            }
            catch (Exception ex)
            {

            }
            return result;
        }
        /// <summary>
        /// Adds _DocAttachment for _SelectedItem the same way as
        /// AddPhotographToFidingsItemSourceAsync, and updates the count only while the list is not
        /// empty.
        /// </summary>
        private async Task AddPhotographToItemSourceAsync()
        {
            _DocAttachment.DatDescription = _SelectedItem.ImageViewFace;
            _DocAttachment.IsNew = false;
            ItemSourceFindingDetails.Add(new PhotographDetailsWrapper(new InspectionTemplateSectionDetails() { Description = _SelectedItem.ImageViewFace, QuestionType = _SelectedItem.Entity.QuestionType, Sequence = _SelectedItem.Entity.Sequence, SectionDetailId = _SelectedItem.Entity.SectionDetailId, DetailType = _SelectedItem.Entity.DetailType, IsRequired = _SelectedItem.Entity.IsRequired }, null, _DocAttachment, false));
            if (ItemSourceFindingDetails != null && ItemSourceFindingDetails.Any())
            {
                int nAttachmentsCount = ItemSourceFindingDetails.ToList().Where(x => !x.IsAddItem && !x.ImageDetails.IsDeleted).Count();
                AttachmentsCount = string.Format("({0})", nAttachmentsCount);
            }            
        }
        /// <summary>
        /// Reads the whole stream and returns it as base64. The stream must report a Length that
        /// fits in an int, and disposing the reader closes the stream.
        /// </summary>
        private string ConvertStreamToString(Stream stream)
        {
            String baseString = null;
            byte[] bstream;
            using (var br = new BinaryReader(stream))
            {
                bstream = br.ReadBytes((int)stream.Length);
            }
            if (bstream != null)
            {
                baseString = Convert.ToBase64String(bstream);
            }
            return baseString;
        }
        /// <summary>
        /// Invalid extensions are collected and reported once, after the loop. The valid files are
        /// passed to OnImageSelected together in one call.
        /// </summary>
        private async Task PickAndShowMedia()
        {
            // Each picked file goes either into the shared MediaResult or into the invalid flag.
            // When every file is rejected, Images is empty and OnImageSelected returns at its
            // Any() check.
            bool hasInvalidFile = false;
            try
            {
                var resultlist = await FilePicker.PickMultipleAsync();
                if (resultlist != null)
                {
                    var mediaresult = new MediaResult();
                    mediaresult.Images = new List<ImageData>();
                    foreach (var result in resultlist)
                    {
                        if (CheckHasInvalidExtension(result.FullPath, result.FileName))
                        {
                            hasInvalidFile = true;
                        }
                        else
                        {
                            _DocAttachment = new DocAttachment()
                            {
                                FileNameWithoutExtension = Path.GetFileNameWithoutExtension(result.FileName),
                                FileExtension = Path.GetExtension(result.FileName),
                            };
                            var imgresult = new ImageData();
                            imgresult.FileName = _DocAttachment.FileName;
                            imgresult.FilePath = result.FullPath;
                            mediaresult.Images.Add(imgresult);
                        }                       
                    }
                    OnImageSelected(mediaresult);
                    if (hasInvalidFile)
                    {
                        await ShowInvalidFileMessage();
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// On first use it fills ValidDocExtension from the media file types. It returns true when
        /// the extension of a non-blank path or of a non-blank file name is not in that list. For
        /// example, path "x/a.heic" with file name "a.jpg" returns true when .jpg is allowed and
        /// .heic is not.
        /// </summary>
        bool CheckHasInvalidExtension(string path, string filename)
        {
            if (ValidDocExtension != null && !ValidDocExtension.Any())
            {
                foreach (var data in AppConfiguration.ValidMediaFileTypes)
                {
                    ValidDocExtension.Add(EnumExtensions.GetEnumKeyValue(data).ToString().ToLower());
                }
            }
            return ((ValidDocExtension != null && !string.IsNullOrWhiteSpace(path)) && ValidDocExtension.Any(ext => ext.ToLower() == Path.GetExtension(path).ToLower()) == false)
                || (!string.IsNullOrWhiteSpace(filename) && ValidDocExtension.Any(ext => ext.ToLower() == Path.GetExtension(filename).ToLower()) == false);
        }
        /// <summary>
        /// Appends the allowed extensions in upper case without dots. For example, ".jpg" and
        /// ".png" become "JPG, PNG".
        /// </summary>
        async Task ShowInvalidFileMessage()
        {
            string message = "Please select the valid file types. ";
            if (ValidDocExtension != null && ValidDocExtension.Any())
                message += string.Join(", ", ValidDocExtension.Select(x => x.ToUpper().Replace(".", "")));
            await _pageDialogService.DisplayAlertAsync("", message, "Ok");
            return;
        }
        /// <summary>
        /// An unsaved attachment is removed without a prompt. A stored one is removed only after
        /// the user confirms, and is then flagged IsDeleted and queued for the next save. The count
        /// is recomputed even when the user declines.
        /// </summary>
        private async void ExecuteDeletePhotoCommand(PhotographDetailsWrapper item)
        {
            if (item != null && item.ImageDetails != null)
            {
                if (string.IsNullOrWhiteSpace(item.ImageDetails.DatId))
                {
                    ItemSourceFindingDetails.Remove(item);
                }
                else
                {
                    bool confirm = await _pageDialogService.DisplayAlertAsync(Constants.ConfirmTitle, Constants.DeleteImageConfirmMessage, Constants.Yes, Constants.No);
                    if (confirm)
                    {
                        item.ImageDetails.IsDeleted = true;
                        RemovedItems.Add(item);
                        ItemSourceFindingDetails.Remove(item);
                    }
                }
                int nAttachmentsCount = ItemSourceFindingDetails.ToList().Where(x => !x.IsAddItem && !x.ImageDetails.IsDeleted).Count();
                AttachmentsCount = string.Format("({0})", nAttachmentsCount);
            }
        }
    }
}
