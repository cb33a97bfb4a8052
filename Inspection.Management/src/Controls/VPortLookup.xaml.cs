/*
 * A Xamarin.Forms content view whose layout and behaviour come entirely from its compiled XAML;
 * the code-behind only builds that layout on construction.
 */
using Inspection.Management.Common;
using Inspection.Management.Model;
using Inspection.Management.ViewModels;
using Newtonsoft.Json;
using Prism.Ioc;
using Prism.Navigation;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VPortLookup : ContentView
    {
        #region Constructor       
        public VPortLookup()
        {
            // Loads the compiled XAML tree; elements it names stay unset until this call runs.
            InitializeComponent();
        }
        #endregion Constructor
    }
}
