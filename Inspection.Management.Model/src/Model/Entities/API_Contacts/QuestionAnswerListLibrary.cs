/*
 * Holds one answer-list entry with its QAL_ID and QAL_ID_Parent, an order, a finding flag, a risk
 * rating and a color string.
 */
namespace Inspection.Management.Model.Entities.API_Contacts
{
    public class QuestionAnswerListLibrary
    {
        public string QAL_ID { get; set; }
        public string QAL_ID_Parent { get; set; }
        public string QAL_Name { get; set; }
        public string QAL_Description { get; set; }
        public decimal? QAL_Sequence { get; set; }
        public bool? QAL_IsFindingRequired { get; set; }
        public decimal? QAL_RiskRating { get; set; }
        public string VLK_HEX_Color { get; set; }
        /// <summary>
        /// A plain bool, false unless set.
        /// </summary>
        public bool QAL_IsDeleted { get; set; }
    }
}
