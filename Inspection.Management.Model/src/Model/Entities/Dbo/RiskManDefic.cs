/*
 * Maps one row of the RISKMANDEFIC table through sqlite-net. It holds scalar columns for the
 * reference numbers, details, dates and clearing data, plus string key columns pointing at
 * categories, item types, sections, vessel particulars and visits. Every setter goes through the
 * inherited SetProperty, and Details is first filtered by CommonFunctions.CheckValidCharacters.
 * Four relationship properties are filled only when the row is loaded through SQLiteNetExtensions'
 * child-loading calls. CombinedHierarchyFormat then reads SectionDetails and ComponentDetails to
 * build a display label.
 */
using Inspection.Management.Common;
using Inspection.Management.Models.BaseModels;
using Inspection.Management.Models.Entities.Dbo;
using SQLite;
using SQLiteNetExtensions.Attributes;
using System;

namespace Inspection.Management.Model.Entities.Dbo
{
    [Table("RISKMANDEFIC")]
    public class RiskManDefic : BaseDboEntities
    {
        private string _RefNumber;
        private int _RefNumberInteger;
        private string _VisId;
        private string _ClearedBy;
        private DateTime? _DatClear;
        private RskManItemType _TypeDetails;
        private RiskManCateg _AssigendTo;
        private InspectionTemplateSection _SectionDetails;
        private VesParticular _ComponentDetails;
        private string _DefId;
        private string _DefId_Db;
        private string _Details;
        private string _DtpId;
        private DateTime? _DueDate;
        private bool _IsRaiseTechnicalDefect;
        private string _NtyId;
        private string _PgrId;
        private string _PtrId;
        private string _RmcId;
        private string _SecId;
        private string _VesId;
        private string _ViqId;
        private string _VstId;

        /// <summary>
        /// DEF_ID is the string primary key. DefId_Db below has no Column attribute and is stored
        /// separately in its own DefId_Db column.
        /// </summary>
        [PrimaryKey]
        [Column("DEF_ID")]
        public string DefId { get => _DefId; set => SetProperty(ref _DefId, value); }

        public string DefId_Db { get => _DefId_Db; set => SetProperty(ref _DefId_Db, value); }
        
        [Column("DEF_InspRefNo")]
        public string RefNumber
        {
            get => _RefNumber;
            set => SetProperty(ref _RefNumber, value);
        }
        /// <summary>
        /// RefNumber and RefNumberInteger are stored as two independent columns; nothing in this
        /// class derives one from the other.
        /// </summary>
        [Column("DEF_InspRefNoInteger")]
        public int RefNumberInteger
        {
            get => _RefNumberInteger;
            set => SetProperty(ref _RefNumberInteger, value);
        }

        [Column("DEF_Details")]
        public string Details
        {
            get => _Details;
            set
            {
                // The stored text is whatever CheckValidCharacters returns, so the value read back
                // may differ from the one assigned.
                value = CommonFunctions.CheckValidCharacters(value);
                SetProperty(ref _Details, value);
            }
        }
        /// <summary>
        /// Nullable, so a row with no due date stores NULL; DatClear below follows the same rule.
        /// </summary>
        [Column("DEF_DueDate")]
        public DateTime? DueDate
        {
            get => _DueDate;
            set => SetProperty(ref _DueDate, value);
        }
        [Column("DEF_RaiseTechnicalDefect")]
        public bool IsRaiseTechnicalDefect
        {
            get => _IsRaiseTechnicalDefect;
            set => SetProperty(ref _IsRaiseTechnicalDefect, value);
        }

        /// <summary>
        /// Unlike the other key columns, PGR_ID carries no ForeignKey attribute.
        /// </summary>
        [Column("PGR_ID")]
        public string PgrId
        {
            get => _PgrId;
            set => SetProperty(ref _PgrId, value);
        }


        [Column("PTR_ID")]
        [ForeignKey(typeof(VesParticular))]
        public string PtrId
        {
            get => _PtrId;
            set => SetProperty(ref _PtrId, value);
        }

        [Column("DTP_ID")]
        [ForeignKey(typeof(RskManItemType))]
        public string DtpId
        {
            get => _DtpId;
            set => SetProperty(ref _DtpId, value);
        }

        [Column("NTY_ID")]
        [ForeignKey(typeof(VesCritNoteCat))]
        public string NtyId
        {
            get => _NtyId;
            set => SetProperty(ref _NtyId, value);
        }

        [Column("RMC_ID")]
        [ForeignKey(typeof(RiskManCateg))]
        public string RmcId
        {
            get => _RmcId;
            set => SetProperty(ref _RmcId, value);
        }

        [Column("SEC_ID")]
        [ForeignKey(typeof(InspectionTemplateSection))]
        public string SecId
        {
            get => _SecId;
            set => SetProperty(ref _SecId, value);
        }

        [Column("VES_ID")]
        [ForeignKey(typeof(Vessel))]
        public string VesId
        {
            get => _VesId;
            set => SetProperty(ref _VesId, value);
        }

        [Column("VST_ID")]
        [ForeignKey(typeof(VesVisit))]
        public string VstId
        {
            get => _VstId;
            set => SetProperty(ref _VstId, value);
        }

        [Column("VIS_ID")]
        [ForeignKey(typeof(VESInspectionSection))]
        public string VisId
        {
            get => _VisId;
            set => SetProperty(ref _VisId, value);
        }

        [Column("DEF_ClearedBy")]
        public string ClearedBy
        {
            get => _ClearedBy;
            set => SetProperty(ref _ClearedBy, value);
        }

        [Column("DEF_DatClear")]
        public DateTime? DatClear
        {
            get => _DatClear;
            set => SetProperty(ref _DatClear, value);
        }

#region Foreignkeys
        /// <summary>
        /// One to One Relationship with RskManItemType
        /// </summary>
        [OneToOne(ForeignKey = nameof(DtpId))]
        public RskManItemType TypeDetails
        {
            // Relationship properties are not columns, so this stays null after a plain query.
            // Assigning it does not change DtpId in this class.
            get => _TypeDetails;
            set => SetProperty(ref _TypeDetails, value);
        }

        /// <summary>
        /// One to One Relationship with RiskManCateg
        /// </summary>
        [OneToOne(ForeignKey = nameof(RmcId))]
        public RiskManCateg AssigendTo
        {
            get => _AssigendTo;
            set => SetProperty(ref _AssigendTo, value);
        }

        /// <summary>
        /// Many to One Relationship with InspectionTemplateSection
        /// </summary>
        [ManyToOne(ForeignKey = nameof(SecId))]
        public InspectionTemplateSection SectionDetails
        {
            // ManyToOne on SecId means many deficiencies can share one InspectionTemplateSection;
            // CombinedHierarchyFormat reads this object.
            get => _SectionDetails;
            set => SetProperty(ref _SectionDetails, value);
        }

        /// <summary>
        /// Many to One Relationship with VesParticular
        /// </summary>
        [ManyToOne(ForeignKey = nameof(PtrId))]
        public VesParticular ComponentDetails
        {
            get => _ComponentDetails;
            set => SetProperty(ref _ComponentDetails, value);
        }

        /// <summary>
        /// ?: binds looser than +, so the component suffix belongs only to the second branch. A
        /// loaded section with no ParentSectionId gives "Code     Name": code 1.2 and name Deck
        /// yield "1.2     Deck" with no component. Any other case, including a null SectionDetails,
        /// uses the CSV hierarchy code and name and appends " &gt; " plus ComponentName when
        /// ComponentDetails is set. With both relations null the result is just five spaces.
        /// </summary>
        [Ignore]
        public string CombinedHierarchyFormat => SectionDetails != null && string.IsNullOrWhiteSpace(SectionDetails.ParentSectionId) ? $"{SectionDetails?.Code}     {SectionDetails?.Name}" : $"{SectionDetails?.SecCodeCSVHIerarchy}     {SectionDetails?.SecNameCSVHIerarchy}" + $"{(ComponentDetails != null ? $" > {ComponentDetails?.ComponentName}" : "")}";
#endregion
    }
}
