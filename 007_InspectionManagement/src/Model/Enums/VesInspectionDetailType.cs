using Inspection.Management.Models.DataAttributes;

namespace Inspection.Management.Model.Enums
{
    /// <summary>
    /// The kinds of detail rows of an inspected section; the key value is VESInspectionSectionDetails.Type.
    /// </summary>
    public enum VesInspectionDetailType
    {
        [EnumValueData(KeyValue = "Q")] Question,
        [EnumValueData(KeyValue = "Q")] QuestionAnswer,
        [EnumValueData(KeyValue = "I")] Image,
        [EnumValueData(KeyValue = "I")] Photographs,
        [EnumValueData(KeyValue = "S")] SystemArea
    }
}
