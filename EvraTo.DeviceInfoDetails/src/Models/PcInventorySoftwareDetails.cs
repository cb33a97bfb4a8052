namespace EvraTo.DeviceInfoDetails.Models
{
    /// <summary>
    /// An app installed on the device.
    /// </summary>
    public class PcInventorySoftwareDetails
    {
        public string ProductName { get; set; }
        public string Description { get; set; }
    }
}
