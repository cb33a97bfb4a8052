/*
 * Builds the row template for the findings tree. Each row is indented by its level and shows a
 * plus or minus icon for items that have children. A busy indicator replaces the icon while the
 * item loads. The item name is shown with its font set by root state and its background set by
 * selection state. Every binding path starts at Item on the row's binding context. Converters,
 * styles and colors are read directly from the application dictionary, so those keys must exist
 * there.
 */
using Inspection.Management.Views.CustomPages;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Inspection.Management.Common;
using ImageSourceConverter = Inspection.Management.Converters.ImageSourceConverter;

namespace Inspection.Management.Views
{
    public partial class ManageFindingsPage : VContentPage
	{
        private DataTemplate LoadDataTemplate()
        {
            return new DataTemplate(() =>
            {
                // Item.Level goes through LevelToPaddingConverterKey and is applied to the row
                // stack's Padding, which pushes deeper items further right.
                var levelPaddingBinding = new Binding("Item.Level", BindingMode.Default, (IValueConverter)Application.Current.Resources["LevelToPaddingConverterKey"]);
                // InvertBooleanConverterKey flips Item.IsLoading, so the chevron grid is visible
                // only while the item is not loading.
                var notLoadingBinding = new Binding("Item.IsLoading", BindingMode.Default, (IValueConverter)Application.Current.Resources["InvertBooleanConverterKey"], new Binding("."));
                var chevronBinding = new Binding("Item.HasChild");
                // Two triggers on IsCollapsed: collapsed items get IC_CirclePlus and expanded
                // items get IC_CircleMinus. Each icon source is made by using the converter as a
                // markup extension while the row is being built.
                var trigger = new DataTrigger(typeof(Image))
                {
                    Binding = new Binding("Item.IsCollapsed"),
                    Value = "True"
                };
                trigger.Setters.Add(new Setter { Property = Image.SourceProperty, Value = ((IMarkupExtension)new ImageSourceConverter { StrSource = IconResources.IC_CirclePlus }).ProvideValue(null) });

                var trigger1 = new DataTrigger(typeof(Image))
                {
                    Binding = new Binding("Item.IsCollapsed"),
                    Value = "False"
                };
                trigger1.Setters.Add(new Setter { Property = Image.SourceProperty, Value = ((IMarkupExtension)new ImageSourceConverter { StrSource = IconResources.IC_CircleMinus }).ProvideValue(null) });
                var image = new Image { HeightRequest = 20, VerticalOptions = LayoutOptions.Center, WidthRequest = 20 };
                image.Triggers.Add(trigger);
                image.Triggers.Add(trigger1);
                // Only items with HasChild show the icon holder. On leaf rows the 30-by-30 grid
                // around it still reserves the space, so names stay aligned across sibling rows.
                var StatusChevronControl = new StackLayout { WidthRequest = 20, Children = { image }, Margin = new Thickness(0), HeightRequest = 20 };
                StatusChevronControl.SetBinding(StackLayout.IsVisibleProperty, chevronBinding);

                var chevronGrid = new Grid
                {
                    Margin = new Thickness(10, 0, 0, 0),
                    Children = { StatusChevronControl }
                };
                chevronGrid.SetBinding(Grid.IsVisibleProperty, notLoadingBinding);
                chevronGrid.VerticalOptions = LayoutOptions.Center;

                // The busy indicator shares the 30-by-30 cell with chevronGrid. Its IsBusy and
                // IsVisible both follow Item.IsLoading while chevronGrid follows the inverse, so
                // the spinner and the icon are never shown together.
                var busyIndicator = new RadBusyIndicator
                {
                    AnimationType = AnimationType.Animation10,
                    Content = new Grid
                    {
                        WidthRequest = 22,
                    },
                    HeightRequest = 20,
                    WidthRequest = 20
                };
                busyIndicator.SetBinding(RadBusyIndicator.IsBusyProperty, "Item.IsLoading");
                busyIndicator.SetBinding(RadBusyIndicator.IsVisibleProperty, "Item.IsLoading");

                var grid = new Grid
                {
                    HeightRequest = 30,
                    WidthRequest = 30,
                    Children =
                            {
                                chevronGrid,
                                busyIndicator
                            }
                };

                // The outer grid requests a width of 400, and the row stack spans both of its
                // columns, so the stack gets the full width.
                var outerGrid = new Grid
                {
                    ColumnDefinitions = {
                        new ColumnDefinition(),
                        new ColumnDefinition { Width = GridLength.Auto }
                    },
                    WidthRequest = 400
                };

                var layout = new StackLayout();
                Grid.SetColumnSpan(layout, 2);
                layout.SetBinding(StackLayout.PaddingProperty, levelPaddingBinding);
                layout.Orientation = StackOrientation.Horizontal;
                layout.VerticalOptions = LayoutOptions.FillAndExpand;

                layout.Children.Add(grid);

                // Long names wrap onto at most four lines.
                var label = new Label
                {
                    Margin = new Thickness(10, 2, 0, 2),
                    LineBreakMode = LineBreakMode.WordWrap,
                    MaxLines = 4,
                    Style = (Style)Application.Current.Resources["ListViewSingleLabelStyle"]
                };
                label.SetBinding(Label.TextProperty, "Item.ItemName");
                label.VerticalOptions = LayoutOptions.CenterAndExpand;

                label.WidthRequest = 400;

                // Non-root items switch to RegularFontFamily; root items keep the font that
                // ListViewSingleLabelStyle gives them.
                var trigger2 = new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("Item.IsRoot"),
                    Value = "False"
                };
                trigger2.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = Application.Current.Resources["RegularFontFamily"] });


                label.Triggers.Add(trigger2);

                // A selected item gives the label, not the whole row, the
                // SelectedListItemBackGroundColor background.
                var trigger3 = new DataTrigger(typeof(Label))
                {
                    Binding = new Binding("Item.IsSelected"),
                    Value = "True"
                };
                trigger3.Setters.Add(new Setter { Property = BackgroundColorProperty, Value = Application.Current.Resources["SelectedListItemBackGroundColor"] });
                label.Triggers.Add(trigger3);
                layout.Children.Add(label);

                outerGrid.Children.Add(layout);

                return outerGrid;
            });
        }
    }
}
