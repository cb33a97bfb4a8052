/*
 * Carries the metadata for one file sent to cloud storage. This includes a matching id, a sequence
 * number, file and friendly names, a description and a size. It also has cancel and sync flags,
 * four free reference strings, and site, crew, vessel, budget, CmpId and CoyId ids, along with
 * creator and updater names.
 */
namespace Inspection.Management.Model.Entities.Shared
{
    public class CloudFileRequest
    {

        public string MatchedId { get; set; }

        public int Sequence { get; set; }

        public string FileName { get; set; }

        public string FileDescription { get; set; }

        /// <summary>
        /// An int, so sizes above int.MaxValue bytes (about 2 GB) cannot be represented.
        /// </summary>
        public int DocumentFileSize { get; set; }

        public bool Cancelled { get; set; }

        public string Reference1 { get; set; }

        public string Reference2 { get; set; }

        public string Reference3 { get; set; }

        public string Reference4 { get; set; }

        public string SiteId { get; set; }

        public string UpdatedBy { get; set; }

        public string CreatedBy { get; set; }

        public string CrewId { get; set; }

        public string VesselId { get; set; }

        public string CmpId { get; set; }

        public string CoyId { get; set; }

        public bool IsFileSync { get; set; }

        public string BudgetId { get; set; }

        public string FriendlyFileName { get; set; }

        public string EtxTableName { get; set; }
        public string DstIdSourceType { get; set; }
    }

}
