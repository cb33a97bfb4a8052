/*
 * Overrides the base page's record hooks for create, save, delete and cancel, and builds a
 * code-only template for a previous general-condition rating. The hooks hand off to page helpers
 * such as Save, SavePrevMainChecklistDetail, OnAddClicked and DeleteMainSectionDetailWithWarning,
 * and new-page saves pass isEdit as false. The template's bindings expect the binding context to
 * expose IsPrevCouldNotInspect, CanInspect, SelectedPrevGeneralCondition and
 * AveragePrevGeneralRating. GetStaticResource checks the page's own resources first and then the
 * application's.
 */
using Acr.UserDialogs;
using Inspection.Management.Common;
using Inspection.Management.Controls;
using Inspection.Management.Converters;
using Inspection.Management.Model;
using Inspection.Management.ViewModels;
using Inspection.Management.Views.CustomPages;
using Prism.Common;
using Prism.Mvvm;
using EvraTo.DeviceInfoDetails;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Inspection.Management.Views
{
    public partial class MainSectionGridviewPage : VContentPage
    {
        #region createnewrecord
        protected override void CreateNewRecord()
        {
            // The flag is set before any early return, so it stays true even when ShowMainNav ends
            // the method.
            IsCreateNewRecordInProgress = true;

            if (ShowMainNav(false))
                return;

            // With nothing selected, the new page is saved with isCheck true instead of starting
            // an add.
            if (SelectedMainSectionItem == null)
            {
                OnSaveNewPage(true);
                return;
            }

            // Both the grid's row selection and the page's selected item are cleared before
            // OnAddClicked, so the add does not start from the previous record.
            Columns.SelectedRow = null;

            SelectedMainSectionItem = null;

            OnAddClicked();
        }

        /// <summary>
        /// The new page is saved, and the selected item is then cleared unless isList is true, so
        /// list mode keeps its current item.
        /// </summary>
        public void CreateNewRecordAction(bool isReady, bool isList)
        {
            if (isReady)
            {
                OnSaveNewPage();
            }
            else
            {
                OnSaveNewPage();
            }

            if (!isList)
            {
                SelectedMainSectionItem = null;
            }
        }

        #endregion

        #region saverecord

        /// <summary>
        /// Forwards isCheck as Save's second argument; isEdit is false because the record is new.
        /// </summary>
        private void OnSaveNewPage(bool isCheck)
        {
            Save(false, isCheck);
        }

        /// <summary>
        /// Same as the overload above, with isCheck false.
        /// </summary>
        private void OnSaveNewPage()
        {
            Save(false, false);
        }

        protected override void SaveRecord(bool isEdit)
        {
            // If fvp equals 1, the record goes through Save without the check; any other value
            // sends isEdit to SavePrevMainChecklistDetail instead.
            if (fvp == 1)
            { 
                Save(isEdit, false);

            }

            else
                SavePrevMainChecklistDetail(isEdit, false);
        }
        #endregion

        #region deleterecord

        protected override void DeleteRecord()
        {
            DeleteMainSectionDetailWithWarning();
        }

        #endregion

        #region canceledit
        protected override void CancelEdit(bool boolean)
        {
            OnCancelRecord();
        }

        /// <summary>
        /// Add-new state is cleared on both paths. The toast with the Dialog_CancelRecord text
        /// appears only when IsDataModified is true, and because the test is != true, a null value
        /// counts as unmodified.
        /// </summary>
        private void OnCancelRecord()
        {
            if (IsDataModified != true)
            {
                IsAddNewRecordState = false;
                return;
            }

            App.CurrentPage.DisplayToast(Application.Current.Resources["Dialog_CancelRecord"].ToString());
            IsAddNewRecordState = false;
        }
        #endregion

        #region prevgeneralconditiontemplate

        /// <summary>
        /// Builds two stacked rows that swap on IsPrevCouldNotInspect: the rating row shows when it
        /// is false, and the "CNI" row shows when it is true. Inside the rating row, CanInspect
        /// selects between the colored circle with its scale value and the average label.
        /// </summary>
        private View CreatePrevGeneralConditionTemplate()
        {
            // The converter is fetched once and shared by the rating row's and the average label's
            // visibility bindings.
            var invertBooleanConverter = (IValueConverter)GetStaticResource("InvertBooleanConverterKey");
            var labelDataStyle = (Style)GetStaticResource("LabelDataStyle");

            var root = new StackLayout
            {
                Margin = new Thickness(5, 8, 0, 0),
                Spacing = 0,
                Padding = new Thickness(0)
            };

            var ratingLayout = new StackLayout
            {
                Padding = new Thickness(16, 0),
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center
            };
            ratingLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsPrevCouldNotInspect", converter: invertBooleanConverter));

            var ratingCircle = new BoxView
            {
                Margin = new Thickness(8, 0, 0, 0),
                InputTransparent = true,
                Style = (Style)GetStaticResource("SmallCircleStyle"),
                VerticalOptions = LayoutOptions.Center
            };
            ratingCircle.SetBinding(VisualElement.IsVisibleProperty, "CanInspect");
            // The circle's color is bound to the lookup attribute name of the selected previous
            // condition.
            ratingCircle.SetBinding(VisualElement.BackgroundColorProperty, "SelectedPrevGeneralCondition.LookupAttribute.Name");
            ratingLayout.Children.Add(ratingCircle);

            var scaleValueLabel = new Label
            {
                Margin = new Thickness(0, 0, 0, 0),
                FontSize = 12,
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Style = labelDataStyle,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                WidthRequest = 15
            };
            scaleValueLabel.SetBinding(VisualElement.IsVisibleProperty, "CanInspect");
            scaleValueLabel.SetBinding(Label.TextProperty, "SelectedPrevGeneralCondition.ScaleValue");
            ratingLayout.Children.Add(scaleValueLabel);

            var averageLayout = new StackLayout
            {
                Margin = new Thickness(0),
                Spacing = 0,
                Padding = new Thickness(0)
            };

            var averageLabel = new Label
            {
                Padding = new Thickness(0),
                Margin = new Thickness(10, 0, 0, 0),
                FontSize = 12,
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Style = labelDataStyle,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            // This label is the inverse of the circle and scale value, so exactly one of them is
            // visible for a given CanInspect.
            averageLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("CanInspect", converter: invertBooleanConverter));
            // The average is shown with two decimals, so 3.456 displays as 3.46 and 4 displays as
            // 4.00.
            averageLabel.SetBinding(Label.TextProperty, new Binding("AveragePrevGeneralRating", stringFormat: "{0:0.00}"));
            averageLayout.Children.Add(averageLabel);

            ratingLayout.Children.Add(averageLayout);
            root.Children.Add(ratingLayout);

            var couldNotInspectLayout = new StackLayout
            {
                Margin = new Thickness(0),
                Spacing = 0,
                Padding = new Thickness(0),
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center
            };
            couldNotInspectLayout.SetBinding(VisualElement.IsVisibleProperty, "IsPrevCouldNotInspect");

            var couldNotInspectLabel = new Label
            {
                Padding = new Thickness(16, 0),
                Margin = new Thickness(10, 0),
                FontSize = 12,
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Style = labelDataStyle,
                Text = "CNI",
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            couldNotInspectLayout.Children.Add(couldNotInspectLabel);

            root.Children.Add(couldNotInspectLayout);

            return root;
        }

        private object GetStaticResource(string key)
        {
            // If the page has no dictionary or it lacks the key, the lookup falls back to the
            // application dictionary's indexer.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;

            return Application.Current.Resources[key];
        }

        #endregion
    }
}
