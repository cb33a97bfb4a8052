/*
 * Builds the findings entry page: after the XAML loads, the constructor gives the type and
 * assignee pickers and the image list their templates. The reason label's tap moves focus to the
 * reason editor, and the save and cancel buttons pass the click on to the page's view model
 * commands.
 */
using Inspection.Management.Common;
using Inspection.Management.ViewModels;
using System;
using Telerik.XamarinForms.DataControls.ListView.Events;
using Telerik.XamarinForms.Primitives;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddFindings : CustomPages.VContentPage
    {
        public AddFindings()
        {
            // This must run first, since the picker and list fields it sets stay null until then.
            InitializeComponent();
            // The pickers' and the attachments' templates built in the other pieces of this class.
            TypePicker.ItemTemplate = CreateAttributePickerItemTemplate();
            TypePicker.SelectedItemTemplate = CreateAttributeHeaderTemplate();
            TypePicker.PlaceholderTemplate = CreateDropdownSelectorTemplate();
            // DisplayTemplate needs a ControlTemplate, so this builds the data template's content
            // and casts it to a View.
            TypePicker.DisplayTemplate = new ControlTemplate(() => (View)CreateGroupHeaderTemplate().CreateContent());
            AssignToPicker.ItemTemplate = new DataTemplate(CreateAttributeItemTemplate);
            AssignToPicker.SelectedItemTemplate = new DataTemplate(CreateAttributeNameTemplateView);
            AssignToPicker.PlaceholderTemplate = new ControlTemplate(CreateSelectDropdownTemplateView);
            AssignToPicker.DisplayTemplate = new ControlTemplate(CreateAssignToHeaderTemplate);
            // Every item view the list creates gets a fresh template object that holds this page
            // as its parent value.
            AddFindings_ImageListVIew.ItemTemplate = new DataTemplate(() => new ImageListItemTemplate { parentValues = new object[] { this } }.LoadDataTemplate());
        }

        private void ReasonTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // To force the focus on the Editor when I click on the Label
            if (EditorReason != null)
                EditorReason.Focus();
        }

        /// <summary>
        /// If the binding context isn't an AddFindingViewModel, the null-conditional makes the
        /// click do nothing.
        /// </summary>
        private void SaveButtonClicked(object sender, EventArgs e)
        {
            (BindingContext as AddFindingViewModel)?.SaveCommand.Execute();
        }

        private void CancelButtonClicked(object sender, EventArgs e)
        {
            (BindingContext as AddFindingViewModel)?.CancelCommand.Execute();
        }
    }

}
