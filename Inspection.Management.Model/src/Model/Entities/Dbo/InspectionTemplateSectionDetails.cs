/*
 * Maps one row of the InspectionTemplateSectionDetails table through sqlite-net, binding most
 * properties to SDL_-, QUD_- and IAL_-prefixed columns and storing each value through the
 * inherited SetProperty. The remarks setter first filters its value through
 * CommonFunctions.CheckValidCharacters. Three Ignore members, QuestionNumber, HasQuestionRemarks
 * and MandatorySymbolString, live only in memory. SectionId ties the row to
 * InspectionTemplateSection.
 */
using Inspection.Management.Common;
using Inspection.Management.Models.BaseModels;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Inspection.Management.Model.Entities.Dbo
{
    [Table(nameof(InspectionTemplateSectionDetails))]
    public class InspectionTemplateSectionDetails : BaseDboEntities
    {
        private bool _IsCommentRequired;
        private string _ReferenceNo;
        private string _QudRemarks;
        private string _QAL_ID;
        private bool _SDL_IsDeleted;
        private string _QuestionNumber;

        [Column("SDL_Description")]
        public string Description
        {
            get => _Description;
            set => SetProperty(ref _Description, value);
        }

        [PrimaryKey]
        [Column("SDL_ID")]
        public string SectionDetailId
        {
            get => _SectionDetailId;
            set => SetProperty(ref _SectionDetailId, value);
        }

        [Column("SDL_Sequence")]
        public decimal Sequence
        {
            get => _Sequence;
            set => SetProperty(ref _Sequence, value);
        }

        [Column("SDL_IsCommentRequired")]
        public bool IsCommentRequired
        {
            get => _IsCommentRequired;
            set => SetProperty(ref _IsCommentRequired, value);
        }

        /// <summary>
        /// IsDeleted reads and writes SDL_IsDeleted. SdlIsDeleted below has no Column attribute, so
        /// it maps to its own column named SdlIsDeleted, and the two are stored separately.
        /// </summary>
        [Column("SDL_IsDeleted")]
        public bool IsDeleted
        {
            get => _IsDeleted;
            set => SetProperty(ref _IsDeleted, value);
        }

        [Column("SDL_IsRequired")]
        public bool IsRequired
        {
            get => _IsRequired;
            set => SetProperty(ref _IsRequired, value);
        }

        [Column("QUD_ReferenceNo")]
        public string ReferenceNo
        {
            get => _ReferenceNo;
            set => SetProperty(ref _ReferenceNo, value);
        }

        [Column("QUD_Remarks")]
        public string QudRemarks
        {
            get => _QudRemarks;
            set
            {
                // The stored value is whatever CheckValidCharacters returns, so reading QudRemarks
                // back may differ from what was assigned.
                value = CommonFunctions.CheckValidCharacters(value);
                SetProperty(ref _QudRemarks, value);
            }
        }

        [Column("QAL_ID")]
        public string QAL_ID
        {
            get => _QAL_ID;
            set => SetProperty(ref _QAL_ID, value);
        }

        /// <summary>
        /// This and QuestionType both name InspectionAttributeLookup as their target, but no
        /// relationship property in this class uses them, so they act only as stored keys.
        /// </summary>
        [Column("IAL_ID_Type")]
        [ForeignKey(typeof(InspectionAttributeLookup))]
        public string DetailType
        {
            get => _DetailType;
            set => SetProperty(ref _DetailType, value);
        }

        [Column("IAL_ID_QuestionType")]
        [ForeignKey(typeof(InspectionAttributeLookup))]
        public string QuestionType
        {
            get => _QuestionType;
            set => SetProperty(ref _QuestionType, value);
        }

        [Column("SDL_RefKey")]
        public string RefKey
        {
            get => _Refkey;
            set => SetProperty(ref _Refkey, value);
        }

        [Column("SEC_ID")]
        [ForeignKey(typeof(InspectionTemplateSection))]
        public string SectionId
        {
            get => _SectionId;
            set => SetProperty(ref _SectionId, value);
        }

        public bool SdlIsDeleted
        {
            get => _SDL_IsDeleted;
            set => SetProperty(ref _SDL_IsDeleted, value);
        }

        /// <summary>
        /// Ignore keeps this out of the table, so it is null after a query until other code sets
        /// it.
        /// </summary>
        [Ignore]
        public string QuestionNumber
        {
            get => _QuestionNumber;
            set => SetProperty(ref _QuestionNumber, value);
        }

        /// <summary>
        /// True only when QudRemarks holds a non-whitespace character; null, empty or "  " all give
        /// false.
        /// </summary>
        [Ignore] public bool HasQuestionRemarks => !string.IsNullOrWhiteSpace(QudRemarks);

        private string _DetailType;
        private string _QuestionType;
        private string _Refkey;
        private string _SectionId;
        private string _SectionDetailId;
        private decimal _Sequence;
        private string _Description;
        private bool _IsDeleted;
        private bool _IsRequired;
        private string _MandatorySymbolString;

        /// <summary>
        /// Computed on first read and then cached, because ?? assigns only while the field is null.
        /// If IsRequired is true at that moment it yields "*" and stays "*" even if IsRequired
        /// later becomes false.
        /// </summary>
        [Ignore]
        public string MandatorySymbolString => _MandatorySymbolString ?? (_MandatorySymbolString = IsRequired ? "*" :"");
    }
}
