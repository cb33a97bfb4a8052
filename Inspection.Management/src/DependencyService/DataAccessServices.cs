/*
 * Registers the application's service implementations with the Unity container when the Prism
 * module is initialized. Each call maps an interface to one concrete type with a singleton
 * lifetime, so every resolve of that interface within the container returns the same shared
 * instance. Unity creates each instance on first resolve and fills its constructor from these same
 * registrations, which lets services depend on one another regardless of the order they are listed
 * here. Registering the same interface twice makes the later mapping win.
 */
using Inspection.Management.Data.LocalDBOEntities;
using Inspection.Management.Services;
using Prism;
using Prism.Ioc;
using Unity;

namespace Inspection.Management.DependencyService
{
    public class DataAccessServices : IModuleInitializer
    {
        /// <summary>
        /// Configures the dependencies for the specified IoC container
        /// </summary>
        /// <param name="container"></param>
        public void Initialize(IContainerProvider container)
        {
            // Prism's IContainerProvider only resolves types, so the underlying Unity container is
            // fetched to get access to its RegisterSingleton API.
            IUnityContainer unityContainer = container.Resolve<IUnityContainer>();

            // Every registration below uses a container-controlled lifetime: the instance is built
            // lazily on first resolve, not during this method.
            unityContainer.RegisterSingleton<ISecurityService, SecurityService>();

            unityContainer.RegisterSingleton<IAppUpdateService, AppUpdateService>();

            unityContainer.RegisterSingleton<IUserDefaultDataService, UserDefaultDataService>();

            unityContainer.RegisterSingleton<ILocalInspectionService, LocalInspectionService>();

            unityContainer.RegisterSingleton<IRustServices, RustServices>();

            unityContainer.RegisterSingleton<ISynchronizationService, SynchronizationService>();

            //Local
            unityContainer.RegisterSingleton<IOfflineInspectionService, OfflineInspectionService>();

            unityContainer.RegisterSingleton<IOfflineSynchronizationService, OfflineSynchronizationService>();

            unityContainer.RegisterSingleton<INotificationService, NotificationService>();

            // Both types are written with their full namespace path so this line binds exactly
            // those types, regardless of any similarly named ISynchronizationService brought in by
            // the using directives.
            unityContainer.RegisterSingleton<Inspection.Management.Services.SynchronizationService.ISynchronizationService, Inspection.Management.Services.SynchronizationService.SynchronizationService>();

            unityContainer.RegisterSingleton<IExceptionService, ExceptionService>();

            unityContainer.RegisterSingleton<IInspectionDataService, InspectionDataService>();

            unityContainer.RegisterSingleton<IVisitInspectionService, VisitInspectionService>();

            unityContainer.RegisterSingleton<ILocalDataService, LocalDataService>();

            unityContainer.RegisterSingleton<ILocalDatabaseServices, LocalDatabaseServices>();

            unityContainer.RegisterSingleton<IOfflineVisitInspectionService, OfflineVisitInspectionService>();

            unityContainer.RegisterSingleton<IConnectivityService, ConnectivityService>();

            unityContainer.RegisterSingleton<IDashboardService, DashboardService>();

            // The Services.DependencyService prefix is resolved from the enclosing
            // Inspection.Management namespace, so it selects the types in
            // Inspection.Management.Services.DependencyService.
            unityContainer.RegisterSingleton<Services.DependencyService.IDependencyService, Services.DependencyService.DependencyService>();

            unityContainer.RegisterSingleton<Services.DependencyService.IWbsCloningService, Services.DependencyService.WbsCloningService>();
            //Infoservices

            unityContainer.RegisterSingleton<ILiveSyncService, LiveSyncService>();


            unityContainer.RegisterSingleton<IUserManagementService, UserManagementService>();

            //SynchronizatoinHelpers for Sap Integration

            unityContainer.RegisterSingleton<ISapDatabaseService, SapDatabaseService>();
            // The implementation's name does not follow the interface name; consumers asking for
            // ISapInspectionService receive the one shared SapInspectionAgent.
            unityContainer.RegisterSingleton<ISapInspectionService, SapInspectionAgent>();

            unityContainer.RegisterSingleton<ISapSynchronizationService, SapSynchronizationService>();

            unityContainer.RegisterSingleton<ISapDependencyService, SapDependencyService>();

            unityContainer.RegisterSingleton<IBadgeCountFactory, BadgeCountFactory>();

            unityContainer.RegisterSingleton<Services.SyncServices.IDynamicSynchronizationService, Services.SyncServices.DynamicSynchronizationService>();

            unityContainer.RegisterSingleton<ISapConnectionService, SapConnectionService>();

            unityContainer.RegisterSingleton<IUploadMissingDataService, UploadMissingDataService>();
            // services
            unityContainer.RegisterSingleton<IPdfService, PdfService>();
            unityContainer.RegisterSingleton<IPdfGeneratorService, PdfGeneratorService>();

        }
    }
}
