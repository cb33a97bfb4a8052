/*
 * Supplies the values for a device information screen. Fixed facts such as name, model and
 * platform are read directly from Xamarin.Essentials DeviceInfo. Storage figures, the unique id
 * and the installed apps come from a private DeviceInfoExtensionVieModel. The last upload date
 * comes from the "LastSyncedDeviceDetail" setting that the helper writes. Initialize does all of
 * the loading on a thread-pool task, and each settable property raises change notification through
 * SetProperty.
 */
using Inspection.Management.Data.LocalDBOEntities;
using Inspection.Management.Model.Config;
using Inspection.Management.Model.Entities.Shared;
using Inspection.Management.Models;
using Inspection.Management.Services;
using Inspection.Management.Services.DependencyService;
using Inspection.Management.ViewModels.Base;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using EvraTo.DeviceInfoDetails.Models;
using Xamarin.Essentials;

namespace Inspection.Management.ViewModels
{
    public class DeviceInfoViewModel : BaseViewModel
    {
        /// <summary>
        /// Built in the constructor from the same services this view model receives, rather than
        /// being resolved from the container.
        /// </summary>
        private readonly DeviceInfoExtensionVieModel _deviceDetails;
        private IServerConnectionService _ServerConnectionService;
        private IPageDialogService _pageDialogService;
        private ISettingService _settingService;
        private DateTime? _LastSyncedDate;
        private string _TotalStorage;
        private string _RemainingStorageSpace;
        private string _UniqueId;
        private List<InstalledApps> _InsalledAppsList;

        public DateTime? LastSyncedDate
        {
            get => _LastSyncedDate;
            set => SetProperty(ref _LastSyncedDate, value);
        }

        /// <summary>
        /// Sync details are shown only to users who are not office users.
        /// </summary>
        public bool IsSyncDetailsVisible { get => !AppConfiguration.IsOfficeUser; }

        public string DeviceName => DeviceInfo.Name;

        public string Manufacturer => DeviceInfo.Manufacturer;

        public string Model => DeviceInfo.Model;

        public string Platform => DeviceInfo.Platform.ToString();

        public string Version => DeviceInfo.Version.ToString();

        public string Idiom => DeviceInfo.Idiom.ToString();

        public string TotalStorage
        {
            get => _TotalStorage;
            set => SetProperty(ref _TotalStorage, value);
        }
        public string RemainingStorageSpace
        {
            get => _RemainingStorageSpace;
            set => SetProperty(ref _RemainingStorageSpace, value);
        }

        public string UniqueId
        {
            get => _UniqueId;
            set => SetProperty(ref _UniqueId, value);
        }
        public List<InstalledApps> InsalledAppsList
        {
            get => _InsalledAppsList;
            set => SetProperty(ref _InsalledAppsList, value);
        }
        /// <summary>
        /// Raw numbers from the first reported drive; the matching display strings are TotalStorage
        /// and RemainingStorageSpace.
        /// </summary>
        private double remaining = 0;
        private double total = 0;

        public DeviceInfoViewModel(ISecurityService securityService
            , INavigationService navigationService
            , IExceptionService exceptionService
            , IConnectivityService connectivityService
            , IServerConnectionService serverConnectionService
            , IPageDialogService pageDialogService
            , ISettingService settingService
            , ILocalInspectionService localInspectionService
            , string title = null
            , Action onInitiaizeCompleted = null)
            : base(securityService, navigationService, exceptionService, connectivityService, title, onInitiaizeCompleted)
        {
            _ServerConnectionService = serverConnectionService;

            _pageDialogService = pageDialogService;

            _settingService = settingService;

            if (_deviceDetails == null)
            {
                _deviceDetails = new DeviceInfoExtensionVieModel(securityService, navigationService, exceptionService, serverConnectionService, connectivityService, settingService, localInspectionService);
            }
        }

        public override async Task Initialize()
        {
            // Task.Run moves the settings read and the device scan off the calling thread, so the
            // property setters below run on a thread-pool thread.
            await Task.Run(async () =>
            {
                AppSetting LastSynceddeviceDetailsSetting = await _settingService.GetSetting("LastSyncedDeviceDetail");
                if (LastSynceddeviceDetailsSetting != null && !string.IsNullOrWhiteSpace(LastSynceddeviceDetailsSetting.SettingValue))
                {
                    if (DateTime.TryParse(LastSynceddeviceDetailsSetting.SettingValue, out DateTime lastsynced))
                    {
                        // A parsed value equal to default(DateTime) is ignored, so LastSyncedDate
                        // stays null instead of showing the minimum date.
                        if (default(DateTime) != lastsynced)
                        {
                            LastSyncedDate = lastsynced;
                        }
                    }
                }

                if (_deviceDetails != null)
                {
                    // The helper must be initialized before GetDeviceDetails, because that is
                    // where its lookup data and device reader are created.
                    await _deviceDetails.Initialize();
                    PcInventoryDetails deviceDetails = await _deviceDetails.GetDeviceDetails();
                    // Only the first drive entry is used. Its value is shown unchanged with a "
                    // GB" suffix, so 12.5 becomes "12.5 GB".
                    remaining = Convert.ToDouble(deviceDetails.DriveDetails.FirstOrDefault().FreeSpace);
                    RemainingStorageSpace = string.Format("{0} GB", remaining);
                    total = Convert.ToDouble(deviceDetails.DriveDetails.FirstOrDefault().Size);
                    TotalStorage = string.Format("{0} GB", total);
                    UniqueId = deviceDetails.GuId;
                    // ProductName becomes the app name and Description the package name; when
                    // SoftwareDetails is null, the list is set to null.
                    InsalledAppsList = deviceDetails.SoftwareDetails?.Select(x => new InstalledApps() { appName = x.ProductName, packageName = x.Description }).ToList();
                }
            });

        }
    }
}
