using Inspection.Management.Models.DataAttributes;

namespace Inspection.Management.Model.Enums
{
    /// <summary>
    /// How a section is to be inspected; the key value is what VESInspectionSection.ConductInspection holds.
    /// M, ManadatoryInspection and ConductManditoryInspections are other names of Mandatory.
    /// </summary>
    public enum InspectionConductType
    {
        [EnumValueData(KeyValue = "M")] Mandatory,
        [EnumValueData(KeyValue = "M")] M,
        [EnumValueData(KeyValue = "M")] ManadatoryInspection,
        [EnumValueData(KeyValue = "M")] ConductManditoryInspections,
        [EnumValueData(KeyValue = "O")] Optional,
        [EnumValueData(KeyValue = "N")] NotRequired
    }
}
