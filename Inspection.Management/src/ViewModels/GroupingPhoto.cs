/*
 * Pairs a key with an observable collection filled from a sequence, so a bound view can show one
 * group of items under its key.
 */
using Inspection.Management.Data;
using Prism.Mvvm;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Inspection.Management.ViewModels
{
    public class GroupingPhoto<K, T> : BindableBase
    {
        public ObservableCollection<T> ItemSource
        {
            get { return _ItemSource; }
            // Raises a change notification through SetProperty when a different collection is
            // assigned.
            set { SetProperty(ref _ItemSource, value); }
        }

        private ObservableCollection<T> _ItemSource = new ObservableCollection<T>();

        public K Key { get; private set; }

        public GroupingPhoto(K key, IEnumerable<T> items)
        {
            Key = key;
            // With null or empty items, ItemSource stays the empty collection from its initializer
            // rather than null.
            if (items != null && items.Any())
            {
                foreach (var item in items)
                {
                    ItemSource.Add(item);
                }
            }
        }
    }
}
