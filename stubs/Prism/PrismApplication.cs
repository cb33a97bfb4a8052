// Stand-in for Prism (not served): the Unity-backed container (IContainerRegistry + IContainerProvider) and PrismApplication, which builds it, registers the Prism services and starts the app.
using System;
using System.Linq;
using Prism.Events;
using Prism.Ioc;
using Prism.Navigation;
using Prism.Services;
using Prism.Services.Dialogs;
using Unity;
using Unity.Lifetime;
using Unity.Resolution;
using Xamarin.Forms;

namespace Prism.Unity
{
    /// <summary>One Unity container seen as Prism's registry and provider.</summary>
    public class UnityContainerExtension : IContainerRegistry, IContainerProvider
    {
        private readonly ViewRegistry _views = new ViewRegistry();

        public UnityContainerExtension() : this(new UnityContainer()) { }

        public UnityContainerExtension(IUnityContainer container)
        {
            Instance = container ?? throw new ArgumentNullException(nameof(container));
            Instance.RegisterInstance(typeof(IUnityContainer), null, Instance, new ExternallyControlledLifetimeManager());
            Instance.RegisterInstance(typeof(IContainerProvider), null, this, new ExternallyControlledLifetimeManager());
            Instance.RegisterInstance(typeof(IContainerRegistry), null, this, new ExternallyControlledLifetimeManager());
            Instance.RegisterInstance(typeof(ViewRegistry), null, _views, new ExternallyControlledLifetimeManager());
        }

        /// <summary>The Unity container behind this registry.</summary>
        public IUnityContainer Instance { get; }

        public IContainerRegistry RegisterInstance(Type type, object instance)
        {
            Instance.RegisterInstance(type, instance);
            return this;
        }

        public IContainerRegistry RegisterSingleton(Type from, Type to)
        {
            Instance.RegisterSingleton(from, to);
            return this;
        }

        public IContainerRegistry Register(Type from, Type to)
        {
            Instance.RegisterType(from, to);
            return this;
        }

        public IContainerRegistry Register(Type from, Type to, string name)
        {
            Instance.RegisterType(from, to, name);
            return this;
        }

        public bool IsRegistered(Type type) => Instance.IsRegistered(type);

        public IContainerRegistry RegisterForNavigation(Type viewType, Type viewModelType, string name)
        {
            _views.AddPage(name ?? viewType.Name, viewType, viewModelType);
            return this;
        }

        public IContainerRegistry RegisterDialog(Type viewType, Type viewModelType, string name)
        {
            _views.AddDialog(name ?? viewType.Name, viewType, viewModelType);
            return this;
        }

        public object Resolve(Type type) => Instance.Resolve(type, (string)null);

        public object Resolve(Type type, string name) => Instance.Resolve(type, name);

        public object Resolve(Type type, params (Type Type, object Instance)[] parameters)
        {
            var overrides = (parameters ?? new (Type, object)[0])
                .Select(p => (ResolverOverride)new DependencyOverride(p.Type, p.Instance))
                .ToArray();
            return Instance.Resolve(type, null, overrides);
        }
    }

    /// <summary>
    /// The application base: on construction it creates the container, registers the Prism
    /// services, calls <see cref="RegisterTypes"/> and then the platform initializer's
    /// RegisterTypes (so a platform or host can replace the app's registrations), and finally
    /// <see cref="OnInitialized"/>, all inside the constructor.
    /// </summary>
    public abstract class PrismApplication : Application
    {
        private readonly UnityContainerExtension _container;

        protected PrismApplication(IPlatformInitializer initializer = null)
        {
            if (Current != this) Current = this;
            _container = new UnityContainerExtension();
            RegisterRequiredTypes(_container);
            RegisterTypes(_container);
            initializer?.RegisterTypes(_container);
            NavigationService = _container.Resolve<INavigationService>();
            OnInitialized();
        }

        /// <summary>The application's container (the same object is the IContainerRegistry handed to RegisterTypes).</summary>
        protected IContainerProvider Container => _container;

        /// <summary>An application-level navigation service: it navigates from the page currently shown (or sets MainPage when there is none).</summary>
        protected INavigationService NavigationService { get; set; }

        /// <summary>
        /// Registers the Prism services: INavigationService (a new PageNavigationService per
        /// resolve; the one a navigated page's view model receives is bound to that page),
        /// IPageDialogService, IDialogService and IEventAggregator (singletons), and the name
        /// "NavigationPage" for Xamarin.Forms.NavigationPage.
        /// </summary>
        protected virtual void RegisterRequiredTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterSingleton<IEventAggregator, EventAggregator>();
            containerRegistry.Register<INavigationService, PageNavigationService>();
            containerRegistry.RegisterSingleton<IPageDialogService, PageDialogService>();
            containerRegistry.RegisterSingleton<IDialogService, DialogService>();
            containerRegistry.RegisterForNavigation<NavigationPage>();
        }

        /// <summary>The app's registrations; empty unless overridden.</summary>
        protected virtual void RegisterTypes(IContainerRegistry containerRegistry) { }

        /// <summary>Runs at the end of construction, after every registration; the app navigates to its first page here.</summary>
        protected abstract void OnInitialized();
    }
}
