/*
 * Sets up the Android dashboard's lists once the XAML is loaded, giving the ongoing-inspection
 * list, the action menu and the update list their item templates. Each ongoing row is built from a
 * row template plus a shared button block kept in the page resources. A tab header builder creates
 * a title with a selection line, and both are bound through template bindings to the templated
 * parent. Resource lookups check the page dictionary first and then the application's.
 */
using Inspection.Management.Resources;
using Inspection.Management.Services;
using Inspection.Management.Views.CustomPages;
using Prism.Navigation;
using Telerik.XamarinForms.DataControls;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Inspection.Management.ViewModels;

namespace Inspection.Management.Views
{
    [Xamarin.Forms.Xaml.XamlCompilation (Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class DashBoardAndroidPage : VContentPage
    {
        public DashBoardAndroidPage ()
        {
            // InitializeComponent has to run first, because it creates the named lists that the
            // next lines give templates to and the page resources that the row template reads.
            InitializeComponent ();
            // The ongoing visit's row (CreateUpcomingInspectionTemplate) with the buttons of OngoingRowButtons below it.
            var upcomingInspectionTemplate = CreateUpcomingInspectionTemplate ();
            // The row template is created once, outside the lambda, while CreateContent runs for
            // each cell, so every row gets its own view tree. The casts need the cell to be a
            // ViewCell whose View is a StackLayout, and OngoingRowButtons to be a DataTemplate
            // whose content is a View.
            OngoingInspectionList.ItemTemplate = new DataTemplate (() =>
            {
                var cell = (ViewCell)upcomingInspectionTemplate.CreateContent ();
                ((StackLayout)cell.View).Children.Add ((View)((DataTemplate)Resources["OngoingRowButtons"]).CreateContent ());
                return cell;
            });
            OngoingActionListView.ItemTemplate = new DataTemplate (CreateMenuItemCell);
            UpdateList.ItemTemplate = CreateUpdateItemTemplate ();
        }

        /// <summary>
        /// Builds the content of a tab header: the title text with a thin
        /// indicator line below it that is shown while the tab is selected.
        /// </summary>
        private Grid CreateTabHeaderTemplateContent ()
        {
            var headerGrid = new Grid
            {
                BackgroundColor = Color.Transparent
            };

            var selectionIndicator = new BoxView
            {
                BackgroundColor = (Color)GetStaticResource ("MainThemeBlueColor"),
                HeightRequest = 2d,
                VerticalOptions = LayoutOptions.End
            };
            // A TemplateBinding resolves only when this grid sits inside a ControlTemplate whose
            // templated parent has IsSelected and Text properties.
            selectionIndicator.SetBinding (VisualElement.IsVisibleProperty, new TemplateBinding ("IsSelected"));
            headerGrid.Children.Add (selectionIndicator);

            var titleLabel = new Label
            {
                FontSize = (double)GetStaticResource ("SubHeaderFontSize"),
                HeightRequest = 30d,
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Start,
                TextColor = (Color)GetStaticResource ("MainThemeBlueColor"),
                VerticalOptions = LayoutOptions.Center
            };
            titleLabel.SetBinding (Label.TextProperty, new TemplateBinding ("Text"));
            headerGrid.Children.Add (titleLabel);

            return headerGrid;
        }

        /// <summary>
        /// Checks the page's own dictionary first, so a page entry overrides an application entry
        /// with the same key. Otherwise it reads the application dictionary through its indexer,
        /// which throws KeyNotFoundException for a key found in neither.
        /// </summary>
        private object GetStaticResource (string key)
        {
            if (Resources != null && Resources.TryGetValue (key, out var value))
            {
                return value;
            }

            return Application.Current.Resources[key];
        }
    }
}
