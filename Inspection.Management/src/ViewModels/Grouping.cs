using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Inspection.Management.ViewModels
{
    /// <summary>
    /// A group of items under its key, bound as one group of a grouped list.
    /// </summary>
    public class Grouping<K, T> : ObservableCollection<T>
    {
        public K Key { get; private set; }

        public Grouping(K key, IEnumerable<T> items) : base(items ?? new List<T>())
        {
            Key = key;
        }
    }
}
