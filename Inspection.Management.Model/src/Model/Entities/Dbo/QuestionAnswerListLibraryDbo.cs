/*
 * Maps one row of the QuestionAnswerListLibrary table through sqlite-net, storing each property
 * through the inherited SetProperty. Columns are QAL_-prefixed, except HexColor, which uses
 * VLK_HEX_Color, and QalIsDeleted, which has no Column attribute.
 */
using Inspection.Management.Models.BaseModels;
using Prism.Mvvm;
using SQLite;

namespace Inspection.Management.Model.Entities.Dbo
{
    [Table("QuestionAnswerListLibrary")]
    public class QuestionAnswerListLibraryDbo : BaseDboEntities
    {
        private string _QAL_ID;
        private bool _QalIsDeleted;
        private string _QAL_ID_Parent;
        private string _QalName;
        private string _QalDescription;
        private decimal? _QalSequence;
        private bool? _QalIsFindingRequired;
        private decimal? _QALRiskRating;
        private string _HexColor;
        
        /// <summary>
        /// QAL_ID is the string primary key, so it has to be assigned before insert.
        /// </summary>
        [PrimaryKey]
        [Column("QAL_ID")]
        public string QAL_ID
        {
            get => _QAL_ID;
            set => SetProperty(ref _QAL_ID, value);
        }

        /// <summary>
        /// Without a Column attribute, sqlite-net names this column QalIsDeleted after the
        /// property.
        /// </summary>
        public bool QalIsDeleted
        {
            get => _QalIsDeleted;
            set => SetProperty(ref _QalIsDeleted, value);
        }

        [Column("QAL_ID_Parent")]
        public string QAL_ID_Parent
        {
            get => _QAL_ID_Parent;
            set => SetProperty(ref _QAL_ID_Parent, value);
        }

        [Column("QAL_Name")]
        public string QalName
        {
            get => _QalName;
            set => SetProperty(ref _QalName, value);
        }

        [Column("QAL_Description")]
        public string QalDescription
        {
            get => _QalDescription;
            set => SetProperty(ref _QalDescription, value);
        }

        /// <summary>
        /// This and the next two columns are nullable, which keeps NULL apart from zero or false. A
        /// missing sequence, finding flag or rating therefore reads back as null rather than 0.
        /// </summary>
        [Column("QAL_Sequence")]
        public decimal? QalSequence
        {
            get => _QalSequence;
            set => SetProperty(ref _QalSequence, value);
        }

        [Column("QAL_IsFindingRequired")]
        public bool? QalIsFindingRequired
        {
            get => _QalIsFindingRequired;
            set => SetProperty(ref _QalIsFindingRequired, value);
        }

        /// <summary>
        /// Rating 
        /// </summary>
        [Column("QAL_RiskRating")]
        public decimal? QALRiskRating
        {
            get => _QALRiskRating;
            set => SetProperty(ref _QALRiskRating, value);
        }

        /// <summary>
        /// Stored as text exactly as assigned; nothing here checks its format.
        /// </summary>
        [Column("VLK_HEX_Color")]
        public string HexColor
        {
            get => _HexColor;
            set => SetProperty(ref _HexColor, value);
        }
    }
}
