/*
 * Handles the page at runtime: it stores the view model when the page appears, builds the details
 * editor cell template, responds to rating and text edits in the section grid, and navigates to
 * related pages from tap handlers. The edit handlers branch on whether SectionListDataGrid has
 * group descriptors. When the grid is grouped, they run the view model's OnInspectionClickCommand
 * with the enclosing GroupRow. When it is flat, they write the new value straight onto the row's
 * QuestionResponse. The two detail toggle images switch between these modes by adding or clearing
 * a SectionGroupDescriptor and reporting the mode to the view model. vm is set only in
 * OnAppearing, so every handler that uses it depends on that call having run first.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Inspection.Management.Effects;
using Inspection.Management.GridGroupDiscriptor;
using Inspection.Management.ViewModels;
using Prism.Behaviors;
using Prism.Navigation;
using Telerik.XamarinForms.DataGrid;
using Telerik.XamarinForms.DataGrid.Commands;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainSectionQuestionGridviewPage
    {
        /// <summary>
        /// Holds the binding context cast in OnAppearing. It stays null if the binding context is
        /// of another type.
        /// </summary>
        MainSectionQuestionGridviewPageViewModel vm;

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Requires the binding context to be a MainSectionQuestionGridviewPageViewModel,
            // because the next call dereferences it.
            vm = BindingContext as MainSectionQuestionGridviewPageViewModel;
            vm.OnAppearing();
            // On phones the section search image is hidden. Only the more-details toggle shows it
            // again.
            if (!App.IsTablet)
            {
                ImageSectionSearch.IsVisible = false;

            }
        }

        private DataTemplate CreateDetailsEditorTemplate()
        {
            return new DataTemplate(() =>
            {
                Editor editor = new Editor
                {
                    HeightRequest = 30,
                    Placeholder = "Enter details...",
                    BackgroundColor = Color.White,
                    Margin = new Thickness(2, 2),
                    FontSize = 12
                };
                // Binds into the nested Details object, so a row whose Details is null shows an
                // empty editor.
                editor.SetBinding(Editor.TextProperty, "Details.TextAnswer");

                object fontFamily;
                // The font family comes from the page's resources first, then the application's.
                // If neither holds the key, the editor keeps its default font.
                if ((Resources != null && Resources.TryGetValue("RegularFontFamily", out fontFamily))
                    || Application.Current.Resources.TryGetValue("RegularFontFamily", out fontFamily))
                {
                    editor.FontFamily = (string)fontFamily;
                }

                // While IsEditable matches "False", the editor is made read-only; the numeric
                // entry is disabled instead.
                DataTrigger readOnlyTrigger = new DataTrigger(typeof(Editor))
                {
                    Binding = new Binding("IsEditable"),
                    Value = "False"
                };
                readOnlyTrigger.Setters.Add(new Setter { Property = InputView.IsReadOnlyProperty, Value = true });
                editor.Triggers.Add(readOnlyTrigger);

                editor.Effects.Add(new BorderLessEffect());

                EventToCommandBehavior saveBehavior = new EventToCommandBehavior { EventName = "Unfocused" };
                // Parent is read each time the template creates an editor, so the save command
                // comes from the BindingContext of the page's parent at that moment.
                saveBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("BindingContext.SaveInspectionDetailsCommand", source: Parent));
                saveBehavior.SetBinding(EventToCommandBehavior.CommandParameterProperty, new Binding("."));
                editor.Behaviors.Add(saveBehavior);

                return editor;
            });
        }


        /// <summary>
        /// GetParentRow walks up from the rating to the nearest RadDataGrid, then from that grid to
        /// its GroupRow. The command receives that GroupRow only when CanExecute allows it.
        /// </summary>
        private void rating_ValueChangedSelect(object sender, int e)
        {

            if (SectionListDataGrid.GroupDescriptors.Count != 0)
            {
                RadDataGrid grid = (sender as Telerik.XamarinForms.Input.RadRating).GetParentRow<RadDataGrid>();

                GroupRow row = grid.GetParentRow<GroupRow>();

                object commandParameter = row;
                if (vm.OnInspectionClickCommand.CanExecute(commandParameter))
                {
                    vm.OnInspectionClickCommand.Execute(commandParameter);

                }
            }
            else
            {


                Telerik.XamarinForms.Input.RadRating rating = sender as Telerik.XamarinForms.Input.RadRating;
                QuestionResponse questionresponse = (rating as Telerik.XamarinForms.Input.RadRating).ParentRow<Telerik.XamarinForms.DataGrid.DataGridRow>().Item as QuestionResponse;

                if (questionresponse != null)
                {

                    // PreviousRating must be read before Rating is overwritten. For example,
                    // moving from 2 to 4 leaves PreviousRating at 2 and Rating at 4.
                    questionresponse.PreviousRating = questionresponse.Rating;
                    questionresponse.Rating = rating.Value;

                }
            }
        }

        /// <summary>
        /// Runs the same steps as rating_ValueChangedSelect, but on the rating's ValueChanging
        /// event.
        /// </summary>
        private void DataGridRating_ValueChanging(object sender, Telerik.XamarinForms.Input.ValueChangingEventArgs e)
        {

            if (SectionListDataGrid.GroupDescriptors.Count != 0)
            {
                RadDataGrid grid = (sender as Telerik.XamarinForms.Input.RadRating).GetParentRow<RadDataGrid>();

                GroupRow row = grid.GetParentRow<GroupRow>();

                object commandParameter = row;
                if (vm.OnInspectionClickCommand.CanExecute(commandParameter))
                {
                    vm.OnInspectionClickCommand.Execute(commandParameter);

                }
            }
            else
            {


                Telerik.XamarinForms.Input.RadRating rating = sender as Telerik.XamarinForms.Input.RadRating;

                QuestionResponse questionresponse = (rating as Telerik.XamarinForms.Input.RadRating).ParentRow<Telerik.XamarinForms.DataGrid.DataGridRow>().Item as QuestionResponse;

                if (questionresponse != null)
                {

                    questionresponse.PreviousRating = questionresponse.Rating;
                    questionresponse.Rating = rating.Value;

                }
            }
        }
        /// <summary>
        /// In grouped mode the text is not copied to the item here; only the command runs, with the
        /// GroupRow.
        /// </summary>
        private void txt_Unfocused(object sender, FocusEventArgs e)
        {

            if (SectionListDataGrid.GroupDescriptors.Count != 0)
            {
                RadDataGrid grid = (sender as Editor).GetParentRow<RadDataGrid>();

                GroupRow row = grid.GetParentRow<GroupRow>();

                object commandParameter = row;
                if (vm.OnInspectionClickCommand.CanExecute(commandParameter))
                {
                    vm.OnInspectionClickCommand.Execute(commandParameter);

                }
            }
            else
            {

                // The cast requires the editor to sit exactly four Parent levels below the
                // DataGridRow. Changing how the cell's layout is nested makes this cast throw.
                DataGridRow currentGroup = (DataGridRow)(((Editor)sender).Parent.Parent.Parent.Parent);
                QuestionResponse questionResponse = currentGroup.Item as QuestionResponse;

                if (questionResponse != null)
                {
                    questionResponse.TextAnswer = (sender as Editor).Text;

                }
            }
        }

        /// <summary>
        /// Keeps only a single digit from 1 to 5. Typing "3" stays, while "35", "0" or "a" restores
        /// the previous text. Empty text passes the check, so the field can be cleared.
        /// </summary>
        private void Txt_Rating_TextChanged(object sender, TextChangedEventArgs e)
        {

            if (!string.IsNullOrEmpty(e.NewTextValue))
            {
                bool chk = new Regex("^[1-5]$").IsMatch(e.NewTextValue);

                if (chk == false)
                {
                    ((Editor)sender).Text = e.OldTextValue;
                }
            }
        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            await App.Navigate("TemplateImageListPage");
        }


        private async void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            await App.Navigate("DeficiencyPage");
        }

        /// <summary>
        /// Waits 700 ms, then reads the local id of the current inspection header. The findings
        /// page is opened with the header and the id of its first master section. Any failure, such
        /// as a header with no sections or one that is not an InspectionMasterHeaderResponse, is
        /// shown in an error alert with the exception message.
        /// </summary>
        private async void TapGestureRecognizer_Tapped_2(object sender, EventArgs e)
        {
            try
            {
                await Task.Delay(700);

                var inspectionHeaderLocalId = await GetPreference(PreferenceKey.CurrentInspectionHeaderLocalId);
                 // A zero id skips navigation entirely.
                 if (inspectionHeaderLocalId != 0)
                {
                    var inspectionMaster = await InspectionMasterService.GetInspectionHeaderByInspectionLocalId(inspectionHeaderLocalId);

                    NavigationParameters nvgParameters = new NavigationParameters();
                    nvgParameters.Add("inspectionheader", inspectionMaster);
                    nvgParameters.Add("masterSectionid", ((InspectionMasterHeaderResponse)inspectionMaster).InspectionMasterSectionResponses[0].InspectionMasterSectionId);
                

                    await App.Navigate("InspectionManageFindingsPageView", nvgParameters);

                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "OK");
            }
        }

        private async void TapGestureRecognizer_Tapped_3(object sender, EventArgs e)
        {
            await App.Navigate("CopyPreviousSectionValuesPage");
        }

        private void CancelButton_Clicked(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Clearing the group descriptors flattens the grid. This switches the rating and text
        /// handlers to writing values straight onto each QuestionResponse.
        /// </summary>
        private void ImageToggleLessDetails_Tapped(object sender, EventArgs e)
        {
            ImageSectionSearch.IsVisible = false;
            SectionListDataGrid.GroupDescriptors.Clear();
            ImageToggleLessDetails.IsVisible = false;
            ImageToggleMoreDetails.IsVisible = true;
            vm.OnViewModeChanged(false);

        }

        private void ImageToggleMoreDetails_Tapped(object sender, EventArgs e)
        {
            ImageSectionSearch.IsVisible = true;

            // A new descriptor is added on each tap. The more-details image hides itself here, so
            // only the less-details image can be tapped until the mode is switched back.
            SectionGroupDescriptor groupDescriptor = new SectionGroupDescriptor();
            SectionListDataGrid.GroupDescriptors.Add(groupDescriptor);

            ImageToggleMoreDetails.IsVisible = false;
            ImageToggleLessDetails.IsVisible = true;
            vm.OnViewModeChanged(true);
        }

        /// <summary>
        /// Unlike the findings tap handler above, this one uses the view model's header and
        /// selected section id directly, with no preference lookup and no error handling.
        /// </summary>
        private async void stkManageFind_TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {

            NavigationParameters nvgParameters = new NavigationParameters();
            nvgParameters.Add("inspectionheader", vm.inspectionMaster);
            nvgParameters.Add("masterSectionid", vm.SelectedMasterSectionID);

            await App.Navigate("InspectionManageFindingsPageView", nvgParameters);
        }
    }
}
