/*
 * Maps the RISKMANCATEG table, pairing the RMC_ID string key with RMC_Name. RiskManDefic links to
 * it through RmcId and AssigendTo.
 */
using Inspection.Management.Models.BaseModels;
using SQLite;

namespace Inspection.Management.Model.Entities.Dbo
{
    [Table("RISKMANCATEG")]
    public class RiskManCateg : BaseDboEntities
    {
        private string _Name;
        private string _RmcId;

        [Column("RMC_Name")]
        public string Name
        {
            get => _Name;
            set => SetProperty(ref _Name, value);
        }

        [PrimaryKey]
        [Column("RMC_ID")]
        public string RmcId
        {
            get => _RmcId;
            set => SetProperty(ref _RmcId, value);
        }
    }
}
