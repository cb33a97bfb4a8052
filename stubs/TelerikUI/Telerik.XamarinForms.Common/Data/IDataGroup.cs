// Stand-in for Telerik UI for Xamarin (not served): one group of a grouped data view.
using System.Collections.Generic;

namespace Telerik.XamarinForms.Common.Data
{
    /// <summary>A group built by a control's group descriptors: its key, its data items and its sub-groups.</summary>
    public interface IDataGroup
    {
        /// <summary>The key every item of the group shares (what the descriptor returned for them).</summary>
        object Key { get; }

        /// <summary>Every data item in the group, sub-groups flattened, in view order.</summary>
        IReadOnlyList<object> Items { get; }

        /// <summary>The groups one level down (empty for the last grouping level).</summary>
        IReadOnlyList<IDataGroup> ChildGroups { get; }

        /// <summary>The enclosing group, or null for a root group.</summary>
        IDataGroup Parent { get; }
    }
}
