/*
 * Holds one detail row under a section, tied by SEC_ID, with type IDs, an order, requirement flags
 * and an optional QAL_ID.
 */
namespace Inspection.Management.Model.Entities.API_Contacts
{
    public class InspectionTemplateSectionDetails
    {
        public string SDL_ID { get; set; }
        public string SEC_ID { get; set; }
        public string IAL_ID_Type { get; set; }
        public string SDL_RefKey { get; set; }
        public string SDL_Description { get; set; }
        public string IAL_ID_QuestionType { get; set; }
        public decimal? SDL_Sequence { get; set; }
        /// <summary>
        /// Both requirement flags are nullable, so null is a third state beside true and false.
        /// </summary>
        public bool? SDL_IsCommentRequired { get; set; }
        public bool? SDL_IsRequired { get; set; }
        public string QUD_ReferenceNo { get; set; }
        public string QUD_Remarks { get; set; }
        public string QAL_ID { get; set; }
        public bool SDL_IsDeleted { get; set; }
    }
}
