/*
 * Maps the InspectionTemplateScale table: one grading scale entry per SCL_ID. Each entry holds a
 * value, description, sequence, an optional score range, and flags saying whether a finding or a
 * comment is required. Three foreign keys tie it to a colour lookup, its template and a grading
 * scale type. Two of them back one-to-one navigation properties that SQLiteNetExtensions fills on
 * child-loading reads. ItemFullDescription builds a display label from the value and description
 * each time it is read.
 */
namespace Inspection.Management.Model.Entities.Dbo
{
    using Inspection.Management.Models.BaseModels;
    using Newtonsoft.Json;
    using SQLite;
    using SQLiteNetExtensions.Attributes;

    [Table("InspectionTemplateScale")]
    public class InspectionTemplateScale : BaseDboEntities
    {
        private bool _IsFindingRequired;

        private bool _SCL_IsDeleted;

        private string _GradingScaleTypeId;
        private string _ScaleId;
        private string _TemplateId;
        private string _Description;
        private int? _ScaleValue;
        private string _ColorId;
        private VESAttributeLookup _LookupAttribute;
        private InspectionTemplate _InspectionTemplate;
        private decimal? _Sequence;
        private decimal? _FromScore;
        private decimal? _ToScore;

        /// <summary>
        /// Has no setter, so sqlite-net does not map it to a column, and it is rebuilt on every
        /// read. ScaleValue 3 with Description "Good" gives "3 - Good". A null ScaleValue formats
        /// as an empty string, giving " - Good", and a null Description gives "3 - ".
        /// </summary>
        public string ItemFullDescription
        {
            get
            {
                return ScaleValue.ToString() + " - " + Description;
            }
        }

        /// <summary>
        /// String key that is not generated; ScaleId must be assigned before insert.
        /// </summary>
        [Column("SCL_ID")]
        [PrimaryKey]
        public string ScaleId
        {
            get
            {
                return _ScaleId;
            }
            set
            {
                SetProperty(ref this._ScaleId, value);
            }
        }

        [Column("SCL_Description")]
        public string Description
        {
            get
            {
                return this._Description;
            }
            set
            {
                SetProperty(ref this._Description, value);
            }
        }

        [Column("SCL_Value")]
        public int? ScaleValue
        {
            get
            {
                return _ScaleValue;
            }
            set
            {
                SetProperty(ref this._ScaleValue, value);
            }
        }

        [Column("SCL_Sequence")]
        public decimal? Sequence
        {
            get
            {
                return this._Sequence;
            }
            set
            {
                SetProperty(ref this._Sequence, value);
            }
        }

        /// <summary>
        /// Both bounds of the score range are nullable and are stored as given, with no ordering
        /// check between FromScore and ToScore.
        /// </summary>
        [Column("SCL_FromScore")]
        public decimal? FromScore
        {
            get
            {
                return this._FromScore;
            }
            set
            {
                SetProperty(ref this._FromScore, value);
            }
        }

        [Column("SCL_ToScore")]
        public decimal? ToScore
        {
            get
            {
                return this._ToScore;
            }
            set
            {
                SetProperty(ref this._ToScore, value);
            }
        }

        [Column("SCL_IsFindingRequired")]
        public bool IsFindingRequired
        {
            get
            {
                return this._IsFindingRequired;
            }
            set
            {
                SetProperty(ref this._IsFindingRequired, value);
            }
        }

        private bool _IsCommentsRequired;
        [Column("SCL_IsCommentRequired")]
        public bool IsCommentsRequired {
            get {
                return this._IsCommentsRequired;
            }
            set {
                SetProperty(ref this._IsCommentsRequired, value);
            }
        }

        /// <summary>
        /// Has no Column attribute, so sqlite-net names the column SCL_IsDeleted after the property
        /// itself.
        /// </summary>
        public bool SCL_IsDeleted
        {
            get
            {
                return this._SCL_IsDeleted;
            }
            set
            {
                SetProperty(ref this._SCL_IsDeleted, value);
            }
        }

        [ForeignKey(typeof(VESAttributeLookup))]
        [Column("VLK_ID_Color")]
        public string ColorId {
            get {
                return this._ColorId;
            }
            set {
                SetProperty(ref this._ColorId, value);
            }
        }

        [ForeignKey(typeof(InspectionTemplate))]
        [Column("TPL_ID")]
        public string TemplateId
        {
            get
            {
                return this._TemplateId;
            }
            set
            {
                SetProperty(ref this._TemplateId, value);
            }
        }

        /// <summary>
        /// Points at an InspectionAttributeLookup row but has no navigation property, so only the
        /// key value is available on this class.
        /// </summary>
        [ForeignKey(typeof(InspectionAttributeLookup))]
        [Column("IAL_ID_GradingScaleType")]
        public string GradingScaleTypeId {
            get {
                return this._GradingScaleTypeId;
            }
            set {
                SetProperty(ref this._GradingScaleTypeId, value);
            }
        }
        
        /// <summary>
        /// The key is named explicitly because the class has three foreign-key properties; here
        /// ColorId links to VESAttributeLookup. Like InspectionTemplate below, this property is not
        /// a column and stays null until loaded with the library's child-reading calls.
        /// </summary>
        [OneToOne(nameof(ColorId))]
        public VESAttributeLookup LookupAttribute {
            get {
                return this._LookupAttribute;
            }
            set {
                SetProperty(ref this._LookupAttribute, value);
            }
        }

        [OneToOne(nameof(TemplateId))]
        public InspectionTemplate InspectionTemplate {
            get {
                return this._InspectionTemplate;
            }
            set {
                SetProperty(ref this._InspectionTemplate, value);
            }
        }

    }
}
