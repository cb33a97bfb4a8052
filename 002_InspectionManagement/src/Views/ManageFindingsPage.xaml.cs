using System;
using Inspection.Management.Common;
using Inspection.Management.ViewModels;
using Inspection.Management.Views.CustomPages;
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
            var height = Application.Current.MainPage.Height;
            if (height > 0 && height > 400) {
                ImageListVIew.HeightRequest = Math.Abs(height - 200);
                treeview.HeightRequest = Math.Abs(height - 200);
            }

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
