/*
 * Groups three row lists and one grading-scale flag into a single download result.
 */
using System.Collections.Generic;

namespace Inspection.Management.Model.Entities.API_Contacts
{
    public class DownloadVesInspEquipmentHierarchy
    {
        public List<VESPARTICULAR> VesParticularDetailsList { get; set; }
        public List<VesInspectionEquipmentHierarchy> VesInspectionEquipmentHierarchyList { get; set; }
        public List<PPMVESCOMPONENT> PpmVesComponentList { get; set; }
        /// <summary>
        /// Nullable, so an absent value stays null rather than reading as false.
        /// </summary>
        public bool? IsGradingScaleApplicable { get; set; }
    }
}
