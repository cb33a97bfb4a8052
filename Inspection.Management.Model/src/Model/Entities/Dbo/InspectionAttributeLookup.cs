/*
 * Maps one row of the InspectionAttributeLookup table: a lookup entry keyed by the string IAL_ID,
 * with name, code, description, data type, active flag, sort index, icon name and vector image
 * columns. Each setter stores its value through the base SetProperty. Other entities refer to
 * these rows by key, for example a template scale's grading scale type and a template section's
 * profile and conduct-inspection values.
 */
namespace Inspection.Management.Model.Entities.Dbo
{
    using Inspection.Management.Models.BaseModels;
    using Inspection.Management.Models.Entities.Dbo;
    using SQLite;
    using SQLiteNetExtensions.Attributes;

    [Table("InspectionAttributeLookup")]
    public class InspectionAttributeLookup : BaseDboEntities
    {
        private string _VectorImage;
        private string _AttributeId;
        private string _Description;
        private string _LookupCode;
        private string _Name;
        private int _DataType;
        private bool _IsActive;
        /// <summary>
        /// Nullable, so a row may have no sort index. sqlite-net stores decimal values in a
        /// floating-point column, so fractional values are kept only to double precision.
        /// </summary>
        private decimal? _SortOrder;
        private string _IconName;

        /// <summary>
        /// The string primary key is not generated, so each row's AttributeId must be set before
        /// insert.
        /// </summary>
        [PrimaryKey, Column("IAL_ID")]
        public string AttributeId
        {
            get
            {
                return _AttributeId;
            }
            set
            {
                SetProperty(ref this._AttributeId, value);
            }
        }

        /// <summary>
        /// Held as a raw int; this class gives its values no meaning.
        /// </summary>
        [Column("IAL_DataType")]
        public int DataType
        {
            get
            {
                return _DataType;
            }
            set 
            {
                SetProperty(ref this._DataType, value);
            }
        }

        [Column("IAL_Description")]
        public string Description
        {
            get
            {
                return _Description;
            }
            set
            {
                SetProperty(ref this._Description, value);
            }
        }

        /// <summary>
        /// Non-nullable bool, so a new instance counts as inactive until the flag is set.
        /// </summary>
        [Column("IAL_Active")]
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

        [Column("IAL_LookupCode")]
        public string LookupCode
        {
            get
            {
                return _LookupCode;
            }
            set
            {
                SetProperty(ref this._LookupCode, value);
            }
        }

        [Column("IAL_Name")]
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

        [Column("IAL_SortIndex")]
        public decimal? SortOrder
        {
            get
            {
                return _SortOrder;
            }
            set
            {
                SetProperty(ref this._SortOrder, value);
            }
        }

        [Column("IAL_IconName")]
        public string IconName
        {
            get
            {
                return this._IconName;
            }
            set
            {
                SetProperty(ref this._IconName, value);
            }
        }
       

        [Column("IAL_VectorImage")]
        public string VectorImage
        {
            get
            {
                return this._VectorImage;
            }
            set
            {
                SetProperty(ref this._VectorImage, value);
            }
        }
    }
}
