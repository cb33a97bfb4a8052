/*
 * Loads the inspection dashboard and handles its row actions. Initialize runs a one-time rewrite
 * of the document port setting and promotes planned local inspections to ongoing. When online, it
 * then runs an update check, a role lookup, an app-access check and a server sync-status
 * reconciliation, and finally rebuilds the ongoing-inspection list from the local store, filtered
 * by the customer id claim in the session token. The remaining methods build the per-row action
 * menu from the selected visit's sync and export flags, navigate to edit or view pages, and delete
 * a report, which reruns Initialize to refresh the list. The selected wrapper in
 * _SelectedVesVisitWrapper and the AppConfiguration flags are shared across these calls.
 */
using Inspection.Management.Common;
using Inspection.Management.Data.LocalDBOEntities;
using Inspection.Management.Model.Config;
using Inspection.Management.Model.Entities.API_Contacts;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.Model.Entities.Shared;
using Inspection.Management.Model.Enums;
using Inspection.Management.Models;
using Inspection.Management.Models.Entities.Dbo;
using Inspection.Management.Models.Entities.Wrappers;
using Inspection.Management.Models.Helper;
using Inspection.Management.Resources;
using Inspection.Management.Services;
using Inspection.Management.Services.DependencyService;
using Inspection.Management.ViewModels.Base;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using Prism.Navigation;
using Prism.Services;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using static Inspection.Management.Common.Constants;

namespace Inspection.Management.ViewModels
{
    public partial class DashboardUwpViewModel : BaseViewModel
    {
        #region Functions
        /// <summary>
        /// Steps run in a fixed order: settings, status promotion, online checks, reconciliation,
        /// then the local reads, so the list reflects every earlier change. Any exception outside
        /// the reconciliation block aborts the remaining steps, is logged, and IsBusy is cleared in
        /// the catch.
        /// </summary>
        public override async Task Initialize()
        {
            try
            {

                IsBusy = true;
                // The presence of the "DocumentServicePortUpdated" marker setting means the port
                // was already rewritten, so this block is skipped on every later run.
                var DocumentPortUpdatedSetting = await _SettingService.GetSetting("DocumentServicePortUpdated");
                if (DocumentPortUpdatedSetting == null)
                {
                    string NewDocumentPortNumber = "31348";
                    var DocumentSetting = await _SettingService.GetSetting("DocumentServicePort");
                    // The existing port setting is overwritten in place; when none exists, a new
                    // one is added with the same value.
                    if (DocumentSetting != null)
                    {
                        DocumentSetting.SettingValue = NewDocumentPortNumber;
                        await _SettingService.UpdateSetting(DocumentSetting);
                    }
                    else
                    {
                        DocumentSetting = new AppSetting();
                        DocumentSetting.Settingname = "DocumentServicePort";
                        DocumentSetting.SettingValue = NewDocumentPortNumber;
                        await _SettingService.AddSetting(DocumentSetting);
                    }

                    // The marker is written only after the port write succeeds, so a failed port
                    // write leaves no marker and the block runs again on the next Initialize.
                    DocumentSetting = new AppSetting();
                    DocumentSetting.Settingname = "DocumentServicePortUpdated";
                    DocumentSetting.SettingValue = true.ToString();
                    await _SettingService.AddSetting(DocumentSetting);
                }
                // This runs before the counts and lists are read below, so promoted visits already
                // appear in the ongoing list.
                await _LocalInspectionService.UpdateStatusPlannedToOngoing();

                if (CommonFunctions.IsInternetAvailable())
                {
                    // The update check runs on UWP, or on Android only for non-office users, and
                    // only while neither IsAppUpdated nor IsUpdateChecked is set. CheckForUpdate
                    // sets IsUpdateChecked itself, so this runs at most once per configuration
                    // state.
                    if ((Device.RuntimePlatform == Device.UWP || (Device.RuntimePlatform == Device.Android && !AppConfiguration.IsOfficeUser)) && !AppConfiguration.IsAppUpdated && !AppConfiguration.IsUpdateChecked)
                    {
                        // The response callback is empty; the call is made for CheckForUpdate's
                        // effects on the popup state and the AppConfiguration flags.
                        await InvokeWebCallAsync<bool>(async () =>
                        {
                            await CheckForUpdate();
                            return true;
                        }, response =>
                        {

                        }, null);
                    }

                    // Roles are fetched only when no primary role is cached on SecurityService.
                    if (SecurityService.UserPrimaryRole == null)
                    {
                        await InvokeWebCallAsync<bool>(async () =>
                        {
                            List<UserRole> userRole = null;
                            await InvokeWebCallAsync<List<UserRole>>(async () => await SecurityService.GetUserRoles(GetCurrentCancellationToken()), response =>
                            {
                                userRole = response;
                            });
                            // Success is judged by SecurityService.UserRoles, not by the list
                            // returned into userRole. When that property is still null, the
                            // exception ends the outer call before SaveUserPrimaryRoleId runs.
                            if (SecurityService.UserRoles == null)
                            {
                                throw new Exception(Constants.UserDetailsOrRoleNotMapped);
                            }
                            SaveUserPrimaryRoleId();

                            return true;
                        }, response =>
                        {
                        }, null);
                    }

                    // The access check applies only to office users and runs once, guarded by
                    // IsOmniAppAccessChecked.
                    if (AppConfiguration.IsOfficeUser && !AppConfiguration.IsOmniAppAccessChecked)
                    {
                        await InvokeWebCallAsync<bool>(async () =>
                        {
                            var hasAccess = await SecurityService.CheckUserAppAccessFromOmni(new LoginResponse() { AccessToken = SecurityService.Token }, GetCurrentCancellationToken());
                            // The flag is set before the result is examined, so a user who is
                            // granted or refused access is not checked again while the flag stays
                            // set.
                            AppConfiguration.IsOmniAppAccessChecked = true;
                            if (!hasAccess)
                            {
                                await SecurityService.EndSession();
                                await _pageDialogService.DisplayAlertAsync("", Constants.NoAppAccess, "Ok");
                                await NavigateAsync("app:///NavigationPage/" + PageLibrary.LoginPage);
                            }
                            return hasAccess;
                        }, response =>
                        {
                        }, null);
                    }
                }
                // Reconciles local visit state with the server. Failures here are caught
                // separately, so they do not stop the dashboard list from loading.
                if (CommonFunctions.IsInternetAvailable())
                {
                    List<InpectionSynedDetails> syncedInpectionList = null;
                    try
                    {
                        List<InpectionSynedDetails> request = await _LocalInspectionService.GetOngoingInspecSyncedCheckRequest();
                        string strdata = JsonConvert.SerializeObject(request);
                        // The server is queried only when the local service returns at least one
                        // ongoing visit to check.
                        if (request != null && request.Any())
                        {
                            CancellationToken token = GetCurrentCancellationToken();
                            await InvokeWebCallAsync<List<InpectionSynedDetails>>(async () =>
                            {
                                return await _ServerConnectionService.GetSyncedInspectionsWithDocCheck(token, request);
                            }, response =>
                            {
                                syncedInpectionList = response;
                            }, null, true, false, true, true);
                            if (syncedInpectionList != null && syncedInpectionList.Any())
                            {

                                foreach (var syncedInspetion in syncedInpectionList)
                                {
                                    // A local visit is marked synced only when the server reports
                                    // the visit synced and it either has no document or its
                                    // document is also synced. For example, IsVesVisitSynced true,
                                    // IsDocAvailable true and IsDocSynced false leaves the visit
                                    // unchanged.
                                    if (syncedInspetion.IsVesVisitSynced && (!syncedInspetion.IsDocAvailable || syncedInspetion.IsDocSynced))
                                    {

                                        // The local visit is reloaded by VstId, and its status and
                                        // sync flags are updated before it is saved back.
                                        VesVisit vstreportdeleted = await _LocalInspectionService.GetVesVisitDetails(syncedInspetion.VstId, false);
                                        vstreportdeleted.ReportStatus = ReportStatus.Syncd.GetEnumKeyValue();
                                        vstreportdeleted.IsDataDocSyncfromotherdata = true;
                                        vstreportdeleted.IsDataSynced = true;
                                        await _LocalInspectionService.SaveVesselVisit(vstreportdeleted);
                                    }
                                }

                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ExceptionService.Error(GetType().Name, ex, true);
                    }
                }
                // The completed-report count is read after the status changes above, so it
                // includes anything they altered.
                int vesVisitCount = await _LocalInspectionService.GetCompletedReportCount();
                VesVisitCount = vesVisitCount;
                List<Vessel> vesVisits = await _LocalInspectionService.GetOngoingAndUpcomingVesVisitDetails();

                // Ensures the collection exists before Clear, so the count at the end works even
                // when no vessels are returned.
                if (OngoingInspection == null)
                {
                    OngoingInspection = new ObservableCollection<VesVisitWrapper>();
                }
                OngoingInspection.Clear();

                if (vesVisits != null && vesVisits.Any())
                {

                    // A fresh collection replaces the cleared one, so bound views receive a new
                    // instance whenever there is data.
                    OngoingInspection = new ObservableCollection<VesVisitWrapper>();
                    // The customer id is decoded once and reused for every vessel in the loop.
                    string customerIDFromToken = GetCustomerIdFromToken(SecurityService.Token);
                    foreach (Vessel vessel in vesVisits)
                    {
                        var vesvstids = new List<string>();
                        if (vessel.VesVisits.Any())
                        {
                            vesvstids.AddRange(vessel.VesVisits.Select(x => x.VstID));
                        }

                        // A visit qualifies when its status is Ongoing and either it has no
                        // CustomerId and the token's id is "1", or its CustomerId equals the
                        // token's id. For example, with a token id of "7", a visit with CustomerId
                        // "7" is listed and one with a null CustomerId is not.
                        if (vessel.VesVisits != null && vessel.VesVisits.Any(x => (x.ReportStatus == ReportStatus.Ongoing.GetEnumKeyValue() && ((x.CustomerId == null && customerIDFromToken == "1") || (x.CustomerId != null && x.CustomerId == customerIDFromToken))))) //Ongoing Inspection
                        {
                            foreach (var item in vessel.VesVisits.Where(x => (x.ReportStatus == ReportStatus.Ongoing.GetEnumKeyValue() && ((x.CustomerId == null && customerIDFromToken == "1") || (x.CustomerId != null && x.CustomerId == customerIDFromToken)))).ToList())
                            {
                                // The completion level is fetched per visit before wrapping, so
                                // each row shows its own progress.
                                item.CompletionLevel = await _LocalInspectionService.GetVeselInspectioncompletionlevel(item.VstID);
                                OngoingInspection.Add(new VesVisitWrapper(item) { VesselName = vessel.Name });

                                // IsDataSyncActivate is the flag SetOngoingActionMenuItems checks
                                // before offering "Sync Data".
                                item.IsDataSyncActivate = true;
                            }
                        }
                    }
                }
                // The count comes from the rebuilt collection and is 0 when nothing qualified.
                OngoingInspectionCount = OngoingInspection.Count();
                IsBusy = false;
            }
            catch (Exception ex)
            {
                IsBusy = false;
                ExceptionService.Error(GetType().Name, ex, true);
            }

        }

        /// <summary>
        /// ReadToken decodes the token without validating it, and the claims are then scanned for a
        /// type equal to "CustomerId" ignoring case. The last matching claim wins, and the result
        /// is an empty string when none matches. For example, a payload containing
        /// "customerid":"42" returns "42".
        /// </summary>
        public string GetCustomerIdFromToken(string omniToken)
        {
            string customerId = "";
            var handler = new JwtSecurityTokenHandler();
            SecurityToken jwtSecurityToken = handler.ReadToken(omniToken);

            JwtSecurityToken jwtToken = jwtSecurityToken as JwtSecurityToken;

            foreach (var claim in jwtToken.Claims.Where(x => x.Type.ToLower() == "CustomerId".ToLower()))
            {
                customerId = claim.Value;
            }

            return customerId;
        }

        /// <summary>
        /// A new non-null selection closes the overlay first, then invokes the item's
        /// ActionSelected with the wrapper stored by ExecuteShowActionsCommand. Nothing runs unless
        /// SetProperty reports a change.
        /// </summary>
        public OverlayActionItem SelectedOngoingAction
        {
            get { return _SelectedOngoingAction; }
            set
            {
                if (SetProperty(ref _SelectedOngoingAction, value, nameof(SelectedOngoingAction)))
                {
                    if (SelectedOngoingAction != null)
                    {
                        CloseOverlayPopup();
                        SelectedOngoingAction.ActionSelected?.Invoke(_SelectedVesVisitWrapper);
                    }
                }
            }
        }


        private void CloseOverlayPopup()
        {
            IsActionOverlayOpen = false;
        }

        /// <summary>
        /// A null context keeps the previously stored wrapper. The menu is rebuilt before the open
        /// flags are set, so the overlay shows the current items.
        /// </summary>
        private async void ExecuteShowActionsCommand(object selectedContext)
        {
            if (selectedContext != null)
            {
                _SelectedVesVisitWrapper = selectedContext as VesVisitWrapper;
            }

            SetOngoingActionMenuItems();
            // Android and iOS show the shared overlay; other platforms open the row's own popup
            // through IsMenuPopupOpen instead.
            if (Device.RuntimePlatform == Device.Android || Device.RuntimePlatform == Device.iOS)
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
        /// Items are built only on Android and iOS; on other platforms the list is left empty after
        /// Clear.
        /// </summary>
        private void SetOngoingActionMenuItems()
        {
            if (OngoingActionList == null)
            {
                OngoingActionList = new ObservableCollection<OverlayActionItem>();
            }

            OngoingActionList.Clear();
            if (Device.RuntimePlatform == Device.Android || Device.RuntimePlatform == Device.iOS)
            {
                if (OngoingActionList != null && _SelectedVesVisitWrapper != null)
                {
                    var vesitwrapper = _SelectedVesVisitWrapper.Entity;
                    // "Sync Data" is offered only while sync is activated, the data is unsynced
                    // and the visit was not exported.
                    if (vesitwrapper.IsDataSyncActivate && !vesitwrapper.IsDataSynced && !vesitwrapper.IsExporteddata)
                    {
                        OngoingActionList.Add(new OverlayActionItem()
                        {
                            Name = "Sync Data",
                            Description = "Syncs the Data to server over network",
                            IconName = IconResources.Sync,
                            ActionSelected = ExecuteSyncDataCommand
                        });
                    }

                    // Document sync is offered only after data sync. For example, IsDataSynced
                    // true, IsDocumentSynced false and not exported gives "Sync Document(s)" and
                    // "Download Findings".
                    if (vesitwrapper.IsDataSynced && !vesitwrapper.IsDocumentSynced && !vesitwrapper.IsExporteddata)
                    {
                        OngoingActionList.Add(new OverlayActionItem()
                        {
                            Name = "Sync Document(s)",
                            Description = "Syncs the document(s) to server over network",
                            IconName = IconResources.Sync_Document,
                            ActionSelected = ExecuteSyncDocumentCommand
                        });
                    }

                    // Import and export are available only while the data has not been synced.
                    if (!vesitwrapper.IsDataSynced)
                    {
                        OngoingActionList.Add(new OverlayActionItem()
                        {
                            Name = "Import Inspection",
                            Description = "Imports inspection from a file",
                            IconName = IconResources.IC_Import,
                            ActionSelected = ExecuteImportInspectionCommand
                        });
                    }

                    if (!vesitwrapper.IsDataSynced)
                    {
                        OngoingActionList.Add(new OverlayActionItem()
                        {
                            Name = "Export Inspection",
                            Description = "Exports inspection to file",
                            IconName = IconResources.IC_Export,
                            ActionSelected = ExecuteExportInspectionCommand
                        });
                    }

                    // Findings download is offered for every visit that was not exported, whatever
                    // its sync state.
                    if (!vesitwrapper.IsExporteddata)
                    {
                        OngoingActionList.Add(new OverlayActionItem()
                        {
                            Name = "Download Findings",
                            Description = "Download findings Report",
                            IconName = IconResources.IC_Download_Blue,
                            ActionSelected = ExecuteDownloadReportCommand
                        });
                    }

                }

            }

        }

        /// <summary>
        /// Asks the server for update details and either marks the app current or fills
        /// AppUpdateDetails and opens the update popup. Android and UWP are the only platforms that
        /// run it.
        /// </summary>
        private async Task CheckForUpdate()
        {
            if (Device.RuntimePlatform == Device.Android || Device.RuntimePlatform == Device.UWP)
            {
                string appversion = _DeviceInformation.GetDeviceDetails().AppDisplayVersion;
                // IsUpdateChecked is tested again here, so a repeated call only sends the message
                // below.
                if (!string.IsNullOrWhiteSpace(appversion) && !AppConfiguration.IsUpdateChecked)
                {
                    // The display-version prefix is stripped so that System.Version can parse the
                    // rest. In QA or Release, "v-u.2.1.0" becomes "2.1.0"; in other
                    // configurations, "v.2.1.0" becomes "2.1.0".
                    if (AppConfiguration.configType == ConfigurationType.QA || AppConfiguration.configType == ConfigurationType.Release)
                    {
                        appversion = appversion.Replace("v-u.", "");
                        appversion = appversion.Replace("v-d.", "");
                    }
                    else
                    {
                        appversion = appversion.Replace("v.", "");
                    }
                    // The same package id constant is passed on Android and on UWP.
                    List<AppUpdateDetails> appUpdateDetails = await _ServerConnectionService.CheckForUpdatebyAppId(appversion, Constants.UWPAppPkId, GetCurrentCancellationToken());
                    AppUpdateDetails = new ObservableCollection<AppUpdateDetails>();
                    if (appUpdateDetails != null && appUpdateDetails.Any())
                    {
                        // Versions are ordered numerically through Version rather than as strings,
                        // so "1.10.0" ranks above "1.9.0".
                        var latestAppDetails = appUpdateDetails.OrderByDescending(x => new Version(x.AppVersionNumber)).FirstOrDefault();
                        var serverVersion = new Version(latestAppDetails.AppVersionNumber);
                        var localVersion = new Version(appversion);
                        int compareResult = serverVersion.CompareTo(localVersion);


                        // An equal or lower server version marks the app as updated. For example,
                        // server 2.1.0 against local 2.1.0 gives 0.
                        if (compareResult == 0)//server and local equal no update
                        {
                            AppConfiguration.IsAppUpdated = true;
                        }
                        else if (compareResult == -1)//server is less no updates
                        {
                            AppConfiguration.IsAppUpdated = true;
                        }
                        else
                        {
                            // Any other result, such as server 2.2.0 against local 2.1.0, lists
                            // every returned version newest first and opens the popup, leaving
                            // IsAppUpdated false.
                            var versionList = appUpdateDetails.OrderByDescending(x => new Version(x.AppVersionNumber)).ToList();
                            foreach (var item in versionList)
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
                        // An empty or null server reply is treated as no update available.
                        AppConfiguration.IsAppUpdated = true;
                    }
                    // Set on every outcome that reaches this point, so Initialize does not start
                    // another check.
                    AppConfiguration.IsUpdateChecked = true;
                }
                // The message is sent on every Android or UWP call, including calls where the
                // check itself was skipped.
                MessagingCenter.Send<DashboardUwpViewModel, bool>(this, Common.MessagingTokens.CheckUpdateAppToken, true);
            }
        }

        /// <summary>
        /// Exported visits and visits flagged for USB transfer are ignored: the method returns
        /// without navigating.
        /// </summary>
        private async void ExecuteOngoingEditInspectionCommand(object selectedItem)
        {
            IsBusy = true;
            if (selectedItem != null && selectedItem is VesVisitWrapper)
            {
                bool selectisExporteddata = (selectedItem as VesVisitWrapper).Entity.IsExporteddata;
                if (selectisExporteddata)
                {
                    IsBusy = false;
                    return;
                }
            }


            if (selectedItem != null && selectedItem is VesVisitWrapper)
            {
                bool selectisUsbdatatransferuwptoios = (selectedItem as VesVisitWrapper).Entity.IsUsbdatatransferuwptoios;
                if (selectisUsbdatatransferuwptoios)
                {
                    IsBusy = false;
                    return;
                }
            }


            IsBusy = false;
            if (selectedItem != null && selectedItem is VesVisitWrapper)
            {
                var parameter = new NavigationParameters();
                parameter.Add(NavigationParams.VstId, (selectedItem as VesVisitWrapper).Entity.VstID);
                parameter.Add(NavigationParams.IsFromDashboardPage, true);
                // The edit page receives the visit id plus IsFromDashboardPage, which the view
                // command does not send.
                var res = await NavigateAsync(PageLibrary.MainSectionUWPPage, parameter);

            }

        }

        /// <summary>
        /// Editing an upcoming visit requires a connection and shows an alert otherwise. Exported
        /// and USB-transferred visits are skipped in the same way as for ongoing edits.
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
                bool selectisExporteddata = (selectedItem as VesVisitWrapper).Entity.IsExporteddata;
                if (selectisExporteddata)
                    return;
            }


            if (selectedItem != null && selectedItem is VesVisitWrapper)
            {
                bool selectisUsbdatatransferuwptoios = (selectedItem as VesVisitWrapper).Entity.IsUsbdatatransferuwptoios;
                if (selectisUsbdatatransferuwptoios)
                {
                    return;
                }
            }

            if (selectedItem != null && selectedItem is VesVisitWrapper)
            {
                var parameter = new NavigationParameters();
                parameter.Add(NavigationParams.VstId, (selectedItem as VesVisitWrapper).Entity.VstID);
                parameter.Add(NavigationParams.IsFromDashboardPage, true);
                var res = await NavigateAsync(PageLibrary.AddEditPlanInspectionPage, parameter);
            }
        }

        /// <summary>
        /// Opens the same page as the ongoing edit, but without the IsFromDashboardPage parameter
        /// and without the export or transfer checks.
        /// </summary>
        private async void ExecuteViewInspectionCommand(object selectedItem)
        {

            if (selectedItem != null && selectedItem is VesVisitWrapper)
            {

                var parameter = new NavigationParameters();
                parameter.Add(NavigationParams.VstId, (selectedItem as VesVisitWrapper).Entity.VstID);
                var res = await NavigateAsync(PageLibrary.MainSectionUWPPage, parameter);

            }
        }

        private async void ConfirmDeleteReport(object selectedReport)
        {
            IsBusy = true;
            try
            {
                if (selectedReport != null && selectedReport is VesVisitWrapper)
                {
                    VesVisitWrapper vesVisitwrapper = (selectedReport as VesVisitWrapper);

                    // The warning wording depends on IsDataSynced: a synced visit is described as
                    // having pending attachments, and an unsynced one as losing its data.
                    string confirmMessage = vesVisitwrapper.Entity.IsDataSynced ? "Attachment sync is pending. Are you sure you want to delete this inspection?" : "Inspection will be delete permanently and data will be lost. Are you sure you want to delete this inspection?";
                    bool confirm = await _pageDialogService.DisplayAlertAsync("Confirm", confirmMessage, "Yes", "No");
                    if (confirm)
                    {
                        bool Success = await _LocalInspectionService.DeleteInspectionReportById(vesVisitwrapper?.Entity.VstID);
                        if (Success)
                        {
                            await _pageDialogService.DisplayAlertAsync("Success", Constants.InspectionReportDeletedSuccessMessage, "OK");
                            // Initialize reloads the list and counts after a successful delete; it
                            // manages IsBusy itself.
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
                ExceptionService.Error(GetType().Name, ex, true);
            }
            // Clears IsBusy on every path, including a declined confirmation, a failed delete and
            // a logged exception.
            IsBusy = false;
        }

        #endregion
    }
}
