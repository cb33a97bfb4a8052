/*
 * Sets up the question list of the questions tab. After the XAML is loaded, it registers the
 * picker templates as page resources. It then replaces the list's item template with a selector
 * that chooses a template by each question's answer type. The template the XAML gave the list is
 * kept for number questions. Several templates are objects holding this page in parentValues, so
 * their lookups can reach its resources and name scope.
 */
using System;
using Inspection.Management.Common;
using Inspection.Management.Converters.TemplateSelector;
using Inspection.Management.Model;
using Inspection.Management.ViewModels;
using Prism.Navigation;
using Telerik.XamarinForms.DataControlsRenderers;
using Telerik.XamarinForms.ListViewInternal;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuestionsTabItemPage : ContentView
    {
        public QuestionsTabItemPage()
        {
            // This must run first, because QuestioListView and the ScaleQuestionListTemplate and
            // UserDefinedListItemTemplate resources read below come from the XAML.
            InitializeComponent();
            // The pickers of the scale and user-defined list questions: "Pick" until chosen, then the choice; their popups list the choices.
            Resources.Add("RadioButtonTemplate", CreateRadioButtonTemplate());
            // ResourceDictionary.Add throws if a key is already present, so none of these keys may
            // also be declared in the XAML.
            Resources.Add("ConditionPlaceholderTemplate", new ControlTemplate(LoadDataTemplate));
            Resources.Add("ConditionDisplayTemplate", new ControlTemplate(LoadSelectedConditionDataTemplate));
            Resources.Add("ConditionItemTemplate", new DataTemplate(LoadScaleValueDataTemplate));
            Resources.Add("ConditionSelectedItemTemplate", CreateScaleValueTemplate());
            Resources.Add("AnswerPlaceholderTemplate", CreatePickHeaderTemplate());
            Resources.Add("AnswerDisplayTemplate", CreateSelectedAnswerTemplate());
            // Each template object is created once and its LoadDataTemplate becomes the factory,
            // so every item built from this resource uses the same parentValues and root.
            Resources.Add("AnswerItemTemplate", new DataTemplate(new NestedTemplates.CategoryItemTemplate { parentValues = new object[] { this }, root = this }.LoadDataTemplate));
            Resources.Add("AnswerSelectedItemTemplate", new DataTemplate(new NestedTemplates.SelectedCategoryItemTemplate { parentValues = new object[] { this }, root = this }.LoadDataTemplate));
            // Each question shows the control of its answer type; a number keeps the list's own template.
            QuestioListView.ItemTemplate = new QuestionTypeItemTemplateSelector
            {
                NumberQuestionTemplate = QuestioListView.ItemTemplate,
                YesOrNoQuestionTemplate = new DataTemplate(new YesNoQuestionTemplate { parentValues = new object[] { this } }.LoadDataTemplate),
                DateTimeQuestionTemplate = new DataTemplate(new DateQuestionTemplate { parentValues = new object[] { this } }.LoadDataTemplate),
                TextQuestionTemplate = CreateQuestionCommentTemplate(),
                ScaleQuestionTemplate = (DataTemplate)Resources["ScaleQuestionListTemplate"],
                UserDefinedListTemplate = (DataTemplate)Resources["UserDefinedListItemTemplate"]
            };
        }

        /// <summary>
        /// The method is static, so its styles come through dynamic resources. These resolve from
        /// whatever tree the created view joins and follow later changes, with no lookup on this
        /// page.
        /// </summary>
        private static DataTemplate CreateScaleValueTemplate()
        {
            return new DataTemplate(() =>
            {
                // The fixed width of 175 keeps each picker entry the same width, centred in its
                // slot.
                var layout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Spacing = 16d,
                    WidthRequest = 175d
                };

                var circle = new BoxView();
                circle.SetDynamicResource(VisualElement.StyleProperty, "SmallCircleStyle");
                // The dot's color is taken from the item's LookupAttribute.Name, as in the
                // selected-condition display.
                circle.SetBinding(VisualElement.BackgroundColorProperty, "LookupAttribute.Name");
                layout.Children.Add(circle);

                var label = new Label
                {
                    VerticalOptions = LayoutOptions.Center,
                    LineBreakMode = LineBreakMode.WordWrap
                };
                label.SetDynamicResource(VisualElement.StyleProperty, "PickerLabelBoldfontStyle");
                // This is set after the style, and a locally set value takes precedence over a
                // style setter, so the label is bold whatever the style says.
                label.FontAttributes = FontAttributes.Bold;

                // For example, with ScaleValue 3 and Description "Fair" the entry reads "3 -
                // Fair".
                var text = new FormattedString();
                var valueSpan = new Span();
                valueSpan.SetBinding(Span.TextProperty, "ScaleValue");
                text.Spans.Add(valueSpan);
                text.Spans.Add(new Span { Text = " - " });
                var descriptionSpan = new Span();
                descriptionSpan.SetBinding(Span.TextProperty, "Description");
                text.Spans.Add(descriptionSpan);
                label.FormattedText = text;

                layout.Children.Add(label);
                return layout;
            });
        }
    }
}
