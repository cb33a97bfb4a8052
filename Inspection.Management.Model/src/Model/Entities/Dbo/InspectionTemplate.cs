/*
 * Maps the InspectionTemplate table. Each row is one inspection template keyed by the string
 * TPL_ID, with name, version number, active and default flags, submitter details, a VRP_ID column
 * and four optional applicability switches. Setters store through the base SetProperty.
 * InspectionTemplateScale and InspectionTemplateSection rows refer back to a template through
 * their own TPL_ID columns, and a scale can load its template through a one-to-one relationship.
 */
namespace Inspection.Management.Model.Entities.Dbo
{
    using Inspection.Management.Models.BaseModels;
    using SQLite;
    using SQLiteNetExtensions.Attributes;
    using System;

    [Table("InspectionTemplate")]
    public class InspectionTemplate : BaseDboEntities
    {
        /// <summary>
        /// These nullable bools keep three states: a null stays distinct from false in the stored
        /// column, so readers must decide how to treat an unset switch.
        /// </summary>
        private bool? _IsGradingScaleApplicable;
        private bool? _isRiskRatingApplicable;
        private bool? _isPerformanceIndexApplicable;
        private bool? _isExecutiveSummaryRequired;

        private string _TemplateName;
        private string _TemplateId;
        private decimal? _Version;
        private bool _IsActive;
        private bool _IsDefault;
        private string _SubmittedBy;
        private DateTime? _SubmittedOn;
        private string _VrpId;
        /// <summary>
        /// String key with no auto-increment; TemplateId has to be assigned before insert.
        /// </summary>
        [PrimaryKey, Column("TPL_ID")]
        public string TemplateId
        {
            get
            {
                return _TemplateId;
            }
            set
            {
                SetProperty(ref this._TemplateId, value);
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
                SetProperty(ref this._TemplateName, value);
            }
        }

        /// <summary>
        /// Nullable; sqlite-net stores decimal values in a floating-point column.
        /// </summary>
        [Column("TPL_VersionNo")]
        public decimal? Version
        {
            get
            {
                return _Version;
            }
            set
            {
                SetProperty(ref this._Version, value);
            }
        }

        /// <summary>
        /// Non-nullable, so a new instance is inactive until the flag is set.
        /// </summary>
        [Column("TPL_IsActive")]
        public bool IsActive
        {
            get
            {
                return _IsActive;
            }
            set
            {
                SetProperty(ref this._IsActive, value);
            }
        }

        /// <summary>
        /// Also false on a new instance. Nothing in this class limits how many rows are marked
        /// default.
        /// </summary>
        [Column("TPL_IsDefault")]
        public bool IsDefault
        {
            get
            {
                return this._IsDefault;
            }
            set
            {
                SetProperty(ref this._IsDefault, value);
            }
        }

        [Column("TPL_GradingScaleApplicable")]
        public bool? IsGradingScaleApplicable
        {
            get
            {
                return this._IsGradingScaleApplicable;
            }
            set
            {
                SetProperty(ref this._IsGradingScaleApplicable, value);
            }
        }

        [Column("TPL_RiskRatingApplicable")]
        public bool? IsRiskRatingApplicable
        {
            get
            {
                return this._isRiskRatingApplicable;
            }
            set
            {
                SetProperty(ref this._isRiskRatingApplicable, value);
            }
        }

        [Column("TPL_PerformanceIndexApplicable")]
        public bool? IsPerformanceIndexApplicable
        {
            get
            {
                return this._isPerformanceIndexApplicable;
            }
            set 
            {
                SetProperty(ref this._isPerformanceIndexApplicable, value);
            }
        }

        [Column("TPL_ExecutiveSummaryRequired")]
        public bool? IsExecutiveSummaryRequired
        {
            get
            {
                return this._isExecutiveSummaryRequired;
            }
            set
            {
                SetProperty(ref this._isExecutiveSummaryRequired, value);
            }
        }

        [Column("TPL_SubmittedBy")]
        public string SubmittedBy
        {
            get
            {
                return this._SubmittedBy;
            }
            set
            {
                SetProperty(ref this._SubmittedBy, value);
            }
        }

        /// <summary>
        /// Nullable. Whether sqlite-net writes the DateTime as ticks or as text depends on the
        /// connection's storeDateTimeAsTicks setting.
        /// </summary>
        [Column("TPL_SubmittedOn")]
        public DateTime? SubmittedOn
        {
            get
            {
                return this._SubmittedOn;
            }
            set
            {
                SetProperty(ref this._SubmittedOn, value);
            }
        }

        /// <summary>
        /// Plain string column with no foreign-key attribute, so no relationship is resolved from
        /// it.
        /// </summary>
        [Column("VRP_ID")]
        public string VrpId
        {
            get {
                return _VrpId;
            }
            set
            {
                SetProperty(ref this._VrpId, value);
            }
        }
    }
}
