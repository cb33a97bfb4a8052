// Stand-in for Windows.Storage (UWP's app data, Windows only): ApplicationData.Current.LocalSettings.Values, shared by the processes of one app through one text file in its data folder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Windows.Foundation.Collections;

namespace Windows.Storage
{
    /// <summary>
    /// The app's data is the folder given as <c>--data DIR</c> (or <c>--data=DIR</c>) on the process's command line,
    /// else <c>./data</c>, as the host stand-in takes it; a program of the same app (the desktop's full-trust USB
    /// program) is started with the same <c>--data DIR</c>, so both see the same settings.
    /// </summary>
    public sealed class ApplicationData
    {
        private static ApplicationData _current;

        private ApplicationData(string folder)
        {
            LocalSettings = new ApplicationDataContainer(Path.Combine(folder, "LocalSettings.txt"));
        }

        public static ApplicationData Current => _current ?? (_current = new ApplicationData(DataFolder(Environment.GetCommandLineArgs())));

        public ApplicationDataContainer LocalSettings { get; }

        private static string DataFolder(string[] args)
        {
            for (var i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length)
                    return Path.GetFullPath(args[i + 1]);
                if (args[i].StartsWith("--data=", StringComparison.Ordinal))
                    return Path.GetFullPath(args[i].Substring("--data=".Length));
            }
            return Path.GetFullPath("data");
        }
    }

    public sealed class ApplicationDataContainer
    {
        internal ApplicationDataContainer(string file)
        {
            Values = new ApplicationDataContainerSettings(file);
        }

        public IPropertySet Values { get; }
    }

    /// <summary>
    /// The settings as lines <c>name=value</c> of one file, read on every access and written whole on every change,
    /// so another process of the app sees a change at once. Values are kept as text. A missing name reads as null,
    /// as in UWP.
    /// </summary>
    public sealed class ApplicationDataContainerSettings : IPropertySet
    {
        private readonly string _file;

        internal ApplicationDataContainerSettings(string file)
        {
            _file = file;
        }

        public object this[string key]
        {
            get => Read().TryGetValue(key, out var value) ? value : null;
            set => Change(values => values[key] = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
        }

        public ICollection<string> Keys => Read().Keys;

        public ICollection<object> Values => Read().Values.Cast<object>().ToList();

        public int Count => Read().Count;

        public bool IsReadOnly => false;

        public void Add(string key, object value)
        {
            if (ContainsKey(key))
                throw new ArgumentException("An item with the same key has already been added.", nameof(key));
            this[key] = value;
        }

        public void Add(KeyValuePair<string, object> item) => Add(item.Key, item.Value);

        public bool ContainsKey(string key) => Read().ContainsKey(key);

        public bool Contains(KeyValuePair<string, object> item) => Read().TryGetValue(item.Key, out var value) && Equals(value, item.Value);

        public bool Remove(string key)
        {
            var removed = false;
            Change(values => removed = values.Remove(key));
            return removed;
        }

        public bool Remove(KeyValuePair<string, object> item) => Contains(item) && Remove(item.Key);

        public bool TryGetValue(string key, out object value)
        {
            var found = Read().TryGetValue(key, out var text);
            value = text;
            return found;
        }

        public void Clear() => Change(values => values.Clear());

        public void CopyTo(KeyValuePair<string, object>[] array, int arrayIndex)
            => this.ToList().CopyTo(array, arrayIndex);

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
            => Read().Select(p => new KeyValuePair<string, object>(p.Key, p.Value)).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        private Dictionary<string, string> Read()
        {
            var values = new Dictionary<string, string>();
            if (!File.Exists(_file))
                return values;
            foreach (var line in File.ReadAllLines(_file))
            {
                var equals = line.IndexOf('=');
                if (equals > 0)
                    values[line.Substring(0, equals)] = line.Substring(equals + 1);
            }
            return values;
        }

        private void Change(Action<Dictionary<string, string>> change)
        {
            var values = Read();
            change(values);
            Directory.CreateDirectory(Path.GetDirectoryName(_file));
            File.WriteAllLines(_file, values.Select(p => p.Key + "=" + p.Value));
        }
    }
}

namespace Windows.Foundation.Collections
{
    /// <summary>UWP's property set (in C#, a dictionary of names to values).</summary>
    public interface IPropertySet : IDictionary<string, object>
    {
    }
}
