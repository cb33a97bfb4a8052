/*
 * Builds the dashboard's per-visit action menu, checks the installed Android build against the
 * server's release list, and routes a visit card to editing, planning, viewing or deletion. The
 * selected visit is held in the shared _SelectedVesVisitWrapper field. ExecuteShowActionsCommand
 * stores it, SetOngoingActionMenuItems reads its flags to fill OngoingActionList, and each menu
 * item's delegate later acts on that visit. The two edit handlers ignore visits marked as exported
 * or USB-transferred, and each navigation passes the visit id as VstId. CheckForUpdate asks the
 * server only once per session, guarded by AppConfiguration.IsUpdateChecked.
 */
using Acr.UserDialogs;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using Inspection.Management.Common;
using Inspection.Management.Model.Config;
using Inspection.Management.Model.Entities.API_Contacts;
using Inspection.Management.Model.Entities.Shared;
using Inspection.Management.Models.Entities.Dbo;
using Inspection.Management.Models.Entities.Wrappers;
using Inspection.Management.Services;
using Inspection.Management.Services.DependencyService;
using Inspection.Management.ViewModels.Base;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Inspection.Management.ViewModels
{
    public partial class DashBoardAndroidViewModel : BaseViewModel
    {
        /// <summary>
        /// A null context keeps the visit chosen earlier, and a non-VesVisitWrapper context becomes
        /// null through the as cast. On Android and iOS the full-screen overlay opens and the
        /// card's own popup closes; on other platforms it is the other way round, so only one menu
        /// surface shows at a time.
        /// </summary>
        private async void ExecuteShowActionsCommand(object selectedContext)
        {
            if (selectedContext != null)
            {
                _SelectedVesVisitWrapper = selectedContext as VesVisitWrapper;
            }

            // The list is rebuilt before either surface opens, so it reflects the flags of the
            // visit just selected.
            SetOngoingActionMenuItems();
            if (Device.RuntimePlatform == "Android" || Device.RuntimePlatform == "iOS")
            {
                IsActionOverlayOpen = true;
                _SelectedVesVisitWrapper.IsMenuPopupOpen = false;
                
            }
            else
            {
                IsActionOverlayOpen = false;
                _SelectedVesVisitWrapper.IsMenuPopupOpen = true;
            }
        }

        /// <summary>
        /// Clears OngoingActionList and refills it from the selected visit's sync flags. Items are
        /// added only on Android and iOS; on other platforms the list is left empty after Clear.
        /// The three download entries are added whenever a visit is selected, whatever its flags.
        /// </summary>
        private void SetOngoingActionMenuItems()
        {
            // Created lazily so that later calls reuse the same bound collection and only its
            // contents change.
            if (OngoingActionList == null)
            {
                OngoingActionList = new ObservableCollection<OverlayActionItem>();
            }

            OngoingActionList.Clear();
            if (Device.RuntimePlatform == "Android" || Device.RuntimePlatform == "iOS")
            {
                if (OngoingActionList != null && _SelectedVesVisitWrapper != null)
                {
                    VesVisit vesVisit = _SelectedVesVisitWrapper.Entity;

                    #region data transfer
                    // Transfer is offered only while data sync is enabled for the visit, the data
                    // has not reached the server yet, and the visit has not left the device by
                    // export or USB transfer.
                    if (vesVisit.IsDataSyncActivate && !vesVisit.IsDataSynced && !vesVisit.IsExporteddata && !vesVisit.IsUsbdatatransfer)
                    {
                        OngoingActionList.Add(new OverlayActionItem()
                        {
                            Name = "Transfer Report to ShipSure",
                            Description = "Transfer the Report to ShipSure for further processing",
                            IconName = IconResources.IC_Sync_Data,
                            ActionSelected = ExecuteSyncDataCommand
                        });
                    }
                        
                    // This uses the same condition as the transfer item, so the export entry
                    // appears exactly when transfer does; only the description text differs
                    // between iOS and Android.
                    if (vesVisit.IsDataSyncActivate && !vesVisit.IsDataSynced && !vesVisit.IsExporteddata && !vesVisit.IsUsbdatatransfer)
                    {
                        if (Device.RuntimePlatform == "iOS")
                        {
                            OngoingActionList.Add(new OverlayActionItem()
                            {
                                Name = "Export Report to the mobile desktop app",
                                Description = "Export from your Apple device and edit on the desktop inspection app",
                                IconName = IconResources.IC_Datatransfer_Black,
                                ActionSelected = ExecuteExportToUSBInspectionCommand
                            });
                        }
                        else
                        {
                            OngoingActionList.Add(new OverlayActionItem()
                            {
                                Name = "Export Report to the mobile desktop app",
                                Description = "Export from your Android device and edit on the desktop inspection app",
                                IconName = IconResources.IC_Datatransfer_Black,
                                ActionSelected = ExecuteExportToUSBInspectionCommand
                            });
                        }
                    }
                    #endregion

                    #region Images
                    // Photo sync is offered only after the report data has synced and while the
                    // documents have not. For example, IsDataSynced true and IsDocumentSynced
                    // false, with neither export nor USB flag set, shows the item.
                    if (vesVisit.IsDataSynced && !vesVisit.IsDocumentSynced && !vesVisit.IsExporteddata && !vesVisit.IsUsbdatatransfer)
                    {
                        OngoingActionList.Add(new OverlayActionItem()
                        {
                            Name = "Sync Photograpgh(s)",
                            Description = "Syncs the photographs(s) to server over network",
                            IconName = IconResources.IC_Sync_Doc_Black,
                            ActionSelected = ExecuteSyncDocumentCommand
                        });
                    }
                    #endregion

                    // The download entries have no flag check, so they are listed for every
                    // selected visit.
                    OngoingActionList.Add(new OverlayActionItem()
                    {
                        Name = "Download",
                        Description = "Download Inspection Finding Details",
                        IconName = IconResources.IC_Download_Black,
                        ActionSelected = ExecuteDownloadReportCommand
                    });
                        OngoingActionList.Add(new OverlayActionItem()
                        {
                            Name = "Download Questions",
                            Description = "Download Inspection Questions Details",
                            IconName = IconResources.IC_Download_Black,
                            ActionSelected = ExecuteDownloadQuestionReportCommand
                        });

                        OngoingActionList.Add(new OverlayActionItem()
                        {
                            Name = "Download All Images",
                            Description = "Download Inspection images",
                            IconName = IconResources.IC_Download_Black,
                            ActionSelected = ExecuteDownloadImagesCommand
                        });
                }
            }
        }

        /// <summary>
        /// Runs only on Android. On the first call of a session, and only with a non-blank version
        /// string, it strips the build prefix, asks the server for releases of this app id, and
        /// compares the highest server release with the local one. The update-check message at the
        /// end is sent on every Android call, including calls where the check itself is skipped.
        /// </summary>
        private async Task CheckForUpdate()
        {
            if (Device.RuntimePlatform == "Android")
            {
                var appversion = _DeviceInformation.GetDeviceDetails().AppDisplayVersion;
                if (!string.IsNullOrWhiteSpace(appversion) && !AppConfiguration.IsUpdateChecked)
                {

                    // Debug builds carry a value such as v-d.1.4.2 (or v-u. for the USB debug
                    // configuration) and release builds v.1.4.2. Stripping the prefix leaves
                    // 1.4.2, which System.Version can parse. A string without at least two numeric
                    // parts makes new Version throw.
                    if (AppConfiguration.configType == Model.Enums.ConfigurationType.DebugWithUSB || AppConfiguration.configType == Model.Enums.ConfigurationType.Debug)
                    {
                        appversion = appversion.Replace("v-u.", "");
                        appversion = appversion.Replace("v-d.", "");
                    }
                    else
                    {
                        appversion = appversion.Replace("v.", "");
                    }
                    string appID = Device.RuntimePlatform == Xamarin.Essentials.DevicePlatform.UWP.ToString() ? Constants.UWPAppPkId : Constants.MobileAppPkId;
                    var appUpdateDetails = await _ServerConnectionService.CheckForUpdatebyAppId(appversion, appID, GetCurrentCancellationToken());
                    // The collection is replaced on every check, so rows from an earlier popup
                    // don't carry over.
                    AppUpdateDetails = new ObservableCollection<AppUpdateDetails>();
                    if (appUpdateDetails != null && appUpdateDetails.Any())
                    {
                        // Sorting by parsed Version rather than by string puts 1.10.0 above 1.9.0,
                        // so the first entry is the newest server release.
                        var latestAppDetails = appUpdateDetails.OrderByDescending(x => new Version(x.AppVersionNumber)).FirstOrDefault();
                        Version serverVersion = new Version(latestAppDetails.AppVersionNumber);
                        Version localVersion = new Version(appversion);

                        // Trace: server 1.4.2 against local 1.4.2 gives 0, meaning up to date.
                        // Server 1.4.1 against local 1.4.2 gives -1, meaning the server is behind
                        // the app. Server 1.5.0 against local 1.4.2 falls through to the update
                        // popup.
                        var compareResult = serverVersion.CompareTo(localVersion);
                        if (compareResult == 0)
                        {
                            AppConfiguration.IsAppUpdated = true;
                        }
                        else if (compareResult == -1)
                        {
                            // When the server is older than the app, the user is told to use the
                            // vessel build and the session ends. The absolute /NavigationPage/ URI
                            // then makes the login page the new root, so the dashboard is not left
                            // on the stack.
                            AppConfiguration.IsAppUpdated = true;
                            AppConfiguration.IsVesselLowerVersionDetected = true;
                            await _pageDialogService.DisplayAlertAsync("", $"Current vessel version ({latestAppDetails.AppVersionNumber}) is lower than the App version ({appversion}). Please use vessel build and then connect to vessel server", "OK");
                            await SecurityService.EndSession();

                            await NavigationService.NavigateAsync($"/NavigationPage/{PageLibrary.LoginPage}");
                        }
                        else
                        {
                            // All server releases are listed newest first, including ones at or
                            // below the local version.
                            foreach (var item in appUpdateDetails.OrderByDescending(x => new Version(x.AppVersionNumber)).ToList())
                            {
                                AppUpdateDetails.Add(item);

                            }

                            LatestVersionNumber = latestAppDetails.AppVersionNumber;
                            IsUpdateAppPopupContentVisible = true;
                            IsPopupOpen = true;
                        }

                    }
                    else
                    {
                        AppConfiguration.IsAppUpdated = true;
                    }
                    // This is set on both the empty and the non-empty server answer, so the check
                    // isn't repeated this session. An exception before this line leaves it false,
                    // and the next call tries again.
                    AppConfiguration.IsUpdateChecked = true;
                }
                MessagingCenter.Send<DashBoardAndroidViewModel, bool>(this, MessagingTokens.CheckUpdateAppToken, true);
            }
        }

        /// <summary>
        /// Opens an ongoing inspection for editing. Exported or USB-transferred visits are ignored
        /// without any message. The runtime platform selects the UWP, Android or generic main
        /// section page, and the visit is marked as opened from the dashboard.
        /// </summary>
        private async void ExecuteOngoingEditInspectionCommand(object selectedItem)
        {
            if (selectedItem != null && selectedItem is VesVisitWrapper)
            {
                bool isExporteddata = (selectedItem as VesVisitWrapper).Entity.IsExporteddata;
                if (isExporteddata)
                    return;
            }

            if (selectedItem != null && selectedItem is VesVisitWrapper)
            {
                bool isusbdatatransfer = (selectedItem as VesVisitWrapper).Entity.IsUsbdatatransfer;
                if (isusbdatatransfer)
                {
                    return;
                }
            }
            if (selectedItem != null && selectedItem is VesVisitWrapper)
            {
                var parameter = new NavigationParameters();
                parameter.Add(NavigationParams.VstId, (selectedItem as VesVisitWrapper).Entity.VstID);
                parameter.Add(NavigationParams.IsFromDashboardPage, true);
                if (Device.RuntimePlatform == Xamarin.Essentials.DevicePlatform.UWP.ToString())
                {
                    var res = await NavigateAsync(PageLibrary.MainSectionUWPPage, parameter, null, true);
                }
                else if (Device.RuntimePlatform == Xamarin.Essentials.DevicePlatform.Android.ToString())
                {
                    var res = await NavigateAsync(PageLibrary.MainSectionAndroidPage, parameter, null, true);
                }
                else
                {
                    var res = await NavigateAsync(PageLibrary.MainSectionPage, parameter, null, true);

                }
            }
        }

        /// <summary>
        /// Opens a planned visit in the plan editor. The internet check comes before the visit
        /// checks, so an exported visit still gets the No Internet alert when offline.
        /// </summary>
        private async void ExecuteUpcomingEditInspectionCommand(object selectedItem)
        {
            if (!CommonFunctions.IsInternetAvailable())
            {
                await _pageDialogService.DisplayAlertAsync("No Internet", Constants.NoNetworkAccess, "OK");
                return;
            }
            if (selectedItem != null && selectedItem is VesVisitWrapper)
            {
                bool isExporteddata = (selectedItem as VesVisitWrapper).Entity.IsExporteddata;
                if (isExporteddata)
                    return;
            }

            if (selectedItem != null && selectedItem is VesVisitWrapper)
            {
                bool isusbdatatransfer = (selectedItem as VesVisitWrapper).Entity.IsUsbdatatransfer;
                if (isusbdatatransfer)
                {
                    return;
                }
            }
            if (selectedItem != null && selectedItem is VesVisitWrapper)
            {
                var parameter = new NavigationParameters();
                parameter.Add(NavigationParams.VstId, (selectedItem as VesVisitWrapper).Entity.VstID);
                parameter.Add(NavigationParams.IsFromDashboardPage, true);

                var res = await NavigateAsync(PageLibrary.AddEditPlanInspectionPage, parameter, null, true);
            }
        }

        /// <summary>
        /// Opens the main section page for a visit without the exported or USB checks and without
        /// the IsFromDashboardPage flag that the edit path sends. Every non-Android platform, UWP
        /// included, gets the generic page.
        /// </summary>
        private async void ExecuteViewInspectionCommand(object selectedItem)
        {
            if (selectedItem != null && selectedItem is VesVisitWrapper)
            {
                var parameter = new NavigationParameters();
                parameter.Add(NavigationParams.VstId, (selectedItem as VesVisitWrapper).Entity.VstID);
                if (Device.RuntimePlatform == Xamarin.Essentials.DevicePlatform.Android.ToString())
                {
                    var res = await NavigateAsync(PageLibrary.MainSectionAndroidPage, parameter, null, true);
                }
                else
                {
                    var res = await NavigateAsync(PageLibrary.MainSectionPage, parameter, null, true);
                }
            }
        }

        /// <summary>
        /// Asks for confirmation, deletes the visit locally by VstID and reloads the dashboard. The
        /// prompt depends on IsDataSynced: unsynced data warns of permanent loss, while synced data
        /// warns that attachments are still pending. Exceptions are logged, and IsBusy is cleared
        /// after the try/catch either way.
        /// </summary>
        private async void ConfirmDeleteReport(object selectedReport)
        {
            IsBusy = true;
            try
            {
                if (selectedReport != null && selectedReport is VesVisitWrapper)
                {
                    VesVisitWrapper vesVisitwrapper = selectedReport as VesVisitWrapper;
                    string confirmMessage = !vesVisitwrapper.Entity.IsDataSynced ?
                                                "Inspection will be delete permanently and data will be lost. Are you sure you want to delete this inspection?" :
                                                "Attachment sync is pending. Are you sure you want to delete this inspection?";

                    bool confirm = await _pageDialogService.DisplayAlertAsync("Confirm", confirmMessage, "Yes", "No");

                    if (confirm)
                    {
                        bool Success = await _LocalInspectionService.DeleteInspectionReportById(vesVisitwrapper?.Entity.VstID);
                        if (Success)
                        {
                            await _pageDialogService.DisplayAlertAsync("Success", Constants.InspectionReportDeletedSuccessMessage, "OK");
                            // Initialize is awaited so the dashboard list no longer shows the
                            // deleted visit before IsBusy clears.
                            await Initialize();
                            IsBusy = false;
                        }
                        else
                        {
                            await _pageDialogService.DisplayAlertAsync("Failed", Constants.InspectionReportDeletedFailedMessage, "OK");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionService.Error(GetType().Name, ex);
            }
            IsBusy = false;
        }
    }
}
