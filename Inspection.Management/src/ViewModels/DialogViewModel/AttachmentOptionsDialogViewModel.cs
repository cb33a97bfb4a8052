/*
 * Dialog view model for choosing an attachment option. The bound command stores the chosen option
 * string in the close parameters under the DocOption key, then closes the dialog.
 */
using System;
using Inspection.Management.Common;
using Inspection.Management.Services;
using Prism.Common;
using Prism.Commands;
using Prism.Navigation;
using Inspection.Management.ViewModels.Base;

namespace Inspection.Management.ViewModels.DialogViewModel
{
	public class AttachmentOptionsDialogViewModel : BaseDialogViewModel
	{

		#region Delegate Command

		private DelegateCommand<String> _UploadOptionSelectCommand;
		/// <summary>
		/// Built on first access and reused afterwards.
		/// </summary>
		public DelegateCommand<String> UploadOptionSelectCommand =>
			_UploadOptionSelectCommand ?? (_UploadOptionSelectCommand = new DelegateCommand<String>(Execute_UploadOptionSelectCommand));
		#endregion

		public AttachmentOptionsDialogViewModel(
			ISecurityService securityService,
			INavigationService navigationService,
			IExceptionService exceptionService,
			IConnectivityService connectivityService)
		  : base(securityService, navigationService, exceptionService, connectivityService)
		{
		}

		private void Execute_UploadOptionSelectCommand(string option)
		{
			// Stored before ClosePopup runs, so the option is already in the close parameters when
			// the dialog closes.
			CloseDialogParameters.Add(NavigationParams.DocOption, option);
			ClosePopup();
		}
	}
}
