using System;

namespace Inspection.Management.Model.Entities.Shared
{
    /// <summary>
    /// A document attachment as it is synced to the server, copied from a DocAttachment.
    /// </summary>
    public class DocumentDetail
    {
        public string DatId { get; set; }
        public string DctId { get; set; }
        public string SourceId { get; set; }
        public string SsmId { get; set; }
        public string VesId { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public Guid UniqueIdentifier { get; set; }
        public bool IsDeleted { get; set; }
        public bool RequiredToSync { get; set; }
        public string CreatedBy { get; set; }
        public DateTime CreatedOn { get; set; }
        public string UpdatedBy { get; set; }
        public DateTime UpdatedOn { get; set; }
    }
}
