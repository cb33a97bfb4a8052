/*
 * Shows the help screen by pointing a web view at a local HTML guide and opens an external support
 * page in the browser. The guide file depends on the platform: Android gets one file and every
 * other runtime platform gets the other, each joined to the base path from the platform IBaseUrl
 * service.
 */
using Inspection.Management.Services;
using Inspection.Management.Services.DependencyService;
using Inspection.Management.ViewModels.Base;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.IO;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Inspection.Management.ViewModels
{
    public class HelpViewModel : BaseViewModel
    {

        UrlWebViewSource _urlSource;
        public UrlWebViewSource UrlSource
        {
            get { return _urlSource; }
            set
            {
                SetProperty(ref _urlSource, value);
            }
        }

        public HelpViewModel(IPageDialogService pageDialogService, ILocalInspectionService localInspectionService, ISecurityService securityService, INavigationService navigationService, IExceptionService exceptionService, IConnectivityService connectivityService) : base(securityService, navigationService, exceptionService, connectivityService)
        {
            Title = "Help";

            UrlWebViewSource urlWebViewSource = new UrlWebViewSource();
            var localPath = DependencyService.Get<IBaseUrl>().Get();
            var filePath = "";
            // This is an exact string match on Device.RuntimePlatform, so any value other than
            // "Android" takes the else branch.
            if (Device.RuntimePlatform == "Android")
            {
                filePath = Path.Combine(localPath, "IM_helpnew.html");
            }
            else
            {
                filePath = Path.Combine(localPath, "IM_helpguide_iOS.html");
            }
            urlWebViewSource.Url = filePath;
            UrlSource = urlWebViewSource;
        }


        DelegateCommand _OpenLocalBrowserCommand;
        public DelegateCommand OpenLocalBrowserCommand =>
            _OpenLocalBrowserCommand ?? (_OpenLocalBrowserCommand = new DelegateCommand(ExecuteOpenLocalBrowserCommand));

        /// <summary>
        /// Launches a fixed support address in the system-preferred browser mode. A failing launch
        /// is caught below, and nothing is shown to the user.
        /// </summary>
        async void ExecuteOpenLocalBrowserCommand()
        {
            try
            {
                await Browser.OpenAsync(@"https://helpdesk.example/support/home", BrowserLaunchMode.SystemPreferred);
            }
            catch (Exception ex)
            {
                // An unexpected error occurred. No browser may be installed on the device.
            }
        }



    }
}
