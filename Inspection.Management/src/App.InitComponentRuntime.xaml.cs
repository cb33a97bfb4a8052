/*
 * Fills this application instance at runtime from the XAML markup tied to the App type.
 */
using Prism;
using Prism.Ioc;
using Prism.Unity;
using System.Resources;

namespace Inspection.Management
{
    public partial class App : PrismApplication
    {                        
        private void __InitComponentRuntime()
        {
            // Applies the markup to this existing instance rather than creating another App.
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(App));
        }
    }
}
