namespace Inspection.Management.Model.Entities.Dbo
{
    /// <summary>
    /// A vessel that an inspection can be planned for, as the vessel pickers list it.
    /// </summary>
    public class PlanVesselDetails
    {
        public string VesselId { get; set; }
        public string VesselName { get; set; }
        public bool IsSelected { get; set; }
    }
}
