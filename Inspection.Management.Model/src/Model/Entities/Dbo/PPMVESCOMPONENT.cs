/*
 * Plain holder whose property names match the PGR_ID and PVC_Name columns.
 */
namespace Inspection.Management.Model.Entities.Dbo
{
    public class PPMVESCOMPONENT
    {
        public string PGR_ID { get; set; }
        public string PVC_Name { get; set; }
    }
}
