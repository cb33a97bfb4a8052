using Inspection.Management.Models.DataAttributes;

namespace Inspection.Management.Model.Enums
{
    /// <summary>
    /// The grading scales of a template; the key value is InspectionTemplateScale.GradingScaleTypeId.
    /// </summary>
    public enum InspectionTemplateScaleTypes
    {
        [EnumValueData(KeyValue = "GENERAL")] General,
        [EnumValueData(KeyValue = "CONDITION")] Condition,
        [EnumValueData(KeyValue = "OPCONDITION")] OperationalCondition,
        [EnumValueData(KeyValue = "RISKRATING")] RiskRating,
        [EnumValueData(KeyValue = "DROPDOWN")] DropDown,
        [EnumValueData(KeyValue = "SCALE")] Scale,
        [EnumValueData(KeyValue = "SCALE2")] ScaleSecondRating,
        [EnumValueData(KeyValue = "SECTIONSCALE")] SectionScale,
        [EnumValueData(KeyValue = "QUESTIONSCALE")] QuestionScale,
        [EnumValueData(KeyValue = "QUESTIONSCALING")] QuestionScaling,
        [EnumValueData(KeyValue = "PURSCALE")] PURTemplateScale,
        [EnumValueData(KeyValue = "PURRISKRANGE")] PURTemplateRiskRatingRange
    }
}
