/*
 * Backs a tab that lists, groups, adds, opens and deletes the photos and documents attached to one
 * inspection section. GetAllImages fills ItemSource, and on mobile GroupedItemSource, with add
 * tiles built from the section's template image types and with wrappers for the attachments
 * already saved. Tapping an add tile stores it in _SelectedItem and starts a pick that depends on
 * the platform. On mobile, camera or gallery results arrive at OnImageSelected. On desktop,
 * streams that are picked or dropped are read directly, and documents go through the file picker.
 * Each file is resized by the stored DocumentResizeimageCode option, encoded into _DocAttachment,
 * checked for type and size, and added by AddPhotographToItemSourceAsync; media that arrives
 * before any option is stored waits in imageobj until the resize popup answers.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Inspection.Management.Services;
using Inspection.Management.ViewModels.Base;
using System.Collections.ObjectModel;
using Prism.Navigation;
using Inspection.Management.Common;
using System.Linq;
using Inspection.Management.Models.Entities.Shared;
using Inspection.Management.Model.Entities.Shared;
using Inspection.Management.Model.Config;
using Inspection.Management.Model.Enums;
using Inspection.Management.Models.Entities.Wrappers;
using Inspection.Management.Services.DependencyService;
using Xamarin.Forms;
using Telerik.XamarinForms.DataControls.ListView;
using System.IO;
using Inspection.Management.Data.LocalDBOEntities;
using Telerik.XamarinForms.DataControls.ListView.Commands;
using Xamarin.Essentials;
using Prism.Commands;
using Prism.Services;
using Inspection.Management.Models;
using Inspection.Management.Model.Entities.Dbo;
using System.Collections.Specialized;
using Inspection.Management.Models.Helper;
using Prism.Services.Dialogs;
using Inspection.Management.Model.Events;
using Prism.Events;
using System.ComponentModel;
using Inspection.Management.Model.Entities.Wrappers;

namespace Inspection.Management.ViewModels
{
#pragma warning disable
    /// <summary>
    /// IsMandatory, IsCompleted and IsDataEntered are inherited from BaseTabItemViewModel; this
    /// class only computes them and assigns them from the current contents of ItemSource.
    /// </summary>
    public class PhotographsTabItemiOSViewModel : BaseTabItemViewModel
    {
        #region Private Variables
        IDialogService _DialogService;
        ILocalInspectionService _LocalInspectionService;
        ISettingService _settingService;
        IMediaService _mediaService;
        IPageDialogService _pageDialogService;
        IEventAggregator _eventAggregrator;
        /// <summary>
        /// Number of required add tiles in ItemSource. ChekAllMandatoryImagesAttched refreshes it
        /// on each call and compares it with the number of required groups whose section holds an
        /// image.
        /// </summary>
        int _MandatoryImagesCount;
        /// <summary>
        /// The add tile the user last tapped or dropped files onto. Each new attachment copies its
        /// template fields from this tile, and attachments are only built while it is set.
        /// </summary>
        PhotographDetailsWrapper _SelectedItem;
        /// <summary>
        /// Working attachment that is rebuilt for each picked or dropped file just before
        /// AddPhotographToItemSourceAsync reads it. The wrapper created there keeps that instance,
        /// so the next file needs a new object rather than edits to this one.
        /// </summary>
        DocAttachment _DocAttachment = new DocAttachment();
        /// <summary>
        /// Camera or gallery media held back while the resize popup is open because no resize
        /// option was stored. ExecuteReSizeSelectionChangedCommand processes it and then sets it
        /// back to null.
        /// </summary>
        MediaResult imageobj = null;
        /// <summary>
        /// Streams picked or dropped on desktop. On UWP, a later resize selection processes any
        /// streams still held here, then closes and clears them.
        /// </summary>
        List<ImageDetails> strstrems = null;
        /// <summary>
        /// Backing list for GroupedItemSource. GetAllImages reuses it across calls and empties each
        /// group's items while keeping the groups themselves.
        /// </summary>
        List<GroupingPhoto<PhotographDetailsWrapper, PhotographDetailsWrapper>> localGroupedItemSource;
        bool _IsSynced;
        /// <summary>
        /// Caption of the resize button. Initialize, GetDefaultResizeOption and a new selection
        /// rewrite it in the form "Image Resizing ( X )".
        /// </summary>
        string _DefaultResizeOption = "Image Resizing";
        public string DefaultResizeOption
        {
            get { return _DefaultResizeOption; }
            set { SetProperty(ref _DefaultResizeOption, value); }
        }
        ObservableCollection<PhotographDetailsWrapper> _ItemSource = new ObservableCollection<PhotographDetailsWrapper>();
        /// <summary>
        /// When true, GetAllImages puts no add tiles into ItemSource, SetMandatory forces
        /// IsMandatory to false, and CheckDataEnteredImagesAttched always returns false.
        /// </summary>
        public bool IsSynced
        {
            get { return _IsSynced; }
            set { SetProperty(ref _IsSynced, value); }
        }
        string _DocumentServiceResizeimage;
        public string DocumentServiceResizeimage
        {
            get { return _DocumentServiceResizeimage; }
            set { SetProperty(ref _DocumentServiceResizeimage, value); }
        }
        VESInspectionSection _InspectionDetails;
        public VESInspectionSection InspectionDetails
        {
            get { return _InspectionDetails; }
            set { SetProperty(ref _InspectionDetails, value); }
        }
        /// <summary>
        /// Flat list of add tiles (IsAddItem) and attachment wrappers. The completion checks treat
        /// a section as filled when its SectionDetailId appears on more than one entry here.
        /// </summary>
        public ObservableCollection<PhotographDetailsWrapper> ItemSource
        {
            get { return _ItemSource; }
            set { SetProperty(ref _ItemSource, value); }
        }
        private List<GroupingPhoto<PhotographDetailsWrapper, PhotographDetailsWrapper>> _GroupedItemSource;
        /// <summary>
        /// Per-section groups used on mobile, each keyed by that section's add tile. Adds and
        /// removes on ItemSource are repeated in the group whose key has the same SectionDetailId.
        /// </summary>
        public List<GroupingPhoto<PhotographDetailsWrapper, PhotographDetailsWrapper>> GroupedItemSource
        {
            get { return _GroupedItemSource; }
            set { SetProperty(ref _GroupedItemSource, value); }
        }
        /// <summary>
        /// Saved attachments the user deleted. They keep IsDeleted set and are held here so
        /// SaveImageDeatilstoLocalDB can still write them with the deletion flag.
        /// </summary>
        List<PhotographDetailsWrapper> _RemovedItems = new List<PhotographDetailsWrapper>();
        public List<PhotographDetailsWrapper> RemovedItems
        {
            get { return _RemovedItems; }
            set { SetProperty(ref _RemovedItems, value); }
        }
        ObservableCollection<GroupDescriptorBase> _GroupDescriptorBases;
        /// <summary>
        /// Assigning a non-null collection replaces its contents with the single delegate
        /// descriptor from OnGroupDescriptorBasesInitialized; assigning null adds nothing.
        /// </summary>
        public ObservableCollection<GroupDescriptorBase> GroupDescriptors
        {
            get { return _GroupDescriptorBases; }
            set
            {
                SetProperty(ref _GroupDescriptorBases, value);
                if (_GroupDescriptorBases != null)
                {
                    OnGroupDescriptorBasesInitialized();
                }

            }
        }
        /// <summary>
        /// Lowercase media extensions. CheckHasInvalidExtension fills it from
        /// AppConfiguration.ValidMediaFileTypes the first time it finds the list empty, and
        /// ShowInvalidFileMessage lists it to the user.
        /// </summary>
        private List<string> _validDocExtension = new List<string>();
        public List<string> ValidDocExtension
        {
            get { return _validDocExtension; }
            set { SetProperty(ref _validDocExtension, value); }
        }
        public object PhotoPath { get; private set; }
        #endregion

        #region Command
        private DelegateCommand _AddResizingCommand;
        /// <summary>
        /// Each command is created on first access and then cached, so every binding gets the same
        /// instance.
        /// </summary>
        public DelegateCommand AddResizingCommand => _AddResizingCommand ?? (_AddResizingCommand = new DelegateCommand(ExecuteAddResizingCommand));

        private DelegateCommand<object> _ItemTapCommand;
        public DelegateCommand<object> ItemTapCommand => _ItemTapCommand ?? (_ItemTapCommand = new DelegateCommand<object>(ExecuteItemTapCommand));

        private DelegateCommand<PhotographDetailsWrapper> _DeleteCommand;
        public DelegateCommand<PhotographDetailsWrapper> DeleteCommand => _DeleteCommand ?? (_DeleteCommand = new DelegateCommand<PhotographDetailsWrapper>(ExecuteDeleteCommand));

        #endregion

        #region Constructor
        /// <summary>
        /// Stores the services and the section, subscribes to deletion requests from the image
        /// viewer, and watches the section for changes. Loading of items waits until Initialize.
        /// </summary>
        public PhotographsTabItemiOSViewModel(ILocalInspectionService localInspectionService,
            IEventAggregator eventAggregrator,
            IPageDialogService pageDialogService,
            ISettingService settingService,
            IMediaService mediaService,
            ISecurityService securityService,
            INavigationService navigationService,
            IExceptionService exceptionService,
             IConnectivityService connectivityService,
            VESInspectionSection vesInspectionSection, IDialogService dialogService, bool isSynced,
            Action onInitializeCompleted) : base(securityService,
                navigationService,
                exceptionService,
                 connectivityService,
                "Photos & Docs",
                IconResources.Ic_Copy,
                onInitializeCompleted)
        {
            _LocalInspectionService = localInspectionService;
            _settingService = settingService;
            _mediaService = mediaService;
            _pageDialogService = pageDialogService;
            _eventAggregrator = eventAggregrator;
            _DialogService = dialogService;
            IsSynced = isSynced;
            // Unsubscribing first leaves at most one DeleteImageToken handler registered for this
            // subscriber.
            MessagingCenter.Unsubscribe<ViewImageViewModel, PhotographDetailsWrapper>(this, MessagingTokens.DeleteImageToken);
            // Deletion requests from the viewer go straight to removal, without the confirmation
            // that DeleteCommand shows for saved attachments.
            MessagingCenter.Subscribe<ViewImageViewModel, PhotographDetailsWrapper>(this, MessagingTokens.DeleteImageToken, (sender, arg) =>
            {
                ExecuteDeletePhotoFromViewCommand(arg);
            });

            InspectionDetails = vesInspectionSection;
            if (InspectionDetails != null)
            {
                // Any property change on the section, VisCouldNotInspect included, re-runs
                // SetMandatory.
                InspectionDetails.PropertyChanged += InspectionDetails_PropertyChanged;
            }
        }
        #endregion

        #region Initialize
        public override async Task Initialize()
        {
            // Hooked before GetAllImages so that every Add made during loading recomputes
            // IsCompleted and IsDataEntered.
            ItemSource.CollectionChanged += ItemSource_CollectionChanged;
            await GetAllImages();
            await base.Initialize();
            // Only the button caption is refreshed here; the stored value itself is read again
            // whenever media is processed.
            var DocumentSetting = await _settingService.GetSetting("DocumentResizeimageCode");
            if (DocumentSetting != null && DocumentSetting.SettingValue != null)
            {
                // The first character picks the caption. A stored "Medium" gives "M" and the
                // caption "Image Resizing ( Medium ) "; an unrecognised letter leaves the
                // parentheses empty.
                string imgoptionShortCode = DocumentSetting.SettingValue.Substring(0, 1);
                string strdefault = "";
                if (imgoptionShortCode.Equals("A"))
                {
                    strdefault = "Actual Size";
                }
                else if (imgoptionShortCode.Equals("S"))
                {
                    strdefault = "Small";
                }
                else if (imgoptionShortCode.Equals("M"))
                {
                    strdefault = "Medium";
                }
                else if (imgoptionShortCode.Equals("L"))
                {
                    strdefault = "Large";
                }
                DefaultResizeOption = "Image Resizing ( " + strdefault + " ) ";
            }
        }
        #endregion

        #region Events
        private void InspectionDetails_PropertyChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            SetMandatory();
        }
        /// <summary>
        /// The tab is mandatory only when the section was inspected, at least one item is a
        /// required image type, and the section is not synced. For example, VisCouldNotInspect
        /// false with one required tile and IsSynced true still gives false.
        /// </summary>
        private void SetMandatory()
        {
            if (InspectionDetails.VisCouldNotInspect)
            {
                IsMandatory = false;
            }
            else
            {
                IsMandatory = ItemSource.Any(x => x.Entity.IsRequired);
            }
            IsMandatory = IsMandatory && !IsSynced;
        }
        /// <summary>
        /// Runs on every add, remove or clear of ItemSource, including the clears in GetAllImages
        /// and Destroy.
        /// </summary>
        private void ItemSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs eventArgs)
        {
            IsCompleted = ChekAllMandatoryImagesAttched();
            IsDataEntered = CheckDataEnteredImagesAttched();
        }
        /// <summary>
        /// Accepts either the Telerik tap context or a wrapper passed directly. Null or any other
        /// argument is ignored.
        /// </summary>
        private void ExecuteItemTapCommand(object item)
        {
            if (item != null && item is ItemTapCommandContext)
            {
                PhotographDetailsWrapper itm = (item as ItemTapCommandContext).Item as PhotographDetailsWrapper;
                ItemSelected(itm);
            }
            else if (item != null && item is PhotographDetailsWrapper)
            {
                PhotographDetailsWrapper itm = item as PhotographDetailsWrapper;
                ItemSelected(itm);
            }
        }
        /// <summary>
        /// Opens the resize-option popup; the user's choice comes back through
        /// ImageResizeOptionPopupResult.
        /// </summary>
        private async void ExecuteAddResizingCommand()
        {
            await OpenFileSizePopup();
        }
        /// <summary>
        /// Saves the chosen resize option and then processes media that was waiting for it: on UWP
        /// the streams in strstrems, and on every platform the images parked in imageobj. Callers
        /// pass a name such as "Medium", whose first letter later selects the target size.
        /// </summary>
        private async void ExecuteReSizeSelectionChangedCommand(string imageoption)
        {
            if (_eventAggregrator != null)
            {
                // Unsubscribed before processing, so MediaResultEvent no longer reaches
                // OnImageSelected until ShowImageChooserDialog subscribes again.
                _eventAggregrator.GetEvent<MediaResultEvent>()?.Unsubscribe(OnImageSelected);
            }
            var DocumentSetting = await _settingService.GetSetting("DocumentResizeimageCode");
            if (DocumentSetting == null)
            {
                DocumentSetting = new AppSetting();
            }
            DocumentSetting.Settingname = "DocumentResizeimageCode";
            DocumentSetting.SettingValue = imageoption;
            // A setting read from storage carries a SettingId and is updated. The new AppSetting
            // created above has no id and is added instead.
            if (DocumentSetting.SettingId.HasValue)
            {
                await _settingService.UpdateSetting(DocumentSetting);
            }
            else
            {
                await _settingService.AddSetting(DocumentSetting);
            }
            DefaultResizeOption = "Image Resizing ( " + imageoption + " ) ";
            // Each pending stream is read in full, resized, encoded and validated. An exception on
            // one stream is swallowed so the remaining streams are still processed.
            if (imageoption != null && Device.RuntimePlatform == Device.UWP)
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
                                // Disposing the BinaryReader also closes ImageStream, so the
                                // stream cannot be read again after this block.
                                using (BinaryReader br = new BinaryReader(stream.ImageStream))
                                {
                                    actualfilesize = stream.ImageStream.Length;
                                    bstream = br.ReadBytes((Int32)stream.ImageStream.Length);
                                }
                                var photoDimensions = _mediaService.GetPhotoDimensions(bstream);
                                if (imageoption != null)
                                {
                                    bstream = await ResizeImageWindows(bstream, photoDimensions.Height, photoDimensions.Width, imageoption);
                                    // Once resized, the recorded length is the resized size, so
                                    // the 2097152-byte limit below applies to the resized bytes.
                                    actualfilesize = bstream.Length;

                                }
                                string mediaString = Convert.ToBase64String(bstream);
                                if (_SelectedItem != null)
                                {
                                    // The path comes from the ISave service; only its file name
                                    // and lowercased extension are kept on the attachment.
                                    string imgfileFullPath = await DependencyService.Get<ISave>().GetImageFilePath(stream.ImageExtension);
                                    var filepathWithLowerExtension = ChangeToLowerExtension(imgfileFullPath);
                                    _DocAttachment = new DocAttachment
                                    {
                                        LengthInBytes = actualfilesize,
                                        DocInString = mediaString,
                                        FileNameWithoutExtension = Path.GetFileNameWithoutExtension(filepathWithLowerExtension),
                                        FileExtension = Path.GetExtension(filepathWithLowerExtension)
                                    };

                                    // An empty base64 string, such as one from a zero-byte file,
                                    // is neither added nor counted as invalid.
                                    if (_DocAttachment != null && !string.IsNullOrEmpty(_DocAttachment.DocInString))
                                    {
                                        bool isvalidfiletype = false;
                                        // The lowercased extension is compared with the key value
                                        // of each ValidDocumentFileTypes entry, and the loop stops
                                        // at the first match.
                                        foreach (DocumentFileType filetype in AppConfiguration.ValidDocumentFileTypes)
                                        {
                                            if (EnumExtensions.GetEnumKeyValue(filetype).ToString().ToLower() == _DocAttachment.FileExtension.ToLower().ToString())
                                            {
                                                isvalidfiletype = true;
                                                break;
                                            }
                                        }
                                        // Type is checked before size, so a file with a wrong type
                                        // never sets the size flag. Otherwise a length above
                                        // 2097152 bytes is rejected and anything else is added to
                                        // the list.
                                        if (!isvalidfiletype)
                                        {
                                            isInvalidFileType = true;
                                        }
                                        else if (_DocAttachment.LengthInBytes > 2097152)
                                        {
                                            isInvalidFileSize = true;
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
                    // Every stream is closed and the list dropped so that a later selection does
                    // not process them again. Failures while closing are ignored.
                    if (strstrems != null)
                    {
                        foreach (var item in strstrems)
                        {
                            try
                            {
                                item.ImageStream.Close();
                            }
                            catch (Exception ex)
                            {

                            }
                        }
                        strstrems.Clear();
                        strstrems = null;
                    }
                    // One alert sums up the whole batch rather than one alert per file.
                    await ShowFileValidation(isInvalidFileType, isInvalidFileSize);
                }
            }
            // Images parked in imageobj by OnImageSelected are processed here once a size has been
            // chosen.
            if (imageoption != null && imageobj != null)
            {
                bool isInvalidFileType = false;
                bool isInvalidFileSize = false;
                PhotoDimensions photodimensions = null;
                int count = 0;
                // Every image is counted, but only the first 30 are read. With 32 images, items 1
                // to 30 are processed and count ends at 32, which turns on the limit alert.
                foreach (var item in imageobj.Images)
                {
                    count++;
                    if (count > 30)
                    {
                        continue;
                    }

                    // The bytes are read from the file path, so the file must still exist at
                    // FilePath when the user picks a size.
                    byte[] bytes = File.ReadAllBytes(item.FilePath);
                    photodimensions = _mediaService.GetPhotoDimensions(bytes);
                    bytes = ResizeImage(bytes, photodimensions.Height, photodimensions.Width, imageoption);
                    var mediaString = Convert.ToBase64String(bytes);
                    // The length checked against the limit is that of the resized bytes, not the
                    // original file.
                    long actualfilesize = bytes.Length;
                    if (_SelectedItem != null)
                    {
                        var filepathWithLowerExtension = ChangeToLowerExtension(item.FileName);
                        _DocAttachment = new DocAttachment
                        {
                            LengthInBytes = actualfilesize,
                            DocInString = mediaString,
                            FileNameWithoutExtension = Path.GetFileNameWithoutExtension(filepathWithLowerExtension),
                            FileExtension = Path.GetExtension(filepathWithLowerExtension)
                        };

                        if (_DocAttachment != null && !string.IsNullOrEmpty(_DocAttachment.DocInString))
                        {
                            bool isvalidfiletype = false;
                            foreach (DocumentFileType doctype in AppConfiguration.ValidDocumentFileTypes)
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
                            else if (_DocAttachment.LengthInBytes > 2097152)
                            {
                                isInvalidFileSize = true;
                            }
                            else
                            {
                                AddPhotographToItemSourceAsync();
                            }
                        }
                    }
                }
                // Cleared before the alert, so a later selection cannot process the same batch
                // again.
                imageobj = null;
                await ShowFileValidation(isInvalidFileType, isInvalidFileSize, count > 30);
            }
        }
        /// <summary>
        /// Type and size problems win. When both are set the two messages are joined with a space,
        /// and the 30-item alert appears only when neither is set.
        /// </summary>
        private async Task ShowFileValidation(bool isInvalidFileType, bool isInvalidFileSize, bool isMaxImgages = false)
        {
            if (isInvalidFileType || isInvalidFileSize)
            {
                var message = (isInvalidFileType && isInvalidFileSize)
                    ? (Constants.FileTypeValidationMessage + " " + Constants.FileSizeInvalidMessage)
                    : (isInvalidFileType ? Constants.FileTypeValidationMessage : Constants.FileSizeInvalidMessage);
                await _pageDialogService.DisplayAlertAsync("", message, "Ok");
            }
            else if (isMaxImgages)
            {
                await _pageDialogService.DisplayAlertAsync("Alert", "Max 30 media items can be uploaded at one time.", Constants.PopupOkButtonText);
            }
        }
        /// <summary>
        /// Lowercases only the extension: "Scan.JPG" becomes "Scan.jpg", and the rest of the path
        /// keeps its case.
        /// </summary>
        private string ChangeToLowerExtension(string path)
        {
            var ext = Path.GetExtension(path);
            var result = Path.ChangeExtension(path, ext.ToLower());
            return result;
        }
        /// <summary>
        /// Unsaved attachments (blank DatId) are just dropped. Saved ones are flagged IsDeleted and
        /// moved to RemovedItems. In both cases the item leaves ItemSource and the group with the
        /// same SectionDetailId.
        /// </summary>
        private async void ExecuteDeletePhotoFromViewCommand(PhotographDetailsWrapper item)
        {
            if (item != null && item.ImageDetails != null)
            {
                if (string.IsNullOrWhiteSpace(item.ImageDetails.DatId))
                {
                    ItemSource.Remove(item);
                    if (GroupedItemSource != null && GroupedItemSource.Any())
                    {
                        // The group is found through its key's SectionDetailId, so the removal
                        // reaches the group that lists this section.
                        var selectedGroup = GroupedItemSource.FirstOrDefault(x => x.Key.Entity.SectionDetailId == item.Entity.SectionDetailId);
                        if (selectedGroup != null)
                        {
                            selectedGroup.ItemSource.Remove(item);
                        }
                    }
                }
                else
                {
                    item.ImageDetails.IsDeleted = true;
                    RemovedItems.Add(item);
                    ItemSource.Remove(item);
                    if (GroupedItemSource != null && GroupedItemSource.Any())
                    {
                        var selectedGroup = GroupedItemSource.FirstOrDefault(x => x.Key.Entity.SectionDetailId == item.Entity.SectionDetailId);
                        if (selectedGroup != null)
                        {
                            selectedGroup.ItemSource.Remove(item);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Same removal rules as ExecuteDeletePhotoFromViewCommand, except that a saved attachment
        /// is removed only after the user confirms; unsaved ones are removed without asking.
        /// </summary>
        private async void ExecuteDeleteCommand(PhotographDetailsWrapper item)
        {
            if (item != null && item.ImageDetails != null)
            {
                if (string.IsNullOrWhiteSpace(item.ImageDetails.DatId))
                {
                    ItemSource.Remove(item);
                    if (GroupedItemSource != null && GroupedItemSource.Any())
                    {
                        var selectedGroup = GroupedItemSource.FirstOrDefault(x => x.Key.Entity.SectionDetailId == item.Entity.SectionDetailId);
                        if (selectedGroup != null)
                        {
                            selectedGroup.ItemSource.Remove(item);
                        }
                    }
                }
                else
                {
                    var confirm = await _pageDialogService.DisplayAlertAsync(Constants.ConfirmTitle, Constants.DeleteImageConfirmMessage, Constants.Yes, Constants.No);
                    if (confirm)
                    {
                        item.ImageDetails.IsDeleted = true;
                        RemovedItems.Add(item);

                        ItemSource.Remove(item);
                        if (GroupedItemSource != null && GroupedItemSource.Any())
                        {
                            var selectedGroup = GroupedItemSource.FirstOrDefault(x => x.Key.Entity.SectionDetailId == item.Entity.SectionDetailId);
                            if (selectedGroup != null)
                            {
                                selectedGroup.ItemSource.Remove(item);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Tapping an add tile starts a pick aimed at that tile. Tapping an attachment opens it,
        /// images in the viewer page and anything else as a downloaded file.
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
                string ext = item.ImageDetails.FileExtension;
                if (!string.IsNullOrWhiteSpace(ext))
                {
                    // Only these six extensions count as images. An attachment without an
                    // extension does nothing when tapped.
                    if (ext.ToLower().Equals(".jpg") || ext.ToLower().Equals(".bmp")
                        || ext.ToLower().Equals(".gif") || ext.ToLower().Equals(".jpeg")
                        || ext.ToLower().Equals(".png") || ext.ToLower().Equals(".tif"))
                    {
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
        /// Decodes the base64 content into a file at a path from the ISave service, then opens it
        /// with the platform's viewer.
        /// </summary>
        private async void ExecuteDownloadDocAttachment(DocAttachment docAttachment)
        {
            string fileFullPath = await DependencyService.Get<ISave>().GetFilePath("IM_Doc_Attachment_", docAttachment.FileExtension);

            try
            {
                using (var output = File.OpenWrite(fileFullPath))
                {
                    // A decode or write failure is rethrown to the outer catch, which shows the
                    // message and returns before any viewer is opened.
                    try
                    {
                        byte[] byteArray = Convert.FromBase64String(docAttachment.DocInString);
                        await output.WriteAsync(byteArray, 0, byteArray.Count());
                    }
                    catch (Exception exp)
                    {
                        Console.Write(exp.Message);
                        throw;
                    }
                    if (output != null)
                    {
                        output.Flush();
                        output.Close();
                    }
                }
            }
            catch (Exception exp)
            {
                await _pageDialogService.DisplayAlertAsync("", exp.Message, Constants.PopupOkButtonText);
                return;
            }
            // Android and UWP open the file through the Essentials launcher; iOS uses
            // ISave.ShowMediaFile instead.
            if (Device.RuntimePlatform == Device.Android)
            {
                await Launcher.OpenAsync(new OpenFileRequest()
                {
                    File = new ReadOnlyFile(fileFullPath)
                });
            }
            if (Device.RuntimePlatform == Device.iOS)
            {
                DependencyService.Get<ISave>().ShowMediaFile(fileFullPath);
            }
            if (Device.RuntimePlatform == Device.UWP)
            {
                await Launcher.OpenAsync(new OpenFileRequest()
                {
                    File = new ReadOnlyFile(fileFullPath)
                });
            }
        }
        /// <summary>
        /// The group key is an anonymous object made of face, required flag and section id.
        /// Anonymous types compare by value, so items sharing all three values fall into one group.
        /// Items that are not wrappers get a null key.
        /// </summary>
        private void OnGroupDescriptorBasesInitialized()
        {
            this.GroupDescriptors.Clear();
            this.GroupDescriptors.Add(new DelegateGroupDescriptor()
            {
                KeyExtractor = item =>
                {
                    if (item is PhotographDetailsWrapper)
                    {
                        var itemVM = (item as PhotographDetailsWrapper);
                        var keyvalue = new { Value1 = itemVM.ImageViewFace, Value2 = itemVM.Entity.IsRequired, Value3 = itemVM.Entity.SectionDetailId };
                        return keyvalue;
                    }
                    else
                    {
                        return null;
                    }
                },
            });
        }
        /// <summary>
        /// Unsubscribing before subscribing keeps exactly one OnImageSelected handler on
        /// MediaResultEvent, however often the chooser is opened.
        /// </summary>
        private async Task ShowImageChooserDialog()
        {
            if (_eventAggregrator != null)
            {
                _eventAggregrator.GetEvent<MediaResultEvent>().Unsubscribe(OnImageSelected);
                _eventAggregrator.GetEvent<MediaResultEvent>().Subscribe(OnImageSelected);
            }
            // Android and iOS show the attachment-options dialog. Every other platform reads
            // streams from the media service here and processes them at once.
            if (Device.RuntimePlatform == Device.Android || Device.RuntimePlatform == Device.iOS)
            {
                _DialogService.ShowDialog(PageLibrary.AttachmentOptionsDialogView, null, AttachmentOptionPopupResult);
            }
            else
            {
                try
                {
                    // The streams are kept in strstrems, so a later resize selection on UWP can
                    // process them again.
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
                                    byte[] b;
                                    using (BinaryReader br = new BinaryReader(stream.ImageStream))
                                    {
                                        actualfilesize = stream.ImageStream.Length;
                                        b = br.ReadBytes((Int32)stream.ImageStream.Length);
                                    }
                                    var photoDimensions = _mediaService.GetPhotoDimensions(b);
                                    // GetImageDocFilePath supplies the name and extension. The
                                    // extension decides whether the bytes are resized and is the
                                    // value the type check tests.
                                    string imgfileFullPath = await DependencyService.Get<ISave>().GetImageDocFilePath(stream.ImageExtension);
                                    var filepathWithLowerExtension = ChangeToLowerExtension(imgfileFullPath);

                                    var ext = Path.GetExtension(imgfileFullPath);
                                    // Only image extensions are resized; documents keep their
                                    // original bytes and length.
                                    if (ext.ToLower().Equals(".jpg") || ext.ToLower().Equals(".bmp")
                                         || ext.ToLower().Equals(".gif") || ext.ToLower().Equals(".jpeg")
                                         || ext.ToLower().Equals(".png") || ext.ToLower().Equals(".tif"))
                                    {
                                        // Uses the stored option if there is one. With none
                                        // stored, "Actual Size" is saved through
                                        // ExecuteReSizeSelectionChangedCommand and also used for
                                        // this file.
                                        string imageoption = await GetDefaultResizeOption(); //Default image option  name
                                        if (!string.IsNullOrWhiteSpace(imageoption))
                                        {
                                            b = await ResizeImageWindows(b, photoDimensions.Height, photoDimensions.Width, imageoption);
                                            actualfilesize = b.Length;
                                        }
                                        else
                                        {
                                            string defaultsize = "Actual Size";
                                            if (defaultsize != null)
                                            {
                                                // strstrems is nulled first so that call finds
                                                // nothing to process on UWP, while this foreach
                                                // keeps enumerating the list it started with. The
                                                // async void call returns at its first await, so
                                                // saving the setting overlaps the resize below.
                                                strstrems = null;
                                                ExecuteReSizeSelectionChangedCommand(defaultsize);
                                                b = await ResizeImageWindows(b, photoDimensions.Height, photoDimensions.Width, defaultsize);
                                                actualfilesize = b.Length;
                                            }
                                        }

                                    }

                                    string mediaString = Convert.ToBase64String(b);
                                    if (_SelectedItem != null)
                                    {
                                        _DocAttachment = new DocAttachment
                                        {
                                            LengthInBytes = actualfilesize,
                                            DocInString = mediaString,
                                            FileNameWithoutExtension = Path.GetFileNameWithoutExtension(filepathWithLowerExtension),
                                            FileExtension = Path.GetExtension(filepathWithLowerExtension)
                                        };

                                        if (_DocAttachment != null && !string.IsNullOrEmpty(_DocAttachment.DocInString))
                                        {
                                            bool isvalidfiletype = false;
                                            foreach (DocumentFileType filetype in AppConfiguration.ValidDocumentFileTypes)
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
                                            else if (_DocAttachment.LengthInBytes > 2097152)
                                            {
                                                isInvalidFileSize = true;
                                            }
                                            else
                                            {
                                                AddPhotographToItemSourceAsync();
                                            }
                                        }
                                    }
                                }
                            }
                            await ShowFileValidation(isInvalidFileType, isInvalidFileSize);
                        }
                    }
                }
                catch (Exception exp)
                {
                    await _pageDialogService.DisplayAlertAsync("", exp.Message, Constants.PopupOkButtonText);
                }
            }
        }
        /// <summary>
        /// Maps the DocOption value returned by the dialog to an action. A missing or unknown
        /// value, as from a dismissed dialog, unsubscribes OnImageSelected.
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
                        res = selectedOption.Parameters.GetValue<string>(NavigationParams.DocOption);
                    }
                }
            }
            // On iOS, the media service opens the camera or gallery itself. On the other
            // platforms, TakePhotoAsync or PickAndShowMedia pass their results to OnImageSelected
            // directly.
            if (StringResources.Camera.Equals(res))
            {
                if (Device.RuntimePlatform == Device.iOS)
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
                if (Device.RuntimePlatform == Device.iOS)
                {
                    await Task.Delay(1000);
                    await _mediaService.OpenGallery();
                }
                else
                {
                    await PickAndShowMedia();
                }
            }
            else if (documnetOption.Equals(res))
            {
                // Document picking is posted to the main thread instead of running inline.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await PickAndShow();
                });
            }
            else
            {
                if (_eventAggregrator != null)
                {
                    _eventAggregrator.GetEvent<MediaResultEvent>()?.Unsubscribe(OnImageSelected);
                }
            }
        }
        /// <summary>
        /// Picks one file of any kind, stores it unresized as base64 in a new _DocAttachment, and
        /// validates it with a separate alert for each problem. Returns the picker result, or null
        /// when nothing was picked or picking failed.
        /// </summary>
        private async Task<FileResult> PickAndShow()
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                await Task.Delay(1000);
            }
            FileResult result = null;
            try
            {
                _DocAttachment = new DocAttachment();
                try
                {
                    result = await FilePicker.PickAsync(null);
                    if (result != null)
                    {
                        _DocAttachment.FileNameWithoutExtension = Path.GetFileNameWithoutExtension(result.FileName);
                        // Extension and FileName are lowercased, while FileNameWithoutExtension
                        // keeps the case given by the picker.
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
                            foreach (DocumentFileType doctype in AppConfiguration.ValidDocumentFileTypes)
                            {
                                if (EnumExtensions.GetEnumKeyValue(doctype).ToString().ToLower() == _DocAttachment.FileExtension.ToLower().ToString())
                                {
                                    isvalidfiletype = true;
                                    break;
                                }
                            }
                            if (!isvalidfiletype)
                            {
                                await _pageDialogService.DisplayAlertAsync("", Constants.FileTypeValidationMessage, Constants.PopupOkButtonText);
                            }
                            else if (_DocAttachment.LengthInBytes > 2097152)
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
                catch (Exception exp)
                {
                    await _pageDialogService.DisplayAlertAsync("", exp.Message, Constants.PopupOkButtonText);
                }
            }
            catch (Exception exp)
            {

            }
            return result;
        }
        /// <summary>
        /// Returns Granted at once. On iOS a Denied status is returned without asking again; on
        /// other platforms the system prompt is shown and its answer returned.
        /// </summary>
        public async Task<PermissionStatus> CheckAndRequestCameraPermission()
        {
            PermissionStatus status = await Permissions.CheckStatusAsync<Permissions.Camera>();
            if (status == PermissionStatus.Granted)
                return status;
            if (status == PermissionStatus.Denied && DeviceInfo.Platform == DevicePlatform.iOS)
            {
                return status;
            }
            status = await Permissions.RequestAsync<Permissions.Camera>();
            return status;
        }
        /// <summary>
        /// Same check-then-request rules as CheckAndRequestCameraPermission, applied to media
        /// access.
        /// </summary>
        public async Task<PermissionStatus> CheckAndRequestMediaPermission()
        {
            PermissionStatus status = await Permissions.CheckStatusAsync<Permissions.Media>();
            if (status == PermissionStatus.Granted)
                return status;
            if (status == PermissionStatus.Denied && DeviceInfo.Platform == DevicePlatform.iOS)
            {
                return status;
            }

            status = await Permissions.RequestAsync<Permissions.Media>();
            return status;
        }
        /// <summary>
        /// Same check-then-request rules as CheckAndRequestCameraPermission, applied to storage
        /// write access.
        /// </summary>
        public async Task<PermissionStatus> CheckAndRequestWriteStoragePermission()
        {
            PermissionStatus status = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();
            if (status == PermissionStatus.Granted)
                return status;
            if (status == PermissionStatus.Denied && DeviceInfo.Platform == DevicePlatform.iOS)
            {
                return status;
            }

            status = await Permissions.RequestAsync<Permissions.StorageWrite>();
            return status;
        }

        /// <summary>
        /// Capture failures caused by unsupported hardware or missing permission end silently;
        /// other exceptions are only written to the console.
        /// </summary>
        async Task TakePhotoAsync()
        {
            try
            {
                FileResult photo = await MediaPicker.CapturePhotoAsync();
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
                Console.WriteLine($"CapturePhotoAsync THREW: {ex.Message}");
            }
        }
        /// <summary>
        /// Builds an attachment from the captured file, then hands its path to OnImageSelected as a
        /// one-image MediaResult. That path re-reads and resizes the file and replaces this
        /// attachment before anything is added.
        /// </summary>
        async Task LoadPhotoAsync(FileResult photo)
        {
            // canceled
            if (photo == null)
            {
                return;
            }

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
            MediaResult mediaresult = new MediaResult();
            ImageData imgresult = new ImageData();
            imgresult.FileName = photo.FileName;
            imgresult.FilePath = photo.FullPath;
            mediaresult.Images = new List<ImageData>();
            mediaresult.Images.Add(imgresult);
            OnImageSelected(mediaresult);

        }
        /// <summary>
        /// Reads stream.Length bytes, so the stream must report its length. Returns them
        /// base64-encoded; disposing the reader also closes the stream passed in.
        /// </summary>
        string ConvertStreamToString(Stream stream)
        {
            string convertString = null;
            byte[] bytes;
            using (BinaryReader br = new BinaryReader(stream))
            {
                bytes = br.ReadBytes((Int32)stream.Length);
            }
            if (bytes != null)
            {
                convertString = Convert.ToBase64String(bytes);
            }
            return convertString;
        }
        /// <summary>
        /// Lets the user pick several files and keeps only those that pass
        /// CheckHasInvalidExtension. The kept files go together to OnImageSelected, and the allowed
        /// extensions are listed if any file was rejected. Exceptions are swallowed.
        /// </summary>
        async Task PickAndShowMedia()
        {
            bool hasInvalidFile = false;
            try
            {
                var resultlist = await FilePicker.PickMultipleAsync(null);
                if (resultlist != null)
                {
                    MediaResult mediaresult = new MediaResult();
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
                                FileExtension = Path.GetExtension(result.FileName)
                            };
                            ImageData imgresult = new ImageData();
                            imgresult.FileName = result.FileName;
                            imgresult.FilePath = result.FullPath;
                            mediaresult.Images.Add(imgresult);
                        }
                    }
                    if (mediaresult.Images.Any())
                    {
                        OnImageSelected(mediaresult);
                    }
                    if (hasInvalidFile)
                    {
                        await ShowInvalidFileMessage();
                    }

                }
            }
            catch (Exception exp)
            {

            }
        }
        /// <summary>
        /// Returns true when either the full path or the file name has an extension outside
        /// ValidDocExtension; a blank path or name is not checked. For example, path "a.png" and
        /// name "a.PNG" with ".png" allowed gives false, while a name "a.txt" gives true.
        /// </summary>
        private bool CheckHasInvalidExtension(string path, string filename)
        {
            if (ValidDocExtension != null && !ValidDocExtension.Any())
            {
                foreach (DocumentFileType filetype in AppConfiguration.ValidMediaFileTypes)
                {
                    ValidDocExtension.Add(EnumExtensions.GetEnumKeyValue(filetype).ToString().ToLower());
                }
            }
            return !(ValidDocExtension == null || string.IsNullOrWhiteSpace(path)
                        || ValidDocExtension.Any(ext => ext.ToLower() == (Path.GetExtension(path)).ToLower()))
                        || (!string.IsNullOrWhiteSpace(filename)
                        && !ValidDocExtension.Any(ext => ext.ToLower() == (Path.GetExtension(filename)).ToLower()));
        }
        /// <summary>
        /// With ValidDocExtension holding ".jpg" and ".png", the message reads "Please select the
        /// valid file types. JPG, PNG".
        /// </summary>
        private async Task ShowInvalidFileMessage()
        {
            string message = "Please select the valid file types. ";
            if (ValidDocExtension != null && ValidDocExtension.Any())
                message += string.Join(", ", ValidDocExtension.Select(x => x.ToUpper().Replace(".", "")));
            await _pageDialogService.DisplayAlertAsync("", message, "Ok");
        }
        /// <summary>
        /// Waits 150 ms on Android and 100 ms elsewhere, then shows the resize popup with the
        /// stored option preselected when one exists. Exceptions are swallowed.
        /// </summary>
        private async Task OpenFileSizePopup()
        {
            if (Device.RuntimePlatform == Device.Android)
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
            catch (Exception exp)
            {

            }
        }
        /// <summary>
        /// Creates a wrapper for _DocAttachment from the template fields of _SelectedItem, so
        /// _SelectedItem must be set; every caller checks it first. The method contains no await,
        /// so it finishes synchronously even where its task is not awaited.
        /// </summary>
        private async Task AddPhotographToItemSourceAsync()
        {
            // Both DatDescription and the new entry's Description take the tile's ImageViewFace.
            _DocAttachment.DatDescription = _SelectedItem.ImageViewFace;
            _DocAttachment.IsNew = false;
            var addimageItem = new PhotographDetailsWrapper(new InspectionTemplateSectionDetails
            {
                Description = _SelectedItem.ImageViewFace,
                QuestionType = _SelectedItem.Entity.QuestionType,
                Sequence = _SelectedItem.Entity.Sequence,
                SectionDetailId = _SelectedItem.Entity.SectionDetailId,
                DetailType = _SelectedItem.Entity.DetailType,
                IsRequired = _SelectedItem.Entity.IsRequired,
            }, null, _DocAttachment);
            // Adding raises CollectionChanged, which recomputes the completion flags.
            ItemSource.Add(addimageItem);

            if (GroupedItemSource != null && GroupedItemSource.Any())
            {
                var selectedGroup = GroupedItemSource.FirstOrDefault(x => x.Key.Entity.SectionDetailId == _SelectedItem.Entity.SectionDetailId);
                if (selectedGroup != null)
                {
                    selectedGroup.ItemSource.Add(addimageItem);
                }
            }
        }
        /// <summary>
        /// Builds one VESInspectionSectionDetails per section from current and removed attachments,
        /// leaving out add tiles, and saves them through the local inspection service. When data is
        /// given, only data's section is built.
        /// </summary>
        private async Task SaveImageDeatilstoLocalDB(PhotographDetailsWrapper data)
        {

            List<VESInspectionSectionDetails> imageDetails = new List<VESInspectionSectionDetails>();
            List<PhotographDetailsWrapper> photoGraphsList = new List<PhotographDetailsWrapper>();
            if (ItemSource != null && ItemSource.Any())
            {
                photoGraphsList.AddRange(ItemSource.ToList());
            }
            if (RemovedItems != null && RemovedItems.Any())
            {
                photoGraphsList.AddRange(RemovedItems);
            }

            List<IGrouping<string, PhotographDetailsWrapper>> photoGraphsGroupedList;
            // Grouping is by SectionDetailId, so all attachments of one section end up in a single
            // record.
            if (data != null)
                photoGraphsGroupedList = photoGraphsList.ToList().Where(x => !x.IsAddItem && x.Entity != null && x.Entity.SectionDetailId == data.Entity.SectionDetailId).GroupBy(x => x.Entity?.SectionDetailId).ToList();
            else
                photoGraphsGroupedList = photoGraphsList.ToList().Where(x => !x.IsAddItem).GroupBy(x => x.Entity?.SectionDetailId).ToList();

            if (photoGraphsGroupedList != null && photoGraphsGroupedList.Any())
            {
                foreach (var faceGroupedItems in photoGraphsGroupedList)
                {
                    VESInspectionSectionDetails SectionPhotoGraphDetails = new VESInspectionSectionDetails();

                    // Reuses the first non-blank VsdId in the group so the section record keeps
                    // its identity. A group without one gets a new GUID, which is also written
                    // back to data.
                    if (faceGroupedItems.ToList().Any(x => !string.IsNullOrWhiteSpace(x.VsdId)))
                    {
                        SectionPhotoGraphDetails.VsdId = faceGroupedItems.ToList().FirstOrDefault(x => !string.IsNullOrWhiteSpace(x.VsdId)).VsdId;
                    }
                    else
                    {
                        SectionPhotoGraphDetails.VsdId = Guid.NewGuid().ToString();
                    }
                    if (data != null)
                    {
                        data.VsdId = SectionPhotoGraphDetails.VsdId;
                    }
                    SectionPhotoGraphDetails.VisId = InspectionDetails.VisID;
                    // The section record is flagged deleted only if every attachment in it is. Two
                    // images with one removed gives false.
                    SectionPhotoGraphDetails.IsDeleted = faceGroupedItems.ToList().All(x => x.ImageDetails.IsDeleted);

                    var item = faceGroupedItems.ToList().FirstOrDefault();
                    SectionPhotoGraphDetails.Description = item.Entity.Description;
                    SectionPhotoGraphDetails.Sequence = item.Entity.Sequence;
                    SectionPhotoGraphDetails.SdlId = item.Entity.SectionDetailId;
                    SectionPhotoGraphDetails.Type = item.Entity.DetailType;
                    SectionPhotoGraphDetails.QuestionType = item.Entity.QuestionType;

                    if (SectionPhotoGraphDetails.ImageDetails == null)
                    {
                        SectionPhotoGraphDetails.ImageDetails = new List<Model.Entities.Dbo.DocAttachment>();
                    }

                    foreach (var photoItem in faceGroupedItems.ToList())
                    {
                        // New attachments get a GUID as DatId here, and from then on deleting them
                        // goes through RemovedItems rather than a plain removal.
                        if (string.IsNullOrWhiteSpace(photoItem.ImageDetails.DatId))
                        {
                            photoItem.ImageDetails.DatId = Guid.NewGuid().ToString();
                        }
                        photoItem.ImageDetails.VsdId = SectionPhotoGraphDetails.VsdId;
                        // Each attachment is linked to the section record's VsdId and to the VstId
                        // of the inspection section.
                        photoItem.ImageDetails.VstId = InspectionDetails.VstId;
                        SectionPhotoGraphDetails.ImageDetails.Add(photoItem.ImageDetails);
                    }
                    imageDetails.Add(SectionPhotoGraphDetails);
                }
                // All section records are saved in one call; nothing is saved when the filtered
                // list is empty, for example when data's section holds only its tile.
                await _LocalInspectionService.SaveVesInspectionSectionQuestionsDetails(imageDetails, true);
            }
        }
        /// <summary>
        /// Applies the option chosen in the popup. A result without DefaultImageOption, such as a
        /// cancelled popup, changes nothing and leaves imageobj waiting.
        /// </summary>
        private void ImageResizeOptionPopupResult(IDialogResult result)
        {
            if (result != null && result.Parameters != null)
            {
                string imageoption = null;
                if (result.Parameters != null && result.Parameters.Any())
                {
                    if (result.Parameters.ContainsKey(NavigationParams.DefaultImageOption))
                    {
                        imageoption = result.Parameters.GetValue<string>(NavigationParams.DefaultImageOption);
                        ExecuteReSizeSelectionChangedCommand(imageoption);
                    }
                }
            }
        }
        /// <summary>
        /// Returns the stored option unchanged (for example "Small"), or null when nothing
        /// non-blank is stored. The caption is refreshed to match: "Image Resizing ( Small )" or
        /// just "Image Resizing".
        /// </summary>
        private async Task<string> GetDefaultResizeOption()
        {
            string imageoption = null;
            var DocumentSetting = await _settingService.GetSetting("DocumentResizeimageCode");
            if (DocumentSetting != null && !string.IsNullOrWhiteSpace(DocumentSetting.SettingValue))
            {
                imageoption = DocumentSetting.SettingValue;
                string imgoptionShortCode = DocumentSetting.SettingValue.Substring(0, 1);
                string strdefault = "";
                if (imgoptionShortCode.Equals("A"))
                {
                    strdefault = "Actual Size";
                }
                else if (imgoptionShortCode.Equals("S"))
                {
                    strdefault = "Small";
                }
                else if (imgoptionShortCode.Equals("M"))
                {
                    strdefault = "Medium";
                }
                else if (imgoptionShortCode.Equals("L"))
                {
                    strdefault = "Large";
                }
                DefaultResizeOption = "Image Resizing ( " + strdefault + " )";
            }
            else
            {
                DefaultResizeOption = "Image Resizing";
            }
            return imageoption;
        }
        /// <summary>
        /// Handles media published through MediaResultEvent and media passed directly by
        /// TakePhotoAsync or PickAndShowMedia.
        /// </summary>
        private async void OnImageSelected(MediaResult obj)
        {
            if (obj != null && obj.Images != null && obj.Images.Any())
            {
                string imageoption = await GetDefaultResizeOption();
                // With no stored option, the media is parked in imageobj and the popup opened.
                // imageoption is then null, so the block below is skipped and
                // ExecuteReSizeSelectionChangedCommand completes the work.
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
                    foreach (var item in obj.Images)
                    {
                        count++;
                        // Null entries still advance the counter, so they count toward the 30-item
                        // limit.
                        if (item == null || count > 30)
                        {
                            continue;
                        }

                        byte[] bytes = File.ReadAllBytes(item.FilePath);
                        photoDimensions = _mediaService.GetPhotoDimensions(bytes);
                        bytes = ResizeImage(bytes, photoDimensions.Height, photoDimensions.Width, imageoption);
                        var mediaString = Convert.ToBase64String(bytes);
                        long actualfilesize = bytes.Length;
                        if (_SelectedItem != null)
                        {
                            var filepathWithLowerExtension = ChangeToLowerExtension(item.FileName);
                            _DocAttachment = new DocAttachment
                            {
                                LengthInBytes = actualfilesize,
                                DocInString = mediaString,
                                FileNameWithoutExtension = Path.GetFileNameWithoutExtension(filepathWithLowerExtension),
                                FileExtension = Path.GetExtension(filepathWithLowerExtension)
                            };

                            if (_DocAttachment != null && !string.IsNullOrEmpty(_DocAttachment.DocInString))
                            {
                                bool isvalidfiletype = false;
                                foreach (DocumentFileType doctype in AppConfiguration.ValidDocumentFileTypes)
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
                                else if (_DocAttachment.LengthInBytes > 2097152)
                                {
                                    isInvalidFileSize = true;
                                }
                                else
                                {
                                    AddPhotographToItemSourceAsync();
                                }
                            }
                        }
                    }
                    // Unsubscribed after each processed batch; the next tap on an add tile
                    // subscribes again.
                    if (_eventAggregrator != null)
                    {
                        _eventAggregrator.GetEvent<MediaResultEvent>()?.Unsubscribe(OnImageSelected);
                    }
                    await ShowFileValidation(isInvalidFileType, isInvalidFileSize, count > 30);
                }
            }
        }
        /// <summary>
        /// Picks a target box from the option's first letter and the image's orientation, then asks
        /// the media service to resize into it. For example, "Small" with height 3000 and width
        /// 4000 is landscape, giving height 200 and width 250; "Medium" on a 1000 by 1000 image
        /// gives 250 by 250.
        /// </summary>
        private byte[] ResizeImage(byte[] bytes, int height, int width, string imageoption)
        {
            string option = imageoption.Substring(0, 1);
            int measureW = width;
            int measureH = height;
            // An unrecognised first letter keeps the original width and height as the target.
            if (option.Equals("A"))
            {
                if (height == width)
                {
                    measureH = 300;
                    measureW = 300;
                }
                else if (height > width)
                {
                    measureH = 300;
                    measureW = 250;
                }
                else if (height < width)
                {
                    measureH = 300;
                    measureW = 350;
                }

            }
            //Medium
            else if (option.Equals("M"))
            {
                if (height == width)
                {
                    measureH = 250;
                    measureW = 250;
                }
                else if (height > width)
                {
                    measureH = 250;
                    measureW = 200;
                }
                else if (height < width)
                {
                    measureH = 250;
                    measureW = 300;
                }

            }
            //Small
            else if (option.Equals("S"))
            {
                if (height == width)
                {
                    measureH = 200;
                    measureW = 200;
                }
                else if (height > width)
                {
                    measureH = 200;
                    measureW = 150;
                }
                else if (height < width)
                {
                    measureH = 200;
                    measureW = 250;
                }

            }

            //Large
            else if (option.Equals("L"))
            {
                if (height == width)
                {
                    measureH = 300;
                    measureW = 300;
                }
                else if (height > width)
                {
                    measureH = 300;
                    measureW = 250;
                }
                else if (height < width)
                {
                    measureH = 300;
                    measureW = 350;
                }

            }
            // Width is passed before height, and the last argument is always true here.
            return _mediaService.ResizeImage(bytes, measureW, measureH, true);
        }
        /// <summary>
        /// Same size table as ResizeImage, but calls the media service's ResizeImageWindows, which
        /// returns a task; the desktop stream paths use it.
        /// </summary>
        private Task<byte[]> ResizeImageWindows(byte[] bytes, int height, int width, string imageoption)
        {
            string option = imageoption.Substring(0, 1);
            int measureW = width;
            int measureH = height;
            if (option.Equals("A"))
            {
                if (height == width)
                {
                    measureH = 300;
                    measureW = 300;
                }
                else if (height > width)
                {
                    measureH = 300;
                    measureW = 250;
                }
                else if (height < width)
                {
                    measureH = 300;
                    measureW = 350;
                }
            }
            //Medium
            else if (option.Equals("M"))
            {
                if (height == width)
                {
                    measureH = 250;
                    measureW = 250;
                }
                else if (height > width)
                {
                    measureH = 250;
                    measureW = 200;
                }
                else if (height < width)
                {
                    measureH = 250;
                    measureW = 300;
                }
            }
            //Small
            else if (option.Equals("S"))
            {
                if (height == width)
                {
                    measureH = 200;
                    measureW = 200;
                }
                else if (height > width)
                {
                    measureH = 200;
                    measureW = 150;
                }
                else if (height < width)
                {
                    measureH = 200;
                    measureW = 250;
                }
            }
            //Large
            else if (option.Equals("L"))
            {
                if (height == width)
                {
                    measureH = 300;
                    measureW = 300;
                }
                else if (height > width)
                {
                    measureH = 300;
                    measureW = 250;
                }
                else if (height < width)
                {
                    measureH = 300;
                    measureW = 350;
                }
            }
            return _mediaService.ResizeImageWindows(bytes, measureW, measureH, true);
        }
        /// <summary>
        /// Rebuilds ItemSource, and on mobile the groups, from the section's template image types
        /// and its saved attachments, then recomputes the mandatory and completion flags.
        /// </summary>
        private async Task GetAllImages()
        {
            if (ItemSource == null)
            {
                ItemSource = new ObservableCollection<PhotographDetailsWrapper>();
            }
            // ItemSource is cleared rather than replaced, so the CollectionChanged handler added
            // in Initialize stays attached.
            ItemSource.Clear();
            if (localGroupedItemSource == null)
            {
                localGroupedItemSource = new List<GroupingPhoto<PhotographDetailsWrapper, PhotographDetailsWrapper>>();
            }
            if (localGroupedItemSource != null && localGroupedItemSource.Any())
            {
                foreach (var item in localGroupedItemSource)
                {
                    if (item != null && item.ItemSource.Any())
                    {
                        item.ItemSource.Clear();
                    }
                }

            }
            // Template image types for the section; the second argument is true only when the
            // section is not synced.
            List<InspectionTemplateSectionDetails> imageTypeList = await _LocalInspectionService.GetInspectionSectionImagesDetailsTypes(InspectionDetails.SecId, !IsSynced);
            if (!IsSynced)
            {
                // Unsynced mobile: each type becomes an add tile in ItemSource and a group keyed
                // by that tile, which starts out containing the tile itself.
                if (Device.RuntimePlatform == Device.Android || Device.RuntimePlatform == Device.iOS)
                {
                    if (imageTypeList != null && imageTypeList.Any())
                    {
                        foreach (var imagetype in imageTypeList)
                        {
                            var additem = new PhotographDetailsWrapper(imagetype, null, null)
                            {
                                IsAddItem = true,
                                Source = IconResources.Ic_AddImage
                            };
                            ItemSource.Add(additem);
                            localGroupedItemSource.Add(new GroupingPhoto<PhotographDetailsWrapper, PhotographDetailsWrapper>(additem, new List<PhotographDetailsWrapper> { (additem) }));
                        }

                    }
                    GroupedItemSource = localGroupedItemSource;
                }
                else
                {
                    // Unsynced desktop: tiles are built with the extra true argument and a drop
                    // handler, and no groups are created.
                    if (imageTypeList != null && imageTypeList.Any())
                    {
                        foreach (var imagetype in imageTypeList)
                        {
                            ItemSource.Add(new PhotographDetailsWrapper(imagetype, null, null, true)
                            {
                                IsAddItem = true,
                                Source = "Assets/ic_addimage.png",
                                ImagesDropped = AddDroppedImagesToItemsSource
                            });
                        }
                    }
                }
            }
            else
            {

                // Synced iOS: groups are created with empty lists and no tiles go into ItemSource,
                // so nothing can be added. Other synced platforms get neither tiles nor groups.
                if (Device.RuntimePlatform == Device.iOS)
                {
                    if (imageTypeList != null && imageTypeList.Any())
                    {
                        foreach (var imagetype in imageTypeList)
                        {
                            var additem = new PhotographDetailsWrapper(imagetype, null, null)
                            {
                                IsAddItem = true,
                                Source = IconResources.Ic_AddImage
                            };
                            localGroupedItemSource.Add(new GroupingPhoto<PhotographDetailsWrapper, PhotographDetailsWrapper>(additem, new List<PhotographDetailsWrapper> { }));
                        }

                    }
                    GroupedItemSource = localGroupedItemSource;
                }

            }
            // Saved attachments are loaded by inspection id, and each DocAttachment becomes its
            // own wrapper.
            List<VESInspectionSectionDetails> imageList = await _LocalInspectionService.GetVesInspectionSectionImagesList(InspectionDetails.VisID);
            if (imageList != null && imageList.Any())
            {
                foreach (var item in imageList)
                {
                    foreach (DocAttachment imagedetail in item.ImageDetails)
                    {
                        // IsRequired is copied from the template type with the same Description
                        // and SectionDetailId, or false when none matches. The group receives a
                        // separate wrapper built from the same values.
                        ItemSource.Add(new PhotographDetailsWrapper(new InspectionTemplateSectionDetails
                        {
                            Description = item.Description,
                            Sequence = item.Sequence,
                            SectionDetailId = item.SdlId,
                            DetailType = item.Type,
                            QuestionType = item.QuestionType,
                            IsRequired = imageTypeList.FirstOrDefault(x => x.Description == item.Description && x.SectionDetailId == item.SdlId) != null ? imageTypeList.FirstOrDefault(x => x.Description == item.Description && x.SectionDetailId == item.SdlId).IsRequired : false,
                        }, item.VsdId, imagedetail));
                        if (GroupedItemSource != null && GroupedItemSource.Any())
                        {
                            var selectedGroup = GroupedItemSource.FirstOrDefault(x => x.Key.Entity.SectionDetailId == item.SdlId);
                            if (selectedGroup != null)
                            {
                                selectedGroup.ItemSource.Add(new PhotographDetailsWrapper(new InspectionTemplateSectionDetails
                                {
                                    Description = item.Description,
                                    Sequence = item.Sequence,
                                    SectionDetailId = item.SdlId,
                                    DetailType = item.Type,
                                    QuestionType = item.QuestionType,
                                    IsRequired = imageTypeList.FirstOrDefault(x => x.Description == item.Description && x.SectionDetailId == item.SdlId) != null ? imageTypeList.FirstOrDefault(x => x.Description == item.Description && x.SectionDetailId == item.SdlId).IsRequired : false,
                                }, item.VsdId, imagedetail));
                            }
                        }
                    }
                }
            }
            // Recomputed after loading, because collection changes alone do not re-run
            // SetMandatory.
            SetMandatory();
            IsCompleted = ChekAllMandatoryImagesAttched();
            IsDataEntered = CheckDataEnteredImagesAttched();
        }
        /// <summary>
        /// Drop handler set on desktop tiles. It makes the target tile the selection and processes
        /// the streams the same way as the desktop branch of ShowImageChooserDialog. Exceptions are
        /// swallowed.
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
                                byte[] b;
                                using (BinaryReader br = new BinaryReader(stream.ImageStream))
                                {
                                    actualfilesize = stream.ImageStream.Length;
                                    b = br.ReadBytes((Int32)stream.ImageStream.Length);
                                }
                                var photoDimensions = _mediaService.GetPhotoDimensions(b);
                                string imgfileFullPath = await DependencyService.Get<ISave>().GetImageDocFilePath(stream.ImageExtension);
                                var filepathWithLowerExtension = ChangeToLowerExtension(imgfileFullPath);

                                var ext = Path.GetExtension(imgfileFullPath);
                                if (ext.ToLower().Equals(".jpg") || ext.ToLower().Equals(".bmp")
                                     || ext.ToLower().Equals(".gif") || ext.ToLower().Equals(".jpeg")
                                     || ext.ToLower().Equals(".png") || ext.ToLower().Equals(".tif"))
                                {
                                    string imageoption = await GetDefaultResizeOption(); //Default image option  name
                                    if (!string.IsNullOrWhiteSpace(imageoption))
                                    {
                                        b = await ResizeImageWindows(b, photoDimensions.Height, photoDimensions.Width, imageoption);
                                        actualfilesize = b.Length;
                                    }
                                    else
                                    {
                                        string defaultsize = "Actual Size";
                                        if (defaultsize != null)
                                        {
                                            strstrems = null;
                                            ExecuteReSizeSelectionChangedCommand(defaultsize);
                                            b = await ResizeImageWindows(b, photoDimensions.Height, photoDimensions.Width, defaultsize);
                                            actualfilesize = b.Length;
                                        }
                                    }

                                }

                                string mediaString = Convert.ToBase64String(b);
                                if (_SelectedItem != null)
                                {
                                    _DocAttachment = new DocAttachment
                                    {
                                        LengthInBytes = actualfilesize,
                                        DocInString = mediaString,
                                        FileNameWithoutExtension = Path.GetFileNameWithoutExtension(filepathWithLowerExtension),
                                        FileExtension = Path.GetExtension(filepathWithLowerExtension)
                                    };

                                    if (_DocAttachment != null && !string.IsNullOrEmpty(_DocAttachment.DocInString))
                                    {
                                        bool isvalidfiletype = false;
                                        foreach (DocumentFileType filetype in AppConfiguration.ValidDocumentFileTypes)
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
                                        else if (_DocAttachment.LengthInBytes > 2097152)
                                        {
                                            isInvalidFileSize = true;
                                        }
                                        else
                                        {
                                            // This path awaits the add, unlike the other paths
                                            // that add attachments.
                                            await AddPhotographToItemSourceAsync();
                                        }
                                    }
                                }
                            }
                        }
                        await ShowFileValidation(isInvalidFileType, isInvalidFileSize);
                    }
                }
            }
            catch (Exception exp)
            {

            }
        }
        /// <summary>
        /// Returns true once any section id appears on more than one item in ItemSource, and always
        /// false for a synced section. For example, section 5 holding its tile and one photo has
        /// two items, so the result is true.
        /// </summary>
        public bool CheckDataEnteredImagesAttched()
        {
            if (IsSynced)
            {
                return false;
            }
            else
            {
                int notfilledcount = 0;
                var imageGroupedList = ItemSource.GroupBy(x => new { x.ImageViewFace, x.Entity.IsRequired, x.Entity.SectionDetailId }).ToList();
                foreach (var item in imageGroupedList)
                {
                    notfilledcount += ItemSource.Where(x => x.Entity.SectionDetailId == item.Key.SectionDetailId).Count() > 1 ? 1 : 0;
                }
                if (notfilledcount > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// When required tiles exist, each required group whose section id appears on more than one
        /// item adds one, and the result is true when that total equals the number of required
        /// tiles. With required sections 5 and 7, section 5 holding a tile and a photo, section 7
        /// only its tile, and one group per section, the total is 1 against 2, so false.
        /// </summary>
        private bool ChekAllMandatoryImagesAttched()
        {
            _MandatoryImagesCount = ItemSource.Where(x => x.IsAddItem && x.Entity != null && x.Entity.IsRequired).Count();
            int count = 0;
            var imageGroupedList = ItemSource.GroupBy(x => new { x.ImageViewFace, x.Entity.IsRequired, x.Entity.SectionDetailId }).ToList();
            bool isNonGradingScaleType = CheckIsNonGradingScaleType();
            if (_MandatoryImagesCount > 0)
            {
                foreach (var item in imageGroupedList)
                {
                    if (item.Key.IsRequired)
                    {
                        count += ItemSource.Where(x => x.Entity.SectionDetailId == item.Key.SectionDetailId).Count() > 1 ? 1 : 0;
                    }
                }
                return _MandatoryImagesCount == count;
            }
            else
            {
                // Without required tiles, groups are counted by ImageViewFace instead and compared
                // with the number of add tiles. With no add tiles at all the result is false.
                foreach (var item in imageGroupedList)
                {
                    count += ItemSource.Where(x => x.ImageViewFace == item.Key.ImageViewFace).Count() > 1 ? 1 : 0;
                }
                int optionalImageCount = ItemSource.Where(x => x.IsAddItem).Count();
                  return optionalImageCount > 0 && optionalImageCount == count;
            }
        }
        /// <summary>
        /// True only when IsGradingScaleApplicable has a value and that value is false; a null
        /// value or no section gives false.
        /// </summary>
        private bool CheckIsNonGradingScaleType()
        {
            return (InspectionDetails != null && InspectionDetails.IsGradingScaleApplicable.HasValue)
                     ? !InspectionDetails.IsGradingScaleApplicable.Value : false;
        }
        #endregion
        /// <summary>
        /// Undoes the subscriptions made in the constructor and in ShowImageChooserDialog, drops
        /// service references and empties ItemSource before the base cleanup runs.
        /// </summary>
        public override void Destroy()
        {
            MessagingCenter.Unsubscribe<ViewImageViewModel, PhotographDetailsWrapper>(this, MessagingTokens.DeleteImageToken);
            if (_eventAggregrator != null)
            {
                _eventAggregrator.GetEvent<MediaResultEvent>()?.Unsubscribe(OnImageSelected);
                _eventAggregrator = null;
            }
            _LocalInspectionService = null;
            _mediaService = null;
            _pageDialogService = null;

            if (InspectionDetails != null)
            {
                InspectionDetails.PropertyChanged -= InspectionDetails_PropertyChanged;
            }
            if (ItemSource != null)
            {
                // Clear raises CollectionChanged while the handler is still attached, so the flags
                // are recomputed on the empty list before the reference is dropped.
                ItemSource.Clear();
                ItemSource = null;
            }
            base.Destroy();
        }
    }
#pragma warning restore
}
