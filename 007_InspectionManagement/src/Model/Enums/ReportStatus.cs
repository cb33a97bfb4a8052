using Inspection.Management.Models.DataAttributes;

namespace Inspection.Management.Model.Enums
{
    /// <summary>
    /// The states of an inspection report; the key value is what VesVisit.ReportStatus holds.
    /// Fresh and Plan are other names of Planned, Complete of Completed.
    /// </summary>
    public enum ReportStatus
    {
        [EnumValueData(KeyValue = "Planned")] Planned,
        [EnumValueData(KeyValue = "Planned")] Plan,
        [EnumValueData(KeyValue = "Planned")] Fresh,
        [EnumValueData(KeyValue = "Ongoing")] Ongoing,
        [EnumValueData(KeyValue = "Pending")] Pending,
        [EnumValueData(KeyValue = "Completed")] Completed,
        [EnumValueData(KeyValue = "Completed")] Complete,
        [EnumValueData(KeyValue = "Submitted")] Submitted,
        [EnumValueData(KeyValue = "Syncd")] Syncd
    }
}
