/*
 * Adds a constructor overload that loads the page's XAML, and builds the cell template for a
 * question's previous answer. The template shows a small colored marker beside the previous
 * answer's name, and both are read through the row item's PreviousUserDefinedAns. Styles are
 * attached with SetDynamicResource, so the template needs no resource lookup on the page and the
 * method can be static. The style is resolved from the element tree once the cell is attached, and
 * it follows later changes to that resource.
 */
namespace Inspection.Management.Views
{
    using SkiaSharp;
    using SkiaSharp.Views.Forms;
    using Xamarin.Forms.Xaml;
    using System.Runtime.Serialization.Json;
    using Xamarin.Forms;
    using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
    using VisualElement = Xamarin.Forms.VisualElement;
    using Inspection.Management.Controls;
    using Inspection.Management.Model;
    using Inspection.Management.ViewModels;
    using Inspection.Management.Views.CustomPages;
    using Xamarin.Essentials;
    using Inspection.Management.Common;
    using Acr.UserDialogs;
    using Telerik.XamarinForms.DataGrid;
    using Telerik.XamarinForms.DataGrid.Commands;
    using Newtonsoft.Json;
    using Rg.Plugins.Popup.Services;
    using System.Resources;
    using Inspection.Management.Data;
    using Inspection.Management.Converters;
    

    public partial class MainSectionQuestionGridviewPage : VContentPage
    {

        private int prevBindingContextIndex = 0;      

        public MainSectionQuestionGridviewPage(string questiongroup)
        {
            // InitializeComponent creates the controls defined in XAML, so any code that touches
            // named elements must run after it.
            InitializeComponent();
        }

        private static DataTemplate CreatePreviousAnswerTemplate()
        {
            return new DataTemplate(() =>
            {
                // InputTransparent lets touches on the marker pass through to the views beneath
                // it.
                var marker = new BoxView
                {
                    InputTransparent = true,
                    VerticalOptions = LayoutOptions.Center
                };
                marker.SetDynamicResource(VisualElement.StyleProperty, "SmallCircleStyle");
                // If PreviousUserDefinedAns is null, the binding path cannot be resolved and the
                // marker keeps its default background.
                marker.SetBinding(VisualElement.BackgroundColorProperty, new Binding("PreviousUserDefinedAns.HexColor"));

                // A margin of (0, 2, 0, 0) adds 2 units above the text only.
                var answerLabel = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(0, 2, 0, 0),
                    FontSize = 12
                };
                answerLabel.SetBinding(Label.TextProperty, new Binding("PreviousUserDefinedAns.QalName"));
                answerLabel.SetDynamicResource(VisualElement.StyleProperty, "LabelDataStyle");

                var answerRow = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Center
                };
                answerRow.Children.Add(marker);
                answerRow.Children.Add(answerLabel);

                // A padding of (16, 0) insets the row by 16 units on the left and right, with
                // nothing on the top or bottom.
                var grid = new Grid
                {
                    Padding = new Thickness(16, 0)
                };
                grid.Children.Add(answerRow);

                var container = new StackLayout
                {
                    Padding = new Thickness(0),
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.Center
                };
                container.Children.Add(grid);

                return container;
            });
        }
      
    }
}
