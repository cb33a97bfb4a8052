/*
 * Builds the grouped dashboard list once the XAML is loaded. The constructor gives the
 * ongoing-inspection list a group header that shows each group's key, and an item template that
 * joins a row template to the shared button block. It also sets a menu template and an update
 * template. The row template receives this page in parentValues, so its resource and name lookups
 * search this page. FindResource resolves styles and colours from the page, then from the
 * application.
 */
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
            // Each vessel's group under its name, then its visits' rows (OngoingInspectionRowTemplate) with the buttons of OngoingRowButtons below them.
            OngoingInspectionList.GroupHeaderTemplate = CreateKeyItemTemplate();
            OngoingInspectionList.ItemTemplate = new DataTemplate(() =>
            {
                // A new row-template object is made for every cell, with this page as the only
                // entry of parentValues. That array must be set before LoadDataTemplate runs,
                // because the template's lookups loop over it.
                var cell = (ViewCell)new OngoingInspectionRowTemplate { parentValues = new object[] { this } }.LoadDataTemplate();
                ((StackLayout)cell.View).Children.Add((View)((DataTemplate)Resources["OngoingRowButtons"]).CreateContent());
                return cell;
            });
            OngoingActionListView.ItemTemplate = new DataTemplate(LoadMenuItemTemplate);
            // LoadDataTemplate builds a template whose content is a Grid with a title and a
            // selection line, and every update item uses it.
            UpdateList.ItemTemplate = (DataTemplate)LoadDataTemplate();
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
                // Binds to the group object's Key, so the list's items must be grouped for this
                // header to show any text.
                keyLabel.SetBinding(Label.TextProperty, "Key");

                var layout = new StackLayout
                {
                    BackgroundColor = (Color)FindResource("WhiteColor")
                };
                layout.Children.Add(keyLabel);

                return new ViewCell { View = layout };
            });
        }

        /// <summary>
        /// Checks the page dictionary and then the application dictionary. It returns null instead
        /// of throwing when neither has the key, so callers that cast to Color need the key to
        /// exist.
        /// </summary>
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
