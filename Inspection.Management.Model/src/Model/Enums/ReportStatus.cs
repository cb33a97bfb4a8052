using Inspection.Management.Models.DataAttributes;

namespace Inspection.Management.Model.Enums
{
    /// <summary>
    /// The states of an inspection report; the key value is what VesVisit.ReportStatus holds.
    /// A new plan is saved Pending, which is Planned; every dashboard load turns Planned into Ongoing before it
    /// lists visits, so Fresh (the iPhone/iPad dashboard's list) and Plan (the planned-inspection list) are
    /// other names of Ongoing; Complete is another name of Completed.
    /// </summary>
    public enum ReportStatus
    {
        [EnumValueData(KeyValue = "Planned")] Planned,
        [EnumValueData(KeyValue = "Ongoing")] Plan,
        [EnumValueData(KeyValue = "Ongoing")] Fresh,
        [EnumValueData(KeyValue = "Ongoing")] Ongoing,
        [EnumValueData(KeyValue = "Planned")] Pending,
        [EnumValueData(KeyValue = "Completed")] Completed,
        [EnumValueData(KeyValue = "Completed")] Complete,
        [EnumValueData(KeyValue = "Submitted")] Submitted,
        [EnumValueData(KeyValue = "Syncd")] Syncd
    }
}
