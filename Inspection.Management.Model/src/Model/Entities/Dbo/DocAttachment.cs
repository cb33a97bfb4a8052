/*
 * Maps one attached document to a row of the SQLite table DocAttachment, keyed by DAT_ID and
 * linked to a vessel, a section detail and a visit through foreign-key attributes. Most properties
 * go through the base class's SetProperty. FileName is kept in step with its two parts, the
 * description is filtered before it is stored, and eight string fields record attachment and
 * upload timings. The few auto-properties carry flags and a parent reference that callers set
 * directly.
 */
using Inspection.Management.Common;
using Inspection.Management.Models.BaseModels;
using Inspection.Management.Models.Entities.Dbo;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Inspection.Management.Model.Entities.Dbo
{
    [Table("DocAttachment")]
    public class DocAttachment : BaseDboEntities
    {
        private long _LengthInBytes;
        public long LengthInBytes
        {
            get { return _LengthInBytes; }
            set
            {
                SetProperty(ref _LengthInBytes, value);
            }
        }
        /// <summary>
        /// Starts true, so every newly constructed attachment is treated as new until a caller
        /// clears the flag.
        /// </summary>
        private bool _IsNew=true;
        public bool IsNew { get { return _IsNew; } set { SetProperty(ref _IsNew, value); } }

        /// <summary>
        /// Primary key in the DAT_ID column; a plain insert of a second row with the same value
        /// fails in SQLite.
        /// </summary>
        private string _DatId;
        [Column("DAT_ID")]
        [PrimaryKey]
        public string DatId { get=>_DatId; set=>SetProperty(ref _DatId, value);}

        private string _DctId;
        [Column("DCT_ID")]
        public string DctId { get => _DctId; set => SetProperty(ref _DctId, value); }
        private string _DocInString;
        [Column("VDD_DocInString")]
        public string DocInString { get => _DocInString; set => SetProperty(ref _DocInString, value); }
        private string _FileNameWithoutExtension;
        public string FileNameWithoutExtension
        {
            get => _FileNameWithoutExtension;
            // FileName is rebuilt only when SetProperty reports a change, so assigning the same
            // value again leaves a directly set FileName alone.
            set
            {
                if (SetProperty(ref _FileNameWithoutExtension, value))
                    SetFileName();
            }
        }
        /// <summary>
        /// Concatenates without adding a dot, so the extension must carry its own: "report" and
        /// ".pdf" give "report.pdf". A null part concatenates as empty, so "report" with no
        /// extension gives "report".
        /// </summary>
        private void SetFileName()
        {
            FileName = FileNameWithoutExtension + FileExtension;
        }
        private string _FileExtension;
        public string FileExtension
        {
            get => _FileExtension;
            set
            {
                if (SetProperty(ref _FileExtension, value))
                    SetFileName();
            }
        }

        /// <summary>
        /// Stored in VDD_FileName; a direct assignment is overwritten the next time either name
        /// part changes.
        /// </summary>
        private string _FileName;
        [Column("VDD_FileName")]
        public string FileName { get => _FileName; set => SetProperty(ref _FileName, value); }
        private string _SsmId;
        [Column("SSMID")]
        public string SsmId { get => _SsmId; set => SetProperty(ref _SsmId, value); }
        private string _Dat_Id_DB;
        [Column("Dat_Id_DB")]
        public string Dat_Id_DB { get => _Dat_Id_DB; set => SetProperty(ref _Dat_Id_DB, value); }

        private bool _isDBSync;
        [Column("IsDBSync")]
        public bool IsDBSync { get=>_isDBSync; set=>SetProperty(ref _isDBSync, value);}
        /// <summary>
        /// Marks a document downloaded from the document service, the document a parent record
        /// refers to, and documents of external task reports; they tell which documents the sync
        /// check asks about.
        /// </summary>
        public bool DatApiDownloadedYN { get; set; }
        /// <summary>
        /// ParentRefId and the two external task flags are plain auto-properties, so changing them
        /// does not go through SetProperty.
        /// </summary>
        public string ParentRefId { get; set; }
        public bool IsExtTaskPdf { get; set; }
        public bool IsExtTaskWord { get; set; }
        private string _DatDescription;
        public string DatDescription
        {
            get => _DatDescription;
            set
            {
                // SetProperty compares and stores the filtered value rather than the assigned one,
                // so the getter may return different text than was set.
                value = CommonFunctions.CheckValidCharacters(value);
                SetProperty(ref _DatDescription, value);
            }
        }
        /// <summary>
        /// All timing values are kept as strings that default to null; nothing in this class parses
        /// them or derives durations from the start and end times.
        /// </summary>
        private string _DocAttachmentStartTime = null;
        private string _DocAttachmentEndTime = null;
        private string _DocAttachmentDurationSec = null;
        private string _DocAttchmentDurationMin = null;
        private string _DocUploadStartTime = null;
        private string _DocUploadEndTime = null;
        private string _DocUploadDurationSec = null;
        private string _DocUploadDurationMin = null;


        public string DocAttachmentStartTime
        {
            get { return _DocAttachmentStartTime; }
            set { SetProperty(ref _DocAttachmentStartTime, value); }
        }
        public string DocAttachmentEndTime
        {
            get { return _DocAttachmentEndTime; }
            set { SetProperty(ref _DocAttachmentEndTime, value); }
        }
        public string DocAttachmentDurationSec
        {
            get { return _DocAttachmentDurationSec; }
            set { SetProperty(ref _DocAttachmentDurationSec, value); }
        }
        public string DocAttchmentDurationMin
        {
            get { return _DocAttchmentDurationMin; }
            set { SetProperty(ref _DocAttchmentDurationMin, value); }
        }
        public string DocUploadStartTime
        {
            get { return _DocUploadStartTime; }
            set { SetProperty(ref _DocUploadStartTime, value); }
        }
        public string DocUploadEndTime
        {
            get { return _DocUploadEndTime; }
            set { SetProperty(ref _DocUploadEndTime, value); }
        }
        public string DocUploadDurationSec
        {
            get { return _DocUploadDurationSec; }
            set { SetProperty(ref _DocUploadDurationSec, value); }
        }
        public string DocUploadDurationMin
        {
            get { return _DocUploadDurationMin; }
            set { SetProperty(ref _DocUploadDurationMin, value); }
        }

        /// <summary>
        /// VesId, VsdId and VstId each carry a SQLiteNetExtensions ForeignKey attribute naming the
        /// related entity type, which that library uses when loading relationships.
        /// </summary>
        private string _VesId;
        [ForeignKey(typeof(Vessel))]
        [Column("VES_ID")]
        public string VesId
        {
            get => _VesId;
            set=>SetProperty(ref _VesId,value);
        }
        private string _VsdId;
        [ForeignKey(typeof(VESInspectionSectionDetails))]
        [Column("VSD_ID")]
        public string VsdId
        {
            get => _VsdId;
            set => SetProperty(ref _VsdId, value);
        }
        private string _VstId;
        [ForeignKey(typeof(Models.Entities.Dbo.VesVisit))]
        [Column("VST_ID")]
        public string VstId
        {
            get => _VstId;
            set => SetProperty(ref _VstId, value);
        }

        /// <summary>
        /// Finding_Photo_ID and VisID have no Column attribute, unlike the other mapped identifiers
        /// in this class.
        /// </summary>
        private string _Finding_Photo_ID;
        public string Finding_Photo_ID
        {
            get => _Finding_Photo_ID;
            set => SetProperty(ref _Finding_Photo_ID, value);
        }
        private string _VisID;
        public string VisID
        {
            get => _VisID;
            set=>SetProperty(ref _VisID, value);
        }
    }
}
