/*
 * Four plain counters covering child sections and mandatory sections, each as a total and as the
 * number with inspection completed; the class is not mapped to any table.
 */
namespace Inspection.Management.Model.Entities.Dbo
{
    public class InspectionSectionCounts
    {
        public int TotalChildSections { get; set; }

        public int TotalChildSectionsInspectionCompleted { get; set; }

        public int TotalMandatorySections { get; set; }

        public int TotalmandatorySectionsInspectionCompleted { get; set; }
    }
}
