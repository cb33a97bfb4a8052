// Stand-in for Prism (not served): navigation parameters, the navigation result and the navigation contracts.
using System.Collections.Generic;
using System.Threading.Tasks;
using Prism.Common;

namespace Prism.Navigation
{
    /// <summary>
    /// Unlike Prism's parameters interface, this one has no TryGetValue or GetValues members.
    /// </summary>
    public interface INavigationParameters : IEnumerable<KeyValuePair<string, object>>
    {
        void Add(string key, object value);

        bool ContainsKey(string key);

        T GetValue<T>(string key);

        object this[string key] { get; }
    }

    public class NavigationParameters : ParametersBase, INavigationParameters
    {
        public NavigationParameters() { }

        /// <summary>Starts with the pairs of a query string such as "id=5&amp;name=x" (values are strings).</summary>
        public NavigationParameters(string query) : base(query) { }
    }

    public interface INavigationResult
    {
        bool Success { get; }

        System.Exception Exception { get; }
    }

    public class NavigationResult : INavigationResult
    {
        public NavigationResult(bool success, System.Exception exception = null)
        {
            Success = success;
            Exception = exception;
        }

        public bool Success { get; }

        public System.Exception Exception { get; }
    }

    /// <summary>
    /// Unlike Prism's INavigationService, this one has no NavigateAsync overloads that take a Uri.
    /// </summary>
    public interface INavigationService
    {
        Task<INavigationResult> NavigateAsync(string name);

        Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters, bool? useModalNavigation = null, bool animated = true);

        Task<INavigationResult> GoBackAsync();

        Task<INavigationResult> GoBackAsync(INavigationParameters parameters);
    }

    public interface INavigationAware
    {
        void OnNavigatedFrom(INavigationParameters parameters);

        void OnNavigatedTo(INavigationParameters parameters);
    }

    public interface IDestructible
    {
        void Destroy();
    }
}
