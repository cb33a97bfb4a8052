/*
 * Holds a flattened view of one item's place in a section tree: its direct parent and its root
 * parent, each with id, name, code and sort order, plus the parent icon and a child flag. Every
 * setter goes through Prism's SetProperty, which raises PropertyChanged only when the value
 * changes.
 */
using System;
using Prism.Mvvm;
namespace Inspection.Management.Models.Entities.Shared
{
    /// <summary>
    /// Marked Obsolete, so any use of this type draws a compiler warning.
    /// </summary>
    [Obsolete]
    public class SectionMappedEquipment : BindableBase
    {
        /// <summary>
        /// Backing field names keep the word Section while property names drop it; ParentId is
        /// backed by _ParentSectionId, and the root fields below follow the same pattern.
        /// </summary>
        private string _ParentSectionId;
        public string ParentId
        {
            get { return _ParentSectionId; }
            set { SetProperty(ref _ParentSectionId, value); }
        }

        private string _ParentSectionName;

        public string ParentName
        {
            get { return _ParentSectionName; }
            set { SetProperty(ref _ParentSectionName, value); }
        }


        private string _ParentCode;
        public string ParentCode
        {
            get { return _ParentCode; }
            set { SetProperty(ref _ParentCode, value); }
        }

        /// <summary>
        /// Order values are ints, so an unset order reads as 0.
        /// </summary>
        private int _ParentOrder;
        public int ParentOrder
        {
            get { return _ParentOrder; }
            set { SetProperty(ref _ParentOrder, value); }
        }


        private string _RootParentSectionId;
        public string RootParentId
        {
            get { return _RootParentSectionId; }
            set { SetProperty(ref _RootParentSectionId, value); }
        }

        private string _RootParentSectionName;

        public string RootParentSectionName
        {
            get { return _RootParentSectionName; }
            set { SetProperty(ref _RootParentSectionName, value); }
        }


        private string _RootParentCode;
        public string RootParentCode
        {
            get { return _RootParentCode; }
            set { SetProperty(ref _RootParentCode, value); }
        }

        private int _RootParentOrder;
        public int RootParentOrder
        {
            get { return _RootParentOrder; }
            set { SetProperty(ref _RootParentOrder, value); }
        }

        private string _ParentIcon;

        public string ParentIcon
        {
            get { return _ParentIcon; }
            set { SetProperty(ref _ParentIcon, value); }
        }

        private bool _HasChild;
        public bool HasChild
        {
            get { return _HasChild; }
            set { SetProperty(ref _HasChild, value); }
        }
    }
}
