using Inspection.Management.Models.DataAttributes;

namespace Inspection.Management.Model.Enums
{
    /// <summary>
    /// The kinds of answer a question takes; the key value is the question type id of the template.
    /// YesOrNo is another name of YesNo.
    /// </summary>
    public enum QuestionAnswerType
    {
        [EnumValueData(KeyValue = "")] Blank,
        [EnumValueData(KeyValue = "TEXT")] Text,
        [EnumValueData(KeyValue = "DETAILS")] Details,
        [EnumValueData(KeyValue = "DATE")] Date,
        [EnumValueData(KeyValue = "NUMERIC")] Numeric,
        [EnumValueData(KeyValue = "SCALE")] Scale,
        [EnumValueData(KeyValue = "DROPDOWN")] Dropdown,
        [EnumValueData(KeyValue = "USERLIST")] UserDefinedList,
        [EnumValueData(KeyValue = "YESNO")] YesNo,
        [EnumValueData(KeyValue = "YESNO")] YesOrNo
    }
}
