using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Yummy = Xamarin.Forms.PancakeView;

namespace Inspection.Management.Views
{
    public partial class DashboardUwpPage : global::Inspection.Management.Views.CustomPages.VContentPage
    {
        private sealed partial class bv
        {
            internal object[] parentValues;
            internal object LoadDataTemplate()
            {
                var root = new Grid();
                NameScope.SetNameScope(root, new NameScope());
                root.ColumnSpacing = 0;
                root.RowSpacing = 0;
                root.HeightRequest = 45;
                root.BackgroundColor = Color.White;

                var normalContainer = new StackLayout();
                normalContainer.Spacing = 0;
                normalContainer.VerticalOptions = LayoutOptions.EndAndExpand;

                var normalTab = new Yummy.PancakeView();
                normalTab.CornerRadius = new CornerRadius(5, 5, 0, 0);
                normalTab.BackgroundColor = Color.White;
                normalTab.Shadow = (Yummy.DropShadow)FindResource("ShadowBarValue");
                normalTab.HorizontalOptions = LayoutOptions.FillAndExpand;
                normalTab.VerticalOptions = LayoutOptions.Start;
                normalTab.HeightRequest = 29;
                var normalBorder = new Yummy.Border();
                normalBorder.Color = new Color(0.886274516582489, 0.886274516582489, 0.886274516582489, 1);
                normalBorder.Thickness = 1;
                normalTab.Border = normalBorder;

                var normalContent = new StackLayout();
                normalContent.Spacing = 0;
                normalContent.Padding = new Thickness(0);

                var normalLabel = new Label();
                normalLabel.FontSize = 14;
                normalLabel.HeightRequest = 30;
                normalLabel.HorizontalOptions = LayoutOptions.Center;
                normalLabel.HorizontalTextAlignment = TextAlignment.Start;
                normalLabel.VerticalTextAlignment = TextAlignment.Center;
                normalLabel.SetBinding(Label.TextProperty, new TemplateBinding("Text"));
                normalLabel.TextColor = Color.Black;
                normalLabel.VerticalOptions = LayoutOptions.Center;
                normalLabel.BackgroundColor = Color.White;
                normalLabel.FontFamily = (string)FindResource("RegularFontFamily");

                normalContent.Children.Add(normalLabel);
                normalTab.Content = normalContent;
                normalContainer.Children.Add(normalTab);
                root.Children.Add(normalContainer);

                var selectedContainer = new StackLayout();
                selectedContainer.Spacing = 0;
                selectedContainer.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding("IsSelected"));
                selectedContainer.VerticalOptions = LayoutOptions.EndAndExpand;

                var selectedTab = new Yummy.PancakeView();
                selectedTab.CornerRadius = new CornerRadius(5, 5, 0, 0);
                selectedTab.BackgroundColor = Color.White;
                selectedTab.Shadow = (Yummy.DropShadow)FindResource("ShadowBarValue");
                selectedTab.HorizontalOptions = LayoutOptions.FillAndExpand;
                selectedTab.VerticalOptions = LayoutOptions.Start;
                selectedTab.HeightRequest = 30;
                var selectedBorder = new Yummy.Border();
                selectedBorder.Color = new Color(0.27843138575553894, 0.5921568870544434, 0.8078431487083435, 1);
                selectedBorder.Thickness = 1;
                selectedTab.Border = selectedBorder;

                var selectedContent = new StackLayout();
                selectedContent.Spacing = 0;
                selectedContent.Padding = new Thickness(0);
                selectedContent.HorizontalOptions = LayoutOptions.FillAndExpand;
                selectedContent.BackgroundColor = new Color(0.27843138575553894, 0.5921568870544434, 0.8078431487083435, 1);

                var selectedLabel = new Label();
                selectedLabel.FontSize = 14;
                selectedLabel.HeightRequest = 30;
                selectedLabel.HorizontalOptions = LayoutOptions.Center;
                selectedLabel.HorizontalTextAlignment = TextAlignment.Start;
                selectedLabel.VerticalTextAlignment = TextAlignment.Center;
                selectedLabel.SetBinding(Label.TextProperty, new TemplateBinding("Text"));
                selectedLabel.TextColor = Color.White;
                selectedLabel.VerticalOptions = LayoutOptions.Center;
                selectedLabel.FontAttributes = FontAttributes.Bold;
                selectedLabel.FontFamily = (string)FindResource("BoldFontFamily");

                selectedContent.Children.Add(selectedLabel);
                selectedTab.Content = selectedContent;
                selectedContainer.Children.Add(selectedTab);
                root.Children.Add(selectedContainer);

                var underline = new BoxView();
                underline.BackgroundColor = (Color)FindResource("MainThemeBlueColor");
                underline.HeightRequest = 2;
                underline.WidthRequest = 350;
                underline.VerticalOptions = LayoutOptions.End;
                underline.Margin = new Thickness(-3, 0, -2, 0);
                root.Children.Add(underline);
                return root;
            }

            private object FindResource(string key)
            {
                if (parentValues != null)
                {
                    foreach (var parent in parentValues)
                    {
                        if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value))
                            return value;
                    }
                }
                if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var appValue))
                    return appValue;
                return null;
            }
        }
    }
}
