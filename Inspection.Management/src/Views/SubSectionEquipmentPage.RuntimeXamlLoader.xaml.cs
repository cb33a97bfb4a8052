/*
 * Loads the page's XAML markup at runtime, then binds named elements to page fields: the tree
 * view, an info popup view, its title and description labels, and its cancel button.
 */
using Inspection.Management.ViewModels;
using Telerik.XamarinForms.DataControls.TreeView;
using Telerik.XamarinForms.Input;
using System.Dynamic;

using Xamarin.Forms;
using Inspection.Management.Services;
using System.CodeDom.Compiler;
using Xamarin.Forms.Xaml;
using Inspection.Management.Views.CustomPages;

namespace Inspection.Management.Views
{
    public partial class SubSectionEquipmentPage : VContentPage
    {
        private void __InitComponentRuntime()
        {
            // Loading must come first, because the FindByName lookups below only find elements
            // once the markup is attached to this page.
            Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(SubSectionEquipmentPage));
            // Sets the page's Parent from a XAML element named "Parent".
            Parent = this.FindByName<SubSectionEquipmentPage>("Parent");
            treeview = this.FindByName<Telerik.XamarinForms.DataControls.RadTreeView>("treeview");
            popupInfoDescMobSubSectionView = this.FindByName<ContentView>("popupInfoDescMobSubSectionView");
            LabelInfoTitleMobSubSection = this.FindByName<Label>("LabelInfoTitleMobSubSection");
            LabelDescMobSubSection = this.FindByName<Label>("LabelDescMobSubSection");
            btnInfoCancelMobSubSection = this.FindByName<Telerik.XamarinForms.Input.RadButton>("btnInfoCancelMobSubSection");
        }
    }
}
