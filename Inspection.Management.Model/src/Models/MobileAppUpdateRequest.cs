/*
 * AppId is a property, while TargetedOs and CurrentClientVersion are public fields.
 */
namespace Inspection.Management.Models
{
    public class MobileAppUpdateRequest
    {
        public string AppId { get; set; }
        public string TargetedOs;
        public string CurrentClientVersion;
    }
}
