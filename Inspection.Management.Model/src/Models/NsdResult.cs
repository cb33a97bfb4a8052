/*
 * Holds a found service's address, port, name and type, with a failure category that is null when
 * none is set.
 */
namespace Inspection.Management.Models
{
    public class NsdResult
    {
        public string IpAddress { get; set; }
        public string ServiceName { get; set; }
        public NsdFailureCateogry? FailureCategory { get; set; }
        public int Port { get; set; }
        public string ServiceType { get; set; }
    }
}
