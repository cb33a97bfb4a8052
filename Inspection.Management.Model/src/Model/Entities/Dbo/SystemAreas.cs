/*
 * Bindable sqlite-net mapping of the PPMVESCOMPONENT table, keyed by PGR_ID with PVC_Name. Each
 * property is set through Prism's SetProperty, so changes notify bound views.
 */
using Prism.Mvvm;
using SQLite;

namespace Inspection.Management.Model.Entities.Dbo
{
    [Table("PPMVESCOMPONENT")]
    public class SystemAreas : BindableBase
    {
        private string _PgrId;
        private string _PvcName;

        [PrimaryKey]
        [Column("PGR_ID")]
        public string PgrId
        {
            get => _PgrId;
            set => SetProperty(ref _PgrId, value);
        }

        [Column("PVC_Name")]
        public string PvcName
        {
            get => _PvcName;
            set => SetProperty(ref _PvcName, value);
        }
    }
}
