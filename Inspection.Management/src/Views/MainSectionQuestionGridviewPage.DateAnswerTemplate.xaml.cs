/*
 * Builds the date answer cell for a question row. A read-only entry shows Details.DateAnswer in
 * the DateFormat resource, or "Enter Date" when there is no date. A calendar icon is shown only
 * while the page is not synced. Tapping the row runs its SelectDateCommand, and every change of
 * the shown text runs SaveInspectionDetailsCommand on the page view model.
 */
using Inspection.Management.Common;
using Inspection.Management.Effects;
using Inspection.Management.Models;
using Prism.Behaviors;
using Prism.Common;
using Prism.Navigation;
using Telerik.XamarinForms.DataGrid.Commands;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    public partial class MainSectionQuestionGridviewPage : Inspection.Management.Views.CustomPages.VContentPage
    {
        /// <summary>
        /// Returns a new layout per call; each resource is resolved through GetTemplateResource at
        /// build time.
        /// </summary>
        private View LoadDateAnswerTemplate()
        {
            var layout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(10d, 5d)
            };

            // When IsEditable is false, the whole layout, including the entry and the icon, is
            // disabled.
            var notEditableTrigger = new DataTrigger(typeof(StackLayout))
            {
                Binding = new Binding("IsEditable"),
                Value = "False"
            };
            notEditableTrigger.Setters.Add(new Setter { Property = VisualElement.IsEnabledProperty, Value = false });
            layout.Triggers.Add(notEditableTrigger);

            // The tap binds to the row's own SelectDateCommand rather than a page command, and it
            // covers the full row layout.
            var selectDateTap = new TapGestureRecognizer();
            selectDateTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("SelectDateCommand"));
            layout.GestureRecognizers.Add(selectDateTap);

            var parentElement = this.FindByName<Element>("Parent");

            // IsReadOnly keeps the user from typing, so the text changes only through the binding.
            var dateEntry = new Entry
            {
                Style = (Style)GetTemplateResource("BasePlaceHolderStyle"),
                VerticalOptions = LayoutOptions.Center,
                FontSize = (double)GetTemplateResource("SubSectionFontSize"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                IsReadOnly = true
            };
            // TargetNullValue shows "Enter Date" when DateAnswer is null. FallbackValue shows it
            // when the path cannot be resolved, for instance when Details is null.
            dateEntry.SetBinding(Entry.TextProperty, new Binding("Details.DateAnswer", stringFormat: (string)GetTemplateResource("DateFormat"))
            {
                TargetNullValue = "Enter Date",
                FallbackValue = "Enter Date"
            });
            dateEntry.Effects.Add(new BorderLessEffect());

            // Saving hangs off TextChanged, so any change to the shown text, such as a new date
            // arriving through the binding, runs SaveInspectionDetailsCommand with the row as
            // parameter.
            var saveBehavior = new EventToCommandBehavior { EventName = "TextChanged" };
            saveBehavior.SetBinding(EventToCommandBehavior.CommandProperty, new Binding("BindingContext.SaveInspectionDetailsCommand", source: parentElement));
            saveBehavior.SetBinding(EventToCommandBehavior.CommandParameterProperty, new Binding("."));
            dateEntry.Behaviors.Add(saveBehavior);
            layout.Children.Add(dateEntry);

            var calendarIcon = new Image
            {
                Source = (ImageSource)((IMarkupExtension)new Converters.ImageSourceConverter { StrSource = IconResources.Ic_Calender }).ProvideValue(null),
                HorizontalOptions = LayoutOptions.End,
                HeightRequest = 15d,
                WidthRequest = 15d
            };
            // InvertBooleanConverterKey flips IsSynced, so the calendar icon is visible only while
            // the page is not synced.
            calendarIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding(
                "BindingContext.IsSynced",
                converter: (IValueConverter)GetTemplateResource("InvertBooleanConverterKey"),
                source: parentElement));
            layout.Children.Add(calendarIcon);

            return layout;
        }

        /// <summary>
        /// Looks in page resources first, then reads the application dictionary by indexer, which
        /// throws for a key found in neither. Callers cast the result, so SubSectionFontSize, for
        /// example, must be a double.
        /// </summary>
        private object GetTemplateResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }
    }
}
