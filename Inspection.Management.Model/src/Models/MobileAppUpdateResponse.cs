/*
 * Holds an update-check reply: availability, a mandatory flag, the new version, a download link
 * and whether the current version is incompatible.
 */
namespace Inspection.Management.Models
{
    public class MobileAppUpdateResponse
    {
        public string DownloadUrl { get; set; }
        public bool IsMandatoryUpdate { get; set; }
        public bool IsAppUpdateAvailable { get; set; }
        public string AvailableUpdateVersion { get; set; }
        public bool IsCurrentAppVersionInCompatible { get; set; }
    }
}
