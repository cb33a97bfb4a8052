namespace Inspection.Management.Common
{
    /// <summary>
    /// Texts, formats and ids shared by the app's layers.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Scheme, host and port of a server endpoint.
        /// </summary>
        public const string ServerUrlFormat = "{0}://{1}:{2}/";

        /// <summary>
        /// The id of this app on the server, sent with the inspections it syncs.
        /// </summary>
        public const string MobileAppId = "VG2900000002";
        public const string UWPAppId = "VG2900000002";

        /// <summary>
        /// The package ids the server's update check knows the app's installers by.
        /// </summary>
        public const string MobileAppPkId = "InspectionManagement.Mobile";
        public const string UWPAppPkId = "InspectionManagement.UWP";

        public const string OkButtonText = "OK";
        public const string PopupOkButtonText = "OK";
        public const string Yes = "Yes";
        public const string No = "No";
        public const string ConfirmTitle = "Confirm";
        public const string ErrorDialogTitle = "Error";

        public const string NoNetworkAccess = "No internet connection. Please check your network and try again.";
        public const string No_Wifi_Message = "Wi-Fi is off.";
        public const string Not_Reachable_Message = "The server cannot be reached.";
        public const string NoAppAccess = "You do not have access to this app.";
        public const string UserDetailsOrRoleNotMapped = "Your user details or role are not set up on the server.";

        public const string HostUrl_Validation_Message = "Enter a valid host name.";
        public const string PortEmpty_Validation_Message = "Enter the port.";
        public const string PortNumber_Validation_Message = "The port must be a number from 1 to 65535.";

        public const string FileSizeInvalidMessage = "The file is larger than the allowed size.";
        public const string FileTypeValidationMessage = "This file type is not allowed.";
        public const string DeleteImageConfirmMessage = "Do you want to delete this image?";
        public const string DownloadImageConfirmMessage = "Do you want to download this image?";
        public const string DownloadAllImageConfirmMessage = "Do you want to download all images?";

        public const string InspectionReportDeletedSuccessMessage = "The inspection report has been deleted.";
        public const string InspectionReportDeletedFailedMessage = "The inspection report could not be deleted.";
        public const string InspectionReportCompleteSuccessMessage = "The inspection has been completed.";
        public const string InspectionDetailsMissingMessage = "The inspection details are missing.";
        public const string MandatoryDataMissingMessage = "Fill in all mandatory fields.";
        public const string SelectNodeMessage = "Select a section first.";

        public const string PlanInspectionSuccessMessage = "The inspection has been planned.";
        public const string PlanInspectionUpdateMessage = "The inspection has been updated.";
        public const string PlanInspectionFailedMessage = "The inspection could not be planned.";
        public const string DownloadTemplateFailedMessage = "The inspection template could not be downloaded.";
        public const string StartDateMadatory = "Enter the start date.";
        public const string EndDateMadatory = "Enter the end date.";
        public const string EndDateLessThanStartDateMessage = "The end date cannot be before the start date.";
        public const string NextVisitdueDateLessThanEndDate = "The next visit cannot be before the end date.";

        public const string NoDetailsForDownload = "There is nothing to download.";
        public const string NoDetailsToSyncMessage = "There is nothing to sync.";
        public const string SyncDataMessage = "Syncing inspection data...";
        public const string SyncDocumentMessage = "Syncing documents...";
        public const string SyncDetailsSuccessMessage = "The inspection data has been synced.";
        public const string SyncDetailtoVesselSuccessMessage = "The inspection data has been synced to the vessel.";
        public const string SyncDocumentSuccessMessage = "The documents have been synced.";
        public const string SyncDataAndDocumentSuccessMessage = "The inspection data and documents have been synced.";
        public const string DocumemtNotSyncMessage = "The document could not be synced.";
        public const string SomeDocumentNotSyncMessage = "Some documents could not be synced.";
        public const string SyncOperationFailedStringFormat = "The inspection of {0} cannot be synced while you are signed in for {1}.";

        public const string FindingsReportDownloadedConfirmMessage = "The findings report has been saved. Do you want to open it?";
        public const string QuestionsReportDownloadedConfirmMessage = "The questions report has been saved. Do you want to open it?";
        public const string ErrorReportDownloadedConfimMessage = "Do you want to download the error log?";
    }
}
