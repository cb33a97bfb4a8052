// Stand-in for Telerik UI for Xamarin (not served): the current view of a data control's items (filtered and grouped).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Telerik.XamarinForms.Common.Data
{
    /// <summary>
    /// What a data control shows: its ItemsSource after the filter descriptors, grouped by the group descriptors.
    /// Enumerating it yields the filtered data items in view order (group by group). Groups can be expanded and
    /// collapsed; the state survives a rebuild of the view for a group whose key path is unchanged.
    /// </summary>
    public interface IDataViewCollection : IEnumerable
    {
        /// <summary>The root groups (all of them when <paramref name="condition"/> is null, else those it accepts).</summary>
        IEnumerable<IDataGroup> GetGroups(Func<IDataGroup, bool> condition);

        /// <summary>Expands the group (shows its items). A null group is ignored.</summary>
        void ExpandGroup(IDataGroup group);

        /// <summary>Collapses the group (hides its items, keeps its header). A null group is ignored.</summary>
        void CollapseGroup(IDataGroup group);

        /// <summary>Whether the group is expanded (groups start expanded).</summary>
        bool IsGroupExpanded(IDataGroup group);
    }
}
