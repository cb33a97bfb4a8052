using Inspection.Management.Common;
using Inspection.Management.Data.LocalDBOEntities;
using Inspection.Management.Services;
using Inspection.Management.Services.DependencyService;
using Inspection.Management.Services.Implementation;
using Inspection.Management.ViewModels;
using Inspection.Management.ViewModels.DialogViewModel;
using Inspection.Management.Views;
using Inspection.Management.Views.DialogView;
using Prism.Ioc;
using Xamarin.Forms;

namespace Inspection.Management
{
    /// <summary>
    /// What the app registers with the container: its services, and each page and dialog under
    /// the name it is navigated to by, with its view model. The platform head registers the
    /// platform services through its IPlatformInitializer.
    /// </summary>
    public partial class App
    {
        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterSingleton<ISettingService, SettingService>();
            containerRegistry.RegisterSingleton<IServiceResources, InspectionServiceResource>();
            containerRegistry.RegisterSingleton<ISecurityService, SecurityService>();
            containerRegistry.RegisterSingleton<IServerConnectionService, ServerConnectionService>();
            containerRegistry.RegisterSingleton<ILocalInspectionService, LocalInspectionService>();
            containerRegistry.RegisterSingleton<IExceptionService, AppCenterExceptionService>();
            containerRegistry.RegisterSingleton<IConnectivityService, ConnectivityService>();
            containerRegistry.RegisterSingleton<IDrawerService, MasterViewModel>();

            containerRegistry.RegisterForNavigation<NavigationPage>(PageLibrary.NavigationPage);
            containerRegistry.RegisterForNavigation<LoginPage, LoginViewModel>(PageLibrary.LoginPage);
            containerRegistry.RegisterForNavigation<ServerSettingPage, ServerSettingViewModel>(PageLibrary.ServerSettingPage);
            containerRegistry.RegisterForNavigation<MasterPage, MasterViewModel>(PageLibrary.MasterPage);
            containerRegistry.RegisterForNavigation<DashboardUwpPage, DashboardUwpViewModel>(PageLibrary.DashboardUwpPage);
            containerRegistry.RegisterForNavigation<AddEditPlanInspectionPage, AddEditPlanInspectionViewModel>(PageLibrary.AddEditPlanInspectionPage);
            containerRegistry.RegisterForNavigation<PlannedInspectionListPage, PlannedInspectionListViewModel>(PageLibrary.PlannedInspectionListPage);
            containerRegistry.RegisterForNavigation<DeviceInfoPage, DeviceInfoViewModel>(PageLibrary.DeviceInfoPage);
            containerRegistry.RegisterForNavigation<MainSectionUWPPage, MainSectionUWPViewModel>(PageLibrary.MainSectionUWPPage);
            containerRegistry.RegisterForNavigation<UserDetailsPage, UserDetailsViewModel>(PageLibrary.UserDetailsPage);
            containerRegistry.RegisterForNavigation<HelpPage, HelpViewModel>(PageLibrary.HelpPage);
            containerRegistry.RegisterForNavigation<HelpPageUWP, HelpUWPViewModel>(PageLibrary.HelpPageUWP);
            containerRegistry.RegisterForNavigation<ExportInspectionReportPage, ExportInspectionReportViewModel>(PageLibrary.ExportInspectionReportPage);
            containerRegistry.RegisterForNavigation<ViewImage, ViewImageViewModel>(PageLibrary.ViewImage);
            containerRegistry.RegisterForNavigation<SearchSectionsPage, SearchSectionsViewModel>(PageLibrary.SearchSectionsPage);
            containerRegistry.RegisterForNavigation<ViewInspectionDetailsPage, ViewInspectionDetailsViewModel>();
            containerRegistry.RegisterForNavigation<DashBoardAndroidPage, DashBoardAndroidViewModel>(PageLibrary.DashBoardAndroidPage);
            containerRegistry.RegisterForNavigation<DashBoardPage, DashBoardViewModel>(PageLibrary.DashBoardPage);
            containerRegistry.RegisterForNavigation<DashboardiPadPage, DashBoardViewModel>(PageLibrary.DashboardiPadPage);
            containerRegistry.RegisterForNavigation<MainSectionPage, MainSectionViewModel>(PageLibrary.MainSectionPage);
            containerRegistry.RegisterForNavigation<MainSectionAndroidPage, MainSectionAndroidViewModel>(PageLibrary.MainSectionAndroidPage);
            containerRegistry.RegisterForNavigation<SearchSectionPage, SearchSectionViewModel>(PageLibrary.SearchSectionPage);
            containerRegistry.RegisterForNavigation<PreviousInspectionDetailsPage, PreviousInspectionDetailsViewModel>(PageLibrary.PreviousInspectionDetailsPage);
            containerRegistry.RegisterForNavigation<ViewQuestionListPage, ViewQuestionListViewModel>(PageLibrary.ViewQuestionListPage);
            containerRegistry.RegisterForNavigation<AddFindings, AddFindingViewModel>(PageLibrary.AddFindings);
            containerRegistry.RegisterForNavigation<InspectionTabPage, InspectionTabViewModel>(PageLibrary.InspectionTabPage);
            containerRegistry.RegisterForNavigation<SubSectionEquipmentPage, SubSectionEquipmentViewModel>(PageLibrary.SubSectionEquipmentPage);
            containerRegistry.RegisterForNavigation<ExportInspectionReportiOSPage, ExportInspectionReportViewModel>(PageLibrary.ExportInspectionReportiOSPage);
            containerRegistry.RegisterForNavigation<ReportListUWPPage, ReportListViewModel>(PageLibrary.ReportListUWPPage);
            containerRegistry.RegisterForNavigation<ReportListPage, ReportListViewModel>(PageLibrary.ReportListPage);
            containerRegistry.RegisterForNavigation<SubsectionEquipmentUWPPage, SectionEquipmentViewModel>(PageLibrary.SubsectionEquipmentUWPPage);
            containerRegistry.RegisterForNavigation<MainSectionGridviewPage, MainSectionGridViewModel>(PageLibrary.MainSectionGridviewPage);
            containerRegistry.RegisterForNavigation<ManageFindingsPage, ManageFindingsViewModel>(PageLibrary.ManageFindingsPage);
            containerRegistry.RegisterForNavigation<MainSectionQuestionGridviewPage, MainSectionQuestionGridViewModel>(PageLibrary.MainSectionQuestionGridviewPage);

            containerRegistry.RegisterDialog<AlertPopupDialogView, AlertPopupDialogViewModel>(PageLibrary.AlertPopupDialogView);
            containerRegistry.RegisterDialog<AttachmentOptionsDialogView, AttachmentOptionsDialogViewModel>(PageLibrary.AttachmentOptionsDialogView);
            containerRegistry.RegisterDialog<PhotographDetailsDailogView, PhotographDetailsDailogViewModel>(PageLibrary.PhotographDetailsDailogView);
            containerRegistry.RegisterDialog<ViewImageDialogView, ViewImageDialogViewModel>(PageLibrary.ViewImageDialogView);
            containerRegistry.RegisterDialog<ImageResizeOptionPopupView, ImageResizeOptionPopupViewModel>(PageLibrary.ImageResizeOptionPopupView);
        }
    }
}
