/*
 * Holds string keys shared by the code that writes and reads settings, so both sides spell each
 * key the same way. The string value, not the constant name, is the real key. Renaming a constant
 * leaves stored data alone, but changing its text loses access to values saved under the old text.
 * ModuleId holds a GUID-formatted value rather than a key name.
 */
namespace Inspection.Management.Services.ServiceConstants
{
    public static class SettingConstants
    {
        /// <summary>
        /// The key text differs from the name here: vsid, and later rfid and tokenId, are the
        /// actual keys.
        /// </summary>
        public const string SessionToken = "vsid";
        public const string TokenServicePort = "TokenServicePort";
        public const string ModuleId = "979BBDD4-212F-42BF-934D-37CDFDE4B49B";

        /// <summary>
        /// The value UseRole differs from the name UserRole; keep the value as it is.
        /// </summary>
        public const string UserRole = "UseRole";
        public const string Logo = "Logo";
        public const string VesselName = "VesselName";
        public const string VesselId = "VesselId";
        public const string DeviceDetailId = "DeviceDetailId";
        public const string LastSyncedDeviceDetail = "LastSyncedDeviceDetail";
        /// <summary>
        /// These three keep the triple g in both name and value; use the constants instead of
        /// retyping the text.
        /// </summary>
        public const string LogggedInUserDetail = "LogggedInUserDetail";
        public const string LogggedInVesselDetail = "LogggedInVesselDetail";
        public const string LogggedInSiteInfoDetail= "LogggedInSiteInfoDetail";


        public const string HostUrl = "HostUrl";
        public const string UserSiteType = "userSiteType";
        public const string DataServicePort = "DataServicePort";


        public const string MaintainerServicePort = "MaintainerServicePort";


        public const string UserCompany = "userCompany";
        public const string UserSiteId = "userSiteId";
        public const string UserFleet = "userFleet";
        public const string DemoMode = "demoMode";

        public const string SaveCurrentVessel = "saveCurrentVessel";

        /// <summary>
        /// EmailAddress maps to emailName and CurrentUser to displayName, so search by value when
        /// tracing stored data.
        /// </summary>
        public const string EmailAddress = "emailName";
        public const string CurrentUser = "displayName";
        public const string RefreshToken = "rfid";
        public const string TokenId = "tokenId";
        public const string UserId = "userId";
        public const string UserName = "username";
        public const string Password = "password";
        public const string IsOfficeuser = "isofficeuser";

        public const string DocumentServicePort = "DocumentServicePort";
        public const string ConfigURLs = "ConfigURLs";
        public const string IsOmniUpdated = "IsOmniUpdated";
        /// <summary>
        /// Each Updated key is a distinct string from its matching Port key, so both can be held at
        /// once.
        /// </summary>
        public const string DocumentServicePortUpdated = "DocumentServicePortUpdated";
        public const string DataServicePortUpdated = "DataServicePortUpdated";
        public const string TokenServicePortUpdated = "TokenServicePortUpdated";
        public const string DocumentResizeimageCode = "DocumentResizeimageCode";
        /// <summary>
        /// These key spellings differ from the IServiceResources properties: DataServiceEndPoint
        /// and TokenServiceEndPoint use a capital P, and DocumentServicePoint has no End.
        /// </summary>
        public const string DataServiceEndPoint = "DataServiceEndPoint";
        public const string DocumentServicePoint = "DocumentServicePoint";
        public const string TokenServiceEndPoint = "TokenServiceEndPoint";
        public const string TokenServiceApiUrl = "TokenServiceApiUrl";
        public const string DocumentServiceApiUrl = "DocumentServiceApiUrl";
        public const string VesselServiceApiUrl = "VesselServiceApiUrl";
    }
}
