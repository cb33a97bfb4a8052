using Inspection.Management.Models.DataAttributes;

namespace Inspection.Management.Model.Enums
{
    /// <summary>
    /// The kinds of answer a question takes; the key value is the question type id of the template.
    /// Blank (an answer without a type, kept as text), Dropdown and YesOrNo are other names, of the same value,
    /// of Text, UserDefinedList and YesNo: the copy of a previous inspection's answers reads the ones, the
    /// question views the others.
    /// </summary>
    public enum QuestionAnswerType
    {
        [EnumValueData(KeyValue = "TEXT")] Text,
        [EnumValueData(KeyValue = "")] Blank = Text,
        [EnumValueData(KeyValue = "DETAILS")] Details,
        [EnumValueData(KeyValue = "DATE")] Date,
        [EnumValueData(KeyValue = "NUMERIC")] Numeric,
        [EnumValueData(KeyValue = "SCALE")] Scale,
        [EnumValueData(KeyValue = "USERLIST")] UserDefinedList,
        [EnumValueData(KeyValue = "DROPDOWN")] Dropdown = UserDefinedList,
        [EnumValueData(KeyValue = "YESNO")] YesNo,
        [EnumValueData(KeyValue = "YESNO")] YesOrNo = YesNo
    }
}
