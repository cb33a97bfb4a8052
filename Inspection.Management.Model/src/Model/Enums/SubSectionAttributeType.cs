using Inspection.Management.Models.DataAttributes;

namespace Inspection.Management.Model.Enums
{
    /// <summary>
    /// The attributes a sub-section may carry; the key value is the attribute lookup id.
    /// </summary>
    public enum SubSectionAttributeType
    {
        [EnumValueData(KeyValue = "APPLICABLE")] ApplicableNonApplicable,
        [EnumValueData(KeyValue = "RISKRATINGREQ")] IsRiskRatingRequired,
        [EnumValueData(KeyValue = "RISKRATING")] RiskRatingApplicable,
        [EnumValueData(KeyValue = "RISKRATING")] RiskRatingApply,
        [EnumValueData(KeyValue = "RISKRATING")] RiskRatingIsApplicable,
        [EnumValueData(KeyValue = "PERFINDEX")] PerformanceIndexApplicable,
        [EnumValueData(KeyValue = "PERFINDEX")] PerformanceIndexIsApplicable,
        [EnumValueData(KeyValue = "VESSELSPECIFIC")] VesselSpecific
    }
}
