/*
 * Shows the help screen from an HTML string held in memory and opens an external support page in
 * the browser. The page's BaseUrl comes from the platform IBaseUrl service, so the page's relative
 * stylesheet and guidance-document links resolve against that location.
 */
using Inspection.Management.Services;
using Inspection.Management.Services.DependencyService;
using Inspection.Management.ViewModels.Base;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Inspection.Management.ViewModels
{
    public class HelpUWPViewModel : BaseViewModel
    {

        HtmlWebViewSource _urlSource;
        /// <summary>
        /// Bound by the view to its web view and set once, in the constructor.
        /// </summary>
        public HtmlWebViewSource UrlSource
        {
            get { return _urlSource; }
            set
            {
                SetProperty(ref _urlSource, value);
            }
        }

        public HelpUWPViewModel(IPageDialogService pageDialogService, ILocalInspectionService localInspectionService, ISecurityService securityService, INavigationService navigationService, IExceptionService exceptionService, IConnectivityService connectivityService) : base(securityService, navigationService, exceptionService, connectivityService)
        {
            Title = "Help";

            HtmlWebViewSource htmlWebViewSource = new HtmlWebViewSource();
            htmlWebViewSource.Html = @"<html>
                                <head>
                                <link rel=""stylesheet"" href=""default.css"">
                                </head>
                                <body>
                                <p>Inspetion Manager Help</p>
                                <p><a href=""Guidelines.html"">View Guidance Document</a></p>
                                </body>
                                </html>";
            htmlWebViewSource.BaseUrl = DependencyService.Get<IBaseUrl>().Get();
            UrlSource = htmlWebViewSource;
        }


        DelegateCommand _OpenLocalBrowserCommand;
        /// <summary>
        /// The command is created on first access and cached.
        /// </summary>
        public DelegateCommand OpenLocalBrowserCommand =>
            _OpenLocalBrowserCommand ?? (_OpenLocalBrowserCommand = new DelegateCommand(ExecuteOpenLocalBrowserCommand));

        /// <summary>
        /// Opens a fixed support address with the platform's preferred browser mode. Any exception
        /// from the launch ends in the catch below, and the help page stays as it is.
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
