/*
 * Holds one document attachment row for sqlite-net, mapped onto the DocAttachment table with a
 * string DAT_ID key. The row also carries attach and upload timing values and a sync flag. Every
 * setter stores through the base class's SetProperty. FileNameWithoutExtension and FileExtension
 * also rebuild FileName whenever SetProperty reports a change, so the stored VDD_FileName follows
 * those two parts. VesId, VsdId and VstId carry SQLiteNetExtensions foreign keys, and VsdId is the
 * key that the SectionDetail relationship resolves through.
 */
namespace Inspection.Management.Model.Entities.Dbo
{
    using Acr.UserDialogs;
    using Inspection.Management.Models.BaseModels;
    using Inspection.Management.Models.Entities.Dbo;
    using Newtonsoft.Json;
    using SQLite;
    using SQLiteNetExtensions.Attributes;
    using SQLiteNetExtensions.Extensions;


    /// <summary>
    /// The Table attribute maps this class to DocAttachment, not to a table named after the class.
    /// Public read/write properties without a Column attribute, such as VisID, LengthInBytes and
    /// IsNew, still become columns under their own property names.
    /// </summary>
    [Table("DocAttachment")]
    public class DocAttachmentTemp : BaseDboEntities
    {
        private string _VisID;
        private string _Finding_Photo_ID;
        private long _LengthInBytes;
        private string _FileNameWithoutExtension;
        private string _FileExtension;
        private string _DatDescription;
        /// <summary>
        /// Start, end and duration values for attaching and uploading are held as plain strings;
        /// nothing in this class parses them or derives one from another.
        /// </summary>
        private string _DocAttachmentStartTime;
        private string _DocAttachmentEndTime;
        private string _DocAttachmentDurationSec;
        private string _DocAttchmentDurationMin;
        private string _DocUploadStartTime;
        private string _DocUploadEndTime;
        private string _DocUploadDurationSec;
        private string _DocUploadDurationMin;
        private bool _isDBSync;
        private string _DatId;
        private string _Dat_Id_DB;
        private string _DctId;
        private string _DocInString;
        private string _FileName;
        private string _SsmId;
        private string _VesId;
        private string _VsdId;
        private string _VstId;
        private VESInspectionSectionDetailsTemp _SectionDetail;

        public string VisID {
            get {
                return _VisID;
            }
            set {
                SetProperty(ref this._VisID, value);
            }
        }
        public string Finding_Photo_ID {
            get {
                return _Finding_Photo_ID;
            }
            set {
                SetProperty(ref this._Finding_Photo_ID, value);
            }
        }
        public long LengthInBytes {
            get {
                return _LengthInBytes;
            }
            set {
                SetProperty(ref this._LengthInBytes, value);
            }
        }

        /// <summary>
        /// Defaults to true for every newly constructed instance and nothing in this class clears
        /// it; as a public read/write property it is also written to the table.
        /// </summary>
        private bool _IsNew = true;
        public bool IsNew
        {
            get
            {
                return _IsNew;
            }
            set
            {
                SetProperty(ref this._IsNew, value);
            }
        }
        /// <summary>
        /// String primary key with no auto-increment, so a unique DatId must be assigned before
        /// insert; a second insert with the same value violates the key.
        /// </summary>
        [Column("DAT_ID")]
        [PrimaryKey]
        public string DatId {
            get {
                return _DatId;
            }
            set { 
                SetProperty(ref this._DatId, value); 
            }
        }
        [Column("DCT_ID")]
        public string DctId {
            get {
                return _DctId;
            }
            set {
                SetProperty(ref this._DctId, value);
            }
        }

        /// <summary>
        /// Mapped to VDD_DocInString; this class neither encodes nor decodes the content it holds.
        /// </summary>
        [Column("VDD_DocInString")]
        public string DocInString {
            get {
                return _DocInString;
            }
            set { 
                SetProperty(ref this._DocInString, value);
            }
        }
     
        /// <summary>
        /// FileName is recomputed only when SetProperty returns true, so assigning the same part
        /// again leaves a directly assigned FileName as it is.
        /// </summary>
        public string FileNameWithoutExtension {
            get {
                return _FileNameWithoutExtension;
            }
            set {
                if (SetProperty(ref this._FileNameWithoutExtension, value))
                {
                    SetFileName();
                }
            }
        }

        /// <summary>
        /// Concatenates with no separator, so the extension must carry its own dot: "report" +
        /// ".pdf" gives "report.pdf", while "pdf" would give "reportpdf". A null part adds nothing,
        /// so with only the name set FileName is "report".
        /// </summary>
        private void SetFileName()
        {
            this.FileName = this.FileNameWithoutExtension + this.FileExtension;
        }

        public string FileExtension {
            get {
                return _FileExtension;
            }
            set {
                if (SetProperty(ref this._FileExtension, value))
                {
                    SetFileName();
                }
            }
        }

        /// <summary>
        /// Can be assigned directly, but the next change to either FileNameWithoutExtension or
        /// FileExtension overwrites it with their concatenation.
        /// </summary>
        [Column("VDD_FileName")]
        public string FileName {
            get {
                return _FileName;
            }
            set {
                SetProperty(ref this._FileName, value);
            }
        }

        [Column("SSMID")]
        public string SsmId {
            get {
                return _SsmId;
            }
            set {
                SetProperty(ref this._SsmId, value);
            }
        }
        /// <summary>
        /// A column separate from the DatId primary key; nothing in this class links the two
        /// values.
        /// </summary>
        [Column("Dat_Id_DB")]
        public string Dat_Id_DB {
            get {
                return _Dat_Id_DB;
            }
            set {
                SetProperty(ref this._Dat_Id_DB, value);
            }
        }
        /// <summary>
        /// Persisted flag that is false on a new instance, because its field has no initializer.
        /// </summary>
        [Column("IsDBSync")]
        public bool IsDBSync
        {
            get
            {
                return _isDBSync;
            }
            set
            {
                SetProperty(ref this._isDBSync, value);
            }
        }
        public string DatDescription {
            get {
                return _DatDescription;
            }
            set { 
                SetProperty(ref this._DatDescription, value);
            }
        }
        public string DocAttachmentStartTime {
            get {
                return _DocAttachmentStartTime;
            }
            set { 
                SetProperty(ref this._DocAttachmentStartTime, value);
            }
        }
        public string DocAttachmentEndTime {
            get {
                return _DocAttachmentEndTime;
            }
            set {
                SetProperty(ref this._DocAttachmentEndTime, value);
            }
        }
        public string DocAttachmentDurationSec {
            get {
                return _DocAttachmentDurationSec;
            }
            set { 
                SetProperty(ref this._DocAttachmentDurationSec, value);
            }
        }
        public string DocAttchmentDurationMin {
            get {
                return _DocAttchmentDurationMin;
            }
            set { 
                SetProperty(ref this._DocAttchmentDurationMin, value);
            }
        }
        public string DocUploadStartTime {
            get {
                return _DocUploadStartTime;
            }
            set { 
                SetProperty(ref this._DocUploadStartTime, value);
            }
        }
        public string DocUploadEndTime
        {
            get
            {
                return _DocUploadEndTime;
            }
            set
            {
                SetProperty(ref this._DocUploadEndTime, value);
            }
        }
        public string DocUploadDurationSec {
            get {
                return _DocUploadDurationSec;
            }
            set {
                SetProperty(ref this._DocUploadDurationSec, value);
            }
        }
        public string DocUploadDurationMin {
            get {
                return _DocUploadDurationMin;
            }
            set {
                SetProperty(ref this._DocUploadDurationMin, value);
            }
        }
        /// <summary>
        /// These foreign-key attributes let SQLiteNetExtensions match relationship properties to
        /// their key columns.
        /// </summary>
        [ForeignKey(typeof(Vessel))]
        [Column("VES_ID")]
        public string VesId {
            get{
                return _VesId;
            }
            set {
                SetProperty(ref this._VesId, value);
            }
        }
        [Column("VSD_ID")]
        [ForeignKey(typeof(VESInspectionSectionDetailsTemp))]
        public string VsdId {
            get {
                return _VsdId;
            }
            set {
                SetProperty(ref this._VsdId, value);
            }
        }
        [Column("VST_ID")]
        [ForeignKey(typeof(VesVisit))]
        public string VstId {
            get {
                return _VstId;
            }
            set {
                SetProperty(ref this._VstId, value);
            }
        }
        /// <summary>
        /// No key name is given, so SQLiteNetExtensions picks the foreign key typed to
        /// VESInspectionSectionDetailsTemp, which is VsdId. The object is not a column and stays
        /// unset until it is loaded through the library's child-reading calls such as
        /// GetWithChildren.
        /// </summary>
        [OneToOne]
        public VESInspectionSectionDetailsTemp SectionDetail
        {
            get {
                return _SectionDetail;
            } 
            set {
                SetProperty(ref this._SectionDetail, value);
            }
        }
    }
}
