namespace EvraTo.DeviceInfoDetails.Models
{
    /// <summary>
    /// A storage drive of the device; sizes are in GB.
    /// </summary>
    public class PcInventoryDriveDetails
    {
        public string DriveLetter { get; set; }
        public string Size { get; set; }
        public string FreeSpace { get; set; }
        public string Type { get; set; }
    }
}
