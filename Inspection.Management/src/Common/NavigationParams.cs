namespace Inspection.Management.Common
{
    /// <summary>
    /// The keys of the parameters handed on between pages and dialogs.
    /// </summary>
    public static class NavigationParams
    {
        public const string VstId = "VstId";
        public const string SectionEquipment = "SectionEquipment";
        public const string IsFromMasterSectionPage = "IsFromMasterSectionPage";
        public const string TemplateId = "TemplateId";
        public const string IsSynced = "IsSynced";
        public const string HasChilds = "HasChilds";
        public const string DefaultImageOption = "DefaultImageOption";
        public const string VesVisitWrapper = "VesVisitWrapper";
        public const string SectionId = "SectionId";
        public const string VesInpsectionSectionId = "VesInpsectionSectionId";
        public const string ImageData = "ImageData";
        public const string IsParentnodeInspect = "IsParentnodeInspect";
        public const string PtrId = "PtrId";
        public const string SectionDetails = "SectionDetails";
        public const string SectionName = "SectionName";
        public const string DocOption = "DocOption";
        public const string IsAttachmentsTabselected = "IsAttachmentsTabselected";
        public const string IsFindingsTabselected = "IsFindingsTabselected";
        public const string DetectNetworkService = "DetectNetworkService";
        public const string IsFromDashboardPage = "IsFromDashboardPage";
        public const string vesid = "vesid";
        public const string DocAttachment = "DocAttachment";
        public const string PendingFilterlist = "PendingFilterlist";
        public const string IsQuestionsTabselected = "IsQuestionsTabselected";
        public const string PgrId = "PgrId";
        public const string RootSecName = "RootSecName";
        public const string AllowCascadingRefresh = "AllowCascadingRefresh";
        public const string DefId = "DefId";
        public const string IsCouldNotInspect = "IsCouldNotInspect";
        public const string Message = "Message";
        public const string SelectedGeneralCondition = "SelectedGeneralCondition";
        public const string SelectedPerformanceCondition = "SelectedPerformanceCondition";
        public const string ShouldRefresh = "ShouldRefresh";
        public const string StartDate = "StartDate";
        public const string Title = "Title";
        public const string UserName = "UserName";
        public const string CheckAppUpdate = "CheckAppUpdate";
        public const string InitializeToolbarItems = "InitializeToolbarItems";
        public const string IsCancelledPopup = "IsCancelledPopup";
        public const string IsForward = "IsForward";
        public const string NextPageName = "NextPageName";
        public const string OkButtonText = "OkButtonText";
        public const string SelectedNodeBindingContext = "SelectedNodeBindingContext";
        public const string SelectedRatingText = "SelectedRatingText";
        public const string IsFromAddFindings = "IsFromAddFindings";
        public const string IsPendingfindings = "IsPendingfindings";
        public const string IsPendingphotographs = "IsPendingphotographs";
        public const string IsPendingratings = "IsPendingratings";
    }
}
