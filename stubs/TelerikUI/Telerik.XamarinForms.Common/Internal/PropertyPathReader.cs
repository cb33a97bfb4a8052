// Stand-in for Telerik UI for Xamarin (not served): reads a (dotted) property path of an item by reflection.
using System;
using System.Collections.Concurrent;
using System.Reflection;

namespace Telerik.XamarinForms.Common.Internal
{
    /// <summary>Reads "A.B.C" from an object; null when a step is null or missing.</summary>
    internal static class PropertyPathReader
    {
        private static readonly ConcurrentDictionary<(Type, string), PropertyInfo> Cache =
            new ConcurrentDictionary<(Type, string), PropertyInfo>();

        public static object Read(object item, string path)
        {
            if (item == null) return null;
            if (string.IsNullOrEmpty(path) || path == ".") return item;
            var current = item;
            foreach (var part in path.Split('.'))
            {
                if (current == null) return null;
                var property = Cache.GetOrAdd((current.GetType(), part),
                    k => k.Item1.GetRuntimeProperty(k.Item2));
                if (property == null || property.GetIndexParameters().Length != 0) return null;
                current = property.GetValue(current);
            }
            return current;
        }

        /// <summary>The text a control shows for an item: the DisplayMemberPath value, or the item itself.</summary>
        public static string Display(object item, string displayMemberPath)
        {
            var value = string.IsNullOrEmpty(displayMemberPath) ? item : Read(item, displayMemberPath);
            return value == null ? string.Empty : Convert.ToString(value);
        }
    }
}
