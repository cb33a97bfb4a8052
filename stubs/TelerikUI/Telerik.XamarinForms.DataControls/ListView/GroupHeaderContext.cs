// Stand-in for Telerik UI for Xamarin (not served): the binding context of a RadListView group header.
using System.Collections.Generic;
using System.ComponentModel;
using Telerik.XamarinForms.Common.Data;

namespace Telerik.XamarinForms.DataControls.ListView
{
    /// <summary>
    /// What a group header template is bound to, and the parameter of the GroupHeaderTap command: the group's key,
    /// its data items, its level (1 for root groups) and whether it is expanded. Setting <see cref="IsExpanded"/>
    /// expands or collapses the group in the list's data view (and raises PropertyChanged).
    /// </summary>
    public class GroupHeaderContext : INotifyPropertyChanged
    {
        private readonly DataGroup _group;

        internal GroupHeaderContext(DataGroup group)
        {
            _group = group;
            group.PropertyChanged += (s, e) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsExpanded)));
        }

        internal DataGroup Group => _group;

        public object Key => _group.Key;

        /// <summary>Every data item of the group (sub-groups flattened).</summary>
        public IEnumerable<object> Items => _group.Items;

        /// <summary>1 for a root group, 2 for a group inside it, ...</summary>
        public int Level => _group.Level;

        public bool IsExpanded
        {
            get => _group.IsExpanded;
            set => _group.IsExpanded = value;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public override string ToString() => _group.ToString();
    }
}
