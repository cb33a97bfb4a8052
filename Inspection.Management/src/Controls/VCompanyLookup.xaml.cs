/*
 * A content view whose layout comes from its compiled XAML, with no logic of its own in code.
 */
using Acr.UserDialogs;
using Inspection.Management.Resources;
using Plugin.InputKit.Shared.Exceptions;
using Telerik.XamarinForms.DataControls.ListView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VCompanyLookup : ContentView
    {
        #region Control Methods

        public VCompanyLookup()
        {
            // Builds the child elements declared in the XAML; if this call is removed, the view
            // shows nothing.
            InitializeComponent();
        }


        #endregion
    }
}
