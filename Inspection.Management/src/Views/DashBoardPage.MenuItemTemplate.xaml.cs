/*
 * Builds the cell for each entry of the page's action menu. An icon on the left fills the cell's
 * height, a bold name sits above a description on the right, and a divider coloured from
 * LightGrayColor runs along the bottom. The cell binds IconName, Name and Description on its item.
 * FindStaticResource supplies its styles, font and colour from the page resources, or from the
 * application resources if the page lacks them.
 */
#pragma warning disable RECS0165 // Asynchronous methods should return a Task instead of void
using Inspection.Management.Views.CustomPages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{

    public partial class DashBoardPage : VContentPage
    {
        private object LoadMenuItemTemplate()
        {
            var grid = new Grid
            {
                HeightRequest = 85d,
                ColumnSpacing = 0d,
                RowSpacing = 0d
            };
            // The cell is 85 units high and the second row is fixed at 50, so the star row gets 35
            // units. The name sits bottom-aligned in that row, above the description.
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(65) });
            grid.ColumnDefinitions.Add(new ColumnDefinition());

            var icon = new Image
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 30d,
                WidthRequest = 30d,
                Margin = new Thickness(15d, 10d, 5d, 10d)
            };
            // The icon spans both rows of the fixed 65-unit first column, so it is centred over
            // the full 85-unit height.
            Grid.SetRowSpan(icon, 2);
            icon.SetBinding(Image.SourceProperty, "IconName");
            grid.Children.Add(icon);

            var nameLabel = new Label
            {
                VerticalOptions = LayoutOptions.End,
                Margin = new Thickness(0d, 5d, 0d, 5d),
                Style = (Style)FindStaticResource("LabelDataStyle"),
                FontFamily = (string)FindStaticResource("SemiBoldFontFamily"),
                FontSize = 18d,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Black
            };
            nameLabel.SetBinding(Label.TextProperty, "Name");
            Grid.SetColumn(nameLabel, 1);
            grid.Children.Add(nameLabel);

            var descriptionLabel = new Label
            {
                Style = (Style)FindStaticResource("LabelDataStyle"),
                Margin = new Thickness(0d, 0d, 5d, 10d)
            };
            descriptionLabel.SetBinding(Label.TextProperty, "Description");
            Grid.SetColumn(descriptionLabel, 1);
            Grid.SetRow(descriptionLabel, 1);
            grid.Children.Add(descriptionLabel);

            // Spanning both rows and both columns with End alignment puts this 2-unit line across
            // the full width at the bottom of the cell.
            var divider = new BoxView
            {
                HeightRequest = 2d,
                BackgroundColor = (Color)FindStaticResource("LightGrayColor"),
                VerticalOptions = LayoutOptions.End
            };
            Grid.SetRowSpan(divider, 2);
            Grid.SetColumnSpan(divider, 2);
            grid.Children.Add(divider);

            return new ViewCell { View = grid };
        }

        /// <summary>
        /// Checks the page dictionary first, so page entries win. Otherwise it reads the
        /// application dictionary's indexer, which throws for a key found in neither.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }
            return Application.Current.Resources[key];
        }
    }
}
