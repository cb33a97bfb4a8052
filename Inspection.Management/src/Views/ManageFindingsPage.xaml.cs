/*
 * Sets up the findings page when it is constructed. The three pickers, the attachment list and the
 * two tabs get templates built elsewhere in this class, and the image list and tree view are sized
 * from the window height. A MessagingCenter subscription lets the view model switch tabs, and a
 * tap handler moves focus into EditorReason.
 */
using System;
using Inspection.Management.Common;
using Inspection.Management.ViewModels;
using Inspection.Management.Views.CustomPages;
using Telerik.XamarinForms.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ManageFindingsPage : VContentPage
    {
        public ManageFindingsPage()
        {
            InitializeComponent();
            // The popup's pickers and attachments and the tab headers take the templates built in the other pieces of this class.
            TypePicker.ItemTemplate = AssignToPicker.ItemTemplate = CreateAttributeNameTemplate();
            // The chained assignments give TypePicker and AssignToPicker the same template
            // objects.
            TypePicker.SelectedItemTemplate = AssignToPicker.SelectedItemTemplate = CreateBoldAttributeNameTemplate();
            TypePicker.PlaceholderTemplate = AssignToPicker.PlaceholderTemplate = CreateSelectHeaderTemplate();
            // Wrapping the data template's content in a ControlTemplate gives each display
            // instance new views and a templated parent for its TemplateBinding.
            TypePicker.DisplayTemplate = new ControlTemplate(() => (View)CreateAttributeTypeHeaderTemplate().CreateContent());
            AssignToPicker.DisplayTemplate = new ControlTemplate(LoadAssignToHeaderTemplate);
            SystemAreaPicker.ItemTemplate = new DataTemplate(CreateAttributeNameView);
            SystemAreaPicker.SelectedItemTemplate = new DataTemplate(CreateBoldAttributeNameView);
            SystemAreaPicker.PlaceholderTemplate = CreatePickerPlaceholderTemplate();
            SystemAreaPicker.DisplayTemplate = CreatePickerDisplayTemplate();
            // Each picker gets its own settings object and header template. The header text is
            // read from that picker's Placeholder once, at this point, so a later change to
            // Placeholder does not reach the popup.
            foreach (var picker in new[] { TypePicker, AssignToPicker, SystemAreaPicker })
                picker.SelectorSettings = new PickerPopupSelectorSettings { HeaderLabelText = picker.Placeholder, HeaderTemplate = CreatePickerPopupHeaderTemplate(), FooterTemplate = new ControlTemplate(() => (View)CreatePickerFooterTemplate().CreateContent()) };
            Findings_ImageListVIew.ItemTemplate = new DataTemplate(new AttachmentCellTemplate(this).LoadDataTemplate);
            FindingTab.ControlTemplate = PhotosTab.ControlTemplate = CreateSelectableLabelTemplate();
            // MainPage.Height is read only once, here; it is -1 until the main page has been laid
            // out, and heights of 400 or less leave both lists unchanged. For a 900-high window,
            // both lists request 700.
            var height = Application.Current.MainPage.Height;
            if (height > 0 && height > 400) {
                ImageListVIew.HeightRequest = Math.Abs(height - 200);
                treeview.HeightRequest = Math.Abs(height - 200);
            }

            // Unsubscribing this page first keeps at most one handler for the token per page. A
            // true flag selects FindingTab and a false flag selects PhotosTab, so exactly one tab
            // is selected.
            MessagingCenter.Unsubscribe<ManageFindingsViewModel, bool>(this, MessagingTokens.ManageFindingsToggleTabToken);
            MessagingCenter.Subscribe<ManageFindingsViewModel, bool>(this, MessagingTokens.ManageFindingsToggleTabToken, (sender, arg) =>
            {
                FindingTab.IsSelected = arg;
                PhotosTab.IsSelected = !arg;
            });
        }
        private void ReasonTapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            if (EditorReason != null)
            {
                EditorReason.Focus();
            }
        }
        private void DropGestureRecognizer_DragLeave(object sender, EventArgs e)
        {

        }

        private async System.Threading.Tasks.Task DropGestureRecognizer_DragOverAsync(object sender, EventArgs e)
        {

        }

        private async System.Threading.Tasks.Task DropGestureRecognizer_DropAsync(object sender, EventArgs e)
        {

        }
    }
}
