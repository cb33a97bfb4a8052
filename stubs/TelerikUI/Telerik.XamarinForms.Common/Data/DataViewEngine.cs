// Stand-in for Telerik UI for Xamarin (not served): the engine that filters and groups a control's items and keeps the groups' expanded state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Telerik.XamarinForms.Common.Data
{
    /// <summary>One grouping level: how to get an item's key and how to order the groups (null: first appearance).</summary>
    internal sealed class GroupLevel
    {
        public GroupLevel(Func<object, object> keySelector, ListSortDirection? sortDirection)
        {
            KeySelector = keySelector;
            SortDirection = sortDirection;
        }

        public Func<object, object> KeySelector { get; }
        public ListSortDirection? SortDirection { get; }
    }

    /// <summary>
    /// The data view behind RadListView and RadDataGrid. <see cref="Refresh"/> recomputes it from the source and the
    /// descriptors; group objects are reused for key paths that survive a refresh, and so is their expanded state.
    /// </summary>
    internal sealed class DataViewEngine : IDataViewCollection
    {
        private readonly object _gate = new object();
        private readonly HashSet<GroupPath> _collapsed = new HashSet<GroupPath>();
        private Dictionary<GroupPath, DataGroup> _groupsByPath = new Dictionary<GroupPath, DataGroup>();
        private List<object> _items = new List<object>();
        private List<DataGroup> _roots = new List<DataGroup>();

        /// <summary>Raised after every <see cref="Refresh"/>.</summary>
        public event EventHandler Refreshed;

        /// <summary>Raised when a group is expanded or collapsed.</summary>
        public event EventHandler<DataGroup> GroupExpansionChanged;

        /// <summary>The filtered data items in view order.</summary>
        public IReadOnlyList<object> Items
        {
            get { lock (_gate) return _items; }
        }

        /// <summary>The root groups (empty when there is no grouping level).</summary>
        public IReadOnlyList<DataGroup> Roots
        {
            get { lock (_gate) return _roots; }
        }

        /// <summary>Recomputes the view: keeps the items every filter accepts, then groups them level by level.</summary>
        public void Refresh(IEnumerable source, IList<GroupLevel> levels, IList<Func<object, bool>> filters)
        {
            var snapshot = source == null ? new List<object>() : source.Cast<object>().ToList();
            var filtered = new List<object>(snapshot.Count);
            foreach (var item in snapshot)
            {
                var keep = true;
                if (filters != null)
                {
                    foreach (var filter in filters)
                    {
                        if (filter != null && !filter(item))
                        {
                            keep = false;
                            break;
                        }
                    }
                }
                if (keep) filtered.Add(item);
            }

            lock (_gate)
            {
                var previous = _groupsByPath;
                _groupsByPath = new Dictionary<GroupPath, DataGroup>();
                if (levels == null || levels.Count == 0)
                {
                    _roots = new List<DataGroup>();
                    _items = filtered;
                }
                else
                {
                    _roots = Build(filtered, levels, 0, null, GroupPath.Root, previous);
                    _items = _roots.SelectMany(g => g.ItemList).ToList();
                }
            }
            Refreshed?.Invoke(this, EventArgs.Empty);
        }

        private List<DataGroup> Build(List<object> items, IList<GroupLevel> levels, int depth, DataGroup parent,
            GroupPath parentPath, Dictionary<GroupPath, DataGroup> previous)
        {
            var level = levels[depth];
            var order = new List<object>();
            var buckets = new Dictionary<object, List<object>>();
            List<object> nullBucket = null;
            foreach (var item in items)
            {
                object key;
                try { key = level.KeySelector?.Invoke(item); }
                catch (Exception) { key = null; }
                List<object> bucket;
                if (key == null)
                {
                    if (nullBucket == null)
                    {
                        nullBucket = new List<object>();
                        order.Add(null);
                    }
                    bucket = nullBucket;
                }
                else if (!buckets.TryGetValue(key, out bucket))
                {
                    bucket = new List<object>();
                    buckets.Add(key, bucket);
                    order.Add(key);
                }
                bucket.Add(item);
            }

            if (level.SortDirection.HasValue) order = SortKeys(order, level.SortDirection.Value);

            var result = new List<DataGroup>(order.Count);
            foreach (var key in order)
            {
                var bucket = key == null ? nullBucket : buckets[key];
                var path = parentPath.Append(key);
                if (!previous.TryGetValue(path, out var group))
                    group = new DataGroup(this, path, key);
                group.Parent = parent;
                group.Level = depth + 1;
                if (depth + 1 < levels.Count)
                {
                    var children = Build(bucket, levels, depth + 1, group, path, previous);
                    group.ChildList = children;
                    group.ItemList = children.SelectMany(c => c.ItemList).ToList();
                }
                else
                {
                    group.ChildList = new List<DataGroup>();
                    group.ItemList = bucket;
                }
                _groupsByPath[path] = group;
                result.Add(group);
            }
            return result;
        }

        private static List<object> SortKeys(List<object> keys, ListSortDirection direction)
        {
            var nonNull = keys.Where(k => k != null).ToList();
            if (nonNull.Count < 2) return keys;
            var type = nonNull[0].GetType();
            if (!(nonNull[0] is IComparable) || nonNull.Any(k => k.GetType() != type)) return keys;
            try
            {
                var sorted = direction == ListSortDirection.Ascending
                    ? nonNull.OrderBy(k => k, Comparer<object>.Default).ToList()
                    : nonNull.OrderByDescending(k => k, Comparer<object>.Default).ToList();
                if (keys.Contains(null)) sorted.Insert(0, null);
                return sorted;
            }
            catch (Exception)
            {
                return keys;
            }
        }

        public IEnumerable<IDataGroup> GetGroups(Func<IDataGroup, bool> condition)
        {
            List<DataGroup> roots;
            lock (_gate) roots = _roots;
            return condition == null ? roots.Cast<IDataGroup>().ToList() : roots.Where(condition).ToList();
        }

        public void ExpandGroup(IDataGroup group) => SetExpanded(group, true);

        public void CollapseGroup(IDataGroup group) => SetExpanded(group, false);

        public bool IsGroupExpanded(IDataGroup group)
        {
            if (!(group is DataGroup g)) return group != null;
            lock (_gate) return !_collapsed.Contains(g.Path);
        }

        private void SetExpanded(IDataGroup group, bool expanded)
        {
            if (!(group is DataGroup g)) return;
            bool changed;
            lock (_gate) changed = expanded ? _collapsed.Remove(g.Path) : _collapsed.Add(g.Path);
            if (!changed) return;
            // A group object from an earlier refresh stands for the same key path as the current one.
            DataGroup current;
            lock (_gate) _groupsByPath.TryGetValue(g.Path, out current);
            g.RaiseExpandedChanged();
            if (current != null && !ReferenceEquals(current, g)) current.RaiseExpandedChanged();
            GroupExpansionChanged?.Invoke(this, current ?? g);
        }

        /// <summary>The items a person would see: each group's header context slot (the group) followed by its
        /// items while it and all its ancestors are expanded; without grouping, just the items.</summary>
        public List<object> GetDisplayedEntries()
        {
            var result = new List<object>();
            List<DataGroup> roots;
            List<object> items;
            lock (_gate)
            {
                roots = _roots;
                items = _items;
            }
            if (roots.Count == 0)
            {
                result.AddRange(items);
                return result;
            }
            foreach (var root in roots) AddDisplayed(root, result);
            return result;
        }

        private void AddDisplayed(DataGroup group, List<object> result)
        {
            result.Add(group);
            if (!IsGroupExpanded(group)) return;
            if (group.ChildList.Count > 0)
                foreach (var child in group.ChildList) AddDisplayed(child, result);
            else
                result.AddRange(group.ItemList);
        }

        public IEnumerator GetEnumerator() => Items.GetEnumerator();
    }

    /// <summary>A group of the data view; <see cref="IsExpanded"/> reads and writes the view's state.</summary>
    internal sealed class DataGroup : IDataGroup, INotifyPropertyChanged
    {
        private readonly DataViewEngine _view;

        public DataGroup(DataViewEngine view, GroupPath path, object key)
        {
            _view = view;
            Path = path;
            Key = key;
        }

        public GroupPath Path { get; }
        public object Key { get; }
        public DataGroup Parent { get; set; }
        public int Level { get; set; }
        public List<object> ItemList { get; set; } = new List<object>();
        public List<DataGroup> ChildList { get; set; } = new List<DataGroup>();

        public IReadOnlyList<object> Items => ItemList;
        public IReadOnlyList<IDataGroup> ChildGroups => ChildList;
        IDataGroup IDataGroup.Parent => Parent;

        public bool IsExpanded
        {
            get => _view.IsGroupExpanded(this);
            set
            {
                if (value) _view.ExpandGroup(this);
                else _view.CollapseGroup(this);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        internal void RaiseExpandedChanged() =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsExpanded)));

        public override string ToString() => Convert.ToString(Key);
    }

    /// <summary>The keys from the root group down to a group; equal when all keys are equal (object.Equals).</summary>
    internal sealed class GroupPath : IEquatable<GroupPath>
    {
        public static readonly GroupPath Root = new GroupPath(new object[0]);
        private readonly object[] _keys;
        private readonly int _hash;

        private GroupPath(object[] keys)
        {
            _keys = keys;
            var hash = 17;
            foreach (var key in keys) hash = unchecked(hash * 31 + (key?.GetHashCode() ?? 0));
            _hash = hash;
        }

        public GroupPath Append(object key)
        {
            var keys = new object[_keys.Length + 1];
            Array.Copy(_keys, keys, _keys.Length);
            keys[_keys.Length] = key;
            return new GroupPath(keys);
        }

        public bool Equals(GroupPath other)
        {
            if (other == null || other._keys.Length != _keys.Length) return false;
            for (var i = 0; i < _keys.Length; i++)
                if (!Equals(_keys[i], other._keys[i])) return false;
            return true;
        }

        public override bool Equals(object obj) => Equals(obj as GroupPath);
        public override int GetHashCode() => _hash;
    }
}
