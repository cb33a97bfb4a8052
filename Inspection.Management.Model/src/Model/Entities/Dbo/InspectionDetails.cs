/*
 * Holds one inspection as a flat record of plain properties with no logic: ids and display names
 * of the vessel, company, department, ports and inspector side by side, plus three dates that are
 * nullable so that an inspection without a start, end or next-visit date keeps them empty instead
 * of a default DateTime.
 */
using System;

namespace Inspection.Management.Model.Entities.Dbo
{
    /// <summary>
    /// An inspection as it is sent to the server, copied from a VesVisit.
    /// </summary>
    public class InspectionDetails
    {
        public string InspectionId { get; set; }
        public string PlaId { get; set; }
        public string TplId { get; set; }
        public string InspectionTypeId { get; set; }
        public string VesselId { get; set; }
        public string VesselName { get; set; }
        public string CompanyId { get; set; }
        public string CompanyName { get; set; }
        public string DepartmentId { get; set; }
        public string PortId { get; set; }
        public string PortName { get; set; }
        public string ToPortId { get; set; }
        public string ToPortName { get; set; }
        public string Where { get; set; }
        /// <summary>
        /// A null FromDate, EndDate or NextVisit means no date was given, so readers must check
        /// HasValue before using Value.
        /// </summary>
        public DateTime? FromDate { get; set; }
        public DateTime? EndDate { get; set; }
        public DateTime? NextVisit { get; set; }
        public string InspectorName { get; set; }
        public string InspectorTitle { get; set; }
        public string InspectorForename { get; set; }
        public string InspectorSurname { get; set; }
        public string UserId { get; set; }
        public string UpdatedBy { get; set; }
        public string UpdatedByUserName { get; set; }
        public string AppId { get; set; }
    }
}
