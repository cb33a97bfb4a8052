// Stand-in for Prism (not served): the container contracts (registry, provider, generic helpers), the platform-initializer hook and the view registrations for navigation and dialogs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Prism.Ioc;

namespace Prism
{
    /// <summary>Lets a platform head (or a headless host) add or replace registrations; it runs after the app's RegisterTypes.</summary>
    public interface IPlatformInitializer
    {
        void RegisterTypes(IContainerRegistry containerRegistry);
    }
}

namespace Prism.Ioc
{
    public interface IContainerRegistry
    {
        IContainerRegistry RegisterInstance(Type type, object instance);

        IContainerRegistry RegisterSingleton(Type from, Type to);

        IContainerRegistry Register(Type from, Type to);

        IContainerRegistry Register(Type from, Type to, string name);

        bool IsRegistered(Type type);

        /// <summary>Makes <paramref name="name"/> a navigation segment that creates <paramref name="viewType"/> with a <paramref name="viewModelType"/> (may be null) as its BindingContext.</summary>
        IContainerRegistry RegisterForNavigation(Type viewType, Type viewModelType, string name);

        /// <summary>Makes <paramref name="name"/> a dialog that shows <paramref name="viewType"/> (a View or a Page) with a <paramref name="viewModelType"/> (may be null) as its BindingContext.</summary>
        IContainerRegistry RegisterDialog(Type viewType, Type viewModelType, string name);
    }

    public interface IContainerProvider
    {
        object Resolve(Type type);

        object Resolve(Type type, string name);

        /// <summary>Resolves <paramref name="type"/>; every dependency of one of the given types, anywhere in the object graph, gets the given instance.</summary>
        object Resolve(Type type, params (Type Type, object Instance)[] parameters);
    }

    public static class ContainerRegistryExtensions
    {
        public static IContainerRegistry Register<TFrom, TTo>(this IContainerRegistry registry) where TTo : TFrom
            => registry.Register(typeof(TFrom), typeof(TTo));

        public static IContainerRegistry Register<TFrom, TTo>(this IContainerRegistry registry, string name) where TTo : TFrom
            => registry.Register(typeof(TFrom), typeof(TTo), name);

        public static IContainerRegistry Register<T>(this IContainerRegistry registry)
            => registry.Register(typeof(T), typeof(T));

        public static IContainerRegistry RegisterSingleton<TFrom, TTo>(this IContainerRegistry registry) where TTo : TFrom
            => registry.RegisterSingleton(typeof(TFrom), typeof(TTo));

        public static IContainerRegistry RegisterSingleton<T>(this IContainerRegistry registry)
            => registry.RegisterSingleton(typeof(T), typeof(T));

        public static IContainerRegistry RegisterInstance<T>(this IContainerRegistry registry, T instance)
            => registry.RegisterInstance(typeof(T), instance);

        public static bool IsRegistered<T>(this IContainerRegistry registry) => registry.IsRegistered(typeof(T));

        /// <summary>Registers <typeparamref name="TView"/> for navigation under <paramref name="name"/> (default: the type's name), without a view model.</summary>
        public static IContainerRegistry RegisterForNavigation<TView>(this IContainerRegistry registry, string name = null)
            where TView : Xamarin.Forms.Page
            => registry.RegisterForNavigation(typeof(TView), null, name ?? typeof(TView).Name);

        /// <summary>Registers <typeparamref name="TView"/> for navigation under <paramref name="name"/> (default: the type's name) with <typeparamref name="TViewModel"/> as its view model.</summary>
        public static IContainerRegistry RegisterForNavigation<TView, TViewModel>(this IContainerRegistry registry, string name = null)
            where TView : Xamarin.Forms.Page
            where TViewModel : class
            => registry.RegisterForNavigation(typeof(TView), typeof(TViewModel), name ?? typeof(TView).Name);

        /// <summary>Registers a dialog whose view's own BindingContext (an IDialogAware) is used.</summary>
        public static IContainerRegistry RegisterDialog<TView>(this IContainerRegistry registry, string name = null)
            where TView : Xamarin.Forms.BindableObject
            => registry.RegisterDialog(typeof(TView), null, name ?? typeof(TView).Name);

        public static IContainerRegistry RegisterDialog<TView, TViewModel>(this IContainerRegistry registry, string name = null)
            where TView : Xamarin.Forms.BindableObject
            where TViewModel : Prism.Services.Dialogs.IDialogAware
            => registry.RegisterDialog(typeof(TView), typeof(TViewModel), name ?? typeof(TView).Name);
    }

    public static class ContainerProviderExtensions
    {
        public static T Resolve<T>(this IContainerProvider provider) => (T)provider.Resolve(typeof(T));

        public static T Resolve<T>(this IContainerProvider provider, string name) => (T)provider.Resolve(typeof(T), name);

        public static T Resolve<T>(this IContainerProvider provider, params (Type Type, object Instance)[] parameters)
            => (T)provider.Resolve(typeof(T), parameters);
    }

    /// <summary>
    /// Not a Prism 7/8 API: the app's DataAccessServices implements it. Nothing calls it; a host
    /// may run it with the application's container.
    /// </summary>
    public interface IModuleInitializer
    {
        void Initialize(IContainerProvider containerProvider);
    }

    /// <summary>The names registered for navigation and for dialogs (case-sensitive), each with its view and view-model type.</summary>
    internal sealed class ViewRegistry
    {
        internal sealed class Entry
        {
            public Entry(string name, Type viewType, Type viewModelType)
            {
                Name = name;
                ViewType = viewType;
                ViewModelType = viewModelType;
            }

            public string Name { get; }
            public Type ViewType { get; }
            public Type ViewModelType { get; }
        }

        private readonly Dictionary<string, Entry> _pages = new Dictionary<string, Entry>(StringComparer.Ordinal);
        private readonly Dictionary<string, Entry> _dialogs = new Dictionary<string, Entry>(StringComparer.Ordinal);

        public void AddPage(string name, Type viewType, Type viewModelType)
        {
            if (!typeof(Xamarin.Forms.Page).IsAssignableFrom(viewType))
                throw new ArgumentException($"{viewType} is not a Xamarin.Forms Page, so it can't be registered for navigation.");
            lock (_pages) _pages[name] = new Entry(name, viewType, viewModelType);
        }

        public void AddDialog(string name, Type viewType, Type viewModelType)
        {
            if (!typeof(Xamarin.Forms.View).IsAssignableFrom(viewType) && !typeof(Xamarin.Forms.Page).IsAssignableFrom(viewType))
                throw new ArgumentException($"{viewType} is neither a Xamarin.Forms View nor a Page, so it can't be registered as a dialog.");
            lock (_dialogs) _dialogs[name] = new Entry(name, viewType, viewModelType);
        }

        public Entry GetPage(string name)
        {
            lock (_pages)
                return _pages.TryGetValue(name, out var entry) ? entry
                    : throw new KeyNotFoundException($"No page is registered for navigation with the name '{name}'. Registered: {string.Join(", ", _pages.Keys.OrderBy(k => k))}.");
        }

        public Type FindPageType(string name)
        {
            lock (_pages) return _pages.TryGetValue(name, out var entry) ? entry.ViewType : null;
        }

        public Entry GetDialog(string name)
        {
            lock (_dialogs)
                return _dialogs.TryGetValue(name, out var entry) ? entry
                    : throw new KeyNotFoundException($"No dialog is registered with the name '{name}'. Registered: {string.Join(", ", _dialogs.Keys.OrderBy(k => k))}.");
        }

        public static ViewRegistry Of(IContainerProvider container) => (ViewRegistry)container.Resolve(typeof(ViewRegistry));

        /// <summary>
        /// Creates a registered view: through its public parameterless constructor when it has one
        /// (so the container does not pick a constructor such as NavigationPage(Page root) and
        /// invent its arguments), otherwise through the container.
        /// </summary>
        public static object CreateView(IContainerProvider container, Type viewType)
        {
            var parameterless = viewType.GetConstructor(BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null);
            if (parameterless != null)
            {
                try { return parameterless.Invoke(null); }
                catch (TargetInvocationException e) when (e.InnerException != null)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    throw;
                }
            }
            return container.Resolve(viewType);
        }
    }
}
