namespace Inspection.Management.Services.ServiceConstants
{
    /// <summary>
    /// Constant details related to Vessel Defect application
    /// </summary>
    public static class ServiceConstant
    {
        public const string DateFormat = "yyyy-MM-ddTHH:mm:ss.fff";

        public const int PageSize = 20;


        /// <summary>
        /// Hotel defect manager module id
        /// </summary>
        public const string HotelDefectManagerModuleId = "89B1AA9B-B21A-4646-80BE-B550365E02F8";

        /// <summary>
        /// Id of the Vessel Inspection Tracker app
        /// </summary>
        public const string ApplicationId = "VG2900000002";

        
        public const string AutoDetectionServerErrorMessage = "Unable to connect to server. Configure manually";

        public const string AutoDetectionServerErrorTitle = "Configuration Error";

        public const string ConfigureButtonText = "Configure Manually";
        /// <summary>
        /// Security , Data and Attachment Document service's namespace
        /// </summary>
        public const string SecurityNsName = "Lorrovik_VesselMobileTokenApi";
        public const string DataServiceNsName = "Ixsavex_VesselMobileApi";
        public const string DocumentServiceNsName = "Lorrovik_VesselMobileDocumentApi";

        public const int TimeInMilliSeconds = 60000;

        public const string secureHttpScheme = "https";

        //Service Port notations for the Secure Communication Architechture
        //Document service , Data service and Token Service endpoint port

        public const int SecureDocumentServiceEndpointPort = 31348;
        public const int SecureDataServicePort = 31401;
        public const int SecureTokenServicePort = 31334;

        public static string ServerUrlFormat = "{0}://{1}:{2}/";
    }
}
