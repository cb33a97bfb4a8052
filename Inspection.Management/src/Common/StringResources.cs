/*
 * Holds the app's English interface texts as public static fields rather than constants, so each
 * is read at run time, any code may assign a new text, and every later reader sees that change.
 */
namespace Inspection.Management.Common
{
    /// <summary>
    /// Texts of menus, buttons and validation messages.
    /// </summary>
    public static class StringResources
    {
        public static string DashBoard = "Dashboard";
        public static string ViewProfile = "View Profile";
        public static string Help = "Help";
        public static string ExportReportToFile = "Export Report to File";
        public static string DownloadErrorLogMenuItem = "Download Error Log";
        public static string UpdateAppMenuItem = "Update App";
        public static string Logout = "Logout";
        public static string Camera = "Camera";
        public static string Gallery = "Gallery";
        public static string Save = "Save";
        public static string Cancel = "Cancel";
        public static string OkButtonText = "OK";
        public static string NoRecordsMessage = "No records found.";
        public static string UserNameEmpty_ValidationMessage = "Enter the user name.";
        public static string PasswordEmpty_ValidationMessage = "Enter the password.";
        /// <summary>
        /// The validation message names do not share one underscore pattern
        /// (UserNameEmpty_ValidationMessage against TokenEmpty_Validation_Message), so each must be
        /// referred to exactly as declared.
        /// </summary>
        public static string TokenEmpty_Validation_Message = "Enter the token service URL.";
        public static string DocumentEmpty_Validation_Message = "Enter the document service URL.";
        public static string No_Connectivity_Message = "No internet connection.";
        public static string Connection_TimeOut_Message = "The connection to the server timed out.";
    }
}
