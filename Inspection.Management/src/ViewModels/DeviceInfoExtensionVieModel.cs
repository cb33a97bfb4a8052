/*
 * Collects this device's inventory (storage, identifier, installed apps) through the EvraTo
 * DeviceInfoDetails library and uploads it to the server, at most once per configured number of
 * days. Initialize must run first. It loads three kinds of lookup rows, from the server when
 * online (caching them locally) or from the local store when offline. From those rows it derives
 * the device type id, the sync interval and the list of apps to look for, then builds
 * _DeviceDetails. GetDeviceDetails and SyncDeviceDetails both rely on that object. Two settings
 * carry state between runs: the server-assigned record id and the date of the last successful
 * upload.
 */
using Inspection.Management.Common;
using Inspection.Management.Data.LocalDBOEntities;
using Inspection.Management.Models;
using Inspection.Management.Model.Config;
using Inspection.Management.Services;
using Inspection.Management.Services.DependencyService;
using EvraTo.DeviceInfoDetails;
using Newtonsoft.Json;
using Prism.Navigation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using EvraTo.DeviceInfoDetails.Models;
using Inspection.Management.Model.Entities.Dbo;
using Inspection.Management.ViewModels.Base;
using Xamarin.Forms;
using System.Threading;

namespace Inspection.Management.ViewModels
{
    public class DeviceInfoExtensionVieModel : BaseViewModel, IDeviceDetailsSync
    {
        private ISettingService _SettingService;
        private EvraTo.DeviceInfoDetails.DeviceInfoDetails _DeviceDetails;
        private IServerConnectionService _ServerConnectionService;
        private ILocalInspectionService _LocalInspectionService;
        /// <summary>
        /// Assigned in Initialize from the DeviceType lookup matching this idiom; becomes null
        /// there when no row matches, because of the ?. access.
        /// </summary>
        private string devciceTypeId = "";
        /// <summary>
        /// Minimum whole days between uploads. When it is 0, an upload is skipped only if the last
        /// one was stored on the same day.
        /// </summary>
        private int syncDays = 0;
        /// <summary>
        /// InstalledMobileApp rows: Description holds the app name and LongDescription the package
        /// name, as read in GetDeviceDetails.
        /// </summary>
        private List<Lookup> applicationList = new List<Lookup>();

        public DeviceInfoExtensionVieModel(ISecurityService securityService
                                           , INavigationService navigationService
                                           , IExceptionService exceptionService
                                           , IServerConnectionService severConnectionService
                                           , IConnectivityService connectivityService
                                           , ISettingService settingService, ILocalInspectionService localInspectionService) :
            base(securityService, navigationService, exceptionService, connectivityService)
        {
            _SettingService = settingService;
            _ServerConnectionService = severConnectionService;
            _LocalInspectionService = localInspectionService;
        }

        public override async Task Initialize()
        {
            string InstalledMobileApplookupcode = "InstalledMobileApp";
            string DeviceTypelookupcode = "DeviceType";
            string ScanPcTimeSpanLongDesc = "ScanPcTimeSpan";

            List<string> lookupcodeordesc = new List<string>() { InstalledMobileApplookupcode, DeviceTypelookupcode, ScanPcTimeSpanLongDesc };
            List<Lookup> attributeLookupList;
            // Online, the fetched rows are used directly and also saved for later offline runs;
            // offline, the same three codes are read from that local copy.
            if (CommonFunctions.IsInternetAvailable())
            {
                attributeLookupList = await SecurityService.GetAttributeLookupList(lookupcodeordesc, GetCurrentCancellationToken());

                if (attributeLookupList != null && attributeLookupList.Any())
                {
                    int res = await _LocalInspectionService.SaveLookupList(attributeLookupList);
                }
            }
            else
            {
                attributeLookupList = await _LocalInspectionService.GetLookupListbyLookupCodeOrdesc(lookupcodeordesc);
            }
            if (attributeLookupList != null && attributeLookupList.Any())
            {
                // Picks the DeviceType row whose Description equals the Xamarin.Forms idiom name,
                // for example "Phone" or "Tablet".
                devciceTypeId = attributeLookupList.FirstOrDefault(x => x.LookupCode == DeviceTypelookupcode && x.Description == Device.Idiom.ToString())?.Identifier;

                // The interval row is matched on LongDescription rather than LookupCode, and its
                // Description holds the day count. A missing row gives a null string, which
                // Convert.ToInt32 turns into 0; non-numeric text would throw.
                syncDays = Convert.ToInt32(attributeLookupList.FirstOrDefault(x => x.LongDescription == ScanPcTimeSpanLongDesc)?.Description);
                applicationList = attributeLookupList.Where(x => x.LookupCode == InstalledMobileApplookupcode).ToList();
            }
            // Vessel id is null when no vessel details are loaded; device type id may be empty or
            // null as described above.
            _DeviceDetails = new EvraTo.DeviceInfoDetails.DeviceInfoDetails(_ServerConnectionService.VesselDetails?.VesselId, AppConfiguration.UserID, devciceTypeId);
        }

        /// <summary>
        /// Both lists are built from the same rows in the same order, so index i gives the name and
        /// package of one app.
        /// </summary>
        public async Task<PcInventoryDetails> GetDeviceDetails()
        {
            List<string> appnamelist = applicationList.Select(x => x.Description).ToList();
            List<string> packagenamelist = applicationList.Select(x => x.LongDescription).ToList();
            var data = await _DeviceDetails.GetDeviceDetails(appnamelist, packagenamelist);
            return data;
        }

        public async Task SyncDeviceDetails()
        {
            // Example: syncDays is 7 and the stored date is 3 days ago, so 3 <= 7 and the method
            // returns without uploading. If the stored text fails to parse, lastSyncedDate stays
            // DateTime.MinValue, the day count is huge, and the upload goes ahead.
            AppSetting LastSyncedDeviceDetailsSetting = await _SettingService.GetSetting("LastSyncedDeviceDetail");

            if (LastSyncedDeviceDetailsSetting != null && !string.IsNullOrWhiteSpace(LastSyncedDeviceDetailsSetting.SettingValue))
            {
                DateTime.TryParse(LastSyncedDeviceDetailsSetting.SettingValue, out DateTime lastSyncedDate);

                // TimeSpan.Days counts whole days only, so 7 days and 23 hours still counts as 7.
                if (DateTime.Now.Subtract(lastSyncedDate).Days <= syncDays)
                {
                    // no Sync required;
                    return;
                }
            }

            PcInventoryDetails mobileDetails = await GetDeviceDetails();

            // Once the server has assigned a record id, it is kept in this setting and attached to
            // every later upload.
            AppSetting deviceDetailsSetting = await _SettingService.GetSetting("DeviceDetailId");

            if (deviceDetailsSetting != null && !string.IsNullOrWhiteSpace(deviceDetailsSetting.SettingValue))
            {
                mobileDetails.PciId = deviceDetailsSetting.SettingValue;
            }

            PcInventoryDetails saveResponse = null;
            CancellationToken token = GetCurrentCancellationToken();
            try
            {
                string data = JsonConvert.SerializeObject(mobileDetails);
                // saveResponse is set only through the callback. If it stays null, including when
                // the empty catch swallows an exception, neither setting is written, so the next
                // call tries the upload again.
                await InvokeWebCallAsync(
                     async () => await SecurityService.SavePcInventoryDetails(mobileDetails, true, token),
                     (PcInventoryDetails response) => saveResponse = response);
            }
            catch (Exception)
            {
            }
            IsBusy = false;
            if (saveResponse != null)
            {
                // The record id is written only the first time; later successful saves keep the
                // stored id unchanged.
                if (deviceDetailsSetting == null || string.IsNullOrWhiteSpace(deviceDetailsSetting.SettingValue))
                {
                    if (deviceDetailsSetting == null)
                    {
                        deviceDetailsSetting = new Inspection.Management.Models.AppSetting();
                    }
                    deviceDetailsSetting.Settingname = "DeviceDetailId";
                    deviceDetailsSetting.SettingValue = saveResponse.PciId;

                    await _SettingService.AddUpdateSetting(deviceDetailsSetting);
                }

                if (LastSyncedDeviceDetailsSetting == null)
                {
                    LastSyncedDeviceDetailsSetting = new Inspection.Management.Models.AppSetting();
                }
                LastSyncedDeviceDetailsSetting.Settingname = "LastSyncedDeviceDetail";
                // Today is midnight of the current day, so the interval counts from the start of
                // the day. The text uses the current culture, matching the DateTime.TryParse that
                // reads it back.
                LastSyncedDeviceDetailsSetting.SettingValue = DateTime.Today.ToString();
                await _SettingService.AddUpdateSetting(LastSyncedDeviceDetailsSetting);
            }
        }
    }
}
