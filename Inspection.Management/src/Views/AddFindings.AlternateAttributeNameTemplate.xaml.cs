using Telerik.XamarinForms.Input;
using Prism.Commands;
using Prism.Navigation;
using Inspection.Management.Common;
using Inspection.Management.Services;
using Xamarin.Essentials;
using Inspection.Management.Model;
using Prism.Services;
using Inspection.Management.Views.CustomPages;
using Telerik.XamarinForms.DataControls;
using Xamarin.Forms;
using Inspection.Management.ViewModels;
#if DEBUG
#endif

namespace Inspection.Management.Views
{
    public partial class AddFindings : VContentPage
    {
        private Xamarin.Forms.DataTemplate CreateAttributeNameTemplate()
        {
            return new Xamarin.Forms.DataTemplate(() =>
            {
                var cell = new StackLayout()
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Spacing = 10,
                    WidthRequest = 250,
                };
                Label lblValueName = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    LineBreakMode = LineBreakMode.WordWrap,
                    Style = (Style)stackLayout.Resources["PickerLabelBoldfontStyle"],
                    FontAttributes = FontAttributes.Bold
                };
                lblValueName.SetBinding(Label.TextProperty, "AttributeName");
                cell.Children.Add(lblValueName);
                return cell;
            });
        }
    }
}
