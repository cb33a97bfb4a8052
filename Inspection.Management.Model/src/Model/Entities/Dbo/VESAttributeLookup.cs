/*
 * Maps the VESAttributeLookup table, named via nameof, through sqlite-net. Every property maps to
 * a VLK_-prefixed column and is set through the inherited SetProperty.
 */
using Inspection.Management.Models.BaseModels;
using SQLite;

namespace Inspection.Management.Model.Entities.Dbo
{
    [Table(nameof(VESAttributeLookup))]
    public class VESAttributeLookup : BaseDboEntities
    {
        private string _Description;
        private bool _IsActive;
        private string _Name;
        private int _SortOrder;
        private string _VLK_ID;
        private string _VLK_LookupCode;

        /// <summary>
        /// VLK_ID is the string primary key; sqlite-net generates only integer keys, so this must
        /// be set before insert.
        /// </summary>
        [PrimaryKey]
        [Column("VLK_ID")]
        public string VLK_ID
        {
            get => _VLK_ID;
            set => SetProperty(ref _VLK_ID, value);
        }

        [Column("VLK_Description")]
        public string Description
        {
            get => _Description;
            set => SetProperty(ref _Description, value);
        }

        [Column("VLK_Active")]
        public bool IsActive
        {
            get => _IsActive;
            set => SetProperty(ref _IsActive, value);
        }

        [Column("VLK_Name")]
        public string Name
        {
            get => _Name;
            set => SetProperty(ref _Name, value);
        }

        /// <summary>
        /// Integer order value stored as given; this class does no sorting or range check, and an
        /// unset value stores 0.
        /// </summary>
        [Column("VLK_SortOrder")]
        public int SortOrder
        {
            get => _SortOrder;
            set => SetProperty(ref _SortOrder, value);
        }

        [Column("VLK_LookupCode")]
        public string VLK_LookupCode
        {
            get => _VLK_LookupCode;
            set => SetProperty(ref _VLK_LookupCode, value);
        }
    }
}
