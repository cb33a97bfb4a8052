using Xamarin.Forms;

namespace Inspection.Management.Views
{
    /// <summary>
    /// The fluent Bind of Xamarin.CommunityToolkit.Markup (not served here), as the MainSectionPage
    /// templates call it: binds the property to the path and returns the view.
    /// </summary>
    internal static class BindExtensions
    {
        public static TBindable Bind<TBindable>(this TBindable bindable, BindableProperty targetProperty, string path,
            BindingMode mode = BindingMode.Default, string stringFormat = null) where TBindable : BindableObject
        {
            bindable.SetBinding(targetProperty, new Binding(path, mode, stringFormat: stringFormat));
            return bindable;
        }
    }
}
