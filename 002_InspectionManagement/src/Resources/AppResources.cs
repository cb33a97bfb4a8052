namespace Inspection.Management.Resources
{
    /// <summary>
    /// Texts of the plan-inspection page's labels, pickers and buttons.
    /// </summary>
    public class AppResources
    {
        public static string NewTitle { get; } = "New Inspection Request";
        public static string Inspection { get; } = "Inspection";
        public static string InspectionPickerTitle { get; } = "Select Inspection";
        public static string InspectionType { get; } = "Inspection Type";
        public static string InspectionTypePickerTitle { get; } = "Select Inspection Type";
        public static string ScheduledDate { get; } = "Scheduled Date";
        public static string ScheduledTime { get; } = "Scheduled Time";
        public static string Ship { get; } = "Ship";
        public static string ShipPickerTitle { get; } = "Select Ship";
        public static string PlanInspectionRequestError { get; } = "Select at least one ship.";
        public static string Save { get; } = "Save";
    }
}
