using Inspection.Management.Models.DataAttributes;

namespace Inspection.Management.Model.Enums
{
    /// <summary>
    /// The lookup codes of position activity types the server is asked for.
    /// </summary>
    public enum PosActivityTypeLookupCode
    {
        [EnumValueData(KeyValue = "ACTIVITY")] Activity
    }
}
