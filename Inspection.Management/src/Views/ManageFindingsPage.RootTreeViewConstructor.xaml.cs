/*
 * A constructor that loads the XAML and then subscribes to the tree view's PreviewExpand and
 * PreviewCollapse events.
 */
namespace Inspection.Management.Views
{
    using Inspection.Management.Common;
    using Inspection.Management.Data;
    using Inspection.Management.Model.Entities;
    using Inspection.Management.Resources;
    using Inspection.Management.ViewModels;
    using Inspection.Management.Views.CustomPages;
    using Prism.Ioc;
    using Telerik.XamarinForms.Common.Data;
    using Telerik.XamarinForms.DataControls.TreeView.Commands;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ManageFindingsPage : VContentPage
    {
        public ManageFindingsPage()
        {
            InitializeComponent();
            // These subscriptions must come after InitializeComponent, which assigns the named
            // RootTreeView; before that call the field is null.
            RootTreeView.PreviewExpand += RootTreeView_PreviewExpand;
            RootTreeView.PreviewCollapse += RootTreeView_PreviewCollapse;
        }
    }
}
