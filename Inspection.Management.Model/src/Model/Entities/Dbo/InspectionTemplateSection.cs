/*
 * Maps the InspectionTemplateSection table: one section of an inspection template, keyed by the
 * string SEC_ID. Each section points to a parent through its SEC_ID_Parent value and is ordered by
 * a decimal sequence. Besides name, code and description, it stores hierarchy strings of codes,
 * names and ids as given; nothing here builds them from the parent chain. Foreign keys link a
 * section to its template, a system area and two attribute lookups. ProfileDetails and SystemArea
 * load the related rows through SQLiteNetExtensions. The class also carries two deletion flags
 * mapped to different columns.
 */
namespace Inspection.Management.Model.Entities.Dbo
{
    using Inspection.Management.Models.BaseModels;
    using SQLite;
    using SQLiteNetExtensions.Attributes;

    [Table("InspectionTemplateSection")]
    public class InspectionTemplateSection : BaseDboEntities
    {
        private string _SecCodeCSVHIerarchy;

        private string _SecIdHierarchy;

        private string _SecNameCSVHIerarchy;

        private string _SyaId;

        private bool? _UserDefinedSubSection;
        private string _SystemAreaId;
        public SystemAreas _SystemArea;
        private string _Code;
        private bool _IsDeleted;
        private string _Name;
        private string _ParentSectionId;
        private string _SectionId;
        private decimal _Sequence;
        private string _TemplateId;
        private bool _SecIsDeleted = false;

        /// <summary>
        /// Declared with new, so it hides any inherited member of the same name, and code holding a
        /// BaseDboEntities-typed reference does not reach it. It has no Column attribute and maps
        /// to its own SecIsDeleted column, independent of IsDeleted (SEC_IsDeleted); setting one
        /// does not change the other.
        /// </summary>
        public new bool SecIsDeleted
        {
            get
            {
                return _SecIsDeleted;
            }
            set
            {
                SetProperty(ref this._SecIsDeleted, value);
            }
        }

        /// <summary>
        /// MaxLength declares the column as varchar(140), but SQLite does not enforce declared
        /// lengths, so longer hierarchy strings are still stored.
        /// </summary>
        [Column("SEC_CodeHierarchy")]
        [MaxLength(140)]
        public string SecCodeCSVHIerarchy
        {
            get
            {
                return _SecCodeCSVHIerarchy;
            }
            set
            {
                SetProperty(ref this._SecCodeCSVHIerarchy, value);
            }
        }

        [Column("SEC_NameHierarchy")]
        [MaxLength(140)]
        public string SecNameCSVHIerarchy
        {
            get
            {
                return _SecNameCSVHIerarchy;
            }
            set
            {
                SetProperty(ref this._SecNameCSVHIerarchy, value);
            }
        }

        /// <summary>
        /// Declares 500 characters, against 140 for the code and name hierarchies; SQLite does not
        /// enforce this length either.
        /// </summary>
        [Column("SEC_IdHierarchy")]
        [MaxLength(500)]
        public string SecIdHierarchy
        {
            get
            {
                return _SecIdHierarchy;
            }
            set
            {
                SetProperty(ref this._SecIdHierarchy, value);
            }
        }

        [Column("SEC_Code")]
        public string Code
        {
            get
            {
                return _Code;
            }
            set
            {
                SetProperty(ref this._Code, value);
            }
        }

        private bool _IsChapterRefRequired;
        [Column("SEC_ISChapterRefRequired")]
        public bool IsChapterRefRequired {
            get {
                return this._IsChapterRefRequired;
            }
            set {
                SetProperty(ref this._IsChapterRefRequired, value);
            }
        }

        [Column("SEC_IsDeleted")]
        public bool IsDeleted
        {
            get
            {
                return _IsDeleted;
            }
            set
            {
                SetProperty(ref this._IsDeleted, value);
            }
        }

        [Column("SEC_Name")]
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                SetProperty(ref this._Name, value);
            }
        }

        /// <summary>
        /// Parent link held as a SEC_ID value. It carries no foreign-key attribute, so
        /// SQLiteNetExtensions resolves no parent object from it.
        /// </summary>
        [Column("SEC_ID_Parent")]
        public string ParentSectionId
        {
            get
            {
                return _ParentSectionId;
            }
            set
            {
                SetProperty(ref this._ParentSectionId, value);
            }
        }

        [PrimaryKey, Column("SEC_ID")]
        public string SectionId
        {
            get
            {
                return _SectionId;
            }
            set
            {
                SetProperty(ref this._SectionId, value);
            }
        }

        /// <summary>
        /// Non-nullable decimal, so an unset Sequence reads as 0; sqlite-net stores it in a
        /// floating-point column.
        /// </summary>
        [Column("SEC_Sequence")]
        public decimal Sequence
        {
            get
            {
                return _Sequence;
            }
            set
            {
                SetProperty(ref this._Sequence, value);
            }
        }

        /// <summary>
        /// SyaId (SYA_ID) and SystemAreaId (PGR_ID) are separate columns; only SystemAreaId is tied
        /// to SystemAreas and the SystemArea relationship.
        /// </summary>
        [Column("SYA_ID")]
        public string SyaId
        {
            get
            {
                return this._SyaId;
            }
            set
            {
                SetProperty(ref this._SyaId, value);
            }
        }

        /// <summary>
        /// Nullable, so a stored null stays distinct from false.
        /// </summary>
        [Column("SEC_UserDefinedSubSection")]
        public bool? UserDefinedSubSection
        {
            get
            {
                return this._UserDefinedSubSection;
            }
            set
            {
                SetProperty(ref this._UserDefinedSubSection, value);
            }
        }

        private string _SEC_Description;
        [Column("SEC_Description")]
        public string SEC_Description {
            get {
                return _SEC_Description;
            }
            set {
                SetProperty(ref this._SEC_Description, value);
            }
        }
        private string _ConductInspection;
        /// <summary>
        /// ConductInspectionId and ProfileId both reference InspectionAttributeLookup, so any
        /// relationship on this class must name its key; only ProfileId backs a navigation
        /// property.
        /// </summary>
        [ForeignKey(typeof(InspectionAttributeLookup))]
        [Column("IAL_ID_ConductInspection")]
        public string ConductInspectionId {
            get {
                return _ConductInspection;
            }
            set {
                SetProperty(ref this._ConductInspection, value);
            }
        }
        private string _NtyId;
        /// <summary>
        /// NTY_ID has neither a foreign-key attribute nor a navigation property.
        /// </summary>
        [Column("NTY_ID")]
        public string NtyId {
            get {
                return _NtyId;
            }
            set {
                SetProperty(ref this._NtyId, value);
            }
        }
        private string _ProfileId;
        [ForeignKey(typeof(InspectionAttributeLookup))]
        [Column("IAL_ID_Profile")]
        public string ProfileId {
            get {
                return _ProfileId;
            }
            set {
                SetProperty(ref this._ProfileId, value);
            }
        }

        [ForeignKey(typeof(InspectionTemplate))]
        [Column("TPL_ID")]
        public string TemplateId {
            get {
                return _TemplateId;
            }
            set {
                SetProperty(ref this._TemplateId, value);
            }
        }

        [ForeignKey(typeof(SystemAreas))]
        [Column("PGR_ID")]
        public string SystemAreaId {
            get {
                return _SystemAreaId;
            }
            set {
                SetProperty(ref this._SystemAreaId, value);
            }
        }

        private InspectionAttributeLookup _ProfileDetails;
        /// <summary>
        /// The key is named explicitly to pick ProfileId out of the two keys typed to
        /// InspectionAttributeLookup. This property is not a column and stays null until loaded
        /// through SQLiteNetExtensions child-reading calls.
        /// </summary>
        [OneToOne(nameof(ProfileId))]
        public InspectionAttributeLookup ProfileDetails
        {
            get
            {
                return _ProfileDetails;
            }
            set
            {
                SetProperty(ref this._ProfileDetails, value);
            }
        }

        /// <summary>
        /// Loads the SystemAreas row matching SystemAreaId (PGR_ID) on child-loading reads; it is
        /// not stored as a column itself.
        /// </summary>
        [OneToOne(nameof(SystemAreaId))]
        public SystemAreas SystemArea
        {
            get
            {
                return this._SystemArea;
            }
            set
            {
                SetProperty(ref this._SystemArea, value);
            }
        }
    }
}
