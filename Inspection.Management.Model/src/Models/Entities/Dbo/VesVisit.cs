/*
 * SQLite entity for one vessel visit, stored in the VesVisit table and keyed by the VstID string,
 * with the audit columns of BaseDboEntities inherited. Each property reads and writes a private
 * field through Prism's SetProperty, so bound views are notified only on real changes. Explicit
 * Column attributes give the stored names. Properties without one are mapped by SQLite-net under
 * their own property names. TemplateId and VesId are foreign keys that SQLite-Net Extensions uses
 * to link the InspectionTemplate and Vessel navigation properties. The rest is plain state:
 * template switches, download, sync and transfer flags, values received from the API, and values
 * carried over from a previous visit.
 */
using Inspection.Management.Models.BaseModels;
using SQLite;
using SQLiteNetExtensions.Attributes;
using System;
using Inspection.Management.Model.Config;
using Inspection.Management.Model.Entities.Dbo;

namespace Inspection.Management.Models.Entities.Dbo
{
    /// <summary>
    /// SQLite-net builds the column list from this type's public read/write properties, including
    /// inherited ones, so the base audit columns live in this table too.
    /// </summary>
    [Table("VesVisit")]
    public class VesVisit : BaseDboEntities
    {
        #region Properties

        /// <summary>
        /// Backing fields hold state only; code should write through the properties so that
        /// PropertyChanged fires.
        /// </summary>
        private string _TemplateName;

        private DateTime? _NextVisit;

        private bool _IsUpdated;

        private bool _IsUpdatedForRiskRating;

        /// <summary>
        /// These four are nullable, so a template setting can be stored as unknown (null) as well
        /// as on or off. A new visit starts with all four null.
        /// </summary>
        private bool? _IsGradingScaleApplicable;

        private bool? _isRiskRatingApplicable;
        private bool? _isPerformanceIndexApplicable;
        private bool? _isExecutiveSummaryRequired;

        private string _VstIDNew;

        private bool _InPort;

        private bool _IsTemplateDownloaded;

        private bool _IsHierarchyDownloaded;

        private bool _IsDownloadFailed;

        private bool _IsPreviousInspectionDownloaded;

        /// <summary>
        /// All of these sync and transfer flags start false, and this class never sets them itself.
        /// Their meaning depends entirely on the code that assigns them.
        /// </summary>
        private bool _IsDataSynced;
        private bool _IsExporteddata;
        private bool _IsUsbdatatransfer;
        private bool _IsUsbdatatransferuwptoios;
        private bool _IsDataDocSyncfromotherdata;
        private bool _IsDataSyncActivate;
        private bool _IsSyncedCheckApplicable;

        private bool _IsDocumentSynced;

        private bool _IsPrevinspectionCopied;

        private string _VesName;

        private string _FromPortId;
        private string _ToPortId;
        private string _ActivityTypeId;
        private string _UserId;
        /// <summary>
        /// Separate from the base class's field of the same name. It starts null instead of the
        /// configured user id, and it backs the UpdatedBy property declared in this class.
        /// </summary>
        private string _UpdatedBy;
        private string _ExecuteSummary;
        private string _VstIdPrevious;
        private string _VstInspNamePrevious;
        private string _VstActivityPrevious;
        private String _PRTNameFromPrevious;
        private String _PRTNameToPrevious;
        private string _CntIdFromPrevious;
        private string _CntIdToPrevious;
        private string _DefaultInterval;
        private bool _IsMandatoryInspection;
        /// <summary>
        /// Starts at 0. Nothing in this class increments it.
        /// </summary>
        private int _FindingCounter;

        private string _CompanyId;
        private string _CompanyName;
        private string _DepartmentId;
        private string _InspectorTitle;
        private string _CustomerId;
        private string _VesGenType;

        #endregion Properties
        /// <summary>
        /// Stored like the other fields even though it sits outside the Properties region. Its
        /// property has no Column attribute, so the column takes the property's name.
        /// </summary>
        private string _IalIdSystemAreaGroup;


        /// <summary>
        /// Navigation targets. They are not columns themselves: SQLite-Net Extensions or the caller
        /// fills them, so a plain query leaves them null.
        /// </summary>
        private InspectionTemplate _InspectionTemplate;
        private Vessel _Vessel;
        private string _VstInspectorName;
        private string _VstInspForeName;
        private string _VstInspSurName;
        private string _ToPort;
        private string _FromPort;
        private string _VstActivity;
        private string _VstPort;
        private string _ReportStatus;
        /// <summary>
        /// Primary-key field. Unlike the base UniqueIdentifier it starts null, and nothing in this
        /// class generates a value.
        /// </summary>
        private string _VstID;
        private DateTime? _VstFromDate;
        private DateTime? _VstTodate;
        private string _TemplateId;
        private string _VesId;
        /// <summary>
        /// Backs VrpInspectionType, so the field name and the property name do not match.
        /// </summary>
        private string _InspectionType;

        private string _VrpId;
        /// <summary>
        /// Starts at 0, and no range is enforced on assignment.
        /// </summary>
        private int _CompletionLevel;

        /// <summary>
        /// The ForeignKey attribute tells SQLite-Net Extensions that this id points at an
        /// InspectionTemplate, which is how the OneToOne InspectionTemplate property is resolved.
        /// Assigning InspectionTemplate directly does not update this id in this class.
        /// </summary>
        [ForeignKey(typeof(InspectionTemplate))]
        [Column("TPL_ID")]
        public string TemplateId
        {
            get
            {
                return _TemplateId;
            }

            set
            {
                SetProperty(ref _TemplateId, value, nameof(TemplateId));
            }
        }

        [Column("TPL_Name")]
        public string TemplateName
        {
            get
            {
                return _TemplateName;
            }

            set
            {
                SetProperty(ref _TemplateName, value, nameof(TemplateName));
            }
        }

        /// <summary>
        /// Null means no next visit date is stored; a DateTime value is kept with its time part as
        /// given.
        /// </summary>
        [Column("VST_NextVisit")]
        public DateTime? NextVisit
        {
            get
            {
                return _NextVisit;
            }

            set
            {
                SetProperty(ref _NextVisit, value, nameof(NextVisit));
            }
        }

        /// <summary>
        /// Foreign key for the ManyToOne Vessel property, so many visit rows can carry the same
        /// VesId.
        /// </summary>
        [ForeignKey(typeof(Vessel))]
        [Column("VES_ID")]
        public string VesId
        {
            get
            {
                return _VesId;
            }

            set
            {
                SetProperty(ref _VesId, value, nameof(VesId));
            }
        }

        [Column("IsUpdated")]
        public bool IsUpdated
        {
            get
            {
                return _IsUpdated;
            }

            set
            {
                SetProperty(ref _IsUpdated, value, nameof(IsUpdated));
            }
        }

        /// <summary>
        /// No Column attribute, so it is stored under the column name IsUpdatedForRiskRating. It is
        /// set independently of IsUpdated.
        /// </summary>
        public bool IsUpdatedForRiskRating
        {
            get
            {
                return _IsUpdatedForRiskRating;
            }

            set
            {
                SetProperty(ref _IsUpdatedForRiskRating, value, nameof(IsUpdatedForRiskRating));
            }
        }

        /// <summary>
        /// The TPL_-prefixed columns keep the template's switches on the visit row itself. Null,
        /// false and true are three distinct stored states, so code that reads them must decide how
        /// to treat null.
        /// </summary>
        [Column("TPL_GradingScaleApplicable")]
        public bool? IsGradingScaleApplicable
        {
            get
            {
                return _IsGradingScaleApplicable;
            }

            set
            {
                SetProperty(ref _IsGradingScaleApplicable, value, nameof(IsGradingScaleApplicable));
            }
        }

        [Column("TPL_RiskRatingApplicable")]
        public bool? IsRiskRatingApplicable
        {
            get
            {
                return _isRiskRatingApplicable;
            }

            set
            {
                SetProperty(ref _isRiskRatingApplicable, value, nameof(IsRiskRatingApplicable));
            }
        }
        [Column("TPL_PerformanceIndexApplicable")]
        public bool? IsPerformanceIndexApplicable
        {
            get
            {
                return _isPerformanceIndexApplicable;
            }

            set
            {
                SetProperty(ref _isPerformanceIndexApplicable, value, nameof(IsPerformanceIndexApplicable));
            }
        }
        [Column("TPL_ExecutiveSummaryRequired")]
        public bool? IsExecutiveSummaryRequired
        {
            get
            {
                return _isExecutiveSummaryRequired;
            }

            set
            {
                SetProperty(ref _isExecutiveSummaryRequired, value, nameof(IsExecutiveSummaryRequired));
            }
        }
        /// <summary>
        /// Stored apart from the VstID primary key, so setting it neither changes the row's key nor
        /// links to another row.
        /// </summary>
        [Column("VST_ID_New")]
        public string VstIDNew
        {
            get
            {
                return _VstIDNew;
            }

            set
            {
                SetProperty(ref _VstIDNew, value, nameof(VstIDNew));
            }
        }

        /// <summary>
        /// The stored column is "Inport", which differs in case from the property name. Raw SQL
        /// must use the column name.
        /// </summary>
        [Column("Inport")]
        public bool InPort
        {
            get
            {
                return _InPort;
            }

            set
            {
                SetProperty(ref _InPort, value, nameof(InPort));
            }
        }

        /// <summary>
        /// Template, hierarchy and previous-inspection download and the failure flag are four
        /// independent booleans. Nothing here clears IsDownloadFailed when the other flags become
        /// true.
        /// </summary>
        [Column("VST_IsTemplateDownloaded")]
        public bool IsTemplateDownloaded
        {
            get
            {
                return _IsTemplateDownloaded;
            }

            set
            {
                SetProperty(ref _IsTemplateDownloaded, value, nameof(IsTemplateDownloaded));
            }
        }

        [Column("VST_IsHierarchyDownloaded")]
        public bool IsHierarchyDownloaded
        {
            get
            {
                return _IsHierarchyDownloaded;
            }

            set
            {
                SetProperty(ref _IsHierarchyDownloaded, value, nameof(IsHierarchyDownloaded));
            }
        }

        [Column("VST_IsPreviousInspectionDownloaded")]
        public bool IsPreviousInspectionDownloaded
        {
            get
            {
                return _IsPreviousInspectionDownloaded;
            }

            set
            {
                SetProperty(ref _IsPreviousInspectionDownloaded, value, nameof(IsPreviousInspectionDownloaded));
            }
        }

        [Column("VST_IsDownloadFailed")]
        public bool IsDownloadFailed
        {
            get
            {
                return _IsDownloadFailed;
            }

            set
            {
                SetProperty(ref _IsDownloadFailed, value, nameof(IsDownloadFailed));
            }
        }

        /// <summary>
        /// The column name matches the property name, as it does for the other sync and transfer
        /// flags below.
        /// </summary>
        [Column("IsDataSynced")]
        public bool IsDataSynced
        {
            get
            {
                return _IsDataSynced;
            }

            set
            {
                SetProperty(ref _IsDataSynced, value, nameof(IsDataSynced));
            }
        }

        [Column("IsExporteddata")]
        public bool IsExporteddata
        {
            get
            {
                return _IsExporteddata;
            }

            set
            {
                SetProperty(ref _IsExporteddata, value, nameof(IsExporteddata));
            }
        }

        [Column("IsUsbdatatransfer")]
        public bool IsUsbdatatransfer
        {
            get
            {
                return _IsUsbdatatransfer;
            }

            set
            {
                SetProperty(ref _IsUsbdatatransfer, value, nameof(IsUsbdatatransfer));
            }
        }

        [Column("IsUsbdatatransferuwptoios")]
        public bool IsUsbdatatransferuwptoios
        {
            get
            {
                return _IsUsbdatatransferuwptoios;
            }

            set
            {
                SetProperty(ref _IsUsbdatatransferuwptoios, value, nameof(IsUsbdatatransferuwptoios));
            }
        }

        [Column("IsDataDocSyncfromotherdata")]
        public bool IsDataDocSyncfromotherdata
        {
            get
            {
                return _IsDataDocSyncfromotherdata;
            }

            set
            {
                SetProperty(ref _IsDataDocSyncfromotherdata, value, nameof(IsDataDocSyncfromotherdata));
            }
        }
        [Column("IsDataSyncActivate")]
        public bool IsDataSyncActivate
        {
            get
            {
                return _IsDataSyncActivate;
            }

            set
            {
                SetProperty(ref _IsDataSyncActivate, value, nameof(IsDataSyncActivate));
            }
        }

        /// <summary>
        /// No Column attribute, so it is stored under its own property name, like
        /// IsUpdatedForRiskRating.
        /// </summary>
        public bool IsSyncedCheckApplicable
        {
            get
            {
                return _IsSyncedCheckApplicable;
            }

            set
            {
                SetProperty(ref _IsSyncedCheckApplicable, value, nameof(IsSyncedCheckApplicable));
            }
        }
        [Column("IsDocumentSynced")]
        public bool IsDocumentSynced
        {
            get
            {
                return _IsDocumentSynced;
            }

            set
            {
                SetProperty(ref _IsDocumentSynced, value, nameof(IsDocumentSynced));
            }
        }

        /// <summary>
        /// No Column attribute; it is mapped by property name and starts false.
        /// </summary>
        public bool IsPrevinspectionCopied
        {
            get
            {
                return _IsPrevinspectionCopied;
            }

            set
            {
                SetProperty(ref _IsPrevinspectionCopied, value, nameof(IsPrevinspectionCopied));
            }
        }

        #region Properties from API

        /// <summary>
        /// Gets or sets the unique generated guid
        /// This property is the primary key for this table.
        /// </summary>
        [PrimaryKey]
        [Column("VST_ID")]
        public string VstID
        {
            get
            {
                return _VstID;
            }

            // SQLite-net updates a row by matching its primary key, so changing VstID on a row
            // that is already stored makes a later Update look for the new id and leave the old
            // row as it is.
            set
            {
                SetProperty(ref _VstID, value, nameof(VstID));
            }
        }

        /// <summary>
        /// Both visit dates are nullable, and no check here keeps VstFromDate at or before
        /// VstTodate.
        /// </summary>
        [Column("VST_FromDate")]
        public DateTime? VstFromDate
        {
            get
            {
                return _VstFromDate;
            }

            set
            {
                SetProperty(ref _VstFromDate, value, nameof(VstFromDate));
            }
        }

        [Column("VST_Todate")]
        public DateTime? VstTodate
        {
            get
            {
                return _VstTodate;
            }

            set
            {
                SetProperty(ref _VstTodate, value, nameof(VstTodate));
            }
        }

        /// <summary>
        /// The column is VRP_Type and the field is _InspectionType, but PropertyChanged is raised
        /// under the name VrpInspectionType.
        /// </summary>
        [Column("VRP_Type")]
        public string VrpInspectionType
        {
            get
            {
                return _InspectionType;
            }

            set
            {
                SetProperty(ref _InspectionType, value, nameof(VrpInspectionType));
            }
        }

        /// <summary>
        /// A plain stored id with no ForeignKey attribute, so no relationship is resolved from it.
        /// </summary>
        [Column("VRP_ID")]
        public string VrpId
        {
            get
            {
                return _VrpId;
            }

            set
            {
                SetProperty(ref _VrpId, value, nameof(VrpId));
            }
        }

        /// <summary>
        /// Gets or sets the Vessel name
        /// This property is not primary key and SHOULD NOT Be used.
        /// </summary>
        [Column("VES_Name")]
        public string VesName
        {
            get
            {
                return _VesName;
            }

            set
            {
                SetProperty(ref _VesName, value, nameof(VesName));
            }
        }

        /// <summary>
        /// A plain int defaulting to 0. Nothing in this class derives it from other fields or
        /// limits its range.
        /// </summary>
        [Column("VST_CompletionLevel")]
        public int CompletionLevel
        {
            get
            {
                return _CompletionLevel;
            }

            set
            {
                SetProperty(ref _CompletionLevel, value, nameof(CompletionLevel));
            }
        }

        /// <summary>
        /// The forename and surname are stored apart from VstInspectorName. This class never builds
        /// one from the others, so they can disagree.
        /// </summary>
        [Column("VST_InspForename")]
        public string VstInspForeName
        {
            get
            {
                return _VstInspForeName;
            }

            set
            {
                SetProperty(ref _VstInspForeName, value, nameof(VstInspForeName));
            }
        }

        [Column("VST_InspSurName")]
        public string VstInspSurName
        {
            get
            {
                return _VstInspSurName;
            }

            set
            {
                SetProperty(ref _VstInspSurName, value, nameof(VstInspSurName));
            }
        }

        /// <summary>
        /// The port names are stored next to the port ids below, and this class does not keep a
        /// name in step with its id.
        /// </summary>
        [Column("FromPort")]
        public string FromPort
        {
            get
            {
                return _FromPort;
            }

            set
            {
                SetProperty(ref _FromPort, value, nameof(FromPort));
            }
        }

        /// <summary>
        /// The column name VST_PRT_ID does not say "From"; the matching ToPortId uses VST_ToPortID.
        /// </summary>
        [Column("VST_PRT_ID")]
        public string FromPortId
        {
            get
            {
                return _FromPortId;
            }

            set
            {
                SetProperty(ref _FromPortId, value, nameof(FromPortId));
            }
        }

        [Column("ToPort")]
        public string ToPort
        {
            get
            {
                return _ToPort;
            }

            set
            {
                SetProperty(ref _ToPort, value, nameof(ToPort));
            }
        }

        [Column("VST_ToPortID")]
        public string ToPortId
        {
            get
            {
                return _ToPortId;
            }

            set
            {
                SetProperty(ref _ToPortId, value, nameof(ToPortId));
            }
        }

        [Column("VstActivity")]
        public string VstActivity
        {
            get
            {
                return _VstActivity;
            }

            set
            {
                SetProperty(ref _VstActivity, value, nameof(VstActivity));
            }
        }

        [Column("VstPort")]
        public string VstPort
        {
            get
            {
                return _VstPort;
            }

            set
            {
                SetProperty(ref _VstPort, value, nameof(VstPort));
            }
        }

        [Column("VstInspectorName")]
        public string VstInspectorName
        {
            get
            {
                return _VstInspectorName;
            }

            set
            {
                SetProperty(ref _VstInspectorName, value, nameof(VstInspectorName));
            }
        }

        /// <summary>
        /// The property name and the column name PLA_ID differ; queries written in SQL must use
        /// PLA_ID.
        /// </summary>
        [Column("PLA_ID")]
        public string ActivityTypeId
        {
            get
            {
                return _ActivityTypeId;
            }

            set
            {
                SetProperty(ref _ActivityTypeId, value, nameof(ActivityTypeId));
            }
        }

        [Column("ReportStatus")]
        public string ReportStatus
        {
            get
            {
                return _ReportStatus;
            }

            set
            {
                SetProperty(ref _ReportStatus, value, nameof(ReportStatus));
            }
        }

        /// <summary>
        /// Stored in VST_UserID, apart from the inherited CreatedBy. It starts null, where
        /// CreatedBy starts with the configured user id.
        /// </summary>
        [Column("VST_UserID")]
        public string UserId
        {
            get
            {
                return _UserId;
            }

            set
            {
                SetProperty(ref _UserId, value, nameof(UserId));
            }
        }

        /// <summary>
        /// This property hides the inherited UpdatedBy. Code holding a VesVisit reference reads and
        /// writes this field, mapped to VST_UpdatedBy. Code holding a BaseDboEntities reference
        /// reaches the base field, which starts with the configured user id. Both raise
        /// PropertyChanged under the same name "UpdatedBy".
        /// </summary>
        [Column("VST_UpdatedBy")]
        public string UpdatedBy
        {
            get
            {
                return _UpdatedBy;
            }

            set
            {
                SetProperty(ref _UpdatedBy, value, nameof(UpdatedBy));
            }
        }

        [Column("ExecuteSummary")]
        public string ExecuteSummary
        {
            get
            {
                return _ExecuteSummary;
            }

            set
            {
                SetProperty(ref _ExecuteSummary, value, nameof(ExecuteSummary));
            }
        }
        /// <summary>
        /// The previous-visit values are plain copies. VstIdPrevious carries no ForeignKey
        /// attribute, so no link to the earlier row is resolved.
        /// </summary>
        [Column("VST_ID_Previous")]
        public string VstIdPrevious
        {
            get
            {
                return _VstIdPrevious;
            }

            set
            {
                SetProperty(ref _VstIdPrevious, value, nameof(VstIdPrevious));
            }
        }
        [Column("VST_InspNamePrevious")]
        public string VstInspNamePrevious
        {
            get
            {
                return _VstInspNamePrevious;
            }

            set
            {
                SetProperty(ref _VstInspNamePrevious, value, nameof(VstInspNamePrevious));
            }
        }

        [Column("VST_ActivityPrevious")]
        public string VstActivityPrevious
        {
            get
            {
                return _VstActivityPrevious;
            }

            set
            {
                SetProperty(ref _VstActivityPrevious, value, nameof(VstActivityPrevious));
            }
        }
        /// <summary>
        /// Port names from the previous visit are kept as text, independent of the current FromPort
        /// and ToPort.
        /// </summary>
        [Column("PRT_Name_FromPrevious")]
        public string PRTNameFromPrevious
        {
            get
            {
                return _PRTNameFromPrevious;
            }

            set
            {
                SetProperty(ref _PRTNameFromPrevious, value, nameof(PRTNameFromPrevious));
            }
        }
        [Column("PRT_Name_ToPrevious")]
        public string PRTNameToPrevious
        {
            get
            {
                return _PRTNameToPrevious;
            }
            set
            {
                SetProperty(ref _PRTNameToPrevious, value, nameof(PRTNameToPrevious));
            }
        }

        /// <summary>
        /// The column names CNT_ID_From and CNT_ID_To drop "Previous", so raw SQL sees them without
        /// that suffix.
        /// </summary>
        [Column("CNT_ID_From")]
        public string CntIdFromPrevious
        {
            get
            {
                return _CntIdFromPrevious;
            }
            set
            {
                SetProperty(ref _CntIdFromPrevious, value, nameof(CntIdFromPrevious));
            }
        }

        [Column("CNT_ID_To")]
        public string CntIdToPrevious
        {
            get
            {
                return _CntIdToPrevious;
            }
            set
            {
                SetProperty(ref _CntIdToPrevious, value, nameof(CntIdToPrevious));
            }
        }

        /// <summary>
        /// Kept as a string, and nothing in this class parses it into a number or a time span.
        /// </summary>
        [Column("VST_DefaultInterval")]
        public string DefaultInterval
        {
            get
            {
                return _DefaultInterval;
            }
            set
            {
                SetProperty(ref _DefaultInterval, value, nameof(DefaultInterval));
            }
        }

        /// <summary>
        /// Defaults to false and is stored in VST_IsMandatoryInspection.
        /// </summary>
        [Column("VST_IsMandatoryInspection")]
        public bool IsMandatoryInspection
        {
            get
            {
                return _IsMandatoryInspection;
            }
            set
            {
                SetProperty(ref _IsMandatoryInspection, value, nameof(IsMandatoryInspection));
            }
        }

        /// <summary>
        /// No Column attribute, so it is stored as FindingCounter, an int that starts at 0.
        /// </summary>
        public int FindingCounter
        {
            get
            {
                return _FindingCounter;
            }
            set
            {
                SetProperty(ref _FindingCounter, value, nameof(FindingCounter));
            }
        }
        /// <summary>
        /// CompanyId and the properties after it through IalIdSystemAreaGroup have no Column
        /// attribute. SQLite-net stores each one under its property name, and each starts null.
        /// </summary>
        public string CompanyId
        {
            get
            {
                return _CompanyId;
            }
            set
            {
                SetProperty(ref _CompanyId, value, nameof(CompanyId));
            }
        }

        public string CompanyName
        {
            get
            {
                return _CompanyName;
            }
            set
            {
                SetProperty(ref _CompanyName, value, nameof(CompanyName));
            }
        }

        public string DepartmentId
        {
            get
            {
                return _DepartmentId;
            }
            set
            {
                SetProperty(ref _DepartmentId, value, nameof(DepartmentId));
            }
        }

        public string InspectorTitle
        {
            get
            {
                return _InspectorTitle;
            }
            set
            {
                SetProperty(ref _InspectorTitle, value, nameof(InspectorTitle));
            }
        }

        public string CustomerId
        {
            get
            {
                return _CustomerId;
            }
            set
            {
                SetProperty(ref _CustomerId, value, nameof(CustomerId));
            }
        }

        /// <summary>
        /// A string like the others, with no validation of the values assigned.
        /// </summary>
        public string VesGenType
        {
            get
            {
                return _VesGenType;
            }
            set
            {
                SetProperty(ref _VesGenType, value, nameof(VesGenType));
            }
        }

        public string IalIdSystemAreaGroup
        {
            get
            {
                return _IalIdSystemAreaGroup;
            }
            set
            {
                SetProperty(ref _IalIdSystemAreaGroup, value, nameof(IalIdSystemAreaGroup));
            }
        }

        
        #endregion Properties from API

        /// <summary>
        /// Linked through TemplateId. SQLite-Net Extensions fills it only when relationships are
        /// loaded, and writing it does not persist the template row by itself.
        /// </summary>
        [OneToOne]
        public InspectionTemplate InspectionTemplate
        {
            get
            {
                return _InspectionTemplate;
            }
            set
            {
                SetProperty(ref _InspectionTemplate, value, nameof(InspectionTemplate));
            }
        }

        /// <summary>
        /// Linked through VesId. Many visits may point at one Vessel; like InspectionTemplate, it
        /// is empty after a plain load.
        /// </summary>
        [ManyToOne]
        public Vessel Vessel
        {
            get
            {
                return _Vessel;
            }

            set
            {
                SetProperty(ref _Vessel, value, nameof(Vessel));
            }
        }
    }
}
