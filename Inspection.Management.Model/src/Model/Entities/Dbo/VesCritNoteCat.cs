/*
 * Maps the VESCRITNOTECAT table, keyed by NTY_ID, which RiskManDefic.NtyId references; each setter
 * goes through the inherited SetProperty.
 */
using Inspection.Management.Models.BaseModels;
using SQLite;

namespace Inspection.Management.Model.Entities.Dbo
{
    [Table("VESCRITNOTECAT")]
    public class VesCritNoteCat : BaseDboEntities
    {
        private string _Description;
        private string _NtyId;
        private string _VesGenType;
        private string _IalIdSystemAreaGroup;

        [PrimaryKey]
        [Column("NTY_ID")]
        public string NtyId
        {
            get => _NtyId;
            set => SetProperty(ref _NtyId, value);
        }

        /// <summary>
        /// The Description property is stored in the NTY_CritNoteCat column, not in one named
        /// Description.
        /// </summary>
        [Column("NTY_CritNoteCat")]
        public string Description
        {
            get => _Description;
            set => SetProperty(ref _Description, value);
        }

        /// <summary>
        /// These two Column attributes repeat the property names, so the columns are named
        /// VesGenType and IalIdSystemAreaGroup.
        /// </summary>
        [Column("VesGenType")]
        public string VesGenType
        {
            get => _VesGenType;
            set => SetProperty(ref _VesGenType, value);
        }
        [Column("IalIdSystemAreaGroup")]
        public string IalIdSystemAreaGroup
        {
            get => _IalIdSystemAreaGroup;
            set => SetProperty(ref _IalIdSystemAreaGroup, value);
        }
    }
}
