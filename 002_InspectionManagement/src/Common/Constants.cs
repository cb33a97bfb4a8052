namespace Inspection.Management.Common
{
    /// <summary>
    /// Texts and formats shared by the app's layers.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Scheme, host and port of a server endpoint.
        /// </summary>
        public const string ServerUrlFormat = "{0}://{1}:{2}/";

        public const string OkButtonText = "OK";
    }
}
