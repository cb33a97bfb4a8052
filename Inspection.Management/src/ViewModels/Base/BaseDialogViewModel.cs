using Inspection.Management.Services;
using Prism;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using System;

namespace Inspection.Management.ViewModels.Base
{
    /// <summary>
    /// BaseDialogViewModel is the base for popup dialogs
    /// </summary>
    public class BaseDialogViewModel : BaseViewModel, IDialogAware
    {
        public DelegateCommand CloseCommand { get; }

        /// <summary>
        /// Sent unchanged as the result when the dialog closes; derived classes fill it before
        /// ClosePopup runs.
        /// </summary>
        public DialogParameters CloseDialogParameters;

        public BaseDialogViewModel(
            ISecurityService securityService,
            INavigationService navigationService,
            IExceptionService exceptionService,
            IConnectivityService connectivityService) : base(securityService, navigationService, exceptionService, connectivityService)
        {
            // The command calls the virtual ClosePopup, so overrides also apply to CloseCommand;
            // with no RequestClose subscriber, closing does nothing.
            CloseCommand = new DelegateCommand(ClosePopup);
            CloseDialogParameters = new DialogParameters();
        }

        /// <summary>
        /// The Action to invoke when the RequestClose is completed.
        /// </summary>
        public event Action<IDialogParameters> RequestClose;

        /// <summary>
        /// When Dialog Closed.
        /// </summary>
        public virtual void OnDialogClosed()
        {
        }

        /// <summary>
        /// When open Dialog.
        /// </summary>
        /// <param name="parameters">base on <see cref="IDialogParameters"/></param>
        public virtual void OnDialogOpened(IDialogParameters parameters)
        {
        }

        /// <summary>
        /// Close Dialog
        /// </summary>
        public virtual void ClosePopup() => RequestClose?.Invoke(CloseDialogParameters);

        /// <summary>
        /// To Allow or prevent closing Dialog
        /// </summary>
        /// <returns></returns>
        public virtual bool CanCloseDialog()
        {
            // Closing is always allowed unless a derived dialog overrides this.
            return true;
        }
    }
}
