/*
 * Dialog view model for an alert with one button. When the dialog opens, it copies any supplied
 * title, message and button label from the dialog parameters into bindable properties. Any value
 * whose key is absent keeps its current value.
 */
using Inspection.Management.Common;
using Inspection.Management.Services;
using Prism.Common;
using Prism.Navigation;
using Prism.Services.Dialogs;
using System.Linq;
using Inspection.Management.ViewModels.Base;

namespace Inspection.Management.ViewModels.DialogViewModel
{
	internal class AlertPopupDialogViewModel : BaseDialogViewModel
	{
		#region Bindable Properties

		private string _Message;
		public string Message
		{
			get { return _Message; }
			set { SetProperty(ref _Message, value); }
		}

		public string OkButtonText
		{
			get { return _OkButtonText; }
			set { SetProperty(ref _OkButtonText, value); }
		}

		#endregion

		#region Member Variable
		/// <summary>
		/// Default button label, kept unless the opening parameters supply an OkButtonText value.
		/// </summary>
		private string _OkButtonText = "Ok";

		#endregion

		public AlertPopupDialogViewModel(
			ISecurityService securityService,
			INavigationService navigationService,
			IExceptionService exceptionService,
			IConnectivityService connectivityService)
		  : base(securityService, navigationService, exceptionService, connectivityService)
		{
		}

		public override void OnDialogOpened(IDialogParameters parameters)
		{
			// Null or empty parameters leave Title, Message and OkButtonText unchanged. Each key
			// is checked on its own, so callers may pass any subset.
			if (parameters != null && parameters.Any())
			{
				if (parameters.ContainsKey(NavigationParams.Title))
				{
					Title = parameters.GetValue<string>(NavigationParams.Title);
				}
				if (parameters.ContainsKey(NavigationParams.Message))
				{
					Message = parameters.GetValue<string>(NavigationParams.Message);
				}
				if (parameters.ContainsKey(NavigationParams.OkButtonText))
				{
					OkButtonText = parameters.GetValue<string>(NavigationParams.OkButtonText);
				}

			}
		}
	}

}
