namespace Inspection.Management.Common
{
    /// <summary>
    /// The names of the messages sent through the MessagingCenter.
    /// </summary>
    public static class MessagingTokens
    {
        public const string RefreshDetailsToken = "RefreshDetailsToken";
        public const string CheckUpdateAppToken = "CheckUpdateAppToken";
        public const string DownloadingErrorLog = "DownloadingErrorLog";
        public const string DeleteImageToken = "DeleteImageToken";
        public const string RefreshPlannedListToken = "RefreshPlannedListToken";
        public const string ManageFindingsToggleTabToken = "ManageFindingsToggleTabToken";
        public const string DashboardToggleTabToken = "DashboardToggleTabToken";
    }
}
