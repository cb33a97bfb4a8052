/*
 * Builds two picker view templates in code for the plan-inspection page. One is a header row that
 * shows the selected activity type's description next to an arrow, and tapping it runs a templated
 * ToggleCommand. The other shows one item's Description, centred. Both read styles from
 * application resources, so those keys must exist when the templates are built.
 */
using Inspection.Management.Common;
using Inspection.Management.Views.CustomPages;
using Xamarin.Forms;

namespace Inspection.Management.Views
{
    /// <summary>
    /// Class to manage AddEditPlanInspectionPage for Creation and updating the PlanInspections
    /// </summary>
    public partial class AddEditPlanInspectionPage : VContentPage
    {
        #region Top Label
        /// <summary>
        /// This methods define the header Template for the Activity Type Picker
        /// </summary>
        /// <returns></returns>
        private Grid GetCommonTemplate()
        {
            Grid gridLayout = new Grid();
            gridLayout.Padding = new Thickness(10, 0, 0, 0);
            TapGestureRecognizer toggleGesture = new TapGestureRecognizer();
            // TemplateBinding resolves ToggleCommand on the control this template is applied to,
            // and the recognizer sits on the grid, so tapping anywhere in the row toggles.
            toggleGesture.SetBinding(TapGestureRecognizer.CommandProperty, new TemplateBinding("ToggleCommand"));
            gridLayout.GestureRecognizers.Add(toggleGesture);

            // The default star column takes the remaining width, so a long description truncates
            // at its tail while the Auto column keeps the arrow at its natural size.
            gridLayout.ColumnDefinitions.Add(new ColumnDefinition { });
            gridLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") });

            // A missing resource key throws here, and SubHeaderFontSize must hold a double for the
            // cast to succeed.
            Label topTitleLabel = new Label { VerticalOptions = LayoutOptions.Center, Style = (Style)Application.Current.Resources["LabelDataStyle"], FontSize = (double)Application.Current.Resources["SubHeaderFontSize"], LineBreakMode = LineBreakMode.TailTruncation };
            // This path resolves against the binding context, and the label stays empty while
            // SelectedActivityType is null.
            topTitleLabel.SetBinding(Label.TextProperty, "SelectedActivityType.Description");
            gridLayout.Children.Add(topTitleLabel);

            Image forwardArrowButton = new Image { Style = (Style)Application.Current.Resources["DropdownDownArrowStyle"], Margin = new Thickness(5,0,5,0) };
            forwardArrowButton.Rotation = 90;
            forwardArrowButton.Source = new OnPlatform<ImageSource> { iOS = IconResources.Ic_Next, Android = IconResources.Ic_Next, WinPhone = "Assets/ic_next.png" };
            // Column 1 is the Auto column defined above.
            forwardArrowButton.SetValue(Grid.ColumnProperty, 1);
            gridLayout.Children.Add(forwardArrowButton);

            return gridLayout;
        }
        #endregion

        /// <summary>
        /// This methods define the Template for Selected value in Picker
        /// </summary>
        /// <returns></returns>
        private StackLayout GetSelectedValueTemplate()
        {
            StackLayout pickerLayout = new StackLayout();
            pickerLayout.Orientation = StackOrientation.Horizontal;
            pickerLayout.HorizontalOptions = LayoutOptions.Center;
            pickerLayout.VerticalOptions = LayoutOptions.Center;
            pickerLayout.Spacing = 10;
            pickerLayout.WidthRequest = 200;
            // WordWrap lets long descriptions wrap inside the 200-unit width request instead of
            // being cut off.
            Label labelValue = new Label { VerticalOptions = LayoutOptions.Center, LineBreakMode = LineBreakMode.WordWrap, Style = (Style)Application.Current.Resources["PickerLabelStyle"], };
            labelValue.SetBinding(Label.TextProperty, "Description");
            pickerLayout.Children.Add(labelValue);
            return pickerLayout;
        }

    }
}
