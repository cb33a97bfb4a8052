/*
 * Builds the AddFindings page from its XAML at runtime, then looks up each named element so the
 * rest of the partial class can use the reason editor and label, the checkbox, the image list and
 * the save and cancel buttons.
 */
namespace Inspection.Management.Views {
    
    
    public partial class AddFindings : global::Inspection.Management.Views.CustomPages.VContentPage {
        
        private void __InitComponentRuntime() {
            // This load must come first, because the named elements only exist once the XAML has
            // been parsed into this page.
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(global::Inspection.Management.Views.AddFindings));
            // Each lookup casts to the control type expected under that name in the XAML.
            Parent = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Inspection.Management.Views.CustomPages.VContentPage>(this, "Parent");
            EditorReason = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Editor>(this, "EditorReason");
            LabelReason = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.Label>(this, "LabelReason");
            checkboxIsChecked = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Telerik.XamarinForms.Primitives.RadCheckBox>(this, "checkboxIsChecked");
            AddFindings_ImageListVIew = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Telerik.XamarinForms.DataControls.RadListView>(this, "AddFindings_ImageListVIew");
            SaveButton = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Telerik.XamarinForms.Input.RadButton>(this, "SaveButton");
            CancelButton = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Telerik.XamarinForms.Input.RadButton>(this, "CancelButton");
        }
    }
}
