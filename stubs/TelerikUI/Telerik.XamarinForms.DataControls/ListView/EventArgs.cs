// Stand-in for Telerik UI for Xamarin (not served): the event arguments of RadListView's tap events.
using System;

namespace Telerik.XamarinForms.DataControls.ListView
{
    /// <summary>The tapped data item.</summary>
    public class ItemTapEventArgs : EventArgs
    {
        public ItemTapEventArgs(object item)
        {
            Item = item;
        }

        public object Item { get; }
    }

    /// <summary>A tapped group header: its context, and whether the group was expanded when it was tapped.</summary>
    public class GroupHeaderTapEventArgs : EventArgs
    {
        public GroupHeaderTapEventArgs(GroupHeaderContext context, bool isExpanded)
        {
            Context = context;
            IsExpanded = isExpanded;
        }

        public GroupHeaderContext Context { get; }

        /// <summary>The group's state at the moment of the tap (before the list toggles it).</summary>
        public bool IsExpanded { get; }
    }
}
