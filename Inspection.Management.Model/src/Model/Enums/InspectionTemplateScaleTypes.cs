using Inspection.Management.Models.DataAttributes;

namespace Inspection.Management.Model.Enums
{
    /// <summary>
    /// The grading scales of a template; the key value is InspectionTemplateScale.GradingScaleTypeId. A template
    /// has four: the section condition (read as General by the rating grid, SectionScale by the copy of the
    /// previous inspection), the performance condition, the question scale (read as QuestionScale, PURTemplateScale
    /// and, for the question reports of the dashboards, Scale, ScaleSecondRating and QuestionScaling) and the risk
    /// rating (PURTemplateRiskRatingRange on the question grid).
    /// </summary>
    public enum InspectionTemplateScaleTypes
    {
        [EnumValueData(KeyValue = "CONDITION")] General,
        [EnumValueData(KeyValue = "CONDITION")] Condition,
        [EnumValueData(KeyValue = "OPCONDITION")] OperationalCondition,
        [EnumValueData(KeyValue = "RISKRATING")] RiskRating,
        [EnumValueData(KeyValue = "DROPDOWN")] DropDown,
        [EnumValueData(KeyValue = "DROPDOWN")] Scale,
        [EnumValueData(KeyValue = "DROPDOWN")] ScaleSecondRating,
        [EnumValueData(KeyValue = "CONDITION")] SectionScale,
        [EnumValueData(KeyValue = "DROPDOWN")] QuestionScale,
        [EnumValueData(KeyValue = "DROPDOWN")] QuestionScaling,
        [EnumValueData(KeyValue = "DROPDOWN")] PURTemplateScale,
        [EnumValueData(KeyValue = "RISKRATING")] PURTemplateRiskRatingRange
    }
}
