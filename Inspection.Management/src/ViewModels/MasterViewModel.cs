/*
 * Drives the app's navigation drawer: it builds a menu for the running platform, tracks the
 * selected item and turns each selection into a page navigation or an action. Initialize fills the
 * header properties and calls SetDrawerMenuItems, and the MessagingCenter subscriptions rerun that
 * method when a dashboard view model sends the update-check token. The view sets SelectedMenu and
 * then runs NavigateCommand. Navigate reads SelectedMenu first by menu name for logout, app update
 * and error-log download, then by page name for navigation, and finally clears the selection. The
 * error-log action loads the stored crash reports, lays them out as a paged PDF table with the
 * Telerik fixed-document API, saves the file through the platform ISave service and opens it.
 */
using System;
using Inspection.Management.Common;
using System.IO;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Inspection.Management.Services.DependencyService;
using Inspection.Management.Models;
using Inspection.Management.ViewModels.Base;
using Inspection.Management.Model.Config;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Inspection.Management.Services;
using Rg.Plugins.Popup.Extensions;
using Inspection.Management.Data.LocalDBOEntities;
using Telerik.Windows.Documents.Fixed.FormatProviders.Pdf;
using Telerik.Windows.Documents.Fixed.FormatProviders.Text;
using Telerik.Windows.Documents.Fixed.Model;
using Telerik.Windows.Documents.Fixed.Model.ColorSpaces;
using Telerik.Windows.Documents.Fixed.Model.Editing;
using Telerik.Windows.Documents.Fixed.Model.Editing.Tables;
using Telerik.Windows.Documents.Fixed.Model.Editing.Flow;
using System.Threading.Tasks;
using Prism.Services.Dialogs;
using Newtonsoft.Json;
using Inspection.Management.Model.Entities.Shared;
using Xamarin.Forms;

namespace Inspection.Management.ViewModels
{
    /// <summary>
    /// Implements IDrawerService so the drawer can be toggled and refreshed from outside. It keeps
    /// its own copies of the injected services and also passes four of them to BaseViewModel.
    /// </summary>
    public class MasterViewModel : BaseViewModel, IDrawerService
    {
        
        /// <summary>
        /// Backing state for IsDrawerOpen. ToggleDrawer flips it, and it is cleared whenever a
        /// non-null menu item is selected.
        /// </summary>
        private bool _IsDrawerOpen;
        protected IServerConnectionService _ServerConnectionService;
        /// <summary>
        /// Cleared both at the start and at the end of the error-log download.
        /// </summary>
        private bool _IsPopupOpen;
        private string _DrawerName;
        /// <summary>
        /// Header text for the drawer. Each Initialize call fills these values from the device,
        /// security and server-connection services.
        /// </summary>
        private string _CurrentAppVersion;
        private string _UserName;
        private string _SiteName;
        private IDeviceInformation _DeviceInformation;
        /// <summary>
        /// SetDrawerMenuItems replaces this with a new collection each time instead of editing it
        /// in place, so bindings see one property change rather than a series of item changes.
        /// </summary>
        private ObservableCollection<DrawerItem> _MenuItemsSource;
        /// <summary>
        /// SetDrawerMenuItems assigns this field directly to avoid the SelectedMenu setter's side
        /// effects.
        /// </summary>
        private DrawerItem _SelectedMenu;
        private ISecurityService _SecurityService;
        private IDialogService _DialogService;
        IPageDialogService _pageDialogService;
        private INavigationService _NavigationService;
        IExceptionService _ExceptionService;
        private IConnectivityService _ConnectivityService;
        private ISettingService _SettingService;
        public bool IsDrawerOpen
        {
            get => _IsDrawerOpen;
            set
            {
                SetProperty(ref _IsDrawerOpen, value);
            }
        }
        public bool IsPopupOpen
        {
            get => _IsPopupOpen;
            set => SetProperty(ref _IsPopupOpen, value);
        }
        /// <summary>
        /// Both commands are created on the first read of their properties and reused after that.
        /// </summary>
        DelegateCommand<string> _ShowInfoPopupCommand;
        DelegateCommand _NavigateCommand;
        /// <summary>
        /// Unlike the other header properties, this setter raises no change notification, so bound
        /// views are not told when the value changes.
        /// </summary>
        public string DrawerName
        {
            get
            {
                return _DrawerName;
            }
            set
            {
                _DrawerName = value;
            }
        }
        public string CurrentAppVersion
        {
            get => _CurrentAppVersion;
            set
            {
                SetProperty(ref _CurrentAppVersion, value);
            }
        }
        public string UserName
        {
            get => _UserName;
            set
            {
                SetProperty(ref _UserName, value);
            }
        }
        public string SiteName
        {
            get => _SiteName;
            set
            {
                SetProperty(ref _SiteName, value);
            }
        }
        /// <summary>
        /// Stores each service for later use; nothing is loaded here. Menu items appear only after
        /// Initialize runs or after a dashboard sends the update message.
        /// </summary>
        public MasterViewModel(
            ISettingService settingService,
            IDeviceInformation deviceInformation,
            ISecurityService securityService,
            INavigationService navigationService,
            IServerConnectionService serverConnectionService,
            IExceptionService exceptionService,
            IPageDialogService pageDialogService,
            IConnectivityService connectivityService,
            IDialogService dialogService) : base(securityService, navigationService, exceptionService, connectivityService)
        {
            this._SecurityService = securityService;
            this._pageDialogService = pageDialogService;
            this._NavigationService = navigationService;
            this._ExceptionService = exceptionService;
            this._ConnectivityService = connectivityService;
            this._DeviceInformation = deviceInformation;
            this._ServerConnectionService = serverConnectionService;
            this._SettingService = settingService;
            this._DialogService = dialogService;

            // Unsubscribing first keeps at most one handler on this instance for each sender type.
            // When a dashboard view model sends CheckUpdateAppToken, the menu is rebuilt, so
            // a finished update check can add or remove the update entry. Messages this class
            // sends itself are not received here, because the subscriptions are typed on the
            // dashboard senders.
            MessagingCenter.Unsubscribe<DashBoardViewModel, bool>(this, MessagingTokens.CheckUpdateAppToken);
            MessagingCenter.Subscribe<DashBoardViewModel, bool>(this, MessagingTokens.CheckUpdateAppToken, (sender, arg) =>
            {
                SetDrawerMenuItems();
            });

            // The Android and UWP dashboards get the same handler. All three handlers ignore the
            // bool payload, so any value triggers a rebuild.
            MessagingCenter.Unsubscribe<DashBoardAndroidViewModel, bool>(this, MessagingTokens.CheckUpdateAppToken);
            MessagingCenter.Subscribe<DashBoardAndroidViewModel, bool>(this, MessagingTokens.CheckUpdateAppToken, (sender, arg) => SetDrawerMenuItems());

            MessagingCenter.Unsubscribe<DashboardUwpViewModel, bool>(this, MessagingTokens.CheckUpdateAppToken);
            MessagingCenter.Subscribe<DashboardUwpViewModel, bool>(this, MessagingTokens.CheckUpdateAppToken, (sender, arg) =>
            {
                SetDrawerMenuItems();
            });

        }
        /// <summary>
        /// Fills the header properties and builds the menu. The method awaits nothing, so it runs
        /// to completion synchronously. The user and site names become null if their service or
        /// profile is missing. Reading the app version has no such guard and requires
        /// _DeviceInformation to be non-null.
        /// </summary>
        public override async Task Initialize()
        {
            IsBusy = true;
            UserName = _SecurityService?.UserProfile?.UserDisplayname;
            SiteName = _ServerConnectionService?.SiteInfoDetails?.SITName;
            CurrentAppVersion = _DeviceInformation.GetDeviceDetails().AppDisplayVersion;
            IsInitialized = true;
            SetDrawerMenuItems();
            IsBusy = false;
        }
        /// <summary>
        /// Builds a new menu list for the running platform and publishes it through
        /// MenuItemsSource. Android and iOS share seven fixed entries that differ only in the
        /// dashboard page. Every other platform gets five fixed entries with file-path icons. An
        /// optional update entry and then a Logout entry are appended, so mobile menus hold eight
        /// or nine items and other platforms six or seven. The error-log, update and logout entries
        /// have no PageName; Navigate handles them by MenuName.
        /// </summary>
        private void SetDrawerMenuItems()
        {
            if (Device.RuntimePlatform == "Android" || Device.RuntimePlatform == "iOS")
            {
                List<DrawerItem> DrawerItems;
                if (Device.RuntimePlatform == "Android")
                {
                    // On Android the dashboard entry points to DashBoardAndroidPage, and the rest
                    // matches the iOS list. The export entry is the only one with
                    // IsInfoIconVisible set, and ShowMenuItemInfoPopup likewise reacts only to
                    // that entry's menu name.
                    DrawerItems = new List<DrawerItem> {
                               new DrawerItem
                               {
                                   Icon=IconResources.Ic_Dashboard,
                                   BlueIcon=IconResources.Ic_Dashboard,
                                   MenuName=StringResources.DashBoard,
                                   PageName="DashBoardAndroidPage",
                                   IsSelected=false
                               },
                               new DrawerItem
                               {
                                   Icon=IconResources.Ic_History,
                                   BlueIcon=IconResources.Ic_History_Blue,
                                   MenuName="Inspection History",
                                   PageName="ReportListPage",
                                   IsSelected=false
                               },
                                new DrawerItem {
                                   Icon=IconResources.Ic_Profile,
                                   BlueIcon=IconResources.Ic_Profile_Blue,
                                   MenuName=StringResources.ViewProfile,
                                   PageName="UserDetailsPage",
                                   IsSelected=false
                               },
                               new DrawerItem
                               {
                                   Icon=IconResources.Ic_Help_New,
                                   BlueIcon=IconResources.Ic_Dashboard,
                                   MenuName=StringResources.Help,
                                   PageName="HelpPage",
                                   IsSelected=false
                               },
                               new DrawerItem
                               {
                                   Icon=IconResources.Ic_Help_New,
                                   BlueIcon=IconResources.Ic_Help_New,
                                   MenuName="Show Device Info",
                                   PageName="DeviceInfoPage",
                                   IsSelected=false
                               },
                               new DrawerItem
                               {
                                   Icon=IconResources.IC_Export_Black,
                                   BlueIcon=IconResources.IC_Export_Black,
                                   MenuName=StringResources.ExportReportToFile,
                                   PageName="ExportInspectionReportiOSPage",
                                   IsSelected=false,
                                   IsInfoIconVisible=true
                               },
                               new DrawerItem
                               {
                                   Icon=IconResources.Ic_ErrorLog,
                                   BlueIcon=IconResources.Ic_ErrorLogs,
                                   MenuName=StringResources.DownloadErrorLogMenuItem
                               }
                            };
                }
                else
                {
                    // Only iOS reaches this branch. The dashboard page is therefore
                    // DashboardiPadPage on a tablet idiom and DashBoardPage otherwise, and
                    // Navigate branches on those exact names.
                    DrawerItems = new List<DrawerItem> {
                               new DrawerItem
                               {
                                   Icon=IconResources.Ic_Dashboard,
                                   BlueIcon=IconResources.Ic_Dashboard,
                                   MenuName=StringResources.DashBoard,
                                   PageName= (Device.RuntimePlatform == "iOS" && Device.Idiom == TargetIdiom.Tablet) ? "DashboardiPadPage" : "DashBoardPage" ,
                                   IsSelected=false
                               },
                               new DrawerItem
                               {
                                   Icon=IconResources.Ic_History,
                                   BlueIcon=IconResources.Ic_History_Blue,
                                   MenuName="Inspection History",
                                   PageName="ReportListPage",
                                   IsSelected=false
                               },
                                new DrawerItem {
                                   Icon=IconResources.Ic_Profile,
                                   BlueIcon=IconResources.Ic_Profile_Blue,
                                   MenuName=StringResources.ViewProfile,
                                   PageName="UserDetailsPage",
                                   IsSelected=false
                               },
                               new DrawerItem
                               {
                                   Icon=IconResources.Ic_Help_New,
                                   BlueIcon=IconResources.Ic_Dashboard,
                                   MenuName=StringResources.Help,
                                   PageName="HelpPage",
                                   IsSelected=false
                               },
                               new DrawerItem
                               {
                                   Icon=IconResources.Ic_Help_New,
                                   BlueIcon=IconResources.Ic_Help_New,
                                   MenuName="Show Device Info",
                                   PageName="DeviceInfoPage",
                                   IsSelected=false
                               },
                               new DrawerItem
                               {
                                   Icon=IconResources.IC_Export_Black,
                                   BlueIcon=IconResources.IC_Export_Black,
                                   MenuName=StringResources.ExportReportToFile,
                                   PageName="ExportInspectionReportiOSPage",
                                   IsSelected=false,
                                   IsInfoIconVisible=true
                               },
                               new DrawerItem
                               {
                                   Icon=IconResources.Ic_ErrorLog,
                                   BlueIcon=IconResources.Ic_ErrorLogs,
                                   MenuName=StringResources.DownloadErrorLogMenuItem
                               }
                            };
                }
  
                // The update entry is added only for non-office users, and only when
                // IsUpdateChecked is true and IsAppUpdated is false. Tapping it makes Navigate
                // clear IsUpdateChecked, so the entry is left out of later rebuilds until the flag
                // is set again.
                if (!AppConfiguration.IsOfficeUser && AppConfiguration.IsUpdateChecked && !AppConfiguration.IsAppUpdated)
                {
                    DrawerItems.Add(
                               new DrawerItem
                               {
                                   Icon = IconResources.Ic_UpdateApp,
                                   BlueIcon = IconResources.Ic_Dashboard,
                                   MenuName = StringResources.UpdateAppMenuItem
                               }
                               );
                }
               
                // Logout is always appended last, after any update entry.
                DrawerItems.Add(new DrawerItem
                {
                       
                                   Icon = IconResources.Ic_logout,
                                   BlueIcon = IconResources.Ic_Dashboard,
                                   MenuName = StringResources.Logout
                               }
                                );
                // Replacing the collection rather than clearing it means the view gets a single
                // MenuItemsSource change notification.
                MenuItemsSource = new ObservableCollection<DrawerItem>();
                foreach (DrawerItem item in DrawerItems)
                {
                    MenuItemsSource.Add(item);
                }
            }
            else
            {
                // Every platform other than Android and iOS takes this branch. Its icons are asset
                // file paths instead of IconResources values, and its history entry points to
                // ReportListUWPPage.
                List<DrawerItem> DrawerItems = new List<DrawerItem> {
                       new DrawerItem
                       {
                           Icon="Assets/dashboard_black.png",
                           BlueIcon="Assets/dashboard_blue.png",
                           MenuName=StringResources.DashBoard,
                           PageName="DashboardUwpPage",
                           IsSelected=false
                       },
                        new DrawerItem
                       {
                           Icon="Assets/ic_history.png",
                           BlueIcon="Assets/inspection_history_blue.png",
                           MenuName="Inspection History",
                           PageName="ReportListUWPPage",
                           IsSelected=false
                       },
                        new DrawerItem
                       {
                           Icon="Assets/profile.png",
                           BlueIcon="Assets/profile_blue.png",
                           MenuName=StringResources.ViewProfile,
                           PageName="UserDetailsPage",
                           IsSelected=false
                       },
                       new DrawerItem
                       {
                           Icon="Assets/ic_help.png",
                           BlueIcon="Assets/dashboard_blue.png",
                           MenuName=StringResources.Help,
                           PageName="HelpPage",
                           IsSelected=false
                       },
                        new DrawerItem
                       {
                           Icon="Assets/errorlog.png",
                           BlueIcon="Assets/ic_error_logs.png",
                           MenuName=StringResources.DownloadErrorLogMenuItem
                       }
                    };
                // On UWP this skips the office-user check, so office users there also see the
                // update entry. On any other non-mobile platform the check applies just as it does
                // on mobile.
                if (!AppConfiguration.IsOfficeUser || Device.RuntimePlatform == "UWP")
                {
                    if (AppConfiguration.IsUpdateChecked && !AppConfiguration.IsAppUpdated)
                    {
                        DrawerItems.Add(
                                     new DrawerItem
                                     {
                                         Icon = "Assets/ic_update_app.png",
                                         BlueIcon = "Assets/dashboard_blue.png",
                                         MenuName = StringResources.UpdateAppMenuItem
                                     }
                                     );
                    }
                   
                }
               
                DrawerItems.Add(new DrawerItem
                {
                                   Icon = "Assets/logout.png",
                                   BlueIcon = "Assets/dashboard_blue.png",
                                   MenuName = StringResources.Logout
                               }
                                );

                MenuItemsSource = new ObservableCollection<DrawerItem>();
                foreach (DrawerItem item in DrawerItems)
                {
                    MenuItemsSource.Add(item);
                }
            }
            // Writing the field skips the setter, so the dashboard entry is not flagged IsSelected
            // and IsDrawerOpen is left as it is. The notification that follows makes the view read
            // the new value.
            _SelectedMenu = MenuItemsSource.FirstOrDefault();
            /*For setting the default drawer item selected as DashBoard. */
            RaisePropertyChanged(nameof(SelectedMenu));
        }
        /// <summary>
        /// Asks for confirmation, loads all stored crash reports, renders them newest first into a
        /// multi-page PDF table, saves it and opens it. Listeners to DownloadingErrorLog get true
        /// before loading starts and false afterwards. False is sent from the catch, from finally
        /// and once more after the try, so subscribers can receive it two or three times and must
        /// tolerate repeats. Any exception, including malformed device JSON or file errors, is
        /// logged and shown as an alert.
        /// </summary>
        private async Task DownloadErrorReport()
        {
            IsPopupOpen = false;
            var confirm = await _pageDialogService.DisplayAlertAsync("Confirm", string.Format(Constants.ErrorReportDownloadedConfimMessage), "Yes", "No");
            await Task.Delay(500);
            if (confirm)
            {
                try
                {
                    MessagingCenter.Send(this, MessagingTokens.DownloadingErrorLog, true);
                    IsBusy = true;
                    
                    // A null result and an empty result both lead to the no-logs alert instead of
                    // a PDF.
                    var data = await _SettingService.GetAllCrashReports();
                    if (data != null && data.Any())
                    {
                        // The document is built, saved and opened inside a main-thread callback.
                        // The outer Task.Run awaits that callback, so IsBusy is cleared only after
                        // the file has been handed off for opening.
                        await Task.Run(async () =>
                        {
                            await Device.InvokeOnMainThreadAsync(async () =>
                            {
                                //Export to PDF using Telerik Documents SDK
                                RadFixedDocument fixedDocument = new RadFixedDocument();
                                string document = "";
                                TextFormatProvider textProvider = new TextFormatProvider();
                                TextFormatProviderSettings textSettings = new TextFormatProviderSettings("\n", Environment.NewLine);
                                document = textProvider.Export(fixedDocument, textSettings);
                                // The first page gets the ERROR LOGS heading at a (20, 20)
                                // translation. Each later page repeats the heading the same way.
                                RadFixedPage fixedPage = fixedDocument.Pages.AddPage();
                                FixedContentEditor editor = new FixedContentEditor(fixedPage);

                                Block block = new Block();
                                block.InsertText(new Telerik.Documents.Core.Fonts.FontFamily("Calibri"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Heavy, "ERROR LOGS");
                                editor.Position.Translate(20, 20);
                                editor.DrawBlock(block);
                                var size = block.Measure();

                                // Each page's table starts with a header row of three columns.
                                // Their preferred widths, 410 + 225 + 125 = 760, fit inside the
                                // 1000-wide area that tables are drawn into.
                                Table table = new Table();
                                var headerRow = table.Rows.AddTableRow();
                                SetHeaderCells(headerRow, "Error Description", 410);
                                SetHeaderCells(headerRow, "Device Details", 225);
                                SetHeaderCells(headerRow, "App Error time", 125);

                                // Rows are laid out newest error time first. Passing RunningCount
                                // == ErrorLogCount marks only the final log's cells as the last
                                // row, which gives them the grey bottom border that closes the
                                // table.
                                var NewData = data.OrderByDescending(x => x.AppErrorTime).ToList();
                                var ErrorLogCount = NewData.Count();
                                int RunningCount = 0;
                                foreach (var item in NewData)
                                {
                                    RunningCount++;
                                    var dataRow = table.Rows.AddTableRow();
                                    SetDataCells(dataRow, item.Exceptions, 410, HorizontalAlignment.Left, VerticalAlignment.Top, 0, RunningCount == ErrorLogCount);
                                    SetDataCells(dataRow, GetDeviceDetails(item.DeviceDetails), 225, HorizontalAlignment.Left, VerticalAlignment.Top, 0, RunningCount == ErrorLogCount);
                                    SetDataCells(dataRow, item.AppErrorTime.ToString("dd MMM yyyy HH:mm:ss"), 125, HorizontalAlignment.Center, VerticalAlignment.Top, 0, RunningCount == ErrorLogCount);
                                    // Measuring after every added row drives the paging. Rows
                                    // accumulate without being drawn while the height stays below
                                    // 990. Reaching 990 or more forces a draw, and a shorter table
                                    // is drawn only once the last log has been added.
                                    var tablesize = table.Measure();

                                    // A table from 990 to 1000 high is drawn as it stands, from a
                                    // copy of its rows. A new page, heading and header-only table
                                    // are prepared only if logs remain. Example: with ten logs, if
                                    // row seven brings the height to 995, the header and rows one
                                    // to seven go on this page and row eight starts the next
                                    // page's table.
                                    if (tablesize.Height >= 990 && tablesize.Height <= 1000)
                                    {
                                        Table tablecopy = new Table();
                                        foreach (var row in table.Rows)
                                        {
                                            tablecopy.Rows.Add(row);
                                        }
                                        editor.Position.Translate(20, 50);
                                        editor.DrawTable(tablecopy, new Telerik.Documents.Primitives.Size(1000, double.PositiveInfinity));
                                        if (RunningCount < ErrorLogCount)
                                        {
                                            fixedPage = fixedDocument.Pages.AddPage();
                                            editor = new FixedContentEditor(fixedPage);
                                            editor.Position.Translate(20, 20);

                                            block = new Block();
                                            block.InsertText(new Telerik.Documents.Core.Fonts.FontFamily("Calibri"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Heavy, "ERROR LOGS");
                                            editor.DrawBlock(block);

                                            //reset table rows
                                            table = new Table();
                                            headerRow = table.Rows.AddTableRow();
                                            SetHeaderCells(headerRow, "Error Description", 410);
                                            SetHeaderCells(headerRow, "Device Details", 225);
                                            SetHeaderCells(headerRow, "App Error time", 125);
                                        }
                                    }
                                    else if (tablesize.Height <= 1000 && RunningCount == ErrorLogCount)
                                    {
                                        // This branch is reached for the last log when the height
                                        // is below 990, because the range 990 to 1000 is taken by
                                        // the branch above. It draws the final, partly filled
                                        // page.
                                        Table tablecopy = new Table();
                                        foreach (var row in table.Rows)
                                        {
                                            tablecopy.Rows.Add(row);
                                        }
                                        editor.Position.Translate(20, 50);
                                        editor.DrawTable(tablecopy, new Telerik.Documents.Primitives.Size(1000, double.PositiveInfinity));
                                    }
                                    else if (tablesize.Height >= 1000)
                                    {
                                        // Only heights above 1000 reach this point, since exactly
                                        // 1000 is caught first. The row just added made the table
                                        // too tall, so every row except that last one is drawn on
                                        // the current page and that row moves to a new page.
                                        // Example: if the height goes from 980 to 1030 with row
                                        // seven, the header and rows one to six are drawn here and
                                        // row seven follows the next page's header.
                                        TableRow LastTableRow = null;
                                        var RowCount = table.Rows.Count();
                                        var sum = 0;

                                        Table tableWithOutLastRow = new Table();
                                        foreach (var row in table.Rows)
                                        {
                                            sum++;
                                            if (sum < RowCount)
                                            {
                                                tableWithOutLastRow.Rows.Add(row);
                                            }
                                            else
                                            {
                                                LastTableRow = row;
                                            }
                                        }
                                        editor.Position.Translate(20, 50);
                                        editor.DrawTable(tableWithOutLastRow, new Telerik.Documents.Primitives.Size(1000, double.PositiveInfinity));

                                        fixedPage = fixedDocument.Pages.AddPage();
                                        editor = new FixedContentEditor(fixedPage);
                                        editor.Position.Translate(20, 20);

                                        block = new Block();
                                        block.InsertText(new Telerik.Documents.Core.Fonts.FontFamily("Calibri"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Heavy, "ERROR LOGS");
                                        editor.DrawBlock(block);

                                        table = new Table();
                                        headerRow = table.Rows.AddTableRow();
                                        SetHeaderCells(headerRow, "Error Description", 410);
                                        SetHeaderCells(headerRow, "Device Details", 225);
                                        SetHeaderCells(headerRow, "App Error time", 125);

                                        // When logs remain, the carried row waits in the new table
                                        // for more rows. On the last log it is drawn now under the
                                        // new header, because the loop ends after this step.
                                        if (RunningCount < ErrorLogCount)
                                        {
                                            table.Rows.Add(LastTableRow);
                                        }
                                        else
                                        {
                                            // The carried row is appended after the header row
                                            // copied from the new table.
                                            Table copytable = new Table();
                                            foreach (var row in table.Rows)
                                            {
                                                copytable.Rows.Add(row);
                                            }
                                            copytable.Rows.Add(LastTableRow);
                                            editor.Position.Translate(20, 50);
                                            editor.DrawTable(copytable, new Telerik.Documents.Primitives.Size(1000, double.PositiveInfinity));
                                        }
                                    }

                                }

                                // The output path comes from the platform ISave implementation.
                                // File.Create overwrites any existing file at that path.
                                var filename = await Xamarin.Forms.DependencyService.Get<ISave>().GetErrorLogPdfFilePath();
                                string file = filename;
                                PdfFormatProvider provider = new PdfFormatProvider();
                                using (Stream stream = File.Create(file))
                                {
                                    provider.Export(fixedDocument, stream);
                                    stream.Flush();
                                    stream.Close();
                                }

                                // Android and UWP open the PDF through the Xamarin.Essentials
                                // launcher, and iOS uses the ISave service's ShowMediaFile. On any
                                // other platform the file is saved but not opened.
                                if (Device.RuntimePlatform == "Android")
                                {
                                    await Xamarin.Essentials.Launcher.OpenAsync(
                                        new Xamarin.Essentials.OpenFileRequest
                                        {
                                            File = new Xamarin.Essentials.ReadOnlyFile(filename)
                                        });
                                }

                                if (Device.RuntimePlatform == "iOS")
                                {
                                    Xamarin.Forms.DependencyService.Get<ISave>().ShowMediaFile(filename);
                                }

                                if (Device.RuntimePlatform == "UWP")
                                {
                                    await Xamarin.Essentials.Launcher.OpenAsync(
                                        new Xamarin.Essentials.OpenFileRequest
                                        {
                                            File = new Xamarin.Essentials.ReadOnlyFile(filename)
                                        });
                                }

                            });
                        });
                    }
                    else
                    {
                        // This alert is inside the try, so finally still resets IsBusy and
                        // IsPopupOpen and sends the false message.
                        await _pageDialogService.DisplayAlertAsync("No Error logs Found", Constants.NoDetailsForDownload, "OK");
                    }
                    IsBusy = false;
                }
                catch (Exception ex)
                {
                    // The exception is logged under this class's type name, and its message is
                    // then shown to the user.
                    MessagingCenter.Send(this, MessagingTokens.DownloadingErrorLog, false);
                    ExceptionService.Error(this.GetType().Name, ex);
                    await _pageDialogService.DisplayAlertAsync("Error", ex.Message, "OK");
                }
                finally
                {
                    IsBusy = false;
                    IsPopupOpen = false;
                    MessagingCenter.Send(this, MessagingTokens.DownloadingErrorLog, false);
                }
                MessagingCenter.Send(this, MessagingTokens.DownloadingErrorLog, false);
            }
        }
        /// <summary>
        /// Turns the JSON stored with a crash report into the text of the Device Details cell.
        /// Null, empty or whitespace input, or JSON that deserializes to null, yields an empty
        /// string. Malformed JSON makes JsonConvert throw, which ends the whole download in its
        /// catch block. Lines are joined by a newline followed by a space; SetDataCells splits on
        /// the newline, so each detail becomes its own block and every block after the first starts
        /// with a space.
        /// </summary>
        private string GetDeviceDetails(string deviceDetails)
        {
            var DeviceDetail = "";
            if (!string.IsNullOrWhiteSpace(deviceDetails))
            {
                var details = JsonConvert.DeserializeObject<DeviceDetails>(deviceDetails);
                if (details != null)
                {
                    // UWP output has three lines and leaves out screen size and brand. Other
                    // platforms produce five lines.
                    if (Device.RuntimePlatform == "UWP")
                    {
                        DeviceDetail += "Display App Version: " + details.AppDisplayVersion;
                        DeviceDetail += "\n Device Name: " + details.Osname;
                        DeviceDetail += "\n Device OS Version: " + details.OsVersion;
                    }
                    else
                    {
                        DeviceDetail += "Display App Version: " + details.AppDisplayVersion;
                        DeviceDetail += "\n Device Name: " + details.Osname;
                        DeviceDetail += "\n Device OS Version: " + details.OsVersion;
                        DeviceDetail += "\n Device Screen Size: " + details.ScreenSize;
                        DeviceDetail += "\n Device Brand Name: " + details.Brand;
                    }
                }
            }
            return DeviceDetail;
        }
        /// <summary>
        /// Appends one styled header cell to the row. Callers add three cells per row, so the
        /// column order follows the call order. TableCellBorders takes the left, top, right and
        /// bottom borders in that order, so the cell gets a 2-point black top line, 1-point white
        /// sides and a 2-point white bottom, on a light grey background that the text block
        /// repeats.
        /// </summary>
        private void SetHeaderCells(TableRow Header, string TextValue, int width)
        {
            var headerCell = Header.Cells.AddTableCell();
            headerCell.PreferredWidth = width;

            Border defaultCellBorder = new Border(1, new RgbColor(255, 255, 255));
            Border firstCellBorder = new Border(2, new RgbColor(0, 0, 0));
            Border lastCellBorder = new Border(1, new RgbColor(255, 255, 255));
            Border lastHeaderCellBorder = new Border(2, new RgbColor(255, 255, 255));

            headerCell.Borders = new TableCellBorders(defaultCellBorder, firstCellBorder, lastCellBorder, lastHeaderCellBorder);
            headerCell.Background = new RgbColor(230, 231, 232);
            headerCell.Padding = new Telerik.Documents.Primitives.Thickness(4, 4, 4, 4);

            var cellBlock = headerCell.Blocks.AddBlock();

            cellBlock.HorizontalAlignment = HorizontalAlignment.Center;
            cellBlock.VerticalAlignment = VerticalAlignment.Center;

            cellBlock.InsertText(new Telerik.Documents.Core.Fonts.FontFamily("Calibri"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Bold, TextValue);
            cellBlock.BackgroundColor = new RgbColor(230, 231, 232);
        }
        /// <summary>
        /// Appends one data cell. All of its borders are white, so data cells show no grid lines.
        /// The exception is the last row, which gets a 2-point grey bottom border matching the
        /// header background. With columnSpan above zero the cell spans columns and shows its text
        /// in 14-point bold Calibri with larger top padding; every call in this class passes 0.
        /// </summary>
        private void SetDataCells(TableRow dataRow, string TextValue, int width, HorizontalAlignment horizontalAlignment = HorizontalAlignment.Left, VerticalAlignment verticalAlignment = VerticalAlignment.Top, int columnSpan = 0, bool isLastRow = false)
        {

            var cell = dataRow.Cells.AddTableCell();
            cell.PreferredWidth = width;
            if (columnSpan > 0)
            {
                cell.ColumnSpan = columnSpan;
            }
            Border defaultCellBorder = new Border(1, new RgbColor(255, 255, 255));
            Border firstCellBorder = new Border(1, new RgbColor(255, 255, 255));
            Border lastCellBorder = new Border(1, new RgbColor(255, 255, 255));
            Border lastHeaderCellBorder = new Border(2, new RgbColor(255, 255, 255));
            if (isLastRow)
            {
                lastHeaderCellBorder = new Border(2, new RgbColor(230, 231, 232));
            }

            cell.Borders = new TableCellBorders(defaultCellBorder, firstCellBorder, lastCellBorder, lastHeaderCellBorder);
            cell.Padding = new Telerik.Documents.Primitives.Thickness(4, 4, 4, 6);
            if (columnSpan > 0)
            {
                cell.Padding = new Telerik.Documents.Primitives.Thickness(4, 12, 4, 8);
            }
            var cellBlock = cell.Blocks.AddBlock();
            cellBlock.HorizontalAlignment = horizontalAlignment;
            cellBlock.VerticalAlignment = verticalAlignment;
            if (columnSpan > 0)
            {
                cellBlock.TextProperties.FontSize = 14;
                cellBlock.TextProperties.TrySetFont(new Telerik.Documents.Core.Fonts.FontFamily("Calibri"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Bold);
                cellBlock.InsertText(TextValue??"");
            }
            else
            {
                // Non-blank text is split on newline characters, and each piece becomes a separate
                // block added after the first block, which stays empty. Example: three-line device
                // text yields three blocks below that empty one. Null or whitespace-only text is
                // inserted into the first block instead, with null replaced by an empty string.
                if (!string.IsNullOrWhiteSpace(TextValue))
                {
                    var Values = TextValue.Split('\n');
                    if (Values.Any())
                    {
                        foreach (var val in Values)
                        {
                            var block = cell.Blocks.AddBlock();
                            block.HorizontalAlignment = horizontalAlignment;
                            block.VerticalAlignment = verticalAlignment;
                            block.InsertText(new Telerik.Documents.Core.Fonts.FontFamily("Calibri"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Normal, val??"");
                        }
                    }
                    else
                    {
                        cellBlock.InsertText(new Telerik.Documents.Core.Fonts.FontFamily("Calibri"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Normal, TextValue ?? "");
                    }
                }
                else
                {
                    cellBlock.InsertText(new Telerik.Documents.Core.Fonts.FontFamily("Calibri"), Telerik.Documents.Core.Fonts.FontStyles.Normal, Telerik.Documents.Core.Fonts.FontWeights.Normal, TextValue??"");
                }
            }
        }
        /// <summary>
        /// This is the bound list for the drawer. The SelectedMenu setter walks it, so it must be
        /// set before any non-null selection arrives.
        /// </summary>
        public ObservableCollection<DrawerItem> MenuItemsSource
        {
            get => _MenuItemsSource;
            set
            {
                SetProperty(ref _MenuItemsSource, value);
            }
        }
        /// <summary>
        /// Selecting an item clears IsSelected on every item, marks the new one and closes the
        /// drawer. Setting null, which Navigate does at its end, only updates the property, so the
        /// last selected item stays marked.
        /// </summary>
        public DrawerItem SelectedMenu
        {
            get => _SelectedMenu;
            set
            {
                SetProperty(ref _SelectedMenu, value);
                if (SelectedMenu != null)
                {
                    foreach (var obj in MenuItemsSource)
                    {
                        obj.IsSelected = false;
                    }
                    SelectedMenu.IsSelected = true;
                    IsDrawerOpen = false;
                }

            }
        }
        /// <summary>
        /// Only the export-report entry has an info popup; any other menu name passed in does
        /// nothing.
        /// </summary>
        public DelegateCommand<string> ShowInfoPopupCommand => _ShowInfoPopupCommand ?? (_ShowInfoPopupCommand = new DelegateCommand<string>(ShowMenuItemInfoPopup));
        void ShowMenuItemInfoPopup(string menuItemName)
        {
            if (menuItemName == StringResources.ExportReportToFile)
            {
                // Shows the alert popup dialog, with its title and message passed as dialog
                // parameters. The result callback below does nothing with the result.
                var p = new DialogParameters();
                p.Add(NavigationParams.Title, "Info");
                p.Add(NavigationParams.Message, "This option should be used if you have problems exporting an Inspection Report from the Action button on the Dashboard. IT support will use the .txt file created in the Downloads folder to import the report into ShipSure");
                _DialogService.ShowDialog(PageLibrary.AlertPopupDialogView, p, MenuItemInfoPopupResult);
            }
        }
        void MenuItemInfoPopupResult(Prism.Services.Dialogs.IDialogResult obj)
        {
        }
        /// <summary>
        /// Runs Navigate against the current SelectedMenu, so the view must set SelectedMenu before
        /// executing the command. A null selection would throw at the first MenuName read.
        /// </summary>
        public DelegateCommand NavigateCommand => _NavigateCommand ?? (_NavigateCommand = new DelegateCommand(Navigate));

        /// <summary>
        /// First handles the actions identified by MenuName, then the page targets identified by
        /// PageName, and finally clears the selection. Action entries have no PageName, so after
        /// their action they pass through the page checks without a match.
        /// </summary>
        async void Navigate()
        {           
            if (SelectedMenu.MenuName == StringResources.Logout)
            {
                // Logout is refused offline with an alert. That alert is not awaited, and the
                // early return also skips the final SelectedMenu = null.
                if (!CommonFunctions.IsInternetAvailable())
                {
                    _pageDialogService?.DisplayAlertAsync("No Internet", "Logout requires internet to be available", "OK");
                    return;
                }
                bool confirm = await _pageDialogService.DisplayAlertAsync("Confirm", $"Do you really want to logout from the application?", "Yes", "No");
                if (confirm)
                {
                    LogoutCommand.Execute();
                }
            }
            else if (SelectedMenu.MenuName == StringResources.UpdateAppMenuItem)
            {
                // Clearing IsUpdateChecked keeps the update entry out of later rebuilds until the
                // flag is set again. The message is then sent with this class as the sender to
                // subscribers of the update-check token.
                AppConfiguration.IsUpdateChecked = false;
                MessagingCenter.Send(this, MessagingTokens.CheckUpdateAppToken, true);
            }
            else if (SelectedMenu.MenuName == StringResources.DownloadErrorLogMenuItem)
            {
                // The error-log entry has no page, so once the download finishes, control falls
                // through the page checks to the end.
                await DownloadErrorReport();
            }
            // The navigation targets below are chosen by page name. On iOS tablets the base class
            // NavigateAsync gets an absolute URI with a leading slash, and its task is not
            // awaited. Elsewhere the injected navigation service is awaited with a relative URI.
            if (SelectedMenu.PageName == "HelpPage")
            {
                // On iOS tablets Help is placed after the iPad dashboard in the URI, and on other
                // Android and iOS devices it is navigated to alone. Platforms other than Android
                // and iOS use the UWP help page instead of HelpPage.
                if (Device.RuntimePlatform == "Android" || Device.RuntimePlatform == "iOS")
                {
                    if (Device.RuntimePlatform == "iOS" && Device.Idiom == TargetIdiom.Tablet)
                    {
                        var res = NavigateAsync("/NavigationPage/" + PageLibrary.DashboardiPadPage + "/" + SelectedMenu.PageName);
                    }
                    else
                    {
                        var res = await _NavigationService.NavigateAsync("NavigationPage/" + SelectedMenu.PageName);
                    }
                }
                else
                {
                    var res = await _NavigationService.NavigateAsync("NavigationPage/" + PageLibrary.HelpPageUWP);
                }
            }
            else if (SelectedMenu.PageName == "DashBoardPage")
            {
                // Each dashboard entry navigates to its own page name. Only DashBoardPage and
                // DashboardiPadPage check for an iOS tablet, to choose between the absolute and
                // relative forms.
                if (Device.RuntimePlatform == "iOS" && Device.Idiom == TargetIdiom.Tablet)
                {
                    var res = NavigateAsync("/NavigationPage/" + SelectedMenu.PageName);
                }
                else
                {
                    var res = await _NavigationService.NavigateAsync("NavigationPage/" + SelectedMenu.PageName);
                }
            }
            else if (SelectedMenu.PageName == "DashboardiPadPage")
            {
                if (Device.RuntimePlatform == "iOS" && Device.Idiom == TargetIdiom.Tablet)
                {
                    var res = NavigateAsync("/NavigationPage/" + SelectedMenu.PageName);
                }
                else
                {
                    var res = await _NavigationService.NavigateAsync("NavigationPage/" + SelectedMenu.PageName);
                }
            }
            else if (SelectedMenu.PageName == "DashBoardAndroidPage")
            {
                var res = await _NavigationService.NavigateAsync("NavigationPage/" + SelectedMenu.PageName);
            }
            else if (SelectedMenu.PageName == "DashboardUwpPage")
            {
                var res = await _NavigationService.NavigateAsync("NavigationPage/" + SelectedMenu.PageName); 
            }
            else if (SelectedMenu.PageName == "ReportListPage")
            {
                if (Device.RuntimePlatform == "iOS" && Device.Idiom == TargetIdiom.Tablet)
                {
                    var res = NavigateAsync("/NavigationPage/" + PageLibrary.DashboardiPadPage + "/" + SelectedMenu.PageName);
                }
                else
                {
                    var res = await _NavigationService.NavigateAsync("NavigationPage/" + SelectedMenu.PageName);
                }
            }
            else if (SelectedMenu.PageName == "ReportListUWPPage")
            {
                var res = await _NavigationService.NavigateAsync("NavigationPage/" + SelectedMenu.PageName);
            }
            else if (SelectedMenu.PageName == "UserDetailsPage")
            {
                // The URI always places that platform's dashboard page before UserDetailsPage: the
                // UWP dashboard on UWP, the Android dashboard on Android, the iPad dashboard on
                // iOS tablets and DashBoardPage otherwise.
                if (Device.RuntimePlatform == "UWP")
                {
                    var res = await _NavigationService.NavigateAsync("NavigationPage/" + PageLibrary.DashboardUwpPage + "/UserDetailsPage");
                }
                else
                {
                    if (Device.RuntimePlatform == "Android")
                    {
                        var res = await _NavigationService.NavigateAsync("NavigationPage/" + PageLibrary.DashBoardAndroidPage + "/UserDetailsPage");
                        
                    }
                    else
                    {
                        if (Device.RuntimePlatform == "iOS" && Device.Idiom == TargetIdiom.Tablet)
                        {
                            var res = NavigateAsync("/NavigationPage/" + PageLibrary.DashboardiPadPage + "/" + SelectedMenu.PageName);
                        }
                        else
                        {
                            var res = await _NavigationService.NavigateAsync("NavigationPage/" + PageLibrary.DashBoardPage + "/UserDetailsPage");
                        }
                        
                    }
                }
            }
            else if (SelectedMenu.PageName == "DeviceInfoPage")
            {
                if (Device.RuntimePlatform == "iOS" && Device.Idiom == TargetIdiom.Tablet)
                {
                    var res = NavigateAsync("/NavigationPage/" + PageLibrary.DashboardiPadPage + "/" + SelectedMenu.PageName);
                }
                else
                {
                    var res = await _NavigationService.NavigateAsync("NavigationPage/" + SelectedMenu.PageName);
                }
            }
            else if (SelectedMenu.PageName == "ExportInspectionReportPage")
            {
                if (Device.RuntimePlatform == "Android")
                {
                    var res = await _NavigationService.NavigateAsync("NavigationPage/" + PageLibrary.DashBoardAndroidPage + "/" + SelectedMenu.PageName);
                    
                }
                else
                {
                    if (Device.RuntimePlatform == "iOS" && Device.Idiom == TargetIdiom.Tablet)
                    {
                        var res = NavigateAsync("/NavigationPage/" + PageLibrary.DashboardiPadPage + "/" + SelectedMenu.PageName);
                    }
                    else
                    {
                        var res = await _NavigationService.NavigateAsync("NavigationPage/" + PageLibrary.DashBoardPage + "/" + SelectedMenu.PageName);
                    }
                        
                }
            }
            else if (SelectedMenu.PageName == "ExportInspectionReportiOSPage")
            {
                // The export page follows the Android dashboard on Android, the iPad dashboard on
                // iOS tablets and DashBoardPage everywhere else.
                if (Device.RuntimePlatform == "Android")
                {
                    var res = await _NavigationService.NavigateAsync("NavigationPage/" + PageLibrary.DashBoardAndroidPage + "/" + SelectedMenu.PageName);
                    
                }
                else
                {
                    if (Device.RuntimePlatform == "iOS" && Device.Idiom == TargetIdiom.Tablet)
                    {
                        var res = NavigateAsync("/NavigationPage/" + PageLibrary.DashboardiPadPage + "/" + SelectedMenu.PageName);
                    }
                    else
                    {
                        var res = await _NavigationService.NavigateAsync("NavigationPage/" + PageLibrary.DashBoardPage + "/" + SelectedMenu.PageName);
                    }
                        
                }
            }
            else
            {

            }
            // Clearing the selection means that picking the same item later is a real property
            // change and raises the notification again.
            SelectedMenu = null;
        }
        /// <summary>
        /// Reruns Initialize without awaiting it. Because Initialize awaits nothing, the header
        /// values and menu are already rebuilt when this method returns.
        /// </summary>
        public void RefreshDrawer()
        {
            Initialize();
        }

        /// <summary>
        /// Flips the drawer state; selecting a menu item closes it again.
        /// </summary>
        public void ToggleDrawer()
        {
            IsDrawerOpen = !IsDrawerOpen;
        }
    }
}
