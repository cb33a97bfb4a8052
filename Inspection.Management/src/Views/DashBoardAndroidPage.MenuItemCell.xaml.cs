/*
 * Builds a dashboard menu cell in code. An icon on the left spans both rows, the item's Name sits
 * above its Description on the right, and a thin separator runs along the bottom. Styles, fonts
 * and colours are read through FindResource, which checks the page resources first.
 */
using Inspection.Management.Common;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    public partial class DashBoardAndroidPage : CustomPages.VContentPage
    {
        private ViewCell CreateMenuItemCell()
        {
            var grid = new Grid
            {
                HeightRequest = 85,
                ColumnSpacing = 0,
                RowSpacing = 0
            };
            // With a fixed height of 85 and no row spacing, the star row gets 85 − 50 = 35 for the
            // name and the second row keeps 50 for the description.
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
            // The icon column is 65 wide, and the second column takes the remaining width.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(65) });
            grid.ColumnDefinitions.Add(new ColumnDefinition());

            var icon = new Image
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 30,
                WidthRequest = 30,
                Margin = new Thickness(15, 10, 5, 10)
            };
            // Spanning both rows with Center alignment keeps the icon vertically centred on the
            // whole cell.
            Grid.SetRowSpan(icon, 2);
            icon.SetBinding(Image.SourceProperty, "IconName");
            grid.Children.Add(icon);

            // End alignment puts the name at the bottom of its row, directly above the
            // description.
            var nameLabel = new Label
            {
                VerticalOptions = LayoutOptions.End,
                Margin = new Thickness(0, 5, 0, 5),
                Style = (Style)FindResource("LabelDataStyle"),
                FontFamily = (string)FindResource("SemiBoldFontFamily"),
                FontSize = 18,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Black
            };
            nameLabel.SetBinding(Label.TextProperty, "Name");
            Grid.SetColumn(nameLabel, 1);
            grid.Children.Add(nameLabel);

            var descriptionLabel = new Label
            {
                Style = (Style)FindResource("LabelDataStyle"),
                Margin = new Thickness(0, 0, 5, 10)
            };
            descriptionLabel.SetBinding(Label.TextProperty, "Description");
            Grid.SetColumn(descriptionLabel, 1);
            Grid.SetRow(descriptionLabel, 1);
            grid.Children.Add(descriptionLabel);

            var separator = new BoxView
            {
                HeightRequest = 2,
                BackgroundColor = (Color)FindResource("LightGrayColor"),
                VerticalOptions = LayoutOptions.End
            };
            // The separator spans every cell of the grid, but at 2 high with End alignment it
            // shows only as a line across the bottom; added last, it draws above the other
            // children.
            Grid.SetRowSpan(separator, 2);
            Grid.SetColumnSpan(separator, 2);
            grid.Children.Add(separator);

            return new ViewCell { View = grid };
        }

        /// <summary>
        /// Falls back to the application dictionary's indexer, which throws for an unknown key.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
