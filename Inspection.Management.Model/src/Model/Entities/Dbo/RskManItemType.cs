/*
 * Maps the RSKMANITEMTYPE table, pairing the DTP_ID string key with DTP_Name; RiskManDefic's DtpId
 * and TypeDetails point at rows here.
 */
using Inspection.Management.Models.BaseModels;
using SQLite;

namespace Inspection.Management.Model.Entities.Dbo
{
    [Table("RSKMANITEMTYPE")]
    public class RskManItemType : BaseDboEntities
    {
        private string _Name;
        private string _DtpId;

        [PrimaryKey]
        [Column("DTP_ID")]
        public string DtpId
        {
            get => _DtpId;
            set => SetProperty(ref _DtpId, value);
        }

        [Column("DTP_Name")]
        public string Name
        {
            get => _Name;
            set => SetProperty(ref _Name, value);
        }
    }
}
