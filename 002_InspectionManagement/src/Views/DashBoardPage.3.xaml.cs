using Prism.Navigation;
using Xamarin.Forms;
using Prism.Commands;
using Inspection.Management.Model;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DashBoardPage : Views.CustomPages.VContentPage
    {
        public DashBoardPage()
        {
            InitializeComponent();
        }

        private DataTemplate CreateKeyItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var keyLabel = new Label
                {
                    Margin = new Thickness(0, 0, 0, 0),
                    HorizontalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = TextAlignment.Start,
                    Style = (Style)FindResource("LabelDataStyle"),
                    TextColor = (Color)FindResource("MainThemeBlueColor")
                };
                keyLabel.SetBinding(Label.TextProperty, "Key");

                var layout = new StackLayout
                {
                    BackgroundColor = (Color)FindResource("WhiteColor")
                };
                layout.Children.Add(keyLabel);

                return new ViewCell { View = layout };
            });
        }

        private object FindResource(string key)
        {
            if (Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }

            return null;
        }
    }
}
