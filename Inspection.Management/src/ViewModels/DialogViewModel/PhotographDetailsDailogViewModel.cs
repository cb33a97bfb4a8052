/*
 * Lets the user edit the name and description of a photograph attachment in a dialog, and undo
 * those edits on cancel. OnDialogOpened receives the attachment through the dialog parameters and,
 * for an attachment that is not new, copies its name and description into a backup object. Save
 * rebuilds the full file name, checks it and gives the attachment an id, while cancel writes the
 * backup values back and returns the attachment with a cancelled flag.
 */
using Inspection.Management.Common;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Services;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using System;
using System.Linq;
using System.IO;
using System.Threading.Tasks;
using Inspection.Management.ViewModels.Base;

namespace Inspection.Management.ViewModels.DialogViewModel
{
    class PhotographDetailsDailogViewModel : BaseDialogViewModel
    {
        private IPageDialogService _PageDialogService;
        private DocAttachment _PhotographDetails;
        private DelegateCommand _CancelAttachmentPopupCommand;
        private DelegateCommand _SaveAttachmentPopupCommand;


        /// <summary>
        /// Holds the name and description as they were when the dialog opened, so cancel can
        /// restore them. It is created here and never replaced, so it is never null.
        /// </summary>
        private DocAttachment _SelectedAttachmentPrevious = new DocAttachment();
        public DocAttachment PhotographDetails { get => _PhotographDetails; set => SetProperty(ref _PhotographDetails, value); }
        public DelegateCommand CancelAttachmentPopupCommand => _CancelAttachmentPopupCommand ?? (_CancelAttachmentPopupCommand = new DelegateCommand(ExecuteCancelAttachmentCommand));
        public DelegateCommand SaveAttachmentPopupCommand => _SaveAttachmentPopupCommand ?? (_SaveAttachmentPopupCommand = new DelegateCommand(ExecuteSaveAttachmentCommand));

        public PhotographDetailsDailogViewModel(ISecurityService securityService,
           INavigationService navigationService,
           IExceptionService exceptionService,
           IConnectivityService connectivityService,
           IPageDialogService pageDialogService) : base(securityService, navigationService, exceptionService, connectivityService)
        {
            _PageDialogService = pageDialogService;
        }
        public override void OnDialogOpened(IDialogParameters parameters)
        {
            if (parameters != null && parameters.Any())
            {
                if (parameters.ContainsKey(NavigationParams.DocAttachment))
                {
                    PhotographDetails = parameters.GetValue<DocAttachment>(NavigationParams.DocAttachment);
                }

                //backup
                if (PhotographDetails != null && !PhotographDetails.IsNew)
                {
                    _SelectedAttachmentPrevious.FileNameWithoutExtension = PhotographDetails.FileNameWithoutExtension;
                    _SelectedAttachmentPrevious.DatDescription = PhotographDetails.DatDescription;
                }
            }
        }

        private async void ExecuteSaveAttachmentCommand()
        {
            var previousFileName = PhotographDetails.FileName;
            // The full name is the name without extension plus the stored extension, for example
            // "deck" and ".jpg" give "deck.jpg". A blank name gives null, which validation then
            // rejects.
            PhotographDetails.FileName = string.IsNullOrWhiteSpace(PhotographDetails.FileNameWithoutExtension) ? null : PhotographDetails.FileNameWithoutExtension + PhotographDetails.FileExtension;
            if (!await ValidateAttachment())
            {
                // Validation failed, so the earlier file name is put back and the attachment keeps
                // its state before the save attempt.
                PhotographDetails.FileName = previousFileName;
                return;
            }
            // An attachment without an id gets a new GUID string, while an existing id is kept.
            if (string.IsNullOrWhiteSpace(PhotographDetails.DatId))
            {
                PhotographDetails.DatId = Guid.NewGuid().ToString();
            }
            // Clearing IsNew means a later opening of this dialog backs up the values before they
            // can be edited.
            PhotographDetails.IsNew = false;
            ClosePopup();

        }

        private async System.Threading.Tasks.Task<bool> ValidateAttachment()
        {
            // A valid attachment has a non-blank file name built by the save command, and that
            // name must not contain any character that Path.GetInvalidFileNameChars lists.
            var isvalid = PhotographDetails != null && !string.IsNullOrWhiteSpace(PhotographDetails.FileName);
            if (!isvalid)
            {
                await _PageDialogService.DisplayAlertAsync("Failed", "Please fill all mandatory fields", "OK");
            }
            else
            {
                if (PhotographDetails.FileName.IndexOfAny(Path.GetInvalidFileNameChars()) != -1)
                {
                    isvalid = false;
                    await _PageDialogService.DisplayAlertAsync("Failed", "Please provide valid file name excluding special characters " + String.Join(",", Path.GetInvalidFileNameChars()) + ".", "OK");
                }
            }
            return isvalid;
        }

        private void ExecuteCancelAttachmentCommand()
        {
           

            PhotographDetails.FileNameWithoutExtension = _SelectedAttachmentPrevious?.FileNameWithoutExtension;
            PhotographDetails.DatDescription = _SelectedAttachmentPrevious?.DatDescription;
            // The restored attachment and the cancelled flag go back to the caller in the close
            // parameters.
            CloseDialogParameters.Add(NavigationParams.DocAttachment, PhotographDetails);
            CloseDialogParameters.Add(NavigationParams.IsCancelledPopup, true);
            ClosePopup();
        }

	
    }
}
