/*
 * Builds one menu row cell: an icon on the left beside a bold name above a description, with a
 * thin separator along the bottom. The constructor passes LoadDataTemplate as a DataTemplate
 * factory, so it runs for each row and every row gets its own views. Styles, font family and
 * separator colour are set as dynamic resources, so they follow later changes to those keys.
 */
using Inspection.Management.ViewModels;
using Telerik.XamarinForms.DataGrid;
using Telerik.XamarinForms.Input;
using Xamarin.Forms;
using Telerik.XamarinForms.DataGrid.Commands;
using Rg.Plugins.Popup.Extensions;
using Inspection.Management.Views.CustomPages;
using Inspection.Management.Views.CustomViews;
namespace Inspection.Management.Views
{
    public partial class DashboardiPadPage : VContentPageDrawer
    {
        #region DataTemplates
        private object LoadDataTemplate()
        {
            var iconImage = new Image
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 30,
                HeightRequest = 30,
                Margin = new Thickness(15,10,5,10),
            };
            // Spanning both rows centres the 30-unit icon against the whole 85-unit row, not just
            // the name's row.
            Grid.SetRowSpan(iconImage, 2);
            iconImage.SetBinding(Image.SourceProperty, "IconName");

            var nameLabel = new Label
            {
                FontSize = (double)new FontSizeConverter().ConvertFromInvariantString ("18"),
                FontAttributes = (FontAttributes)new FontAttributesConverter().ConvertFromInvariantString ("Bold"),
                TextColor = Color.Black,
                VerticalOptions = LayoutOptions.End,
                Margin = new Thickness(0,5,0,5),
            };
            // Values set directly on the label, such as the black text, size 18 and bold, take
            // precedence over anything the style sets.
            nameLabel.SetDynamicResource(VisualElement.StyleProperty, "LabelDataStyle");
            nameLabel.SetDynamicResource(Label.FontFamilyProperty, "SemiBoldFontFamily");
            nameLabel.SetBinding(Label.TextProperty, "Name");
            Grid.SetColumn(nameLabel, 1);

            var descriptionLabel = new Label
            {
                Margin = new Thickness(0,0,5,10),
            };
            descriptionLabel.SetDynamicResource(VisualElement.StyleProperty, "LabelDataStyle");
            descriptionLabel.SetBinding(Label.TextProperty, "Description");
            Grid.SetColumn(descriptionLabel, 1);
            Grid.SetRow(descriptionLabel, 1);

            var separator = new BoxView
            {
                HeightRequest = 2,
                VerticalOptions = LayoutOptions.End,
            };
            separator.SetDynamicResource(VisualElement.BackgroundColorProperty, "LightGrayColor");
            // Spanning every row and column with End alignment draws the separator across the full
            // width at the very bottom of the cell.
            Grid.SetRowSpan(separator, 2);
            Grid.SetColumnSpan(separator, 2);

            // Row 1 is fixed at 50 and row spacing is 0, so row 0 gets 85 − 50 = 35. Column 0 is
            // fixed at 65, enough for the 30-wide icon plus its 15 and 5 side margins.
            var _source = new ViewCell
            {
                View = new Grid
                {
                    HeightRequest = 85,
                    ColumnSpacing = 0,
                    RowSpacing = 0,
                    RowDefinitions =
            {
                new RowDefinition { Height = new GridLength (1, GridUnitType.Star)},
                new RowDefinition { Height = new GridLength (50, GridUnitType.Absolute)}
            },
                    ColumnDefinitions =
            {
                new ColumnDefinition { Width = 65 },
                new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star)}
            },

                    Children =
            {
                iconImage,
                nameLabel,
                descriptionLabel,
                separator
            }
                }

            };
            return _source;
        }
        #endregion
    }
}
