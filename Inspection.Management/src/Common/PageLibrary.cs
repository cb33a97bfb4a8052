/*
 * Gathers string constants, each equal to its own member name letter for letter, so callers can
 * name a key by member instead of typing the text. Because they are const, each value is copied
 * into the calling code at build time, so changing one takes effect only after every project that
 * uses it is rebuilt.
 */
namespace Inspection.Management.Common
{
    /// <summary>
    /// The names pages and dialogs are registered and navigated under.
    /// </summary>
    public static class PageLibrary
    {
        public const string InspectionTabPage = "InspectionTabPage";
        public const string AddEditPlanInspectionPage = "AddEditPlanInspectionPage";
        public const string PlannedInspectionListPage = "PlannedInspectionListPage";
        public const string DeviceInfoPage = "DeviceInfoPage";
        public const string LoginPage = "LoginPage";
        public const string MainSectionUWPPage = "MainSectionUWPPage";
        public const string DashboardiPadPage = "DashboardiPadPage";
        public const string MainSectionPage = "MainSectionPage";
        public const string MasterPage = "MasterPage";
        public const string ViewQuestionListPage = "ViewQuestionListPage";
        public const string DashBoardAndroidPage = "DashBoardAndroidPage";
        public const string DashBoardPage = "DashBoardPage";
        public const string DashboardUwpPage = "DashboardUwpPage";
        public const string MainSectionAndroidPage = "MainSectionAndroidPage";
        public const string ImageResizeOptionPopupView = "ImageResizeOptionPopupView";
        public const string MainSectionGridviewPage = "MainSectionGridviewPage";
        public const string MainSectionQuestionGridviewPage = "MainSectionQuestionGridviewPage";
        public const string SubSectionEquipmentPage = "SubSectionEquipmentPage";
        public const string AttachmentOptionsDialogView = "AttachmentOptionsDialogView";
        public const string ManageFindingsPage = "ManageFindingsPage";
        /// <summary>
        /// This is a separate key from SearchSectionPage below, differing only by the plural s, so
        /// code that registers a page and code that opens it must use the same one of the two.
        /// </summary>
        public const string SearchSectionsPage = "SearchSectionsPage";
        /// <summary>
        /// ViewImage and ViewImageDialogView are two distinct keys, and choosing one in place of
        /// the other gives a different name.
        /// </summary>
        public const string ViewImage = "ViewImage";
        public const string AddFindings = "AddFindings";
        public const string PhotographDetailsDailogView = "PhotographDetailsDailogView";
        public const string ReportListPage = "ReportListPage";
        public const string SearchSectionPage = "SearchSectionPage";
        public const string ServerSettingPage = "ServerSettingPage";
        /// <summary>
        /// The casing here (Subsection) differs from SubSectionEquipmentPage, so anyone typing this
        /// text by hand instead of using the member must copy the casing exactly.
        /// </summary>
        public const string SubsectionEquipmentUWPPage = "SubsectionEquipmentUWPPage";
        public const string AddReportPage = "AddReportPage";
        public const string AlertPopupDialogView = "AlertPopupDialogView";
        public const string DashboardUWPDemo = "DashboardUWPDemo";
        public const string HelpPageUWP = "HelpPageUWP";
        public const string NavigationPage = "NavigationPage";
        public const string PreviousInspectionDetailsPage = "PreviousInspectionDetailsPage";
        public const string ReportListUWPPage = "ReportListUWPPage";
        public const string ViewImageDialogView = "ViewImageDialogView";
        public const string UserDetailsPage = "UserDetailsPage";
        public const string HelpPage = "HelpPage";
        public const string ExportInspectionReportPage = "ExportInspectionReportPage";
        /// <summary>
        /// This key is distinct from ExportInspectionReportPage above, so code that picks between
        /// the two must pass the matching member.
        /// </summary>
        public const string ExportInspectionReportiOSPage = "ExportInspectionReportiOSPage";
    }
}
