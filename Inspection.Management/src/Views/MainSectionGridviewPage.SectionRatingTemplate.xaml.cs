/*
 * Builds in code the rating cell used for each inspection section row, and resolves the styles,
 * fonts and converters it needs by key. The cell stacks a rating combo box over an average-rating
 * label, and both bind to the row's own data. Only one of them shows at a time, because both bind
 * visibility to CanInspect and the label inverts it. The list of scale entries and the command
 * that stores a choice come from the BindingContext of the element named "Parent", not from the
 * row.
 */
using System;
using System.Linq;
using Inspection.Management.Views.CustomPages;
using Prism.Behaviors;
using Telerik.XamarinForms.Input;
using Telerik.XamarinForms.Primitives;
using Xamarin.Forms;

namespace Inspection.Management.Views
{
    public partial class MainSectionGridviewPage : VContentPage
    {
        private View CreateSectionRatingTemplateView()
        {
            var sectionLayout = new StackLayout
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                Spacing = 0
            };

            // Not editable, so a rating can only be picked from the list; the list shows each
            // entry's ItemFullDescription.
            var ratingComboBox = new RadComboBox
            {
                Margin = new Thickness(0, 5, 0, 0),
                BorderColor = Color.White,
                DisplayMemberPath = "ItemFullDescription",
                FontAttributes = FontAttributes.None,
                FontFamily = (string)GetStaticResource("RegularFontFamily"),
                FontSize = 12d,
                HighlightTextColor = Color.Red,
                IsEditable = false,
                IsTabStop = false,
                OpenOnFocus = false,
                Placeholder = "Enter Rating",
                SearchMode = SearchMode.Contains,
                SelectionMode = ComboBoxSelectionMode.Single,
                TextColor = Color.Black
            };
            ratingComboBox.SetValue(RadBorder.BorderThicknessProperty, new Thickness(0));
            ratingComboBox.SetBinding(VisualElement.IsVisibleProperty, new Binding("CanInspect"));
            // Every row shares the one InspectionScaleList, so the source is the element found
            // under the name "Parent" instead of the row.
            ratingComboBox.SetBinding(RadComboBox.ItemsSourceProperty, new Binding("BindingContext.InspectionScaleList", BindingMode.TwoWay, source: this.FindByName<object>("Parent")));
            ratingComboBox.SetBinding(RadComboBox.SelectedItemProperty, new Binding("SelectedItem", BindingMode.TwoWay));

            // Either trigger disables the combo box: one fires when CouldNotInspect matches
            // "true", the other when IsEditable matches "False".
            var couldNotInspectTrigger = new DataTrigger(typeof(RadComboBox))
            {
                Binding = new Binding("CouldNotInspect"),
                Value = "true"
            };
            couldNotInspectTrigger.Setters.Add(new Setter { Property = VisualElement.IsEnabledProperty, Value = false });
            ratingComboBox.Triggers.Add(couldNotInspectTrigger);

            var notEditableTrigger = new DataTrigger(typeof(RadComboBox))
            {
                Binding = new Binding("IsEditable"),
                Value = "False"
            };
            notEditableTrigger.Setters.Add(new Setter { Property = VisualElement.IsEnabledProperty, Value = false });
            ratingComboBox.Triggers.Add(notEditableTrigger);

            // When the combo box loses focus, SetSelectedRatingCommand runs with the whole row
            // (binding ".") as its parameter, so the command knows which section was rated.
            var selectRatingBehavior = new EventToCommandBehavior { EventName = "Unfocused" };
            selectRatingBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("BindingContext.SetSelectedRatingCommand", source: this.FindByName<object>("Parent")));
            selectRatingBehavior.SetBinding(EventToCommandBehavior.CommandParameterProperty, new Binding("."));
            ratingComboBox.Behaviors.Add(selectRatingBehavior);

            ratingComboBox.ItemTemplate = new DataTemplate(CreateRatingItemTemplateView);
            ratingComboBox.SelectedItemTemplate = new DataTemplate(CreateSelectedRatingItemTemplateView);
            sectionLayout.Children.Add(ratingComboBox);

            var averageRatingLabel = new Label
            {
                Padding = new Thickness(16, 0),
                Margin = new Thickness(10, 8, 10, 0),
                FontSize = 12d,
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Style = (Style)GetStaticResource("LabelDataStyle"),
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            // Shown only when CanInspect is false, in the place of the combo box.
            averageRatingLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("CanInspect", converter: (IValueConverter)GetStaticResource("InvertBooleanConverterKey")));
            // Two decimals: an average of 3.456 shows as "3.46", and 4 shows as "4.00".
            averageRatingLabel.SetBinding(Label.TextProperty, new Binding("AverageGeneralRating", stringFormat: "{0:0.00}"));
            sectionLayout.Children.Add(averageRatingLabel);

            return sectionLayout;
        }

        /// <summary>
        /// Looks in the page's own Resources first and falls back to the application's dictionary.
        /// A key missing from both is not caught here.
        /// </summary>
        private object GetStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            return Application.Current.Resources[key];
        }
    }
}
