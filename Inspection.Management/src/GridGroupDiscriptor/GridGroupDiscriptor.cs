/*
 * Supplies group keys for Telerik grid grouping. SectionHierarchy rows are keyed by an anonymous
 * object holding the breadcrumb, rating averages, counts and parent id. Section-detail wrapper
 * rows are keyed by a GroupKey. Rows whose keys are equal fall into the same group: anonymous
 * types compare member values, and GroupKey overrides Equals and GetHashCode. GroupKey also
 * exposes flags that a group header can bind to.
 */
using Inspection.Management.Model.Entities.Shared;
using Inspection.Management.Model.Entities.Wrappers;
using Inspection.Management.Models.Entities.Wrappers;
using System.Collections.Generic;
using Telerik.XamarinForms.Common.Data;

namespace Inspection.Management.GridGroupDiscriptor
{
    public class CustomIKeyLookup : IKeyLookup
    {
        public object GetKey(object instance)
        {
            var vesInspectionSection = instance as SectionHierarchy;
            // The ?. reaches through Entity.VisIdParent, so a row that is not a SectionHierarchy
            // gets a key with every member null, and all such rows share one group.
            return new { vesInspectionSection?.HierarchyBreadCrumb, vesInspectionSection?.CurrRatingAvg, vesInspectionSection?.PrevRatingAvg, vesInspectionSection?.TotalFindingsCount, vesInspectionSection?.TotalAttchmentsCount, ParentVisId = vesInspectionSection?.Entity.VisIdParent };
        }
    }
    public class CustomIKeyLookupQuestion : IKeyLookup
    {
        public object GetKey(object instance)
        {
            var vesInspectionSection = instance as InspectionTemplateSectionDetailsWrapper;
            // The arguments follow the GroupKey constructor's order; the parent id taken here is
            // Details.VisId.
            return new GroupKey(vesInspectionSection?.SectionName, vesInspectionSection?.TotalRiskratingCount, vesInspectionSection?.TotalFindingsCount, vesInspectionSection?.TotalAttchmentsCount, vesInspectionSection.CanExpand,vesInspectionSection?.Details.VisId,vesInspectionSection.IsEditable);
        }
    }
    class GroupKey
    {
        public string SectionName { get; }
        public decimal? TotalRiskratingCount { get; }
        public int? TotalFindingsCount { get; }
        public int? TotalAttchmentsCount { get; }
        public bool CanExpand { get; }
        public string ParentVisId { get; }
        public bool IsEditable { get; }
        public bool IsAddFindingsVisible
        {
            get
            {
                // True only when the row is editable and there are no findings; a null count
                // counts as zero. For example, IsEditable true with a count of null gives true.
                return IsEditable && TotalFindingsCount.GetValueOrDefault() == 0;
            }
        }
        public bool IsAddAttchmentsVisible
        {
            get
            {
                // Same rule as for findings, applied to the attachments count.
                return IsEditable && TotalAttchmentsCount.GetValueOrDefault() == 0;
            }
        }
        public GroupKey(string sectionName, decimal? totalRiskratingCount, int? totalFindingsCount, int? totalAttchmentsCount, bool canExpand, string parentVisId, bool isEditable)
        {
            this.SectionName = sectionName;
            this.TotalRiskratingCount = totalRiskratingCount;
            this.TotalFindingsCount = totalFindingsCount;
            this.TotalAttchmentsCount = totalAttchmentsCount;
            this.CanExpand = canExpand;
            this.ParentVisId = parentVisId;
            this.IsEditable = isEditable;
        }
        public override bool Equals(object obj)
        {
            // IsEditable is not compared, so keys that differ only in it are equal and share a
            // group. Nullable members match only exactly: a findings count of null is not equal to
            // 0, even though the visibility flags treat both as zero.
            if (obj is GroupKey key &&
                this.SectionName == key.SectionName &&
                this.TotalRiskratingCount == key.TotalRiskratingCount &&
                this.TotalFindingsCount == key.TotalFindingsCount &&
                this.TotalAttchmentsCount == key.TotalAttchmentsCount &&
                this.CanExpand == key.CanExpand &&
                this.ParentVisId == key.ParentVisId
                )
                {
                return true;
            }
            return false;
        }
        public override int GetHashCode()
        {
            // Mixes the same six members that Equals compares, in order, so equal keys always
            // produce equal hashes.
            var hashCode = 1533161331;
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(SectionName);
            hashCode = hashCode * -1521134295 + TotalRiskratingCount.GetHashCode();
            hashCode = hashCode * -1521134295 + TotalFindingsCount.GetHashCode();
            hashCode = hashCode * -1521134295 + TotalAttchmentsCount.GetHashCode();
            hashCode = hashCode * -1521134295 + CanExpand.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(ParentVisId);
            return hashCode;
        }
    }
   
}
