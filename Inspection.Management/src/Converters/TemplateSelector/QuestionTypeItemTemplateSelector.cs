/*
 * Picks the row template for each question on the questions tab from its answer type. Date,
 * yes-or-no, scale, numeric and user-defined-list questions each get their own template. Any other
 * type falls through to TextQuestionTemplate.
 */
using Inspection.Management.Model.Entities.Wrappers;
using Inspection.Management.Model.Enums;
using Xamarin.Forms;

namespace Inspection.Management.Converters.TemplateSelector
{
    /// <summary>The row template of a question of the questions tab, by its answer type.</summary>
    public class QuestionTypeItemTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// The selector hands back whichever template was assigned to these properties, so a
        /// template left unassigned comes back as null.
        /// </summary>
        public DataTemplate TextQuestionTemplate { get; set; }
        public DataTemplate DateTimeQuestionTemplate { get; set; }
        public DataTemplate YesOrNoQuestionTemplate { get; set; }
        public DataTemplate ScaleQuestionTemplate { get; set; }
        public DataTemplate NumberQuestionTemplate { get; set; }
        public DataTemplate UserDefinedListTemplate { get; set; }
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // The null-conditional cast gives null for a null item or for any item that is not a
            // wrapper; null matches no case, so it takes the text template.
            switch ((item as InspectionTemplateSectionDetailsWrapper)?.QuestionAnswerType)
            {
                case QuestionAnswerType.Date:
                    return DateTimeQuestionTemplate;
                case QuestionAnswerType.YesOrNo:
                    return YesOrNoQuestionTemplate;
                case QuestionAnswerType.Scale:
                    return ScaleQuestionTemplate;
                case QuestionAnswerType.Numeric:
                    return NumberQuestionTemplate;
                case QuestionAnswerType.UserDefinedList:
                    return UserDefinedListTemplate;
                default:
                    return TextQuestionTemplate;
            }
        }
    }
}
