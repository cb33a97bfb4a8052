/*
 * Plain data shape for a template summary. It carries template identity, version and status
 * fields, creation and submission details, and nullable counts of mapped vessels and reported
 * inspections. It has no table or column attributes and no change notification, unlike the mapped
 * InspectionTemplate entity.
 */
using Inspection.Management.Models.Entities.Dbo;
using System;

namespace Inspection.Management.Model.Entities.Dbo
{
    public class InspectionTemplateResponse
    {
        public string TplId { get; set; }

        public string TemplateName { get; set; }

        public string VrpId { get; set; }

        public string InspectionType { get; set; }

        public decimal? VersionNumber { get; set; }

        public bool IsActive { get; set; }

        public bool IsDefault { get; set; }

        public string StatusId { get; set; }

        public string StatusDescription { get; set; }

        public DateTime? SubmittedOn { get; set; }

        public string SubmittedBy { get; set; }

        public DateTime? CreatedOn { get; set; }

        public string CreatedBy { get; set; }

        public int? MappedVesselCount { get; set; }

        public int? InspectionReportedCount { get; set; }
    }
}
