/*
 * Maps one row of the SQLite table VesParticular: a named, coded component with a position and a
 * group id, tied to a vessel through VES_ID. Each setter calls SetProperty, so bound views hear of
 * a change only when the value actually differs.
 */
using Inspection.Management.Models.BaseModels;
using SQLite;
using SQLiteNetExtensions.Attributes;
using Prism.Mvvm;
using Inspection.Management.Model.Enums;
using Inspection.Management.Model.Entities.Dbo;

namespace Inspection.Management.Models.Entities.Dbo
{
    [Table("VesParticular")]
    public class VesParticular : BaseDboEntities
    {
        private string _PtrCode;
        private string _ComponentName;
        private string _PGR_ID;
        private string _Position;
        private string _PTR_ID;
        private string _VesId;

        /// <summary>
        /// The property name differs from the column, so ComponentName is stored in PTR_Name and
        /// raw queries on the table must use the column name.
        /// </summary>
        [Column("PTR_Name")]
        public string ComponentName
        {
            get { return _ComponentName; }
            set { SetProperty(ref _ComponentName, value); }
        }

        [Column("PTR_Code")]
        public string PtrCode
        {
            get { return _PtrCode; }
            set { SetProperty(ref _PtrCode, value); }
        }


        [Column("PGR_ID")]
        public string PGR_ID
        {
            get { return _PGR_ID; }
            set { SetProperty(ref _PGR_ID, value); }
        }

        [Column("Position")]
        public string Position
        {
            get { return _Position; }
            set { SetProperty(ref _Position, value); }
        }

        /// <summary>
        /// The primary key is a string with no AutoIncrement, so the caller must supply each
        /// PTR_ID.
        /// </summary>
        [PrimaryKey]
        [Column("PTR_ID")]
        public string PTR_ID
        {
            get { return _PTR_ID; }
            set { SetProperty(ref _PTR_ID, value); }
        }

        /// <summary>
        /// The SQLiteNetExtensions ForeignKey attribute links VES_ID to Vessel for that library's
        /// relationship helpers.
        /// </summary>
        [ForeignKey(typeof(Vessel))]
        [Column("VES_ID")]
        public string VesId
        {
            get { return _VesId; }
            set { SetProperty(ref _VesId, value); }
        }
    }
}
