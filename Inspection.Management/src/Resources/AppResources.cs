/*
 * Fixed English texts held as static read-only properties. Translate finds them by property name
 * through reflection, so each XAML key must match a property name exactly, case included. A key
 * with no matching property is shown as the key itself. The first group belongs to the
 * plan-inspection page.
 */
namespace Inspection.Management.Resources
{
    /// <summary>
    /// Texts of the plan-inspection page's labels, pickers and buttons, and of the manage-findings page's.
    /// </summary>
    public class AppResources
    {
        /// <summary>
        /// These are get-only properties with initializers, so each value is set once, when the
        /// class is first used, and never changes after that.
        /// </summary>
        public static string NewTitle { get; } = "New Inspection Request";
        public static string Inspection { get; } = "Inspection";
        public static string InspectionPickerTitle { get; } = "Select Inspection";
        public static string InspectionType { get; } = "Inspection Type";
        public static string InspectionTypePickerTitle { get; } = "Select Inspection Type";
        public static string ScheduledDate { get; } = "Scheduled Date";
        public static string ScheduledTime { get; } = "Scheduled Time";
        public static string Ship { get; } = "Ship";
        public static string ShipPickerTitle { get; } = "Select Ship";
        /// <summary>
        /// This is the only text here that is a message rather than a label, a title or a button
        /// caption.
        /// </summary>
        public static string PlanInspectionRequestError { get; } = "Select at least one ship.";
        public static string Save { get; } = "Save";
        // ManageFindingsPage.xaml
        public static string LegacyDecline { get; } = "Legacy Decline";
        public static string Previous { get; } = "Previous";
        public static string SelectAll { get; } = "Select All";
        public static string UnselectAll { get; } = "Unselect All";
        public static string Next { get; } = "Next";
        /// <summary>
        /// Renaming any of these properties silently breaks every Translate key that uses the old
        /// name, because those keys then show as raw text.
        /// </summary>
        public static string NavigateToOverview { get; } = "Go to Overview";
        public static string NavigateToRetrievedFinding { get; } = "Go to Retrieved Finding";
        public static string Findings { get; } = "Findings";
        public static string Photos { get; } = "Photos";
        public static string RetrieveFinding { get; } = "Retrieve Finding";
        public static string Questionnaire { get; } = "Questionnaire";
        public static string Comment { get; } = "Comment";
    }
}
