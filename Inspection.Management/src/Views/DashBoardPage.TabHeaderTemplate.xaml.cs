/*
 * Builds the template used for the update list. Each item is a transparent Grid with a title bound
 * through TemplateBinding to Text, and a 2-unit line along the bottom bound to IsSelected. Its
 * colours and font size come straight from the application dictionary, not from the page's.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Inspection.Management.Controls;
using Acr.UserDialogs;
using Inspection.Management.Resources;
using Prism.Navigation;
using Inspection.Management.Common;
using Inspection.Management.Model;
using Inspection.Management.Data;
using Telerik.XamarinForms.DataControls;
using Inspection.Management.Views.CustomPages;

namespace Inspection.Management.Views
{
    #region Data template
    public partial class DashBoardPage : VContentPage
    {
        #region Dashboard Tile Template
        /// <summary>
        /// The new modifier hides any inherited member with the same signature, so the unqualified
        /// call in the constructor reaches this method.
        /// </summary>
        new DataTemplate LoadDataTemplate()
        {
            var DataTemplates = new DataTemplate(() =>
            {
                var dtview = new Grid()
                {
                    BackgroundColor = Color.Transparent
                };
                // Reads the application dictionary through its indexer, so a page-level
                // MainThemeBlueColor is ignored and a missing key throws.
                var selectionIndicator = new BoxView() { BackgroundColor = (Color)Application.Current.Resources["MainThemeBlueColor"], HeightRequest = 2, VerticalOptions = LayoutOptions.End };
                selectionIndicator.SetBinding(VisualElement.IsVisibleProperty, new TemplateBinding("IsSelected"));
                dtview.Children.Add(selectionIndicator);
                Label titleLabel = new Label()
                {
                    FontSize = (double)Application.Current.Resources["SubHeaderFontSize"],
                    HeightRequest = 30,
                    HorizontalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Start,
                    TextColor = (Color)Application.Current.Resources["MainThemeBlueColor"],
                    VerticalOptions = LayoutOptions.Center,
                };
                titleLabel.SetBinding(Label.TextProperty, new TemplateBinding("Text"));
                dtview.Children.Add(titleLabel);
                return dtview;
            });
            return DataTemplates;
        }
        #endregion


    }
    #endregion
}
