/*
 * Builds one PcInventoryDetails snapshot of the running mobile device. The constructor captures
 * the vessel, user and device-type ids. GetDeviceDetails then awaits the platform IDeviceDetails
 * service in turn for storage, identifier and app list, adds the Xamarin.Essentials DeviceInfo
 * values and returns the filled object to the caller. Nothing here sends the result anywhere.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using EvraTo.DeviceInfoDetails.DependencyService;
using EvraTo.DeviceInfoDetails.Models;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace EvraTo.DeviceInfoDetails
{
    public class DeviceInfoDetails
    {
        private string _vesselId;
        private string _userId;
        private string _deviceTypeId;

        public DeviceInfoDetails(string vesselId, string userId, string devicetypeId)
        {
            _vesselId = vesselId;
            _userId = userId;
            _deviceTypeId = devicetypeId;
        }
        public async Task<PcInventoryDetails> GetDeviceDetails(List<string> appNameList, List<string> pakageNameList)
        {
            PcInventoryDetails mobileDeviceDetails = new PcInventoryDetails();
            // Resolves whichever platform implementation is registered with Xamarin.Forms. The
            // awaits below need one to be present, because Get returns null otherwise.
            var deviceManager = Xamarin.Forms.DependencyService.Get<IDeviceDetails>();

            var remaining = await deviceManager.GetRemainingStorage();
            // Divides by 10^9 and rounds to two decimals, so a raw 64,000,000,000 becomes "64" and
            // 12,345,678,901 becomes "12.35". The text uses the current culture's decimal
            // separator.
            remaining = remaining / 1000000000.0;
            string RemainingStorageSpace = string.Format("{0}", Math.Round(remaining, 2));

            var total = await deviceManager.GetTotalStorage();
            total = total / 1000000000.0;
            string TotalStorage = string.Format("{0}", Math.Round(total, 2));

            var UniqueId = await deviceManager.GetUniqueId();

            //define device details
            mobileDeviceDetails.VesId = _vesselId;
            mobileDeviceDetails.Name = DeviceInfo.Name;
            mobileDeviceDetails.Manufact = DeviceInfo.Manufacturer;
            mobileDeviceDetails.Model = DeviceInfo.Model;
            mobileDeviceDetails.Os = DeviceInfo.Platform.ToString();
            mobileDeviceDetails.OsVers = DeviceInfo.Version.ToString();
            mobileDeviceDetails.GuId = UniqueId;
            // DateTime.Today has no time of day, so both stamps are local midnight of the audit
            // day.
            mobileDeviceDetails.AuditDate = DateTime.Today;
            mobileDeviceDetails.UpdatedOn = DateTime.Today;
            mobileDeviceDetails.UpdatedBy = _userId;
            mobileDeviceDetails.DeviceTypeId = _deviceTypeId;
            // Only one drive entry is produced, labelled Internal, and it holds the two formatted
            // storage figures.
            mobileDeviceDetails.DriveDetails = new List<PcInventoryDriveDetails>();
            PcInventoryDriveDetails storageDetails = new PcInventoryDriveDetails();
            storageDetails.DriveLetter = "Internal";
            storageDetails.Size = TotalStorage;
            storageDetails.FreeSpace = RemainingStorageSpace;
            storageDetails.Type = "Fixed";
            mobileDeviceDetails.DriveDetails.Add(storageDetails);
            var applist = await deviceManager.GetSoftwaresInstalled(appNameList, pakageNameList);
            mobileDeviceDetails.SoftwareDetails = new List<PcInventorySoftwareDetails>();
            // A null app list leaves SoftwareDetails empty rather than null. Each app maps its
            // name to ProductName and its package to Description.
            if (applist != null)
            {
                foreach (var app in applist)
                {
                    mobileDeviceDetails.SoftwareDetails.Add(new PcInventorySoftwareDetails()
                    {
                        ProductName = app.appName,
                        Description = app.packageName
                    });
                }
            }
            return mobileDeviceDetails;
        }
    }
}
