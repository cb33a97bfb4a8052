/*
 * Shows one photograph attachment so the user can view, resize, delete or edit its details.
 * Initialize takes the PhotographDetailsWrapper from the navigation parameters and decodes its
 * base64 image to fill the size, height, width and maximum fields. It also sets IsEditable from
 * the attachment's sync flag and its visit's transfer flags. Changing Height or Width through the
 * bindings re-encodes the stored image with the media service into newbytes, and Save later writes
 * those bytes back to the wrapper. Delete sends the wrapper through MessagingCenter instead of
 * deleting it here. SaveEditedImageinBytes updates the wrapper and also stores the attachment when
 * it has a DatId.
 */
using Inspection.Management.Common;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Model.Entities.Interfaces;
using Inspection.Management.Model.Entities.Shared;
using Inspection.Management.Model.Entities.Wrappers;
using Inspection.Management.Models.Entities.Dbo;
using Inspection.Management.Services;
using Inspection.Management.Services.DependencyService;
using Inspection.Management.ViewModels.Base;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using MessagingCenter = Xamarin.Forms.MessagingCenter;

namespace Inspection.Management.ViewModels
{
    public class ViewImageViewModel : BaseViewModel, IEditedImageSave
    {
        #region Private Properties
        private IPageDialogService _pageDialogService;
        private IMediaService _MediaService;
        /// <summary>
        /// Set in Initialize to the wrapper's ImageDetails and handed to the details dialog by
        /// ExecuteEditCommand.
        /// </summary>
        private DocAttachment docAttachment;
        /// <summary>
        /// Bytes that Save will encode: the decoded original after Initialize, then the output of
        /// each ResizeImage call; it stays null until Initialize finds an image.
        /// </summary>
        private byte[] newbytes = null;
        private IDialogService _DialogService;
        private ILocalInspectionService _LocalInspectionService;
        #endregion

        #region Public Properties
        /// <summary>
        /// Starts true and is lowered only by Initialize, when the attachment has a visit id and
        /// the visit lookup fails or rules out editing.
        /// </summary>
        private bool _IsEditable = true;
        public bool IsEditable
        {
            get { return _IsEditable; }
            set { SetProperty(ref _IsEditable, value); }
        }
        /// <summary>
        /// Text form of the original size with height first, e.g. "1080 x 1920" for a photo 1080
        /// pixels high and 1920 wide; set once in Initialize.
        /// </summary>
        private string _Dimesions;
        public string Dimensions
        {
            get { return _Dimesions; }
            set { SetProperty(ref _Dimesions, value); }
        }
        private int _Height;
        public int Height
        {
            get { return _Height; }
            set
            {
                // SetProperty returns false for an unchanged value, so only a real change triggers
                // ResizeImage; ResizeImage and Initialize assign _Height directly and raise the
                // event themselves, so their own updates do not start another resize.
                if (SetProperty(ref _Height, value))
                {
                    ResizeImage(true);
                }
            }
        }
        private int _Width;
        public int Width
        {
            get { return _Width; }
            set
            {
                // Same as Height, but tells ResizeImage that the width was the side the user
                // changed.
                if (SetProperty(ref _Width, value))
                {
                    ResizeImage(false);
                }
            }
        }        
        private string _ImageSize;
        public string ImageSize
        {
            get { return _ImageSize; }
            set { SetProperty(ref _ImageSize, value); }
        }
        /// <summary>
        /// Keeps the original height from Initialize, while Height follows each resize.
        /// </summary>
        private int _MaxHeight;
        public int MaxHeight
        {
            get { return _MaxHeight; }
            set { SetProperty(ref _MaxHeight, value); }
        }

        private int _MaxWidth;
        public int MaxWidth
        {
            get { return _MaxWidth; }
            set { SetProperty(ref _MaxWidth, value); }
        }        
        
        private ImageSource _Source;
        public ImageSource Source
        {
            get { return _Source; }
            set
            {
                SetProperty(ref _Source, value);
            }
        }

        private PhotographDetailsWrapper _ImageData;
        public PhotographDetailsWrapper ImageData
        {
            get { return _ImageData; }
            set
            {
                SetProperty(ref _ImageData, value);
            }
        }
        #endregion

        #region Commands
        private DelegateCommand _EditCommand;
        /// <summary>
        /// Each command is created on first access and then reused, so bindings always see the same
        /// instance.
        /// </summary>
        public DelegateCommand EditCommand => _EditCommand ?? (_EditCommand = new DelegateCommand(ExecuteEditCommand));

        private DelegateCommand _DeleteCommand;
        public DelegateCommand DeleteCommand => _DeleteCommand ?? (_DeleteCommand = new DelegateCommand(ExecuteDeleteCommand));
        
        private DelegateCommand _SaveCommand;
        public DelegateCommand SaveCommand => _SaveCommand ?? (_SaveCommand = new DelegateCommand(ExecuteSaveCommand));

        private DelegateCommand _CancelCommand;
        public DelegateCommand CancelCommand => _CancelCommand ?? (_CancelCommand = new DelegateCommand(ExecuteCancelCommand));
        #endregion

        /// <summary>
        /// Passes null to the base as its last argument, where ViewInspectionDetailsViewModel
        /// passes a title string.
        /// </summary>
        public ViewImageViewModel(IPageDialogService pageDialogService
                                , IMediaService mediaService
                                , ISecurityService securityService
                                , INavigationService navigationService
                                , IExceptionService exceptionService
                                , IConnectivityService connectivityService
                                , IDialogService dialogService
                                , ILocalInspectionService localInspectionService)
                                : base(securityService, navigationService, exceptionService, connectivityService, null)
        {

            _LocalInspectionService = localInspectionService;

            _DialogService = dialogService;

            _MediaService = mediaService;
            _pageDialogService = pageDialogService;
        }

        /// <summary>
        /// Initializing properties
        /// </summary>
        /// <returns></returns>
        public override async Task Initialize()
        {
            await base.Initialize();
            //getting data from the navigation params received from previous view
            if (NavigationParameters != null && NavigationParameters.Any())
            {
                if (NavigationParameters.ContainsKey(NavigationParams.ImageData))
                {
                    // The wrapper's Source and FileExtension are copied out next; docAttachment
                    // keeps its ImageDetails for the edit dialog.
                    ImageData = NavigationParameters.GetValue<PhotographDetailsWrapper>(NavigationParams.ImageData);
                    Source = ImageData?.Source;
                    FileExtension = ImageData?.ImageDetails?.FileExtension;
                    docAttachment = this.ImageData.ImageDetails;
                    if (this.ImageData != null && this.ImageData.ImageDetails != null && !string.IsNullOrWhiteSpace(this.ImageData.ImageDetails.VstId))
                    {
                        try
                        {
                            VesVisit details = await _LocalInspectionService.GetVesVisitDetails(this.ImageData.ImageDetails.VstId, false, false);
                            // Editing is allowed only if the attachment is not yet synced to the
                            // database and the visit was neither transferred over USB nor
                            // exported. A null visit makes it read-only. If the lookup throws,
                            // the error is logged and the attachment is read-only as well.
                            IsEditable = (!(this.ImageData.ImageDetails.IsDBSync) && details != null && ((!details.IsUsbdatatransfer) && (!details.IsExporteddata) && (!details.IsUsbdatatransferuwptoios)));
                        }
                        catch (Exception exc)
                        {
                            ExceptionService.Error(this.GetType().Name, exc);
                            IsEditable = false;
                        }
                    }
                    else
                    {
                        // A blank visit id means there is no visit whose transfer flags could
                        // forbid editing, so the attachment stays editable.
                        IsEditable = true;
                    }
                    //Getting Starting Image Size
                    byte[] bytes = Convert.FromBase64String(ImageData.ImageDetails.DocInString);
                    // Keeping the original bytes in newbytes lets Save write the image back
                    // unchanged when the user never resizes.
                    this.newbytes = bytes;
                    ImageSize = CommonFunctions.GetSizeInMemory(bytes.LongCount());
                    //Getting Starting Image Height and Width
                    PhotoDimensions photoDimensions = _MediaService.GetPhotoDimensions(bytes);

                    // The fields are assigned directly instead of through the Height and Width
                    // setters, so loading does not run ResizeImage; the raised events still update
                    // the bindings.
                    _Height = photoDimensions.Height;
                    RaisePropertyChanged(nameof(Height));

                    _Width = photoDimensions.Width;
                    RaisePropertyChanged(nameof(Width));

                    //Getting Maximum height and width of original image.
                    MaxHeight = photoDimensions.Height;
                    MaxWidth = photoDimensions.Width;


                    Dimensions = string.Format("{0} x {1}", MaxHeight, MaxWidth);
                }
            }


        }

        /// <summary>
        /// Executed when save button has clicked
        /// </summary>
        private async void ExecuteSaveCommand()
        {
            // Writes the current preview and newbytes (the original or the last resize) into the
            // wrapper only; unlike SaveEditedImageinBytes it makes no call to the local inspection
            // service. Initialize must have set newbytes first.
            ImageData.Source = Source;
            ImageData.ImageDetails.DocInString = Convert.ToBase64String(newbytes);
            await _pageDialogService.DisplayAlertAsync("Success", "Applied Changes.", "Ok");
            try
            {
                // Any exception from NavigateBack is caught and ignored, so the command ends
                // quietly after the success alert.
                await NavigateBack();
            }
            catch (Exception)
            {
            }
        }

        public async void Error(string message)
        {
            // Async void, so callers cannot await the alert.
            await _pageDialogService.DisplayAlertAsync("Error", message, "Ok");
        }

        public async void SaveEditedImageinBytes(byte[] imageinBytes)
        {
            // Replaces the base64 text and the preview with the edited bytes; the attachment is
            // stored only when it has a DatId. The DocInString check skips an empty array, because
            // Convert.ToBase64String of zero bytes gives an empty string. Navigation back runs
            // whether or not anything was stored.
            ImageData.ImageDetails.DocInString = Convert.ToBase64String(imageinBytes);
            // The stream factory builds a new MemoryStream on each call, so the image source can
            // be read more than once.
            ImageData.Source = Source = ImageSource.FromStream(() => new System.IO.MemoryStream(imageinBytes));

            if (this.ImageData != null && this.ImageData.ImageDetails != null && !string.IsNullOrWhiteSpace(this.ImageData.ImageDetails.DatId) && !string.IsNullOrWhiteSpace(ImageData.ImageDetails.DocInString))
            {
                await _LocalInspectionService.SaveOrUpdateDocumentAttachment(this.ImageData.ImageDetails);
            }
            try
            {
                await NavigateBack();
            }
            catch (Exception)
            {
            }
        }

        private async void ExecuteCancelCommand()
        {
            try
            {
                // Leaves without writing anything to the wrapper; a resize made on this page stays
                // only in this view model's newbytes and Source.
                await NavigateBack();
            }
            catch (Exception)
            {
            }
        }

        public string FileExtension { get; set; }

        /// <summary>
        /// Executed when edit button has clicked
        /// </summary>
        private void ExecuteEditCommand()
        {
            // Opens the photograph details dialog with the attachment captured in Initialize; the
            // dialog's result goes to PhotographDetailsResult.
            DialogParameters parameters = new DialogParameters();
            parameters.Add(NavigationParams.DocAttachment, docAttachment);
            _DialogService.ShowDialog(PageLibrary.PhotographDetailsDailogView, parameters, PhotographDetailsResult);

        }

        
        /// <summary>
        /// Executed when delete button has clicked
        /// </summary>
        private async void ExecuteDeleteCommand()
        {
            // Nothing is deleted here: the wrapper is sent under DeleteImageToken to whatever
            // subscribes, then the page navigates back. A null wrapper or null details does
            // nothing.
            if (this.ImageData != null && this.ImageData.ImageDetails != null)
            {
                // An image without a DatId is sent at once, with no confirmation.
                if (string.IsNullOrWhiteSpace(this.ImageData.ImageDetails.DatId))
                {
                    MessagingCenter.Send<ViewImageViewModel, PhotographDetailsWrapper>(this, MessagingTokens.DeleteImageToken, ImageData);
                    try
                    {
                        await NavigateBack();
                    }
                    catch (Exception ex)
                    {
                    }
                }
                else
                {
                    // An image with a DatId needs the user's confirmation first; answering No
                    // leaves everything as it was.
                    bool confirm = await _pageDialogService.DisplayAlertAsync(Constants.ConfirmTitle, Constants.DeleteImageConfirmMessage, Constants.Yes, Constants.No);
                    if (confirm)
                    {
                        MessagingCenter.Send<ViewImageViewModel, PhotographDetailsWrapper>(this, MessagingTokens.DeleteImageToken, ImageData);
                        try
                        {
                            await NavigateBack();
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                }
            }

        }
        private async void PhotographDetailsResult(IDialogResult obj)
        {
        }

        private void ResizeImage(bool isHeightChanged)
        {
            try
            {


                // Always starts from the base64 in ImageDetails, not from newbytes, so repeated
                // resizes work on the stored image and do not compound.
                byte[] imageBytes = Convert.FromBase64String(ImageData.ImageDetails.DocInString);
                // isHeightChanged tells the media service which side the user set; afterwards both
                // fields take the result's actual dimensions.
                this.newbytes = this._MediaService.ResizeImage(imageBytes, Width, Height, isHeightChanged);
                //Resetting source to clear cache
                Source = null;
                // Rebuilt after the null assignment; the factory reads the newbytes field each
                // time it runs.
                Source = ImageSource.FromStream(() => new System.IO.MemoryStream(newbytes));

                //Getting Image Size
                ImageSize = CommonFunctions.GetSizeInMemory(newbytes.LongCount());

                //Getting Height and Width
                PhotoDimensions photoDimensions = _MediaService.GetPhotoDimensions(newbytes);

                // If no dimensions come back, the fields keep the value the user entered.
                if (photoDimensions != null)
                {
                    this._Height = photoDimensions.Height;
                    RaisePropertyChanged(nameof(Height));

                    this._Width = photoDimensions.Width;
                    RaisePropertyChanged(nameof(Width));

                }


            }
            catch (Exception exc)
            {
                // Failures are logged through ExceptionService and not rethrown.
                ExceptionService.Error(this.GetType().Name, exc);
            }
        }

    }
}
