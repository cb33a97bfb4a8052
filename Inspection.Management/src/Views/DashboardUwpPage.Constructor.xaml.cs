/*
 * Sets up the UWP dashboard's lists once the XAML is loaded. Ongoing rows join the row template,
 * which is given this page for its lookups, to the shared OngoingRowButtons block. The action menu
 * uses a cell built in code, and the update list uses CreateUpdateListItemTemplate. The menu cell
 * has the same layout as the other dashboard's but is shorter. Styles and colours come through a
 * typed lookup that prefers page resources over application ones.
 */
using FFImageLoading.Svg.Forms;
using Inspection.Management.Model;
using Inspection.Management.ViewModels;
using Inspection.Management.Views.CustomPages;
using Newtonsoft.Json;
using Prism.Navigation;
using Prism.Services;
using Telerik.XamarinForms.DataGrid;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    public partial class DashboardUwpPage : VContentPage
    {
        public DashboardUwpPage()
        {
            // InitializeComponent must run first, because it creates the named lists and the
            // OngoingRowButtons resource used below.
            InitializeComponent();
            // The ongoing visit's row (OngoingInspectionRowTemplate) with the buttons of OngoingRowButtons below it.
            OngoingInspectionList.ItemTemplate = new DataTemplate(() =>
            {
                // A new row-template object is made for each cell, and parentValues is set before
                // LoadDataTemplate runs. The casts need a ViewCell whose View is a StackLayout.
                var cell = (ViewCell)new OngoingInspectionRowTemplate { parentValues = new object[] { this } }.LoadDataTemplate();
                ((StackLayout)cell.View).Children.Add((View)((DataTemplate)Resources["OngoingRowButtons"]).CreateContent());
                return cell;
            });
            OngoingActionListView.ItemTemplate = new DataTemplate(LoadMenuItemTemplate);
            UpdateList.ItemTemplate = CreateUpdateListItemTemplate();
        }

        private object LoadMenuItemTemplate()
        {
            // The cell is 65 high and the second row is fixed at 30, so the star row gets 35
            // units. That is the same top row as the 85/50 menu layout, with 20 fewer units for
            // the description.
            var grid = new Grid
            {
                HeightRequest = 65d,
                ColumnSpacing = 0d,
                RowSpacing = 0d
            };
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30d) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(65d) });
            grid.ColumnDefinitions.Add(new ColumnDefinition());

            var icon = new Image
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 30d,
                WidthRequest = 30d,
                Margin = new Thickness(15d, 10d, 5d, 10d)
            };
            // The icon spans both rows of the 65-unit first column, so it is centred over the full
            // 65-unit height.
            Grid.SetRowSpan(icon, 2);
            icon.SetBinding(Image.SourceProperty, "IconName");
            grid.Children.Add(icon);

            var nameLabel = new Label
            {
                VerticalOptions = LayoutOptions.End,
                Margin = new Thickness(0d, 5d, 0d, 5d),
                Style = FindResource<Style>("LabelDataStyle"),
                FontFamily = FindResource<string>("SemiBoldFontFamily"),
                FontSize = 18d,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Black
            };
            nameLabel.SetBinding(Label.TextProperty, "Name");
            Grid.SetColumn(nameLabel, 1);
            grid.Children.Add(nameLabel);

            var descriptionLabel = new Label
            {
                Style = FindResource<Style>("LabelDataStyle"),
                Margin = new Thickness(0d, 0d, 0d, 10d)
            };
            descriptionLabel.SetBinding(Label.TextProperty, "Description");
            Grid.SetColumn(descriptionLabel, 1);
            Grid.SetRow(descriptionLabel, 1);
            grid.Children.Add(descriptionLabel);

            var separator = new BoxView
            {
                HeightRequest = 2d,
                BackgroundColor = FindResource<Color>("LightGrayColor"),
                VerticalOptions = LayoutOptions.End
            };
            // Spanning both rows and columns with End alignment draws this line across the full
            // width at the bottom of the cell.
            Grid.SetRowSpan(separator, 2);
            Grid.SetColumnSpan(separator, 2);
            grid.Children.Add(separator);

            return new ViewCell { View = grid };
        }

        /// <summary>
        /// Checks the page dictionary first and then the application indexer, which throws for a
        /// key found in neither. The cast to T throws InvalidCastException when the stored value
        /// has another type. For example, FindResource&lt;Color&gt;("LightGrayColor") needs a Color
        /// stored under that key.
        /// </summary>
        private T FindResource<T>(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return (T)value;
            }
            return (T)Application.Current.Resources[key];
        }
    }
}
