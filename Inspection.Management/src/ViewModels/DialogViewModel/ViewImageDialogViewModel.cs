/*
 * Shows one attachment image in a dialog and lets the user resize it, edit its details, delete it,
 * or accept an edited version. OnDialogOpened decodes the Base64 image from the wrapper it
 * receives, fills in size and dimensions, and decides from the attachment and its visit whether
 * editing is allowed. Changing Height or Width resizes from the stored Base64 data into newbytes
 * and refreshes the preview, and Save writes newbytes back into the attachment. Delete is
 * announced through MessagingCenter rather than done here, and edited images come back through the
 * IEditedImageSave callbacks.
 */
using System;
using System.IO;
using System.Linq;
using Inspection.Management.Common;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Model.Entities.Interfaces;
using Inspection.Management.Model.Entities.Shared;
using Inspection.Management.Model.Entities.Wrappers;
using Inspection.Management.Services;
using Inspection.Management.Services.DependencyService;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using Xamarin.Forms;
using Inspection.Management.ViewModels.Base;

namespace Inspection.Management.ViewModels.DialogViewModel
{
    public class ViewImageDialogViewModel : BaseDialogViewModel, IEditedImageSave
    {
        private IPageDialogService _pageDialogService;
        private IMediaService _MediaService;
        /// <summary>
        /// Same object as ImageData.ImageDetails, and it is handed to the details dialog by Edit.
        /// </summary>
        private DocAttachment docAttachment;
        private IDialogService _DialogService;
        private ILocalInspectionService _LocalInspectionService;
        /// <summary>
        /// Starts true, and OnDialogOpened sets it to false for a synced attachment, for a visit
        /// that is missing, and for a visit that was transferred by USB or exported.
        /// </summary>
        private bool _IsEditable = true;
        public bool IsEditable { get => _IsEditable; set => SetProperty(ref _IsEditable, value); }

        #region Backing Fields

        private string _Dimesions;
        private int _Height;
        private int _Width;
        private string _ImageSize;
        private int _MaxHeight;
        private int _MaxWidth;
        private ImageSource _Source;
        private PhotographDetailsWrapper _ImageData;
        private DelegateCommand _EditCommand;
        private DelegateCommand _DeleteCommand;
        private DelegateCommand _SaveCommand;
        private DelegateCommand _CancelCommand;
        #endregion
        public ViewImageDialogViewModel(
            IPageDialogService pageDialogService,
            IMediaService mediaService,
            ISecurityService securityService,
            INavigationService navigationService,
            IExceptionService exceptionService,
            IConnectivityService connectivityService,
            IDialogService dialogService, ILocalInspectionService localInspectionService) : base(securityService, navigationService, exceptionService, connectivityService)
        {
            _LocalInspectionService = localInspectionService;
            _DialogService = dialogService;
            _MediaService = mediaService;
            _pageDialogService = pageDialogService;
        }

        /// <summary>
        /// Bytes of the image as it now looks: the decoded original after opening, then the output
        /// of each resize. Save encodes these bytes.
        /// </summary>
        byte[] newbytes = null;
        public override async void OnDialogOpened(IDialogParameters parameters)
        {
            // The base dialog setup runs first, and since this method is async void the dialog can
            // already be shown while the rest of it is still running.
            await Initialize();
            if (parameters != null && parameters.Any())
            {
                if (parameters.ContainsKey(NavigationParams.ImageData))
                {
                    ImageData = parameters.GetValue<PhotographDetailsWrapper>(NavigationParams.ImageData);
                    Source = ImageData?.Source;
                    FileExtension = ImageData?.ImageDetails?.FileExtension;

                    docAttachment = ImageData?.ImageDetails;
                    if (ImageData != null && ImageData.ImageDetails != null)
                    {
                        var details = await _LocalInspectionService.GetVesVisitDetails(ImageData.ImageDetails.VstId, false, false);
                        IsEditable = !ImageData.ImageDetails.IsDBSync && details != null && !details.IsUsbdatatransfer && !details.IsExporteddata && !details.IsUsbdatatransferuwptoios;
                    }

                    if (string.IsNullOrWhiteSpace(ImageData?.ImageDetails?.DocInString))
                        return;

                    // Nothing below runs when the attachment holds no image data, so size,
                    // dimensions and newbytes stay unset.
                    byte[] bytes = Convert.FromBase64String(ImageData.ImageDetails.DocInString);
                    newbytes = bytes;
                    ImageSize = CommonFunctions.GetSizeInMemory(bytes.LongCount());

                    PhotoDimensions photoDimentions = _MediaService.GetPhotoDimensions(bytes);
                    // The backing fields are set directly with a manual notification, because
                    // going through the Height and Width setters would start a resize of the image
                    // that has just been loaded.
                    _Height = photoDimentions.Height;
                    RaisePropertyChanged(nameof(Height));

                    _Width = photoDimentions.Width;
                    RaisePropertyChanged(nameof(Width));

                    // The maximum values keep the original size, while Height and Width move as
                    // the user resizes.
                    MaxHeight = photoDimentions.Height;
                    MaxWidth = photoDimentions.Width;

                    // The text is height first, so a 1080 high and 1920 wide photo shows "1080 x
                    // 1920".
                    Dimensions = $"{MaxHeight} x {MaxWidth}";
                }
            }
        }

        #region Properties

        public string Dimensions
        {
            get => _Dimesions;
            set => SetProperty(ref _Dimesions, value);
        }

        public int Height
        {
            get => _Height;
            // Only a real change of value resizes the image, and the flag tells the resize that
            // height was the edited side.
            set
            {
                if (SetProperty(ref _Height, value))
                {
                    ResizeImage(true);
                }
            }
        }
        public int Width
        {
            get => _Width;
            set
            {
                if (SetProperty(ref _Width, value))
                {
                    ResizeImage(false);
                }
            }
        }
        public string ImageSize { get => _ImageSize; set => SetProperty(ref _ImageSize, value); }

        public int MaxHeight { get => _MaxHeight; set => SetProperty(ref _MaxHeight, value); }

        public int MaxWidth { get => _MaxWidth; set => SetProperty(ref _MaxWidth, value); }
        public ImageSource Source { get => _Source; set => SetProperty(ref _Source, value); }

        public PhotographDetailsWrapper ImageData { get => _ImageData; set => SetProperty(ref _ImageData, value); }

        public DelegateCommand EditCommand => _EditCommand ??
                    (_EditCommand = new DelegateCommand(ExecuteEditCommand));

        public DelegateCommand DeleteCommand => _DeleteCommand ??
                    (_DeleteCommand = new DelegateCommand(ExecuteDeleteCommand));

        public DelegateCommand SaveCommand => _SaveCommand ??
                    (_SaveCommand = new DelegateCommand(ExecuteSaveCommand));

        public DelegateCommand CancelCommand => _CancelCommand ??
              (_CancelCommand = new DelegateCommand(ExecuteCancelCommand));

        #endregion

        #region Public

        /// <summary>
        /// Filled in from the attachment on opening.
        /// </summary>
        public string FileExtension { get; set; }
        #endregion

        #region Private

        private async void ExecuteSaveCommand()
        {
            ImageData.Source = Source;
            // Without any resize, newbytes is still the decoded original, so saving writes back
            // the same image data.
            ImageData.ImageDetails.DocInString = Convert.ToBase64String(newbytes);
            await _pageDialogService.DisplayAlertAsync("Success", "Applied Changes.", "Ok");
            try
            {
                // Errors thrown while closing are swallowed so the save still counts as done.
                CloseCommand?.Execute();
            }
            catch (Exception) { }
        }
        /// <summary>
        /// IEditedImageSave callback that shows the given message as an alert.
        /// </summary>
        public async void Error(string message)
        {
            await _pageDialogService.DisplayAlertAsync("Error", message, "Ok");
        }
        /// <summary>
        /// IEditedImageSave callback that takes the edited image, updates both the Base64 data and
        /// the preview, and closes the dialog.
        /// </summary>
        public async void SaveEditedImageinBytes(byte[] imageinBytes)
        {
            ImageData.ImageDetails.DocInString = System.Convert.ToBase64String(imageinBytes);
            ImageData.Source=Source = Xamarin.Forms.ImageSource.FromStream(() => new MemoryStream(imageinBytes));
            // The attachment is only stored locally when it already has an id and image data, and
            // an attachment without an id keeps the change in memory only.
            if (ImageData != null && ImageData.ImageDetails != null && !string.IsNullOrWhiteSpace(ImageData.ImageDetails.DatId) && !string.IsNullOrWhiteSpace(ImageData.ImageDetails.DocInString))
            {
                await _LocalInspectionService.SaveOrUpdateDocumentAttachment(ImageData.ImageDetails);
            }

            try
            {
                CloseCommand?.Execute();
            }
            catch (Exception) { }

        }
        private async void ExecuteCancelCommand()
        {
            try
            {
                CloseCommand.Execute();
            }
            catch (Exception) { }
        }

        private void ExecuteEditCommand()
        {
            var dialogParams = new DialogParameters();

            // The details dialog gets the same attachment instance, so its name and description
            // edits apply to this attachment directly.
            dialogParams.Add(NavigationParams.DocAttachment, docAttachment);
            _DialogService.ShowDialog(PageLibrary.PhotographDetailsDailogView, dialogParams, PhotographDetailsResult);
        }
        private async void ExecuteDeleteCommand()
        {
            if (ImageData != null && ImageData.ImageDetails != null)
            {
                // An attachment with no id is deleted at once with no confirmation, while one that
                // has an id needs a yes from the user first.
                if (string.IsNullOrWhiteSpace(ImageData.ImageDetails.DatId))
                {
                    // Deletion is left to whoever subscribes to the delete token, and they receive
                    // the whole image wrapper.
                    MessagingCenter.Send(this, MessagingTokens.DeleteImageToken, ImageData);
                    try
                    {
                        CloseCommand?.Execute();
                    }
                    catch (Exception)
                    {
                    }
                }
                else
                {
                    bool confirm = await _pageDialogService.DisplayAlertAsync(Constants.ConfirmTitle, Constants.DeleteImageConfirmMessage, Constants.Yes, Constants.No);
                    if (confirm)
                    {
                        MessagingCenter.Send(this, MessagingTokens.DeleteImageToken, ImageData);
                        try
                        {
                            CloseCommand?.Execute();
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called when the details dialog closes, and it does nothing with the result.
        /// </summary>
        private async void PhotographDetailsResult(IDialogResult obj)
        {

        }

        private void ResizeImage(bool isHeightChanged)
        {
            try
            {
                // Each resize starts from the stored Base64 image and not from the last result, so
                // repeated edits of height or width do not build on each other's output.
                var bytes = Convert.FromBase64String(ImageData.ImageDetails.DocInString);
                newbytes = _MediaService.ResizeImage(bytes, Width, Height, isHeightChanged);
                // Source goes to null first, so a change is raised before the new image source is
                // assigned.
                Source = null;
                Source = ImageSource.FromStream(() => new MemoryStream(newbytes));
                ImageSize = CommonFunctions.GetSizeInMemory(newbytes.LongCount());


                // The image is measured again after the resize, because the media service is told
                // which side was edited and the other side can differ from the value the user
                // entered.
                PhotoDimensions photoDimentions = _MediaService.GetPhotoDimensions(newbytes);
                if (photoDimentions != null)
                {
                    // Writing the backing fields and notifying by hand keeps the setters from
                    // starting another resize from inside this one.
                    _Height = photoDimentions.Height;
                    RaisePropertyChanged(nameof(Height));

                    _Width = photoDimentions.Width;
                    RaisePropertyChanged(nameof(Width));
                }

            }
            catch (Exception ex)
            {
                // A failed decode or resize is reported through the exception service and the
                // earlier image and values stay as they were.
                ExceptionService.Error(this.GetType().Name, ex, true);
            }
        }


        #endregion
      
    }
}
