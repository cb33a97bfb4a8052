// Stand-in for Prism (not served): the key/value store shared by navigation and dialog parameters, with typed reads and query-string parsing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace Prism.Common
{
    /// <summary>
    /// An ordered list of key/value entries. Keys are compared ordinally; adding a key twice keeps
    /// both entries and reads return the first one.
    /// </summary>
    public abstract class ParametersBase : IEnumerable<KeyValuePair<string, object>>
    {
        private readonly List<KeyValuePair<string, object>> _entries = new List<KeyValuePair<string, object>>();

        protected ParametersBase() { }

        /// <summary>Adds the pairs of a query string ("a=1&amp;b=x", an optional leading '?' is skipped), URL-decoded, as strings.</summary>
        protected ParametersBase(string query)
        {
            foreach (var pair in ParseQuery(query)) Add(pair.Key, pair.Value);
        }

        public void Add(string key, object value) => _entries.Add(new KeyValuePair<string, object>(key, value));

        public bool ContainsKey(string key) => _entries.Exists(e => e.Key == key);

        /// <summary>The first value stored under the key, or null when there is none.</summary>
        public object this[string key] => _entries.Find(e => e.Key == key).Value;

        /// <summary>The first value under the key converted to T; default(T) when the key is missing or the value is null.</summary>
        public T GetValue<T>(string key) => (T)ConvertValue(this[key], typeof(T));

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _entries.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        internal static object ConvertValue(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
                return value ?? (type.IsValueType ? Activator.CreateInstance(type) : null);
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (target.IsEnum)
                return value is string name ? Enum.Parse(target, name, true) : Enum.ToObject(target, value);
            if (target == typeof(Guid))
                return Guid.Parse(value.ToString());
            if (target == typeof(string))
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }

        internal static IEnumerable<KeyValuePair<string, string>> ParseQuery(string query)
        {
            if (string.IsNullOrEmpty(query)) yield break;
            if (query[0] == '?') query = query.Substring(1);
            foreach (var part in query.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var equals = part.IndexOf('=');
                var key = equals < 0 ? part : part.Substring(0, equals);
                var value = equals < 0 ? string.Empty : part.Substring(equals + 1);
                yield return new KeyValuePair<string, string>(Decode(key), Decode(value));
            }
        }

        private static string Decode(string text) => Uri.UnescapeDataString(text.Replace('+', ' '));
    }
}
