// Stand-in for Telerik UI for Xamarin (not served): keeps a list's SelectedItem and SelectedItems in step, for the list view and the data grid.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Telerik.XamarinForms.Common.Internal
{
    internal sealed class SelectionSync
    {
        private bool _syncing;

        /// <summary>SelectedItem changed: the selected items follow (one item unless the control selects several).</summary>
        public void ItemChanged(object item, bool multiple, IList<object> selectedItems)
        {
            if (_syncing) return;
            _syncing = true;
            try
            {
                if (item == null)
                {
                    if (!multiple) selectedItems.Clear();
                }
                else if (multiple)
                {
                    if (!selectedItems.Contains(item)) selectedItems.Add(item);
                }
                else if (selectedItems.Count != 1 || !Equals(selectedItems[0], item))
                {
                    selectedItems.Clear();
                    selectedItems.Add(item);
                }
            }
            finally
            {
                _syncing = false;
            }
        }

        /// <summary>The selected items changed: SelectedItem follows the last one added, or the last one left.</summary>
        public void ItemsChanged(NotifyCollectionChangedEventArgs e, IList<object> selectedItems, Func<object> getItem, Action<object> setItem)
        {
            if (_syncing) return;
            _syncing = true;
            try
            {
                var item = getItem();
                if (item == null || !selectedItems.Contains(item))
                    setItem(selectedItems.Count == 0 ? null : selectedItems[selectedItems.Count - 1]);
                else if (e.Action == NotifyCollectionChangedAction.Add && e.NewItems?.Count > 0)
                    setItem(e.NewItems[e.NewItems.Count - 1]);
            }
            finally
            {
                _syncing = false;
            }
        }
    }
}
