namespace Inspection.Management.Common
{
    /// <summary>
    /// The icon file names the app uses beside the ones in IconResources.cs.
    /// </summary>
    public static partial class IconResources
    {
        public static string Ic_InspectionManager = "ic_inspection_manager";
        public static string Ic_Pdf = "ic_pdf.png";
        public static string Ic_Csv = "ic_csv.png";
        public static string Ic_Txt = "ic_txt.png";
        public static string Ic_doc = "ic_doc.png";
        public static string Ic_Xls = "ic_xls.png";
        public static string Ic_CloseTransparent = "ic_close_transparent.png";
        public static string IC_CircleMinus = "ic_circle_minus.png";
        public static string IC_CirclePlus = "ic_circle_plus.png";
        public static string IC_Datatransfer_Black = "ic_datatransfer_black.png";
        public static string IC_Download_Black = "ic_download_black.png";
        public static string IC_Download_Blue = "ic_download_blue.png";
        public static string IC_Export = "ic_export.png";
        public static string IC_Export_Black = "ic_export_black.png";
        public static string IC_Import = "ic_import.png";
        public static string IC_Sync_Data = "ic_sync_data.png";
        public static string IC_Sync_Doc_Black = "ic_sync_doc_black.png";
        public static string Ic_Add = "ic_add.png";
        public static string Ic_AddImage = "ic_add_image.png";
        public static string Ic_AddNote = "ic_add_note.png";
        public static string Ic_Add_White = "ic_add_white.png";
        public static string Ic_Attachments = "ic_attachments.png";
        public static string Ic_CalendarGrey = "ic_calendar_grey.png";
        public static string Ic_Calender = "ic_calender.png";
        public static string Ic_Comments_Filled = "ic_comments_filled.png";
        public static string Ic_Copy = "ic_copy.png";
        public static string Ic_Dashboard = "ic_dashboard.png";
        public static string Ic_Delete = "ic_delete.png";
        public static string Ic_Document = "ic_document.png";
        public static string Ic_Edit = "ic_edit.png";
        public static string Ic_ErrorLog = "ic_error_log.png";
        public static string Ic_ErrorLogs = "ic_error_logs.png";
        public static string Ic_Finding_Mobile = "ic_finding_mobile.png";
        public static string Ic_Findings = "ic_findings.png";
        public static string Ic_GeneralInformation = "ic_general_information.png";
        public static string Ic_Help_New = "ic_help_new.png";
        public static string Ic_History = "ic_history.png";
        public static string Ic_History_Blue = "ic_history_blue.png";
        public static string Ic_Imageresize = "ic_imageresize.png";
        public static string Ic_Info = "ic_info.png";
        public static string Ic_Infoblue = "ic_infoblue.png";
        public static string Ic_Inspect = "ic_inspect.png";
        public static string Ic_Profile = "ic_profile.png";
        public static string Ic_Profile_Blue = "ic_profile_blue.png";
        public static string Ic_Questions = "ic_questions.png";
        public static string Ic_Successful = "ic_successful.png";
        public static string Ic_UpdateApp = "ic_update_app.png";
        public static string Ic_logout = "ic_logout.png";
        public static string Sync = "ic_sync.png";
        public static string Sync_Document = "ic_sync_document.png";
    }

    /// <summary>
    /// The image file names the plan-inspection page shows.
    /// </summary>
    public static class ImagePaths
    {
        public static string InspectionHeaderIcon = "ic_inspection_header.png";
        public static string InspectionRequestHeaderLogo = "ic_inspection_request_header_logo.png";
        public static string RemoveIcon = "ic_remove.png";
        public static string ShipCheckedIcon = "ic_ship_checked.png";
    }
}
