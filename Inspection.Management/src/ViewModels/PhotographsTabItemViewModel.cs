/*
 * Runs the "Photos & Docs" tab for one inspection section. GetAllImages fills ItemSource with one
 * add-item entry per template view, then with the section's saved attachments. New files arrive by
 * camera, gallery, document picker, UWP stream picking or drag-and-drop. Image files are resized
 * by the stored "DocumentResizeimageCode" option, and files are checked against
 * AppConfiguration.ValidDocumentFileTypes and a 2097152-byte limit. Accepted files are appended as
 * wrappers copied from the add-item entry in _SelectedItem. The shared fields _SelectedItem,
 * _DocAttachment, imageobj and strstrems carry state between a pick, the resize popup and the
 * append, and every change to ItemSource recomputes IsCompleted and IsDataEntered.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Inspection.Management.Common;
using Inspection.Management.Model.Config;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Model.Entities.Shared;
using Inspection.Management.Model.Entities.Wrappers;
using Inspection.Management.Model.Enums;
using Inspection.Management.Services;
using Inspection.Management.Services.DependencyService;
using Prism.Commands;
using Prism.Navigation;
using Telerik.XamarinForms.DataControls.ListView;
using Telerik.XamarinForms.DataControls.ListView.Commands;
using Xamarin.Forms;
using Xamarin.Essentials;
using Inspection.Management.ViewModels.Base;
using Inspection.Management.Models;
using Inspection.Management.Models.Helper;
using Inspection.Management.Models.Entities.Wrappers;
using Inspection.Management.Data.LocalDBOEntities;
using Inspection.Management.Model.Events;
using Prism.Events;
using Prism.Services;
using System.IO;
using Prism.Services.Dialogs;
using Acr.UserDialogs;

namespace Inspection.Management.ViewModels
{
    /// <summary>
    /// Photos &amp; Docs tab for one inspection section. It lists an add-item entry per required
    /// view together with its attachments, resizes and checks new files, and tracks whether
    /// mandatory photos are complete.
    /// </summary>
    public class PhotographsTabItemViewModel : BaseTabItemViewModel
    {
        #region Declaration

        /// <summary>
        /// Prism dialog service that shows the attachment-options dialog and the image-resize
        /// popup. Their results come back through the callbacks AttachmentOptionPopupResult and
        /// ImageResizeOptionPopupResult, not as return values.
        /// </summary>
        IDialogService _DialogService;
        private ILocalInspectionService _LocalInspectionService;
        private ISettingService _settingService;
        private IMediaService _mediaService;
        private IPageDialogService _pageDialogService;

        /// <summary>
        /// The section being shown. Its VisID, VstId and SecId drive loading, its
        /// VisCouldNotInspect flag feeds SetMandatory, and any PropertyChanged on it re-runs that
        /// check.
        /// </summary>
        private VESInspectionSection _InspectionDetails;
        /// <summary>
        /// The attachment currently being built. Each intake path assigns a new instance and then
        /// calls AddPhotographToItemSourceAsync, which reads this field rather than taking a
        /// parameter. The field must therefore hold the right file at the moment of that call.
        /// </summary>
        private DocAttachment _DocAttachment = new DocAttachment();

        /// <summary>
        /// Label text for the resize button. "Image Resizing" alone means no option is stored.
        /// Otherwise the stored option's name is appended in brackets.
        /// </summary>
        private string _DefaultResizeOption = "Image Resizing";

        private IEventAggregator _eventAggregrator;

        /// <summary>
        /// Number of add-item entries whose template item is required.
        /// ChekAllMandatoryImagesAttched recomputes it on every call, so it is only current right
        /// after that method runs.
        /// </summary>
        private int _MandatoryImagesCount;
        /// <summary>
        /// Holds both add-item entries (IsAddItem true) and attachment wrappers in one list. The
        /// completion checks count both kinds together, so an attachment is recognised only through
        /// the add-item entry that shares its keys.
        /// </summary>
        private ObservableCollection<PhotographDetailsWrapper> _ItemSource = new ObservableCollection<PhotographDetailsWrapper>();
        /// <summary>
        /// The add-item entry that new attachments are copied from. A tap or a drop sets it, and no
        /// code here clears it. Later results therefore keep going to the last entry chosen, and
        /// the media and stream paths attach nothing while it is null.
        /// </summary>
        private PhotographDetailsWrapper _SelectedItem;
        /// <summary>
        /// Saved attachments that the user deleted, kept so that saving can record the deletion.
        /// </summary>
        private List<PhotographDetailsWrapper> _RemovedItems = new List<PhotographDetailsWrapper>();
        /// <summary>
        /// A media selection waiting for the user to pick a resize option.
        /// </summary>
        MediaResult imageobj;
        /// <summary>
        /// Image streams picked or dropped on UWP, held until they are processed.
        /// </summary>
        List<ImageDetails> strstrems;
        /// <summary>
        /// When true, no add-item entries are created, IsMandatory is forced false and
        /// CheckDataEnteredImagesAttched returns false.
        /// </summary>
        private bool _IsSynced;
        private string _DocumentServiceResizeimage;
        /// <summary>
        /// Backing field for GroupDescriptors. The setter replaces its contents with the single
        /// default descriptor.
        /// </summary>
        private ObservableCollection<GroupDescriptorBase> _GroupDescriptorBases;

        /// <summary>
        /// Lowercased media extensions, filled once by CheckHasInvalidExtension and then reused by
        /// ShowInvalidFileMessage to list the allowed types.
        /// </summary>
        private List<string> _validDocExtension = new List<string>();

        #endregion

        #region Properties
        /// <summary>
        /// Set by Initialize, GetDefaultResizeOption and ExecuteReSizeSelectionChangedCommand, so
        /// the label follows whichever of them ran last.
        /// </summary>
        public string DefaultResizeOption
        {
            get { return _DefaultResizeOption; }
            set { SetProperty(ref _DefaultResizeOption, value); }
        }
        /// <summary>
        /// Fixed at construction. It is read during loading and by the completion checks, and
        /// changing it later does not reload ItemSource.
        /// </summary>
        public bool IsSynced
        {
            get { return _IsSynced; }
            set { SetProperty(ref _IsSynced, value); }
        }

        public string DocumentServiceResizeimage
        {
            get { return _DocumentServiceResizeimage; }
            set { SetProperty(ref _DocumentServiceResizeimage, value); }
        }

        /// <summary>
        /// The constructor attaches InspectionDetails_PropertyChanged to the section it receives,
        /// and Destroy detaches from whatever instance is current then. Assigning a different
        /// section through this setter does not move that subscription.
        /// </summary>
        public VESInspectionSection InspectionDetails
        {
            get { return _InspectionDetails; }
            set { SetProperty(ref _InspectionDetails, value); }
        }

        /// <summary>
        /// Initialize attaches ItemSource_CollectionChanged to the instance present at that moment.
        /// A collection assigned later does not get that handler unless it is attached again.
        /// </summary>
        public ObservableCollection<PhotographDetailsWrapper> ItemSource
        {
            get { return _ItemSource; }
            set { SetProperty(ref _ItemSource, value); }
        }


        /// <summary>
        /// Read together with ItemSource when attachments are persisted, so deleted saved
        /// attachments still reach the store with IsDeleted set.
        /// </summary>
        public List<PhotographDetailsWrapper> RemovedItems
        {
            get { return _RemovedItems; }
            set { SetProperty(ref _RemovedItems, value); }
        }
        /// <summary>
        /// Assigning a non-null collection installs the default grouping.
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
        /// Lazily filled list of allowed media extensions. An empty list means it has not been
        /// filled yet.
        /// </summary>
        public List<string> ValidDocExtension { get => _validDocExtension; set => SetProperty(ref _validDocExtension, value); }

        public object PhotoPath { get; private set; }

        #endregion


        #region Commands

        private DelegateCommand _AddResizingCommand;
        /// <summary>
        /// Created on first access. Opens the resize popup so the user can change the stored option
        /// at any time, not only when a selection is waiting.
        /// </summary>
        public DelegateCommand AddResizingCommand => _AddResizingCommand ?? (_AddResizingCommand = new DelegateCommand(ExecuteAddResizingCommand));

        private DelegateCommand<object> _ItemTapCommand;
        /// <summary>
        /// The Telerik list passes an ItemTapCommandContext. ExecuteItemTapCommand ignores any
        /// other argument.
        /// </summary>
        public DelegateCommand<object> ItemTapCommand => _ItemTapCommand ?? (_ItemTapCommand = new DelegateCommand<object>(ExecuteItemTapCommand));

        private DelegateCommand<PhotographDetailsWrapper> _DeleteCommand;
        /// <summary>
        /// Bound to the delete action on an attachment. Saved attachments ask for confirmation
        /// first.
        /// </summary>
        public DelegateCommand<PhotographDetailsWrapper> DeleteCommand => _DeleteCommand ?? (_DeleteCommand = new DelegateCommand<PhotographDetailsWrapper>(ExecuteDeleteCommand));

        #endregion



        #region Constructor
        /// <summary>
        /// Stores the services, subscribes to image-viewer deletes and hooks the section's
        /// PropertyChanged. The tab title "Photos &amp; Docs", the icon and onInitializeCompleted
        /// go to the base class. ItemSource stays empty until Initialize runs.
        /// </summary>
        public PhotographsTabItemViewModel(
            ILocalInspectionService localInspectionService,
            IEventAggregator eventAggregrator,
            IPageDialogService pageDialogService,
            ISettingService settingService,
            IMediaService mediaService,
            ISecurityService securityService,
            INavigationService navigationService,
             IExceptionService exceptionService,
            IConnectivityService connectivityService,
            VESInspectionSection vesInspectionSection,
            IDialogService dialogService,
            bool isSynced,
            Action onInitializeCompleted) :
            base(securityService, navigationService, exceptionService, connectivityService, "Photos & Docs", IconResources.Ic_Copy, onInitializeCompleted)
        {
            _LocalInspectionService = localInspectionService;
            _settingService = settingService;
            _mediaService = mediaService;
            _pageDialogService = pageDialogService;
            _eventAggregrator = eventAggregrator;
            _DialogService = dialogService;
            // Set before the section is assigned, because SetMandatory, which the section's
            // PropertyChanged triggers, reads IsSynced.
            IsSynced = isSynced;

            // Unsubscribing first keeps at most one handler per instance for this token, so a
            // delete sent from the image viewer removes the item once.
            MessagingCenter.Unsubscribe<ViewImageViewModel, PhotographDetailsWrapper>(this, MessagingTokens.DeleteImageToken);
            MessagingCenter.Subscribe<ViewImageViewModel, PhotographDetailsWrapper>(this, MessagingTokens.DeleteImageToken, (sender, arg) =>
            {
                ExecuteDeletePhotoFromViewCommand(arg);
            });

            // A null section skips the handler. Loading and the checks still read
            // InspectionDetails, so a section is expected here.
            InspectionDetails = vesInspectionSection;
            if (InspectionDetails != null)
            {
                InspectionDetails.PropertyChanged += InspectionDetails_PropertyChanged;
            }
        }

        #endregion


        #region Methods

        /// <summary>
        /// Order matters. The CollectionChanged handler is attached first, GetAllImages then loads
        /// the entries and attachments, the base class initializes next, and last the stored resize
        /// option sets the button label.
        /// </summary>
        public override async Task Initialize()
        {
            // Subscribed before loading so the completion flags track every add and remove.
            ItemSource.CollectionChanged += ItemSource_CollectionChanged;
            await GetAllImages();
            await base.Initialize();
            // "DocumentResizeimageCode" is the setting key shared with GetDefaultResizeOption and
            // ExecuteReSizeSelectionChangedCommand. Its value is the full option text such as
            // "Small", not only the letter.
            var DocumentSetting = await _settingService.GetSetting("DocumentResizeimageCode");
            if (DocumentSetting != null && DocumentSetting.SettingValue != null)
            {
                // Only the first letter of the stored option picks the label. For example,
                // "Medium" gives 'M', which shows "Medium". An unknown letter leaves empty
                // brackets.
                var imgoptionShortCode = DocumentSetting.SettingValue.Substring(0, 1);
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

        /// <summary>
        /// Any property change on the section re-runs SetMandatory, including changes unrelated to
        /// photos, so IsMandatory follows VisCouldNotInspect as soon as it changes.
        /// </summary>
        private void InspectionDetails_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs eventArgs)
        {
            SetMandatory();
        }
        /// <summary>
        /// A section marked as could-not-inspect needs no photos, and a synced section is never
        /// mandatory.
        /// </summary>
        private void SetMandatory()
        {
            if (InspectionDetails.VisCouldNotInspect)
            {
                IsMandatory = false;
            }
            else
            {
                // Any required wrapper counts, including add-item entries.
                IsMandatory = ItemSource.Any(x => x.Entity.IsRequired);
            }

            IsMandatory = IsMandatory && !IsSynced;
        }

        /// <summary>
        /// Every add, remove and clear recomputes both flags from the whole list. While
        /// GetAllImages adds items one by one, the intermediate values are overwritten by its final
        /// calls.
        /// </summary>
        private void ItemSource_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs eventArgs)
        {
            IsCompleted = ChekAllMandatoryImagesAttched();
            IsDataEntered = CheckDataEnteredImagesAttched();
        }

        /// <summary>
        /// Only an ItemTapCommandContext is handled, and its Item is cast to
        /// PhotographDetailsWrapper before ItemSelected decides between adding, viewing and
        /// opening.
        /// </summary>
        private void ExecuteItemTapCommand(object item)
        {
            if (item != null)
            {
                if (item is ItemTapCommandContext)
                {
                    var element = (item as ItemTapCommandContext).Item as PhotographDetailsWrapper;
                    ItemSelected(element);
                }
            }
        }

        /// <summary>
        /// Runs from a command, so it is async void. The popup's result arrives later through
        /// ImageResizeOptionPopupResult.
        /// </summary>
        private async void ExecuteAddResizingCommand()
        {
            await OpenFileSizePopup();
        }

        /// <summary>
        /// Stores the chosen resize option, updating the setting when it already has an id and
        /// adding it otherwise. It then resizes and attaches any selection that was waiting for an
        /// option.
        /// </summary>
        private async void ExecuteReSizeSelectionChangedCommand(string imageoption)
        {
            // Dropping the OnImageSelected subscription here means a media result is not handled
            // until ShowImageChooserDialog subscribes again. The selection waiting in imageobj is
            // processed further down in this method instead.
            if (_eventAggregrator != null)
            {
                _eventAggregrator.GetEvent<MediaResultEvent>()?.Unsubscribe(OnImageSelected);
            }
            // A missing setting becomes a new AppSetting. The SettingId check below then decides
            // between AddSetting and UpdateSetting, so the key is stored once and updated
            // afterwards.
            var DocumentSetting = await _settingService.GetSetting("DocumentResizeimageCode");
            if (DocumentSetting == null)
            {
                DocumentSetting = new AppSetting();
            }

            DocumentSetting.Settingname = "DocumentResizeimageCode";
            DocumentSetting.SettingValue = imageoption;
            if (DocumentSetting.SettingId != null)
            {
                await _settingService.UpdateSetting(DocumentSetting);
            }
            else
            {

                await _settingService.AddSetting(DocumentSetting);
            }
            // The label shows the full option text. For example, "Medium" gives "Image Resizing (
            // Medium ) ". Initialize and GetDefaultResizeOption map the first letter to a name
            // instead.
            DefaultResizeOption = "Image Resizing ( " + imageoption + " ) ";
            // On UWP, streams still held in strstrems are resized with the new option. Afterwards
            // they are closed and the list is dropped so that they are not handled again.
            if (imageoption != null && Device.RuntimePlatform == Device.UWP)
            {
                if (strstrems != null)
                {

                    Boolean isInvalidFileType = false;
                    Boolean isInvalidFileSize = false;
                    // Each stream is handled inside its own try, so an exception on one stream
                    // skips only that stream and the loop moves on to the next.
                    foreach (var stream in strstrems)
                    {
                        try
                        {

                            if (stream != null)
                            {
                                long actualfilesize = 0;
                                byte[] bstream;
                                // Disposing the BinaryReader also closes the underlying stream, so
                                // Length is read inside the using block. The (int) cast limits a
                                // single read to int.MaxValue bytes.
                                using (BinaryReader br = new BinaryReader(stream.ImageStream))
                                {
                                    actualfilesize = stream.ImageStream.Length;
                                    bstream = br.ReadBytes((int)stream.ImageStream.Length);
                                }
                                // Dimensions are read from the original bytes so that the
                                // orientation (square, portrait or landscape) picks the target box
                                // in ResizeImageWindows.
                                var photoDimensions = _mediaService.GetPhotoDimensions(bstream);
                                if (imageoption != null)
                                {
                                    // The size limit below applies to the resized bytes, because
                                    // actualfilesize is replaced by their length. A large photo
                                    // can pass once it has been shrunk.
                                    bstream = await ResizeImageWindows(bstream, photoDimensions.Height, photoDimensions.Width, imageoption);
                                    actualfilesize = bstream.Length;

                                }
                                string str = System.Convert.ToBase64String(bstream);
                                if (_SelectedItem != null)
                                {
                                    // The platform path only supplies a file name and a lowercased
                                    // extension for the attachment. Nothing is written to it here.
                                    var imgfileFullPath = await DependencyService.Get<ISave>().GetImageFilePath(stream.ImageExtension);
                                    var filepathWithLowerExtension = ChangeToLowerExtension(imgfileFullPath);
                                    _DocAttachment = new DocAttachment()
                                    {
                                        LengthInBytes = actualfilesize,
                                        DocInString = str,
                                        FileNameWithoutExtension = Path.GetFileNameWithoutExtension(filepathWithLowerExtension),
                                        FileExtension = Path.GetExtension(filepathWithLowerExtension)
                                    };
                                    if (_DocAttachment != null && !String.IsNullOrEmpty(_DocAttachment.DocInString))
                                    {
                                        bool isvalidfiletype = false;
                                        // A file type is valid when its extension matches,
                                        // ignoring case, the key value of one of the
                                        // DocumentFileTypes in
                                        // AppConfiguration.ValidDocumentFileTypes. An invalid type
                                        // is reported ahead of an oversize file.
                                        foreach (DocumentFileType doctype in AppConfiguration.ValidDocumentFileTypes)
                                        {
                                            // Path.GetExtension keeps the leading dot, so a key
                                            // value matches only when it also has the dot. For
                                            // example, ".JPG" lowercased to ".jpg" matches a key
                                            // ".jpg".
                                            var strFolderName = EnumExtensions.GetEnumKeyValue(doctype);

                                            if (strFolderName.ToString().ToLower() == _DocAttachment.FileExtension.ToLower().ToString())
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
                                            // This reads the _DocAttachment field and
                                            // _SelectedItem, so it must run before the next
                                            // iteration replaces _DocAttachment. Its body has no
                                            // await, so it finishes before returning.
                                            AddPhotographToItemSourceAsync();
                                        }
                                    }
                                }


                            }
                        }
                        catch (Exception exp)
                        {

                        }


                    }
                    // Each Close runs in its own try so that every stream gets a close attempt
                    // even if one throws.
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

                    // A single alert sums up the whole batch after all streams have been handled,
                    // rather than one alert per rejected file.
                    await ShowFileValidation(isInvalidFileType, isInvalidFileSize);

                }
            }
            // imageobj is only set by OnImageSelected while no option was stored. It is processed
            // once here and then cleared.
            if (imageoption != null && imageobj != null)
            {
                Boolean isInvalidFileType = false;
                Boolean isInvalidFileSize = false;
                // Starts null and is replaced for each image before use.
                PhotoDimensions photodimensions=null ;
                int count = 0;
                // At most 30 images are handled. The loop stops on the 31st, and count > 30 then
                // shows the limit alert. Exactly 30 images give no alert.
                foreach (var item in imageobj.Images)
                {
                    count = count + 1;
                    if (count > 30)
                    {
                        break;
                    }


                    // Bytes are read from disk by FilePath, so the file must still exist. For
                    // camera photos this is photo.FullPath and for gallery picks it is the
                    // picker's FullPath.
                    byte[] bytes = System.IO.File.ReadAllBytes(item.FilePath);

                    photodimensions = _mediaService.GetPhotoDimensions(bytes);

                    // This path uses ResizeImage, the non-Windows media service resize, while the
                    // UWP stream path above uses ResizeImageWindows.
                    bytes = ResizeImage(bytes, photodimensions.Height, photodimensions.Width, imageoption);

                    var str = System.Convert.ToBase64String(bytes);

                    var actualfilesize = bytes.Length;

                    if (_SelectedItem != null)
                    {
                        // The attachment name comes from FileName with its extension lowercased,
                        // not from FilePath.
                        var filepathWithLowerExtension = ChangeToLowerExtension(item.FileName);
                        _DocAttachment = new DocAttachment()
                        {
                            LengthInBytes = actualfilesize,
                            DocInString = str,
                            FileNameWithoutExtension = Path.GetFileNameWithoutExtension(filepathWithLowerExtension),
                            FileExtension = Path.GetExtension(filepathWithLowerExtension)
                        };
                        if (_DocAttachment != null && !String.IsNullOrEmpty(_DocAttachment.DocInString))
                        {
                            bool isvalidfiletype = false;
                            foreach (DocumentFileType doctype in AppConfiguration.ValidDocumentFileTypes)
                            {
                                var strFolderName = EnumExtensions.GetEnumKeyValue(doctype);

                                if (strFolderName.ToString().ToLower() == _DocAttachment.FileExtension.ToLower().ToString())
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
                // Cleared before the alert, so a later popup result cannot process the same
                // selection again.
                imageobj = null;
                // count > 30 is true only when a 31st image was reached and the loop broke there.
                await ShowFileValidation(isInvalidFileType, isInvalidFileSize,(count >30));
            }
        }
        /// <summary>
        /// Type and size errors are shown in preference to the 30-item notice. When both flags are
        /// set, both messages are joined into one alert.
        /// </summary>
        private async  Task ShowFileValidation(Boolean isInvalidFileType, Boolean isInvalidFileSize,Boolean isMaxImgages=false)
        {
            // The non-short-circuit | and & give the same results as || and && here. For example,
            // type invalid and size valid selects FileTypeValidationMessage alone, and the 30-item
            // notice is then skipped.
            if (isInvalidFileType | isInvalidFileSize)
            {
                var message = (isInvalidFileType & isInvalidFileSize) ? Constants.FileTypeValidationMessage + " " + Constants.FileSizeInvalidMessage
                       : (isInvalidFileType) ? Constants.FileTypeValidationMessage : Constants.FileSizeInvalidMessage;
                await _pageDialogService.DisplayAlertAsync("", message, "Ok");
            }
            else if (isMaxImgages)
            {
                await _pageDialogService.DisplayAlertAsync("Alert", "Max 30 media items can be uploaded at one time.", Constants.PopupOkButtonText);
            }
        }

        /// <summary>
        /// Lowercases only the extension. For example, "Photo.JPG" becomes "Photo.jpg".
        /// </summary>
        private string ChangeToLowerExtension(string path)
        {
            // Only the extension changes case. A path with no extension gives an empty extension,
            // which then passes through Path.ChangeExtension.
            string extension = Path.GetExtension(path);
            string pathWithLowerExtension = Path.ChangeExtension(path, extension.ToLower());
            return pathWithLowerExtension;
        }

        /// <summary>
        /// A delete coming from the image viewer is not confirmed again here. Unsaved attachments
        /// (no DatId) are simply removed. Saved ones are flagged IsDeleted and kept in RemovedItems
        /// so that saving records the deletion.
        /// </summary>
        private async void ExecuteDeletePhotoFromViewCommand(PhotographDetailsWrapper item)
        {
            // An item without ImageDetails, such as an add-item entry, is ignored, so an add-item
            // entry cannot be deleted through this message.
            if (item != null && item.ImageDetails != null)
            {
                if (string.IsNullOrWhiteSpace(item.ImageDetails.DatId))
                {
                    // Removing the item raises CollectionChanged, so the completion flags update
                    // without an extra call.
                    ItemSource.Remove(item);

                }
                else
                {
                    item.ImageDetails.IsDeleted = true;
                    RemovedItems.Add(item);
                    ItemSource.Remove(item);
                }
            }
        }

        /// <summary>
        /// Only attachments that have already been saved ask for confirmation, since removing them
        /// changes stored data.
        /// </summary>
        private async void ExecuteDeleteCommand(PhotographDetailsWrapper item)
        {
            if (item != null && item.ImageDetails != null)
            {
                if (string.IsNullOrWhiteSpace(item.ImageDetails.DatId))
                {
                    ItemSource.Remove(item);

                }
                else
                {
                    // The confirm dialog returns true for the Yes button. On No, the attachment
                    // stays in ItemSource unchanged.
                    var confirm = await _pageDialogService.DisplayAlertAsync(Constants.ConfirmTitle, Constants.DeleteImageConfirmMessage, Constants.Yes, Constants.No);
                    if (confirm)
                    {
                        item.ImageDetails.IsDeleted = true;
                        RemovedItems.Add(item);
                        ItemSource.Remove(item);
                    }
                }
            }
        }
        /// <summary>
        /// Tapping an add-item entry makes it the target for new attachments and opens the chooser.
        /// Tapping an image attachment opens the viewer. Any other file is written out and opened
        /// externally. A blank extension does nothing.
        /// </summary>
        private async void ItemSelected(PhotographDetailsWrapper item)
        {
            if (item != null && item.IsAddItem)
            {
                // Kept after the chooser closes, because the camera, gallery, document and stream
                // results all arrive later and read _SelectedItem to know which entry to copy.
                _SelectedItem = item;
                await ShowImageChooserDialog();
                return;
            }
            else
            {
                // The extension is compared lowercased, so ".JPG" and ".jpg" take the same route.
                var ext = item.ImageDetails.FileExtension;
                if (!string.IsNullOrWhiteSpace(ext))
                {
                    // Only these six extensions open in the in-app viewer. ".tiff" is not among
                    // them.
                    if ((ext.ToLower().Equals(".jpg")) || (ext.ToLower().Equals(".bmp"))
                      || (ext.ToLower().Equals(".gif")) ||
                      (ext.ToLower().Equals(".jpeg")) ||
                      (ext.ToLower().Equals(".png")) ||
                        (ext.ToLower().Equals(".tif"))
                        )
                    {
                        // The wrapper itself is passed on. The constructor's DeleteImageToken
                        // handler receives a PhotographDetailsWrapper from ViewImageViewModel and
                        // removes that object from ItemSource.
                        NavigationParameters parameter = new NavigationParameters();
                        parameter.Add(NavigationParams.ImageData, item);
                        await NavigateAsync(PageLibrary.ViewImage, parameter, null, true);
                    }
                    else
                    {
                        // Not awaited, because ExecuteDownloadDocAttachment is async void.
                        // ItemSelected finishes before the file is written.
                        ExecuteDownloadDocAttachment(item.ImageDetails);

                    }
                }
            }
        }
        /// <summary>
        /// Writes the decoded Base64 to a file path obtained from ISave, then opens it in the way
        /// each platform supports.
        /// </summary>
        private async void ExecuteDownloadDocAttachment(DocAttachment docAttachment)
        {

            // ISave provides a path built from the "IM_Doc_Attachment_" prefix and the
            // attachment's extension. The extension is what lets the external app choose how to
            // open the file.
            var fileFullPath = await DependencyService.Get<ISave>().GetFilePath("IM_Doc_Attachment_", docAttachment.FileExtension);
            try
            {
                using (Stream output = File.OpenWrite(fileFullPath))
                {

                    // A Base64 decode or write failure is caught inside the using block, so the
                    // stream is still flushed and closed afterwards.
                    try
                    {
                        Byte[] byteArray = Convert.FromBase64String(docAttachment.DocInString);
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
            // The file is handed to the platform viewer even when the write above failed. Android
            // and UWP use the Essentials launcher, and iOS uses ISave.ShowMediaFile.
            if (Device.RuntimePlatform == Device.Android)
            {
                await Xamarin.Essentials.Launcher.OpenAsync(new OpenFileRequest() { File = new ReadOnlyFile(fileFullPath) });
            }
            if (Device.RuntimePlatform == Device.iOS)
            {
                DependencyService.Get<ISave>().ShowMediaFile(fileFullPath);
            }
            if (Device.RuntimePlatform == Device.UWP)
            {
                await Xamarin.Essentials.Launcher.OpenAsync(new OpenFileRequest() { File = new ReadOnlyFile(fileFullPath) });
            }

        }

        /// <summary>
        /// Groups by face, required flag and section detail, the same key the completion checks
        /// use. The anonymous key compares all three by value. Clearing first stops descriptors
        /// from stacking on reassignment.
        /// </summary>
        private void OnGroupDescriptorBasesInitialized()
        {
            GroupDescriptors.Clear();
            GroupDescriptors.Add(new DelegateGroupDescriptor
            {
                KeyExtractor = (item) =>
                {
                    if (item is PhotographDetailsWrapper)
                    {
                        var element = (PhotographDetailsWrapper)item;
                        // An anonymous type's equality compares all three properties, so two
                        // wrappers with the same face, required flag and SectionDetailId fall into
                        // one group.
                        return new
                        {
                            ImageViewFace = element.ImageViewFace,
                            IsRequired = element.Entity.IsRequired,
                            SectionDetailId = element.Entity.SectionDetailId
                        };
                    }
                    // Items that are not PhotographDetailsWrapper get a null key and so are
                    // grouped together under null.
                    return null;
                }
            });
        }

        /// <summary>
        /// The unsubscribe-then-subscribe order keeps exactly one OnImageSelected subscription
        /// however often the chooser opens. Android and iOS use the options dialog. Other platforms
        /// read image streams directly.
        /// </summary>
        private async Task ShowImageChooserDialog()
        {
            //Setting platform specific Attachment options
            if (_eventAggregrator != null)
            {
                _eventAggregrator.GetEvent<MediaResultEvent>().Unsubscribe(OnImageSelected);
                _eventAggregrator.GetEvent<MediaResultEvent>().Subscribe(OnImageSelected);
            }
            if (Device.RuntimePlatform == Device.Android || Device.RuntimePlatform == Device.iOS)
            {

                // The chosen option arrives in AttachmentOptionPopupResult. Nothing is read here
                // on Android or iOS.
                _DialogService.ShowDialog(PageLibrary.AttachmentOptionsDialogView, null, AttachmentOptionPopupResult);


            }
            else
            {

                try
                {
                    // Streams are kept in the strstrems field, not a local, so that
                    // ExecuteReSizeSelectionChangedCommand can still reach them when a resize
                    // option is chosen later.
                    strstrems = await _mediaService.GetImageStreamAsync();
                    if (strstrems != null && strstrems.Any())
                    {


                        Boolean isInvalidFileType = false;
                        Boolean isInvalidFileSize = false;
                        if (strstrems != null)
                        {
                            foreach (var stream in strstrems)
                            {
                                if (stream != null)
                                {
                                    long actualfilesize = 0;
                                    byte[] b;
                                    // Length is taken inside the using block, because disposing
                                    // the reader also closes the stream.
                                    using (BinaryReader br = new BinaryReader(stream.ImageStream))
                                    {
                                        actualfilesize = stream.ImageStream.Length;
                                        b = br.ReadBytes((int)stream.ImageStream.Length);


                                    }
                                    var photoDimensions = _mediaService.GetPhotoDimensions(b);



                                    // GetImageDocFilePath is used here and in the drop path. The
                                    // option-change path uses GetImageFilePath instead.
                                    var imgfileFullPath = await DependencyService.Get<ISave>().GetImageDocFilePath(stream.ImageExtension);
                                    var filepathWithLowerExtension = ChangeToLowerExtension(imgfileFullPath);
                                    var ext = Path.GetExtension(imgfileFullPath);





                                    // Only these image extensions are resized. Other files keep
                                    // their original bytes and size.
                                    if (((ext.ToLower().Equals(".jpg")) || (ext.ToLower().Equals(".bmp"))
                                               || (ext.ToLower().Equals(".gif")) ||
                                              (ext.ToLower().Equals(".jpeg")) ||
                                              (ext.ToLower().Equals(".png")) ||
                                                (ext.ToLower().Equals(".tif"))
                                                ))
                                    {
                                        // Reads the stored option again for each stream, which
                                        // also refreshes the button label.
                                        var imageoption = await GetDefaultResizeOption();
                                        if (!string.IsNullOrWhiteSpace(imageoption))
                                        {
                                            b = await ResizeImageWindows(b, photoDimensions.Height, photoDimensions.Width, imageoption);
                                            actualfilesize = b.Length;
                                        }
                                        else
                                        {
                                            // With no stored option, "Actual Size" is saved and
                                            // used for this image.
                                            var defaultsize = "Actual Size";
                                            if (defaultsize != null)
                                            {
                                                // strstrems is cleared before the option is saved,
                                                // so the save does not process these streams a
                                                // second time. The foreach already holds its own
                                                // reference to the list and keeps going.
                                                strstrems = null;
                                                ExecuteReSizeSelectionChangedCommand(defaultsize);
                                                // "Actual Size" starts with 'A', so a 4000 wide ×
                                                // 3000 high image becomes 350 wide × 300 high, the
                                                // same box as Large.
                                                b = await ResizeImageWindows(b, photoDimensions.Height, photoDimensions.Width, defaultsize);
                                                actualfilesize = b.Length;
                                            }

                                        }
                                    }



                                    string str = System.Convert.ToBase64String(b);
                                    if (_SelectedItem != null)
                                    {

                                        _DocAttachment = new DocAttachment()
                                        {
                                            LengthInBytes = actualfilesize,
                                            DocInString = str,
                                            FileNameWithoutExtension = Path.GetFileNameWithoutExtension(filepathWithLowerExtension),
                                            FileExtension = Path.GetExtension(filepathWithLowerExtension)
                                        };
                                        if (_DocAttachment != null && !String.IsNullOrEmpty(_DocAttachment.DocInString))
                                        {
                                            bool isvalidfiletype = false;
                                            foreach (DocumentFileType doctype in AppConfiguration.ValidDocumentFileTypes)
                                            {
                                                var strFolderName = EnumExtensions.GetEnumKeyValue(doctype);

                                                if (strFolderName.ToString().ToLower() == _DocAttachment.FileExtension.ToLower().ToString())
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
                            // One alert for the whole batch, shown only when a type or size check
                            // failed. Stream picking has no 30-item limit.
                            await ShowFileValidation(isInvalidFileType, isInvalidFileSize);
                        }
                    }

                }
                catch (Exception Ex)
                {


                }

            }
        }

        /// <summary>
        /// An empty result, as from a dismissed dialog, falls through to the last branch. That
        /// branch drops the media subscription so that a later result is not handled by mistake.
        /// </summary>
        private async void AttachmentOptionPopupResult(IDialogResult selectedOption)
        {

            // The document option is matched against this literal, while camera and gallery are
            // matched against StringResources values.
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

            // On iOS the media service opens the camera itself. Other platforms capture through
            // MediaPicker and reach OnImageSelected through LoadPhotoAsync.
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
                // On iOS the gallery is opened by the media service after a 1000 ms delay. Other
                // platforms pick several files through PickAndShowMedia.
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
                // The document picker is started on the main thread.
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
        /// Documents are not resized, so the size limit applies to the picked file's own length.
        /// Each rejection shows its own alert.
        /// </summary>
        private async Task<FileResult> PickAndShow()
        {

            // On iOS a 1000 ms delay comes before the file picker opens.
            if (Device.RuntimePlatform == Device.iOS)
            {
                await Task.Delay(1000);
            }
            FileResult result = null;

            try
            {
                // A fresh attachment is set before picking, so a cancelled pick leaves an empty
                // attachment in the field.
                _DocAttachment = new DocAttachment();
                try

                {
                    result = await FilePicker.PickAsync();
                    if (result != null)
                    {
                        // For example, "Report.PDF" gives the name "Report", the extension ".pdf"
                        // and the FileName "Report.pdf".
                        _DocAttachment.FileNameWithoutExtension = Path.GetFileNameWithoutExtension(result.FileName);
                        _DocAttachment.FileExtension = Path.GetExtension(ChangeToLowerExtension(result.FileName));
                        _DocAttachment.FileName = ChangeToLowerExtension(result.FileName);
                        using (var stream = await result.OpenReadAsync())
                        {
                            // Length is read before ConvertStreamToString disposes the stream.
                            _DocAttachment.LengthInBytes = stream.Length;
                            _DocAttachment.DocInString = ConvertStreamToString(stream);
                        }
                        if (_DocAttachment != null && !String.IsNullOrEmpty(_DocAttachment.DocInString))
                        {
                            bool isvalidfiletype = false;
                            foreach (DocumentFileType doctype in AppConfiguration.ValidDocumentFileTypes)
                            {
                                var strFolderName = EnumExtensions.GetEnumKeyValue(doctype);

                                if (strFolderName.ToString().ToLower() == _DocAttachment.FileExtension.ToLower().ToString())
                                {
                                    isvalidfiletype = true;
                                    break;
                                }
                            }

                            // A rejected type returns at once. A rejected size shows its alert and
                            // then reaches the final return, so both cases return the picked
                            // FileResult.
                            if (!isvalidfiletype)
                            {
                                await _pageDialogService.DisplayAlertAsync("", Constants.FileTypeValidationMessage, Constants.PopupOkButtonText);
                                return result;
                            }
                            else if (_DocAttachment.LengthInBytes > 2097152)
                            {
                                await _pageDialogService.DisplayAlertAsync("", Constants.FileSizeInvalidMessage, Constants.PopupOkButtonText);
                            }
                            else
                            {

                                // Not awaited. The wrapper is built from the field set above and
                                // from _SelectedItem.
                                AddPhotographToItemSourceAsync();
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

            // Returns null when the pick is cancelled or when an exception is caught before the
            // picker returns.
            return result;
        }
        /// <summary>
        /// Returns at once when the permission is already granted. Otherwise it prompts, except for
        /// the iOS denial case below. Callers must compare the result with Granted themselves.
        /// </summary>
        public async Task<PermissionStatus> CheckAndRequestCameraPermission()
        {
            var status = await Permissions.CheckStatusAsync<Permissions.Camera>();
            if (status == PermissionStatus.Granted)
                return status;

            // On iOS a denied permission is returned as is, because the system does not show the
            // prompt again after a denial.
            if (status == PermissionStatus.Denied
                && DeviceInfo.Platform == DevicePlatform.iOS)
            {
                return status;
            }

            status = await Permissions.RequestAsync<Permissions.Camera>();

            return status;
        }
        /// <summary>
        /// Same check-then-request order as the camera helper, for media access.
        /// </summary>
        public async Task<PermissionStatus> CheckAndRequestMediaPermission()
        {
            var status = await Permissions.CheckStatusAsync<Permissions.Media>();
            if (status == PermissionStatus.Granted)
                return status;

            if (status == PermissionStatus.Denied
                && DeviceInfo.Platform == DevicePlatform.iOS)
            {
                return status;
            }

            status = await Permissions.RequestAsync<Permissions.Media>();

            return status;
        }
        /// <summary>
        /// Same check-then-request order as the camera helper, for storage write access.
        /// </summary>
        public async Task<PermissionStatus> CheckAndRequestWriteStoragePermission()
        {
            var status = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();
            if (status == PermissionStatus.Granted)
                return status;

            if (status == PermissionStatus.Denied
                && DeviceInfo.Platform == DevicePlatform.iOS)
            {
                return status;
            }

            status = await Permissions.RequestAsync<Permissions.StorageWrite>();

            return status;
        }
        private void AttachmentDetailsResult(IDialogResult result)
        {

            if (result != null)
            {
                if (result.Parameters != null && !result.Parameters.Any())
                {
                    if (!result.Parameters.ContainsKey(NavigationParams.IsCancelledPopup))
                    {
                        AddPhotographToItemSourceAsync();
                    }
                }

            }
        }

        /// <summary>
        /// Capture and load share one try. When permission is missing or capture is unsupported,
        /// the method returns quietly and nothing is attached. A cancelled capture yields null,
        /// which LoadPhotoAsync ignores.
        /// </summary>
        async Task TakePhotoAsync()
        {
            try
            {

                var photo = await MediaPicker.CapturePhotoAsync();
                await LoadPhotoAsync(photo);

            }
            catch (FeatureNotSupportedException fnsEx)
            {
                // Feature is not supported on the device
            }
            catch (PermissionException pEx)
            {
                // Permissions not granted
            }
            catch (Exception ex)
            {
                Console.WriteLine($"CapturePhotoAsync THREW: {ex.Message}");
            }
        }


        /// <summary>
        /// Routes the captured photo through OnImageSelected so it gets the same resize, type and
        /// size checks as gallery picks. OnImageSelected rereads the bytes from photo.FullPath.
        /// </summary>
        private async Task LoadPhotoAsync(FileResult photo)
        {
            // canceled

            if (photo == null)
            {
                return;
            }
            // These fields are replaced when OnImageSelected builds the attachment. On the
            // IsAndroid15OrAbove branch, the Base64 below is also used to rewrite the file.
            _DocAttachment = new DocAttachment()
            {
                FileNameWithoutExtension = Path.GetFileNameWithoutExtension(photo.FileName),
                FileExtension = Path.GetExtension(photo.FileName)
            };
            var AndroidVersionmsg= DependencyService.Get<IAndroidVersionService>()?.GetVersionMessage();
            var  isAndroid15 = false;
            if (Device.RuntimePlatform == Device.Android)
                isAndroid15 = DependencyService.Get<IAndroidVersionService>()?.IsAndroid15OrAbove() ?? false;

            if (isAndroid15)
            {
                // The corrected stream is encoded to Base64 and decoded back into bytes written
                // over photo.FullPath. OnImageSelected's File.ReadAllBytes then reads the
                // corrected image. ConvertStreamToString disposes correctedStream.
                var correctedStream = DependencyService.Get<IImageOrientationService>().FixOrientation(photo.FullPath);
                var correctedImage = ImageSource.FromStream(() => correctedStream);
                _DocAttachment.LengthInBytes = correctedStream.Length;
                _DocAttachment.DocInString = ConvertStreamToString(correctedStream);
                File.WriteAllBytes(photo.FullPath, Convert.FromBase64String(_DocAttachment.DocInString));
            }
            else
            {
                // Length is read before ConvertStreamToString disposes the stream.
                using (var stream = await photo.OpenReadAsync())
                {
                    _DocAttachment.LengthInBytes = stream.Length;
                    _DocAttachment.DocInString = ConvertStreamToString(stream);
                }
            }





            // Wraps the single photo in a one-item MediaResult, the same shape OnImageSelected
            // receives from the gallery path.
            MediaResult mediaresult = new MediaResult();
            ImageData imgresult = new ImageData();
            imgresult.FileName = photo.FileName;
            imgresult.FilePath = photo.FullPath;

            mediaresult.Images = new List<ImageData>();
            mediaresult.Images.Add(imgresult);
            // Called directly, not through MediaResultEvent. OnImageSelected is async void, so
            // LoadPhotoAsync returns before the photo has been processed.
            OnImageSelected(mediaresult);
        }

        /// <summary>
        /// Reads the whole stream into memory and returns it as Base64, which is about 4/3 of the
        /// byte size. For example, 3 bytes become 4 characters. The stream is disposed along with
        /// the reader.
        /// </summary>
        private string ConvertStreamToString(Stream stream)
        {
            string str = null;
            Byte[] imgInByte;


            using (BinaryReader br = new BinaryReader(stream))
            {
                // ReadBytes reads from the stream's current position up to Length bytes, so the
                // stream is expected to be at its start.
                imgInByte = br.ReadBytes((int)stream.Length);
            }

            if (imgInByte != null)
                str = System.Convert.ToBase64String(imgInByte);
            return str;
        }
        /// <summary>
        /// All allowed files are sent to OnImageSelected together in one MediaResult, so
        /// resizing and validation are the same as for camera photos. Disallowed files are skipped,
        /// and a single alert lists the allowed types.
        /// </summary>
        private async Task PickAndShowMedia()
        {
            // Set when any picked file is skipped. One alert then covers all skipped files.
            bool hasInvalidFile = false;
            IEnumerable<FileResult> resultlist;
            try
            {

                // PickMultipleAsync returns null on cancel, and that ends the method quietly.
                resultlist = await FilePicker.PickMultipleAsync();
                if (resultlist != null)
                {
                    MediaResult mediaresult = new MediaResult();
                    mediaresult.Images = new List<ImageData>();
                    foreach (var result in resultlist)
                    {



                        // Disallowed files are left out of the MediaResult, so they are never
                        // read, resized or counted toward the 30-item limit.
                        if (CheckHasInvalidExtension(result.FullPath, result.FileName))
                        {
                            hasInvalidFile = true;
                            continue;
                        }


                        // Replaced by OnImageSelected, which builds its own attachment per image
                        // from the resized bytes.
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
                    // Called even when every file was rejected. An empty Images list makes
                    // OnImageSelected return without doing anything.
                    OnImageSelected(mediaresult);

                    if (hasInvalidFile)
                    {
                        // OnImageSelected is not awaited, so this alert is not ordered after its
                        // resize popup or validation alert.
                        await ShowInvalidFileMessage();

                    }

                }

            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Fills ValidDocExtension on first use from AppConfiguration.ValidMediaFileTypes. A file
        /// is rejected when either its path or its name has an extension outside that list. A blank
        /// path or name is not held against it.
        /// </summary>
        private bool CheckHasInvalidExtension(string path, string filename)
        {
            // Filled only when the list exists and is empty, so the configuration is read once per
            // instance.
            if (ValidDocExtension != null && !ValidDocExtension.Any())
            {
                foreach (var doctype in AppConfiguration.ValidMediaFileTypes)
                {
                    var strFolderName = EnumExtensions.GetEnumKeyValue(doctype);
                    ValidDocExtension.Add(strFolderName.ToString().ToLower());
                }

            }
            // Both checks compare lowercased values. For example, if ".png" is listed, a path
            // ".../a.png" and the name "a.PNG" both pass. A name ending ".gif" with ".gif"
            // unlisted makes the file invalid even if its path passes.
            var isFilepath = (ValidDocExtension != null && !string.IsNullOrWhiteSpace(path) &&
                  !ValidDocExtension.Any(ext => ext.ToLower() == (Path.GetExtension(path).ToLower())));

            var isfileName = !string.IsNullOrWhiteSpace(filename) && !ValidDocExtension.Any(ext => ext.ToLower() == (Path.GetExtension(filename).ToLower()));


            return isFilepath || isfileName;
        }
        /// <summary>
        /// Lists the allowed types upper-cased without dots. For example, ".jpg" and ".png" become
        /// "JPG, PNG".
        /// </summary>
        private async Task ShowInvalidFileMessage()
        {
            var message = "Please select the valid file types. ";

            // When the list is empty only the leading sentence is shown, without any types.
            if (ValidDocExtension != null && ValidDocExtension.Any())

                message += string.Join(", ", ValidDocExtension.Select(x => x.ToUpper().Replace(".", "")));

            await _pageDialogService.DisplayAlertAsync("", message, "Ok");

        }

        /// <summary>
        /// The saved option is passed so the popup can preselect it. It is omitted when none is
        /// stored.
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

                // Reading the stored option here also refreshes the button label before the popup
                // opens.
                var defaultImageOption = await GetDefaultResizeOption();
                var param = new DialogParameters();

                if (!String.IsNullOrWhiteSpace(defaultImageOption))
                {
                    param.Add(NavigationParams.DefaultImageOption, defaultImageOption);
                }

                // The chosen option comes back through ImageResizeOptionPopupResult.
                _DialogService.ShowDialog(PageLibrary.ImageResizeOptionPopupView, param, ImageResizeOptionPopupResult);

            }
            catch (Exception exp)
            {

            }
        }

        /// <summary>
        /// The new wrapper copies the template fields of the selected add-item entry, so it groups
        /// and counts with that entry. VsdId stays null until it is saved.
        /// </summary>
        private async Task AddPhotographToItemSourceAsync()
        {
            // The add-item entry's ImageViewFace becomes the attachment's description.
            _DocAttachment.DatDescription = _SelectedItem.ImageViewFace;
            _DocAttachment.IsNew = false;
            // The wrapper copies Description, QuestionType, Sequence, SectionDetailId, DetailType
            // and IsRequired from the selected entry, so both share the grouping and completion
            // keys.
            var data = new PhotographDetailsWrapper(new InspectionTemplateSectionDetails
            {
                Description = _SelectedItem.ImageViewFace,
                QuestionType=_SelectedItem.Entity.QuestionType,
                Sequence = _SelectedItem.Entity.Sequence,
                SectionDetailId = _SelectedItem.Entity.SectionDetailId,
                DetailType = _SelectedItem.Entity.DetailType,
                IsRequired = _SelectedItem.Entity.IsRequired

            }, null, _DocAttachment, false);
            // Adding raises CollectionChanged, which recomputes IsCompleted and IsDataEntered.
            ItemSource.Add(data);
        }

        /// <summary>
        /// Persists attachments grouped by SectionDetailId. RemovedItems are included so that
        /// deletions reach the local store. Add-item entries are excluded because they carry no
        /// attachment. When data is given, only its section is saved, and data.VsdId receives that
        /// section's id.
        /// </summary>
        private async Task SaveImageDeatilstoLocalDB(PhotographDetailsWrapper data)
        {
            List<VESInspectionSectionDetails> imageDetails = new List<VESInspectionSectionDetails> { };
            var photoGraphsList = new List<PhotographDetailsWrapper>();
            if (ItemSource.Any())
            { 
                photoGraphsList.AddRange(ItemSource.ToList());
            }
            if (RemovedItems != null && RemovedItems.Any())
            {
                photoGraphsList.AddRange(RemovedItems);
            }

            var photoGraphsGroupedList = data != null ?
                photoGraphsList.Where(x => x.IsAddItem == false && x.Entity != null &&
      x.Entity.SectionDetailId == data.Entity.SectionDetailId).ToList().GroupBy(x => x.Entity?.SectionDetailId).ToList() :
                photoGraphsList.Where(x => x.IsAddItem == false).ToList().GroupBy(x => x.Entity?.SectionDetailId).ToList();
            if (photoGraphsGroupedList != null && photoGraphsGroupedList.Any())
            {
                foreach (var faceGroupedItems in photoGraphsGroupedList)
                {
                    var SectionPhotoGraphDetails = new VESInspectionSectionDetails();
                    // An existing VsdId in the group is reused so that the saved row updates in
                    // place. A new GUID is used only when no member has one yet.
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
                    // The section row is flagged deleted only when every attachment in it is
                    // deleted. With 3 attachments of which 2 are deleted, the row stays.
                    SectionPhotoGraphDetails.IsDeleted = faceGroupedItems.ToList().All(x => x.ImageDetails.IsDeleted);
                    var item = faceGroupedItems.FirstOrDefault();

                    SectionPhotoGraphDetails.Description = item.Entity.Description;
                    SectionPhotoGraphDetails.Sequence = item.Entity.Sequence;
                    SectionPhotoGraphDetails.SdlId = item.Entity.SectionDetailId;
                    SectionPhotoGraphDetails.Type = item.Entity.DetailType;
                    SectionPhotoGraphDetails.QuestionType = item.Entity.QuestionType;
                    if (SectionPhotoGraphDetails.ImageDetails == null)
                    {
                        SectionPhotoGraphDetails.ImageDetails = new List<DocAttachment>();
                    }

                    foreach (var photoItem in faceGroupedItems.ToList())
                    {
                        // Attachments that have never been saved get their DatId here. Their
                        // delete handling later depends on it: with a DatId they go to
                        // RemovedItems, without one they are just dropped.
                        if (string.IsNullOrWhiteSpace(photoItem.ImageDetails.DatId))
                        {
                            photoItem.ImageDetails.DatId = Guid.NewGuid().ToString();
                        }
                        photoItem.ImageDetails.VsdId = SectionPhotoGraphDetails.VsdId;
                        photoItem.ImageDetails.VstId = InspectionDetails.VstId;
                        SectionPhotoGraphDetails.ImageDetails.Add(photoItem.ImageDetails);
                    }


                    imageDetails.Add(SectionPhotoGraphDetails);
                }

                await _LocalInspectionService.SaveVesInspectionSectionQuestionsDetails(imageDetails, true);
            }
        }
        /// <summary>
        /// A popup closed without an option changes nothing, and any waiting selection stays in
        /// imageobj.
        /// </summary>
        private void ImageResizeOptionPopupResult(IDialogResult result)
        {
            // A result without parameters or without the DefaultImageOption key is ignored.
            if (result != null && result.Parameters != null)
            {
                string option = null;
                if (result.Parameters != null && result.Parameters.Any())
                {
                    if (result.Parameters.ContainsKey(NavigationParams.DefaultImageOption))
                    {
                        option = result.Parameters.GetValue<string>(NavigationParams.DefaultImageOption);
                        // Not awaited, because ExecuteReSizeSelectionChangedCommand is async void.
                        // Saving the option and processing imageobj finish after this callback
                        // returns.
                        ExecuteReSizeSelectionChangedCommand(option);
                    }

                }
            }
        }

        /// <summary>
        /// Returns the stored option text, or null when none is stored. It also refreshes the
        /// button label to match.
        /// </summary>
        private async Task<string> GetDefaultResizeOption()
        {
            string imageoption = null;
            var DocumentSetting = await _settingService.GetSetting("DocumentResizeimageCode");
            // A blank value counts as no option, returns null and resets the label to "Image
            // Resizing".
            if (DocumentSetting != null && !string.IsNullOrWhiteSpace(DocumentSetting.SettingValue))
            {
                imageoption = DocumentSetting.SettingValue;
                // Only the first letter picks the label. For example, "Small" gives "Image
                // Resizing ( Small )". An unknown letter leaves empty brackets.
                var imShortCode = DocumentSetting.SettingValue.Substring(0, 1);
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
        /// Handles a media selection. When no resize option is stored, the selection is parked in
        /// imageobj and the size popup is shown. Processing then continues in
        /// ExecuteReSizeSelectionChangedCommand once the user picks an option.
        /// </summary>
        private async void OnImageSelected(MediaResult obj)
        {

            // A null result or an empty image list does nothing, and the MediaResultEvent
            // subscription stays in place.
            if (obj != null && obj.Images != null && obj.Images.Any())
            {
                var imageoption = await GetDefaultResizeOption();
                // GetDefaultResizeOption returns null for blank values, so this parking branch and
                // the processing branch below never both run for one call.
                if (String.IsNullOrWhiteSpace(imageoption))
                {
                    imageobj = obj;
                    // Returns once the popup is shown. The parked imageobj is processed from the
                    // popup's callback.
                    await OpenFileSizePopup();
                }
                if (imageoption != null)
                {
                    // Replaced for each image before it is used.
                    var photoDimensions = new PhotoDimensions();

                    Boolean isInvalidFileType = false;
                    Boolean isInvalidFileSize = false;
                    int count = 0;
                    foreach (var item in obj.Images)
                    {
                        count = count + 1;
                        if (item == null)
                        {
                            continue;
                        }
                        // Items past the 30th are skipped but still counted, so count > 30 later
                        // triggers the limit alert. Null items also count toward the 30.
                        if (count > 30)
                        {
                           continue;
                        }
                        // File.ReadAllBytes needs FilePath to exist on disk. Camera and gallery
                        // paths both pass the picker's FullPath.
                        byte[] bytes = System.IO.File.ReadAllBytes(item.FilePath);
                        photoDimensions = _mediaService.GetPhotoDimensions(bytes);
                        bytes = ResizeImage(bytes, photoDimensions.Height, photoDimensions.Width, imageoption);

                        var str = System.Convert.ToBase64String(bytes);

                        var actualfilesize = bytes.Length;

                        // Each image is still read and resized when _SelectedItem is null, but
                        // nothing is added and no error is raised.
                        if (_SelectedItem != null)
                        {
                            var filepathWithLowerExtension = ChangeToLowerExtension(item.FileName);
                            _DocAttachment = new DocAttachment()
                            {
                                LengthInBytes = actualfilesize,
                                DocInString = str,
                                FileNameWithoutExtension = Path.GetFileNameWithoutExtension(filepathWithLowerExtension),
                                FileExtension = Path.GetExtension(filepathWithLowerExtension)
                            };
                            if (_DocAttachment != null && !String.IsNullOrEmpty(_DocAttachment.DocInString))
                            {
                                bool isvalidfiletype = false;
                                foreach (DocumentFileType doctype in AppConfiguration.ValidDocumentFileTypes)
                                {
                                    var strFolderName = EnumExtensions.GetEnumKeyValue(doctype);

                                    if (strFolderName.ToString().ToLower() == _DocAttachment.FileExtension.ToLower().ToString())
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

                    // The handler unsubscribes after one result. ShowImageChooserDialog subscribes
                    // again each time the chooser opens.
                    if (_eventAggregrator != null)
                    {
                        _eventAggregrator.GetEvent<MediaResultEvent>()?.Unsubscribe(OnImageSelected);
                    }
                    // count > 30 only when more than 30 items were supplied. Type and size errors
                    // still take precedence over the limit notice.
                    await ShowFileValidation(isInvalidFileType, isInvalidFileSize, (count >30));
                }
            }
        }

        /// <summary>
        /// Picks a target box from the option's first letter and the image orientation. A and L
        /// give 300×300 for square, 300 high × 250 wide for portrait, and 300 high × 350 wide for
        /// landscape. S gives 200/150/250 and M gives 250/200/300. Any other letter keeps the
        /// original dimensions.
        /// </summary>
        private byte[] ResizeImage(byte[] bytes, int height, int width, string imageoption)
        {
            // Only the first letter counts, so "Actual Size" and "Large" give the same box, and an
            // empty option string would have no first letter.
            var imShortCode = imageoption.Substring(0, 1);

            int defalutheight = height;
            int defalutwidth = width;

            if (imShortCode.Equals("A"))
            {
                // The three cases cover square, portrait and landscape. Exactly one of them holds
                // for any two integers.
                if (height == width)
                {
                    defalutheight = 300;
                    defalutwidth = 300;

                }
                else if (height > width)
                {
                    defalutheight = 300;
                    defalutwidth = 250;
                }
                else if (height < width)
                {
                    defalutheight = 300;
                    defalutwidth = 350;
                }


            }
            else if (imShortCode.Equals("S"))
            {
                if (height == width)
                {
                    defalutheight = 200;
                    defalutwidth = 200;

                }
                else if (height > width)
                {
                    defalutheight = 200;
                    defalutwidth = 150;
                }
                else if (height < width)
                {
                    defalutheight = 200;
                    defalutwidth = 250;
                }


            }
            else if (imShortCode.Equals("M"))
            {
                if (height == width)
                {
                    defalutheight = 250;
                    defalutwidth = 250;

                }
                else if (height > width)
                {
                    defalutheight = 250;
                    defalutwidth = 200;
                }
                else if (height < width)
                {
                    defalutheight = 250;
                    defalutwidth = 300;
                }

            }


            // A separate if rather than else-if. Because the letters differ, it matches only when
            // none of the branches above did.
            if (imShortCode.Equals("L"))
            {
                if (height == width)
                {
                    defalutheight = 300;
                    defalutwidth = 300;

                }
                else if (height > width)
                {
                    defalutheight = 300;
                    defalutwidth = 250;
                }
                else if (height < width)
                {
                    defalutheight = 300;
                    defalutwidth = 350;
                }

            }


            // Width is passed before height. For example, a 4000 wide × 3000 high photo with
            // "Medium" is landscape and goes to 300 wide × 250 high.
            return _mediaService.ResizeImage(bytes, defalutwidth, defalutheight, true);
        }
        /// <summary>
        /// Uses the same size table as ResizeImage but goes through the media service's Windows
        /// resize.
        /// </summary>
        private Task<byte[]> ResizeImageWindows(byte[] bytes, int height, int width, string imageoption)
        {
            // Returns the media service's Task directly without awaiting it. Callers await the
            // resized bytes.
            var imShortCode = imageoption.Substring(0, 1);

            int defalutheight = height;
            int defalutwidth = width;

            if (imShortCode.Equals("A"))
            {
                if (height == width)
                {
                    defalutheight = 300;
                    defalutwidth = 300;

                }
                else if (height > width)
                {
                    defalutheight = 300;
                    defalutwidth = 250;
                }
                else if (height < width)
                {
                    defalutheight = 300;
                    defalutwidth = 350;
                }


            }
            else if (imShortCode.Equals("S"))
            {
                if (height == width)
                {
                    defalutheight = 200;
                    defalutwidth = 200;

                }
                else if (height > width)
                {
                    defalutheight = 200;
                    defalutwidth = 150;
                }
                else if (height < width)
                {
                    defalutheight = 200;
                    defalutwidth = 250;
                }


            }
            else if (imShortCode.Equals("M"))
            {
                if (height == width)
                {
                    defalutheight = 250;
                    defalutwidth = 250;

                }
                else if (height > width)
                {
                    defalutheight = 250;
                    defalutwidth = 200;
                }
                else if (height < width)
                {
                    defalutheight = 250;
                    defalutwidth = 300;
                }

            }


            if (imShortCode.Equals("L"))
            {
                if (height == width)
                {
                    defalutheight = 300;
                    defalutwidth = 300;

                }
                else if (height > width)
                {
                    defalutheight = 300;
                    defalutwidth = 250;
                }
                else if (height < width)
                {
                    defalutheight = 300;
                    defalutwidth = 350;
                }

            }


            // Width is passed before height, the same order as ResizeImage.
            return _mediaService.ResizeImageWindows(bytes, defalutwidth, defalutheight, true);
        }

        /// <summary>
        /// Add-item entries are created only for unsynced sections. UWP entries also accept dropped
        /// images. Saved attachments follow, and each takes IsRequired from the template item with
        /// the same Description and SdlId, or false if none matches.
        /// </summary>
        private async Task GetAllImages()
        {
            if (ItemSource == null)
            {
                ItemSource = new ObservableCollection<PhotographDetailsWrapper>();
            }
            // Clear raises a reset CollectionChanged, so the flags are first recomputed on an
            // empty list.
            ItemSource.Clear();

            // The template items are loaded even for synced sections, because the saved-attachment
            // loop below looks up IsRequired in them. The second argument is true only when the
            // section is not synced.
            var imageTypeList = await _LocalInspectionService.GetInspectionSectionImagesDetailsTypes(InspectionDetails.SecId, IsSynced == false);
            if (!IsSynced)
            {
                if (Device.RuntimePlatform == Device.Android || Device.RuntimePlatform == Device.iOS)
                {
                    if (imageTypeList != null && imageTypeList.Any())
                    {
                        foreach (var item in imageTypeList)
                        {
                            // On Android and iOS the add-item entries use
                            // IconResources.Ic_AddImage and take no drops.
                            ItemSource.Add(new PhotographDetailsWrapper(item, null, null, false)
                            {
                                IsAddItem = true,
                                Source = IconResources.Ic_AddImage,
                            });
                        }
                    }
                }
                else
                {
                    if (imageTypeList != null && imageTypeList.Any())
                    {

                        foreach (var item in imageTypeList)
                        {
                            // Other platforms use an asset path for the icon, and ImagesDropped
                            // routes drops on this entry to AddDroppedImagesToItemsSource.
                            ItemSource.Add(new PhotographDetailsWrapper(item, null, null, true)
                            {
                                IsAddItem = true,
                                Source = "Assets/ic_addimage.png",
                                ImagesDropped = AddDroppedImagesToItemsSource
                            });
                        }
                    }
                }
            }

            // Each saved section row may hold several attachments, and each becomes its own
            // wrapper carrying that row's VsdId.
            var imageList = await _LocalInspectionService.GetVesInspectionSectionImagesList(InspectionDetails.VisID);
            if (imageList != null && imageList.Any())
            {

                foreach (var item in imageList)
                {

                    foreach (var imagedetail in item.ImageDetails)
                    {
                        ItemSource.Add(new PhotographDetailsWrapper(new InspectionTemplateSectionDetails
                        {
                            Description = item.Description,
                            Sequence = item.Sequence,
                            SectionDetailId = item.SdlId,
                            DetailType = item.Type,
                            QuestionType=item.QuestionType,
                            IsRequired = imageTypeList.FirstOrDefault(x=>x.Description==item.Description && x.SectionDetailId==item.SdlId)!=null?
                          imageTypeList.FirstOrDefault(x => x.Description == item.Description && x.SectionDetailId == item.SdlId).IsRequired:false

                        }, item.VsdId, imagedetail, false));
                    }

                }

            }

            // SetMandatory depends on the full list and is not triggered by collection changes, so
            // it runs once loading is complete.
            SetMandatory();
            IsCompleted = ChekAllMandatoryImagesAttched();
            IsDataEntered = CheckDataEnteredImagesAttched();
        }

        /// <summary>
        /// Images dropped onto an add-item entry are attached to that entry, using the same resize
        /// and checks as picked streams.
        /// </summary>
        private async void AddDroppedImagesToItemsSource(PhotographDetailsWrapper selectedPhotoAddItem, List<ImageDetails> imageStreamlist)
        {
            try
            {
                // A drop retargets _SelectedItem, so later picks from the chooser also attach to
                // this entry until another one is tapped.
                _SelectedItem = selectedPhotoAddItem;
                // The dropped list is stored in the shared field that
                // ExecuteReSizeSelectionChangedCommand also reads.
                strstrems = imageStreamlist;

                if (strstrems != null && strstrems.Any())
                {


                    Boolean isInvalidFileType = false;
                    Boolean isInvalidFileSize = false;

                    if (strstrems != null)
                    {

                        foreach (var stream in strstrems)
                        {


                            if (stream != null)
                            {

                                long actualfilesize = 0;
                                byte[] b;
                                // Length is read inside the using block, because disposing the
                                // reader also closes the dropped stream.
                                using (BinaryReader br = new BinaryReader(stream.ImageStream))
                                {
                                    actualfilesize = stream.ImageStream.Length;
                                    b = br.ReadBytes((int)stream.ImageStream.Length);

                                }
                                var photoDimensions = _mediaService.GetPhotoDimensions(b);
                                var imgfileFullPath = await DependencyService.Get<ISave>().GetImageDocFilePath(stream.ImageExtension);
                                var filepathWithLowerExtension = ChangeToLowerExtension(imgfileFullPath);
                                var ext = Path.GetExtension(imgfileFullPath);
                                if ((ext.ToLower().Equals(".jpg")) || (ext.ToLower().Equals(".bmp"))
                                       || (ext.ToLower().Equals(".gif")) ||
                                      (ext.ToLower().Equals(".jpeg")) ||
                                      (ext.ToLower().Equals(".png")) ||
                                        (ext.ToLower().Equals(".tif"))
                                        )
                                {
                                    // Reads the stored option per stream, the same way as the
                                    // chooser's stream path.
                                    var imageoption = await GetDefaultResizeOption();
                                    if (!string.IsNullOrWhiteSpace(imageoption))
                                    {
                                        b = await ResizeImageWindows(b, photoDimensions.Height, photoDimensions.Width, imageoption);
                                        actualfilesize = b.Length;
                                    }
                                    else
                                    {
                                        var defaultsize = "Actual Size";
                                        if (defaultsize != null)
                                        {
                                            // strstrems is cleared before the default option is
                                            // saved, so the save does not process the drop again.
                                            // The foreach keeps its own reference to the list.
                                            strstrems = null;
                                            ExecuteReSizeSelectionChangedCommand(defaultsize);
                                            b = await ResizeImageWindows(b, photoDimensions.Height, photoDimensions.Width, defaultsize);
                                            actualfilesize = b.Length;
                                        }

                                    }
                                }

                                string str = System.Convert.ToBase64String(b);
                                if (_SelectedItem != null)
                                {

                                    _DocAttachment = new DocAttachment()
                                    {
                                        LengthInBytes = actualfilesize,
                                        DocInString = str,
                                        FileNameWithoutExtension = Path.GetFileNameWithoutExtension(filepathWithLowerExtension),
                                        FileExtension = Path.GetExtension(filepathWithLowerExtension)
                                    };
                                    if (_DocAttachment != null && !String.IsNullOrEmpty(_DocAttachment.DocInString))
                                    {
                                        bool isvalidfiletype = false;
                                        foreach (DocumentFileType doctype in AppConfiguration.ValidDocumentFileTypes)
                                        {
                                            var strFolderName = EnumExtensions.GetEnumKeyValue(doctype);

                                            if (strFolderName.ToString().ToLower() == _DocAttachment.FileExtension.ToLower().ToString())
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

                                            // This path awaits the append, while the other intake
                                            // paths start it without awaiting.
                                            await AddPhotographToItemSourceAsync();
                                        }
                                    }
                                }




                            }
                        }
                        // One alert covers every rejected dropped file.
                        await ShowFileValidation(isInvalidFileType, isInvalidFileSize);
                    }
                }
            }
            catch (Exception exo)
            {
            }
        }

        /// <summary>
        /// A section detail counts as having data when more than one wrapper shares its
        /// SectionDetailId, which means the add-item entry plus at least one attachment. For
        /// example, an entry with two photos gives 3 &gt; 1 and returns true. A synced section
        /// always returns false.
        /// </summary>
        public bool CheckDataEnteredImagesAttched()
        {
            if (IsSynced)
            {
                return false;
            }
            // Groups use the same key as the list's group descriptor, but the count inside the
            // loop goes by SectionDetailId alone.
            var selectedgroupids = ItemSource.GroupBy(x => new
            {
                ImageViewFace = x.ImageViewFace,
                IsRequired = x.Entity.IsRequired,
                SectionDetailId = x.Entity.SectionDetailId
            }).ToList();

            int mandatoryimagecount = 0;
            foreach (var item in selectedgroupids)
            {
                // A group adds 1 when its SectionDetailId appears on more than one wrapper. Only
                // whether the total is above zero matters.
                mandatoryimagecount = mandatoryimagecount + ((ItemSource.Count(x => x.Entity.SectionDetailId == item.Key.SectionDetailId)) > 1 ? 1 : 0);
            }
            var isattched = false;
            if (mandatoryimagecount > 0)
            {
                isattched = true;
            }
            else
            {
                isattched = false;
            }


            return isattched;
        }

        /// <summary>
        /// Completion rule. _MandatoryImagesCount is the number of required add-item entries. When
        /// it is above zero, each required group whose SectionDetailId is shared by more than one
        /// wrapper (the add-item entry plus at least one attachment) adds 1, and the tab is
        /// complete when the two counts match. For example, with two required entries of which only
        /// one has a photo, the counts are 1 and 2, so the tab is incomplete.
        /// </summary>
        private bool ChekAllMandatoryImagesAttched()
        {
            // Counts only required add-item entries. Required attachments are excluded by
            // IsAddItem.
            _MandatoryImagesCount = ItemSource.Where(x => x.IsAddItem == true && x.Entity.IsRequired == true).Count();
            var selectedgroupids = ItemSource.GroupBy(x => new
            {
                ImageViewFace = x.ImageViewFace,
                IsRequired = x.Entity.IsRequired,
                SectionDetailId = x.Entity.SectionDetailId
            }).ToList();
            // This value is not used in the count.
            var nonGradingScaleType = CheckIsNonGradingScaleType();
            var mandatoryimagecount = 0;

            if (_MandatoryImagesCount > 0)
            {
                foreach (var item in selectedgroupids)
                {
                    if (item.Key.IsRequired)
                    {
                        // Counting by SectionDetailId means a required group is satisfied by an
                        // attachment in any group with the same SectionDetailId, whatever its
                        // face.
                        mandatoryimagecount = mandatoryimagecount + ((ItemSource.Count(x => x.Entity.SectionDetailId == item.Key.SectionDetailId)) > 1 ? 1 : 0);
                    }
                }
            }
            else
            {
                // With no required entries, each group whose ImageViewFace is shared by more than
                // one wrapper adds 1. The tab is complete only when there is at least one add-item
                // entry and that count equals the number of add-item entries. An empty list
                // therefore never counts as complete.
                foreach (var item in selectedgroupids)
                {
                    // For example, take two add-item entries "Front" and "Rear" and one attachment
                    // sharing Front's group. Front counts 2 wrappers and adds 1, while Rear adds
                    // 0. The total of 1 is not equal to the 2 add-item entries, so the tab is
                    // incomplete.
                    mandatoryimagecount = mandatoryimagecount + ((ItemSource.Count(x => x.ImageViewFace == item.Key.ImageViewFace)) > 1 ? 1 : 0);
                }
                var count = ItemSource.Where(x => x.IsAddItem == true).Count();

                var iscompleted = count > 0 && count == mandatoryimagecount;
                return iscompleted;
            }

            // True when every required add-item entry has at least one attachment sharing its
            // SectionDetailId. For example, 2 required entries with photos on both give 2 == 2.
            return _MandatoryImagesCount == mandatoryimagecount;
        }

        /// <summary>
        /// Returns false when the grading-scale flag is unset.
        /// </summary>
        private bool CheckIsNonGradingScaleType()
        {
            return (InspectionDetails != null && InspectionDetails.IsGradingScaleApplicable.HasValue) ? !InspectionDetails.IsGradingScaleApplicable.Value : false;
        }

        #endregion

        #region Destroy
        /// <summary>
        /// Unsubscribes from the event aggregator and detaches from the section passed in, so
        /// neither keeps calling into this instance after it is destroyed.
        /// </summary>
        public override void Destroy()
        {
            // Stops image-viewer deletes from reaching this instance.
            MessagingCenter.Unsubscribe<ViewImageViewModel, PhotographDetailsWrapper>(this, MessagingTokens.DeleteImageToken);
            if (_eventAggregrator != null)
            {
                _eventAggregrator.GetEvent<MediaResultEvent>()?.Unsubscribe(OnImageSelected);
                // Clearing the aggregator also makes later calls that check it for null skip their
                // subscribe and unsubscribe steps.
                _eventAggregrator = null;
            }

            // Methods that use these services must not run after this point.
            _LocalInspectionService = null;
            _mediaService = null;
            _pageDialogService = null;

            if (InspectionDetails != null)
            {
                InspectionDetails.PropertyChanged -= InspectionDetails_PropertyChanged;
            }
            if (ItemSource != null)
            {
                // Clear raises CollectionChanged one last time, which recomputes the flags on an
                // empty list before ItemSource is set to null.
                ItemSource.Clear();
                ItemSource = null;
            }

            // The base class is destroyed last, after this instance has dropped its own
            // subscriptions.
            base.Destroy();
        }
        #endregion
    }
}
