/*
 * Supplies the service endpoints and URLs the app calls, each worked out on first read and cached.
 * Each endpoint property getter returns its backing field, or, while that field is null, calls a
 * private Get method. That method assigns the property, and so the field, before returning it. For
 * office users most endpoints come straight from AppConfiguration; otherwise they come from stored
 * settings read synchronously through .Result, with the constants declared here as fallbacks when
 * a setting is absent. Cached values ignore later changes to settings or AppConfiguration until a
 * property is set again, for example to null.
 */
using Inspection.Management.Data.LocalDBOEntities;
using Inspection.Management.Model.Config;
using System.Threading.Tasks;

namespace Inspection.Management.Services.Implementation
{
   public class InspectionServiceResource : IServiceResources
    {
        private ISettingService _SettingService;
        /// <summary>
        /// Cache fields behind the public properties of matching names; null means not yet
        /// resolved.
        /// </summary>
        private string _TokenServiceEndPoint;
        private string _DataServiceEndPoint;
        private string _MaintainerServiceEndpoint;
        private string _DocumentServiceEndPoint;
        private string _TokenApiUrl;
        private string _DocumentApiUrl;

        #region Remote Server Details with Secure ports

        /// <summary>
        /// Fallback for TokenApiUrl, and for VSecurityServiceEndpoint when no TokenServiceApiUrl
        /// setting is stored.
        /// </summary>
        public const string TokenServiceApiUrl = "https://security.vessel-services.example/";
        /// <summary>
        /// Fallback for DocumentApiUrl, and for DocumentServiceEndpoint for non-office users.
        /// </summary>
        public const string DocumentServiceApiUrl = "https://documents.vessel-services.example/";
        #endregion
        #region Remote Server Details with non Secure ports

        public const int DataServicePort = 24006;
        public const int TokenServicePort = 24005;
        public const int DocumentServiceEndpointPort = 24007;

        #endregion


        #region SecureScheme
        public const int SecureDocumentServiceEndpointPort = 31348;
        public const int SecureDataServicePort = 27339;
        public const int SecureTokenServicePort = 27333;
        /// <summary>
        /// Scheme placed first in the token endpoint that GetTokenServiceEndPoint builds.
        /// </summary>
        public const string secureHttpScheme = "https";

        #endregion

        private string _VSecurityServiceEndpoint;

        public const string SecureTokenAPIServiceUrl = "https://apis.vessel-services.example:31338/";
        public const string SecureDocumentAPIServiceUrl = "https://documents.vessel-services.example/";
        /// <summary>
        /// Fallback for DataServiceEndpoint when no VesselServiceApiUrl setting is stored.
        /// </summary>
        public const string SecureVesselAPIServiceUrl = "https://apis.vessel-services.example:31401/";

        public InspectionServiceResource(ISettingService settingService)
        {
            _SettingService = settingService;
        }

        public async Task SetConfigutation()
        {

        }

        /// <summary>
        /// Non-office users get an endpoint assembled from the HostUrl setting's host and the
        /// TokenServicePort setting.
        /// </summary>
        private string GetTokenServiceEndPoint()
        {
            if (AppConfiguration.IsOfficeUser)
            {
                TokenServiceEndpoint = AppConfiguration.TokenServiceEndpoint;
            }
            else
            {
                string HostName = null, Port = null;
                var HostSetting = _SettingService.GetSetting("HostUrl").Result;
                if (HostSetting != null)
                {
                    // Uri.Host keeps only the host name, dropping scheme, port and path, and the
                    // constructor throws UriFormatException if the setting is not an absolute URI.
                    HostName = new System.Uri(HostSetting.SettingValue).Host;
                }
                var PortSetting = _SettingService.GetSetting("TokenServicePort").Result;
                if (PortSetting != null)
                {
                    Port = PortSetting.SettingValue;
                }
                // If a setting is absent, its variable stays null and string.Format inserts an
                // empty string in that slot.
                TokenServiceEndpoint = string.Format(Common.Constants.ServerUrlFormat, secureHttpScheme, HostName, Port);
            }
            return TokenServiceEndpoint;
        }

        /// <summary>
        /// Unlike the other Get methods, this one ignores IsOfficeUser.
        /// </summary>
        private string GetTokenAPIServiceUrl()
        {
            string FormatString = null;
            var ServiceFormat = _SettingService.GetSetting("TokenServiceApiUrl").Result;
            if (ServiceFormat != null)
            {
                FormatString = ServiceFormat.SettingValue;
                // string.Format with no arguments returns the text with doubled braces collapsed;
                // a placeholder such as {0} in the setting would throw FormatException.
                TokenApiUrl = string.Format(FormatString);
            }
            else
            {
                TokenApiUrl = TokenServiceApiUrl;
            }
            return TokenApiUrl;
        }

        private string GetDocumentAPIServiceUrl()
        {
            string FormatString = null;
            var ServiceFormat = _SettingService.GetSetting("DocumentServiceApiUrl").Result;
            if (ServiceFormat != null)
            {
                FormatString = ServiceFormat.SettingValue;
                DocumentApiUrl = string.Format(FormatString);
            }
            else
            {
                DocumentApiUrl = DocumentServiceApiUrl;
            }
            return DocumentApiUrl;
        }

        /// <summary>
        /// Reads the same TokenServiceApiUrl setting as TokenApiUrl, so for non-office users both
        /// properties resolve to the same value.
        /// </summary>
        private string GetVSecurityServiceEndpoint()
        {
            if (AppConfiguration.IsOfficeUser)
            {
                VSecurityServiceEndpoint = AppConfiguration.VSecurityServiceEndpoint;
            }
            else
            {
                string FormatString = TokenServiceApiUrl;
                var ServiceFormat = _SettingService.GetSetting("TokenServiceApiUrl").Result;
                if (ServiceFormat != null)
                {
                    FormatString = ServiceFormat.SettingValue;
                }
                VSecurityServiceEndpoint = string.Format(FormatString);
            }
            return VSecurityServiceEndpoint;
        }

        private string GetDataServiceEndPoint()
        {
            if (AppConfiguration.IsOfficeUser)
            {
                DataServiceEndpoint = AppConfiguration.DataServiceEndpoint;
            }
            else
            {
                string FormatString = SecureVesselAPIServiceUrl;
                var ServiceFormat = _SettingService.GetSetting("VesselServiceApiUrl").Result;
                if (ServiceFormat != null)
                {
                    FormatString = ServiceFormat.SettingValue;
                }
                DataServiceEndpoint = string.Format(FormatString);
            }
            return DataServiceEndpoint;
        }

        private string GetMaintainerServiceEndPoint()
        {
            if (AppConfiguration.IsOfficeUser)
            {
                MaintainerServiceEndpoint = AppConfiguration.MaintainerServiceEndpoint;
            }
            else
            {

            }
            // For non-office users the field is returned unchanged, so while nothing sets it the
            // getter calls this method again on every read.
            return _MaintainerServiceEndpoint;
        }

        /// <summary>
        /// Shares the DocumentServiceApiUrl setting with DocumentApiUrl, and uses the same
        /// fallback.
        /// </summary>
        private string GetDocumentServiceEndPoint()
        {
            if (AppConfiguration.IsOfficeUser)
            {
                DocumentServiceEndpoint = AppConfiguration.DocumentServiceEndpoint;
            }
            else
            {
                string FormatString = DocumentServiceApiUrl;
                var ServiceFormat = _SettingService.GetSetting("DocumentServiceApiUrl").Result;
                if (ServiceFormat != null)
                {
                    FormatString = ServiceFormat.SettingValue;
                }
                DocumentServiceEndpoint = string.Format(FormatString);
            }
            return DocumentServiceEndpoint;
        }
        public string AuthorisationHeader => "Bearer";
        public string ClientId => @"YOUR_CLIENT_ID";
        public string ClientSecret => @"YOUR_CLIENT_SECRET";
        /// <summary>
        /// Example: on a first read with IsOfficeUser false and no VesselServiceApiUrl setting, the
        /// field is null, so GetDataServiceEndPoint stores SecureVesselAPIServiceUrl through the
        /// setter. A second read then returns the field without touching settings.
        /// </summary>
        public string DataServiceEndpoint
        {
            get { return _DataServiceEndPoint ?? GetDataServiceEndPoint(); }
            set { _DataServiceEndPoint = value; }
        }

        public string MaintainerServiceEndpoint
        {
            get { return _MaintainerServiceEndpoint ?? GetMaintainerServiceEndPoint(); }
            set { _MaintainerServiceEndpoint = value; }
        }

        public string VSecurityServiceEndpoint
        {
            get { return _VSecurityServiceEndpoint ?? GetVSecurityServiceEndpoint(); }
            set { _VSecurityServiceEndpoint = value; }
        }

        public string DocumentServiceEndpoint
        {
            get { return _DocumentServiceEndPoint ?? GetDocumentServiceEndPoint(); }
            set { _DocumentServiceEndPoint = value; }
        }

        public string TokenServiceEndpoint
        {
            get { return _TokenServiceEndPoint ?? GetTokenServiceEndPoint(); }
            set { _TokenServiceEndPoint = value; }
        }

        public string TokenApiUrl
        {
            get { return _TokenApiUrl ?? GetTokenAPIServiceUrl(); }
            set { _TokenApiUrl = value; }
        }

        public string DocumentApiUrl
        {
            get { return _DocumentApiUrl ?? GetDocumentAPIServiceUrl(); }
            set { _DocumentApiUrl = value; }
        }
    }
}
