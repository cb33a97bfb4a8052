/*
 * Sets up the AddFindings page: it configures the ribbon tabs when the page is built, checks four
 * input fields whenever they lose focus, and builds in code the templates for a system-area
 * picker. The constructor creates the view model, disables every ribbon tab, turns Team and Sync
 * back on only when the inspection is not closed, and always turns on Info. The validation
 * handlers record or clear messages in Errors, keyed by each control's StyleId. The template
 * builders get their styles through FindResource, which checks page resources before application
 * resources.
 */
namespace Inspection.Management.Views
{
    using Inspection.Management.Common;
    using Inspection.Management.Controls;
    using Inspection.Management.Data;
    using Inspection.Management.Model;
    using Inspection.Management.Resources;
    using Inspection.Management.Validations;
    using Inspection.Management.ViewModels;
    using Inspection.Management.Views.CustomPages;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddFindings : VContentPage
    {
        public AddFindings()
        {
            InitializeComponent();
            // The view model is set before any RibbonPressed call, because each of those calls
            // casts BindingContext to AddFindingsViewModel.
            BindingContext = new AddFindingsViewModel(this);

            //Disable all ribbon tabs
            ((AddFindingsViewModel)BindingContext).RibbonPressed(ExtendedContentHolder.RibbonTabType.Disable);

            if (((AddFindingsViewModel)BindingContext).InspectionList.Status != StatusConst.Closed)
            {
                //Enable Team tab
                ((AddFindingsViewModel)BindingContext).RibbonPressed(ExtendedContentHolder.RibbonTabType.Team);

                //Enable Sync tab
                ((AddFindingsViewModel)BindingContext).RibbonPressed(ExtendedContentHolder.RibbonTabType.Sync);
            }

            //Enable Info Tab
            ((AddFindingsViewModel)BindingContext).RibbonPressed(ExtendedContentHolder.RibbonTabType.Info);

            //Add events
            DatePickRecurrenceProgram.Unfocused += DatePicker_Unfocused;
            // These checks run only when a field loses focus, so a field the user never touches
            // gets no message from these handlers.
            BeforeDetails.Unfocused += BeforeDetails_Unfocused;
            AfterDetails.Unfocused += AfterDetails_Unfocused;
            timePickerTargetCompletionTime.Unfocused += TimePickerTargetCompletionTime_Unfocused;
        }

        private void TimePickerTargetCompletionTime_Unfocused(object sender, FocusEventArgs e)
        {
            // Time is nullable, so an empty picker records the required-time message; otherwise
            // string.Empty is passed to SetError, where the picker handlers call ClearErrors
            // instead.
            if (!timePickerTargetCompletionTime.Time.HasValue)
            {
                Errors.SetError(timePickerTargetCompletionTime.StyleId, Management.Resources.Localize.ErrorMessage_TimeIsRequired);
            }
            else
            {
                Errors.SetError(timePickerTargetCompletionTime.StyleId, string.Empty);
            }
        }

        private void DatePicker_Unfocused(object sender, FocusEventArgs e)
        {
            // ValidateDate is given the trimmed text, the message to show and the StyleId to
            // record it under, at Error level.
            CommonHelper.ValidateDate(CommonHelper.GetTrimmedText(DatePickRecurrenceProgram.Text), Management.Resources.Localize.Finding_RecurrenceProgramErrorMessage, DatePickRecurrenceProgram.StyleId, validationType: ValidationMessageStatus.Error);
        }


        private void BeforeDetails_Unfocused(object sender, FocusEventArgs e)
        {
            // If the sender is not a Picker, has nothing selected, or its item's text is blank,
            // the required message is set; the StyleId key can then be null.
            if (string.IsNullOrWhiteSpace((sender as Picker)?.SelectedItem?.ToString()))
            {
                Errors.SetError((sender as Picker)?.StyleId, Management.Resources.Localize.Required_Field_Error_ChangeStatus(MasterDataConst.BeforeDetails));
            }
            else
            {
                Errors.ClearErrors((sender as Picker)?.StyleId);
            }
        }
        /// <summary>
        /// Works the same way as BeforeDetails_Unfocused, but uses the after-details field name in
        /// its message.
        /// </summary>
        private void AfterDetails_Unfocused(object sender, FocusEventArgs e)
        {
            if (string.IsNullOrWhiteSpace((sender as Picker)?.SelectedItem?.ToString()))
            {
                Errors.SetError((sender as Picker)?.StyleId, Management.Resources.Localize.Required_Field_Error_ChangeStatus(MasterDataConst.AfterDetails));
            }
            else
            {
                Errors.ClearErrors((sender as Picker)?.StyleId);
            }
        }

        /// <summary>
        /// Page resources are checked first, so a key defined on the page hides an application-wide
        /// key with the same name; if neither has the key, the method returns null.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }
            return null;
        }

        private ControlTemplate CreateSystemAreaDisplayTemplate()
        {
            // The factory runs each time the template is applied, so every templated control gets
            // its own grid, gesture and label.
            return new ControlTemplate(() =>
            {
                var grid = new Grid
                {
                    Padding = new Thickness(10d, 0d, 0d, 0d)
                };

                var tapGesture = new TapGestureRecognizer();
                // TemplateBinding points at ToggleCommand on the templated parent, so a tap
                // anywhere in the padded grid runs that command.
                tapGesture.SetBinding(TapGestureRecognizer.CommandProperty, new TemplateBinding("ToggleCommand"));
                grid.GestureRecognizers.Add(tapGesture);

                grid.ColumnDefinitions.Add(new ColumnDefinition());
                // The first column takes the remaining width for the label, and the Auto column is
                // only as wide as the arrow needs.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                var label = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    Style = (Style)FindResource("LabelDataStyle"),
                    FontSize = (double)FindResource("SubHeaderFontSize"),
                    LineBreakMode = LineBreakMode.TailTruncation
                };
                // The label shows the bound context's SystemArea.AttributeName and is cut off at
                // the end to stay on one line.
                label.SetBinding(Label.TextProperty, "SystemArea.AttributeName");
                grid.Children.Add(label);

                var arrow = new Image
                {
                    Style = (Style)FindResource("DropdownDownArrowStyle"),
                    Margin = new Thickness(5d, 0d, 5d, 0d),
                    Rotation = 90d,
                    Source = new OnPlatform<ImageSource>
                    {
                        iOS = IconResources.Ic_Next,
                        Android = IconResources.Ic_Next,
                        WinPhone = "Assets/ic_next.png"
                    }
                };
                Grid.SetColumn(arrow, 1);
                grid.Children.Add(arrow);

                return grid;
            });
        }

        private DataTemplate CreateSystemAreaItemTemplate()
        {
            // Each picker entry gets a centred horizontal layout fixed at 250 wide, and its label
            // wraps by word instead of being cut off.
            return new DataTemplate(() =>
            {
                var layout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Spacing = 10d,
                    WidthRequest = 250d
                };

                var label = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    LineBreakMode = LineBreakMode.WordWrap,
                    Style = (Style)FindResource("PickerLabelStyle")
                };
                // Each item's own AttributeName is shown here, while the display template binds
                // through SystemArea.
                label.SetBinding(Label.TextProperty, "AttributeName");
                layout.Children.Add(label);

                return layout;
            });
        }
    }
}
