/*
 * Builds the item cell for the filter list. Each cell holds a checkbox bound two-way to
 * IsFilterSelected, the filter name, and the pending rating count in brackets in the theme blue
 * colour. The MainSectionPage constructor passes LoadDataTemplate as the list's DataTemplate
 * factory, so it runs once per realised item.
 */
namespace Inspection.Management.Views
{
    using Inspection.Management.Controls;
    using Inspection.Management.Common;
    using Inspection.Management.Data;
    using Inspection.Management.Model;
    using Inspection.Management.Resources;
    using Inspection.Management.Resources.AppIcons;
    using Inspection.Management.Services;
    using Inspection.Management.Views.CustomPages;
    using Telerik.XamarinForms.DataControls;
    using Telerik.XamarinForms.DataControls.ListView;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    public partial class MainSectionPage
    {

        #region One-Time Methods

        /// <summary>
        /// Expression-bodied, so each call returns a new ListViewTemplateCell tree and nothing is
        /// shared between cells. The count label formats PendingRatingCount with "({0})", so a
        /// count of 3 shows as "(3)". Its colour is read by indexer from the application resources
        /// only, which throws if MainThemeBlueColor is missing or not a Color.
        /// </summary>
        public object LoadDataTemplate() => new ListViewTemplateCell
        {
            View = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Margin = new Thickness(5),
                Children =
                    {
                        new CheckBox
                        {
                            // The checkbox binding is TwoWay, so ticking or clearing it writes
                            // IsFilterSelected back onto the bound PendingFilters item.
                            Margin=new Thickness(10,4,0,4),
                            StyleId="checkboxIsChecked",
                            HorizontalOptions = LayoutOptions.Start,

                        }.Bind(CheckBox.IsCheckedProperty,nameof(Model.Entities.Dbo.PendingFilters.IsFilterSelected), BindingMode.TwoWay),
                        new StackLayout
                        {Orientation = StackOrientation.Horizontal,
                        HorizontalOptions = LayoutOptions.Start,
                        Spacing = 0,
                        Padding =0,
                        Margin = new Thickness(5,0,0,0),

                        Children =
                        {
                            new Label
                            {
                                // The name label may wrap onto several lines, while the bracketed
                                // count stays beside it in the same horizontal row.
                                VerticalOptions = LayoutOptions.Center,
                                HorizontalOptions = LayoutOptions.StartAndExpand,
                                LineBreakMode = LineBreakMode.WordWrap,

                                    FontSize=12,
                                    Margin=new Thickness(3,0,0,0),
                                    TextColor=Color.Black,

                            }.Bind(Label.TextProperty, nameof(Model.Entities.Dbo.PendingFilters.FilterName)),
                            new Label
                            {VerticalOptions = LayoutOptions.Center,
                            Margin=new Thickness (2,0,0,0),
                            FontSize=12,
                            TextColor=(Color)Application.Current.Resources["MainThemeBlueColor"]
                            }.Bind(Label.TextProperty, nameof(Model.Entities.Dbo.PendingFilters.PendingRatingCount), stringFormat: "({0})")


                        }
                    }
                }
            }
        };

        #endregion One-Time Methods
    }
}
