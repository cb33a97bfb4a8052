/*
 * Holds one scale entry for a template, linked by TPL_ID, with a value, an order, a score range
 * and requirement flags.
 */
namespace Inspection.Management.Model.Entities.API_Contacts
{
    public class InspectionTemplateScale
    {
        public string SCL_ID { get; set; }
        public string TPL_ID { get; set; }
        public string SCL_Description { get; set; }
        public string IAL_ID_GradingScaleType { get; set; }
        public int? SCL_Value { get; set; }
        public string VLK_ID_Color { get; set; }
        public decimal? SCL_Sequence { get; set; }
        public bool? SCL_IsFindingRequired { get; set; }
        public bool? SCL_IsCommentRequired { get; set; }
        /// <summary>
        /// Both bounds are nullable, so a row may carry one bound, both or neither.
        /// </summary>
        public decimal? SCL_FromScore { get; set; }
        public decimal? SCL_ToScore { get; set; }
        /// <summary>
        /// A plain bool, false unless set.
        /// </summary>
        public bool SCL_IsDeleted { get; set; }
    }
}
