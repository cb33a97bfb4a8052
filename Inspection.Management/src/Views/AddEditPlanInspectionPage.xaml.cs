/*
 * Builds the add/edit plan inspection page and, once its markup is loaded, puts code-built
 * templates on three pickers: item and selected-item templates on the inspection type combo box,
 * and placeholder, display and item templates on the template and activity pickers. The save
 * button forwards to the view model's SaveCommand.
 */
using Inspection.Management.ViewModels;
using Inspection.Management.Views.CustomPages;
using Prism.Navigation;
using Telerik.XamarinForms.Input;
using Telerik.XamarinForms.DataControls.ListView;
using Telerik.XamarinForms.Primitives;
using Prism.Commands;
using Prism.Services;
using Plugin.InputKit.Shared.Controls;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Inspection.Management.Model;
using static Xamarin.Essentials.Permissions;

namespace Inspection.Management.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddEditPlanInspectionPage : VContentPage
    {
        public AddEditPlanInspectionPage()
        {
            // Builds the page from its compiled markup. Elements named in the XAML stay null until
            // this returns, so use them only after this call.
            InitializeComponent();
            InspectionTypeComboBox.ItemTemplate = CreateDescriptionItemTemplate();
            InspectionTypeComboBox.SelectedItemTemplate = CreateBoldDescriptionItemTemplate();
            CustomPicker.PlaceholderTemplate = new ControlTemplate(CreateSelectTemplateHeader);
            // Each time the template is applied, a new header object gets this page in
            // parentValues, so its resource lookup checks the page's resources before the
            // application's.
            CustomPicker.DisplayTemplate = new ControlTemplate(() => new TemplateSelectorHeaderTemplate { parentValues = new object[] { this } }.LoadDataTemplate());
            CustomPicker.ItemTemplate = CreateTemplateNameItemTemplate();
            CustomPicker.SelectedItemTemplate = CreateBoldTemplateNameItemTemplate();
            ActivityPicker.PlaceholderTemplate = new ControlTemplate(CreateSelectActivityHeader);
            ActivityPicker.DisplayTemplate = new ControlTemplate(GetCommonTemplate);
            ActivityPicker.ItemTemplate = new DataTemplate(GetSelectedValueTemplate);
        }

        /// <summary>
        /// Does nothing when BindingContext is not an AddEditPlanInspectionViewModel.
        /// </summary>
        private void SaveButtonClicked(object sender, System.EventArgs e)
        {
            (BindingContext as AddEditPlanInspectionViewModel)?.SaveCommand.Execute();
        }
    }
}
