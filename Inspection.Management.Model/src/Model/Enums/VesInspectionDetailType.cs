using Inspection.Management.Models.DataAttributes;

namespace Inspection.Management.Model.Enums
{
    /// <summary>
    /// The kinds of detail rows of an inspected section; the key value is the detail type id
    /// (InspectionTemplateSectionDetails.IAL_ID_Type, VESInspectionSectionDetails.Type), the ids the local
    /// database's completion queries name: GLAS00000006 questions, GLAS00000007 photographs.
    /// </summary>
    public enum VesInspectionDetailType
    {
        [EnumValueData(KeyValue = "GLAS00000006")] Question,
        [EnumValueData(KeyValue = "GLAS00000006")] QuestionAnswer,
        [EnumValueData(KeyValue = "GLAS00000007")] Image,
        [EnumValueData(KeyValue = "GLAS00000007")] Photographs,
        [EnumValueData(KeyValue = "S")] SystemArea
    }
}
