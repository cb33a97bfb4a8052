// Host stand-in (a platform head, headless): reading, writing and describing view-model properties by dotted paths (Name, A.B, List[2].Name) for the console.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Input;

namespace Inspection.Management.Host
{
    /// <summary>A failure the console reports as one "error: ..." line.</summary>
    public sealed class ConsoleException : Exception
    {
        public ConsoleException(string message)
            : base(message)
        {
        }
    }

    public static class ViewModelPaths
    {
        private sealed class Segment
        {
            public string Name;
            public List<int> Indexes = new List<int>();
        }

        /// <summary>The value at a path such as <c>HostUrl.Value</c> or <c>Vessels[2].Name</c>.</summary>
        public static object Get(object root, string path)
        {
            var value = root;
            var walked = new StringBuilder();
            foreach (var segment in Parse(path))
            {
                value = Member(value, segment.Name, walked.ToString(), root);
                Append(walked, segment.Name);
                foreach (var index in segment.Indexes)
                {
                    value = Item(value, index, walked.ToString());
                    walked.Append('[').Append(index).Append(']');
                }
            }
            return value;
        }

        /// <summary>Sets the property at the end of <paramref name="path"/> from text (or from <c>@path</c>, another value of the view model).</summary>
        public static object Set(object root, string path, string text)
        {
            var segments = Parse(path);
            var last = segments[segments.Count - 1];
            if (last.Indexes.Count > 0)
                throw new ConsoleException($"'{path}' ends with an index; set a property (e.g. {last.Name}[{last.Indexes[0]}].Name).");
            var parentPath = string.Join(".", segments.Take(segments.Count - 1).Select(s => s.Name + string.Concat(s.Indexes.Select(i => $"[{i}]"))));
            var target = parentPath.Length == 0 ? root : Get(root, parentPath);
            if (target == null)
                throw new ConsoleException($"'{parentPath}' is null.");
            var property = FindProperty(target.GetType(), last.Name);
            if (property != null)
            {
                if (!property.CanWrite || property.SetMethod == null || !property.SetMethod.IsPublic)
                    throw new ConsoleException($"{target.GetType().Name}.{last.Name} can't be set (it has no public setter).");
                var value = Convert(text, property.PropertyType, root);
                property.SetValue(target, value);
                return property.GetValue(target);
            }
            var field = target.GetType().GetField(last.Name, BindingFlags.Public | BindingFlags.Instance);
            if (field != null && !field.IsInitOnly)
            {
                field.SetValue(target, Convert(text, field.FieldType, root));
                return field.GetValue(target);
            }
            throw new ConsoleException($"{target.GetType().Name} has no property '{last.Name}'.");
        }

        /// <summary>Text to a value of <paramref name="type"/>; <c>@null</c> is null, <c>@path</c> a value of the view model, <c>@@x</c> the text "@x".</summary>
        public static object Convert(string text, Type type, object root)
        {
            text = text ?? string.Empty;
            if (text.StartsWith("@@", StringComparison.Ordinal))
                text = text.Substring(1);
            else if (text.StartsWith("@", StringComparison.Ordinal))
            {
                var reference = text.Substring(1).Trim();
                if (reference == "null")
                {
                    if (type.IsValueType && Nullable.GetUnderlyingType(type) == null)
                        throw new ConsoleException($"A {type.Name} can't be null.");
                    return null;
                }
                var value = Get(root, reference);
                if (value == null || type.IsInstanceOfType(value))
                    return value;
                text = Format(value);
            }

            if (type == typeof(string) || type == typeof(object))
                return text;
            var underlying = Nullable.GetUnderlyingType(type);
            if (underlying != null)
            {
                if (text.Trim().Length == 0)
                    return null;
                type = underlying;
            }
            var trimmed = text.Trim();
            try
            {
                if (type.IsEnum)
                    return Enum.Parse(type, trimmed, true);
                if (type == typeof(bool))
                {
                    switch (trimmed.ToLowerInvariant())
                    {
                        // Unlike bool.Parse, which takes only "true" and "false", this also reads
                        // yes/y/1/on and no/n/0/off, in any letter case.
                        case "true": case "yes": case "y": case "1": case "on": return true;
                        case "false": case "no": case "n": case "0": case "off": return false;
                    }
                    throw new FormatException();
                }
                if (type == typeof(DateTime))
                    return ParseDate(trimmed);
                if (type == typeof(DateTimeOffset))
                    return new DateTimeOffset(ParseDate(trimmed));
                if (type == typeof(TimeSpan))
                    return TimeSpan.Parse(trimmed, CultureInfo.InvariantCulture);
                if (type == typeof(Guid))
                    return Guid.Parse(trimmed);
                if (typeof(IConvertible).IsAssignableFrom(type))
                    return System.Convert.ChangeType(trimmed, type, CultureInfo.InvariantCulture);
                var converter = TypeDescriptor.GetConverter(type);
                if (converter != null && converter.CanConvertFrom(typeof(string)))
                    return converter.ConvertFromInvariantString(trimmed);
            }
            catch (Exception e) when (!(e is ConsoleException))
            {
                throw new ConsoleException($"'{text}' is not a {TypeName(type)}.");
            }
            throw new ConsoleException($"A {TypeName(type)} can't be made from text; use @path to take a value of the view model.");
        }

        /// <summary>One value as the console shows it.</summary>
        public static string Format(object value)
        {
            switch (value)
            {
                case null:
                    return "(null)";
                case string text:
                    return text;
                case DateTime date:
                    return date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                case DateTimeOffset date:
                    return date.ToString("yyyy-MM-dd HH:mm:ss zzz", CultureInfo.InvariantCulture);
                case bool flag:
                    return flag ? "True" : "False";
                case IFormattable formattable when value.GetType().IsPrimitive || value is decimal || value is Enum:
                    return formattable.ToString(null, CultureInfo.InvariantCulture);
                case ICommand command:
                    return $"(command, can run: {SafeCanExecute(command)})";
                case IEnumerable items:
                    return $"({Count(items)} items)";
            }
            if (HasOwnToString(value.GetType()))
                return value.ToString();
            return Summary(value);
        }

        /// <summary>An item of a list: its text, or for a group its name and size.</summary>
        public static string ItemText(object item)
        {
            if (item is IEnumerable group && !(item is string))
            {
                string name = null;
                if (HasOwnToString(item.GetType()))
                    name = item.ToString();
                else
                {
                    var key = FindProperty(item.GetType(), "Key") ?? FindProperty(item.GetType(), "Name") ?? FindProperty(item.GetType(), "Title");
                    name = key == null ? TypeName(item.GetType()) : Format(key.GetValue(item));
                }
                return $"{name} ({Count(group)} items)";
            }
            return Format(item);
        }

        public static List<object> Items(object value, string path)
        {
            if (value == null)
                throw new ConsoleException($"'{path}' is null.");
            if (value is string || !(value is IEnumerable items))
                throw new ConsoleException($"'{path}' is not a collection ({TypeName(value.GetType())}).");
            return items.Cast<object>().ToList();
        }

        /// <summary>The T of DelegateCommand&lt;T&gt; / Command&lt;T&gt; (else null).</summary>
        public static Type CommandParameterType(Type commandType)
        {
            for (var type = commandType; type != null && type != typeof(object); type = type.BaseType)
            {
                if (type.IsGenericType && type.GetGenericArguments().Length == 1
                    && (type.Name.StartsWith("DelegateCommand", StringComparison.Ordinal) || type.Name.StartsWith("Command", StringComparison.Ordinal)
                        || type.Name.StartsWith("AsyncCommand", StringComparison.Ordinal)))
                    return type.GetGenericArguments()[0];
            }
            return null;
        }

        public static string TypeName(Type type)
        {
            if (type == null)
                return "(none)";
            if (!type.IsGenericType)
                return type.Name;
            var name = type.Name;
            var tick = name.IndexOf('`');
            if (tick > 0)
                name = name.Substring(0, tick);
            return name + "<" + string.Join(",", type.GetGenericArguments().Select(TypeName)) + ">";
        }

        private static string SafeCanExecute(ICommand command)
        {
            try
            {
                return command.CanExecute(null) ? "yes" : "no";
            }
            catch (Exception)
            {
                return "?";
            }
        }

        private static int Count(IEnumerable items)
        {
            if (items is ICollection collection)
                return collection.Count;
            var n = 0;
            foreach (var _ in items)
                n++;
            return n;
        }

        private static bool HasOwnToString(Type type)
        {
            var method = type.GetMethod("ToString", Type.EmptyTypes);
            return method != null && method.DeclaringType != typeof(object) && method.DeclaringType != typeof(ValueType);
        }

        private static bool IsScalar(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime)
                || type == typeof(DateTimeOffset) || type == typeof(TimeSpan) || type == typeof(Guid);
        }

        /// <summary><c>Type { A=1; B=x }</c> from up to eight set scalar properties.</summary>
        private static string Summary(object value)
        {
            var parts = new List<string>();
            foreach (var property in value.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (parts.Count >= 8)
                    break;
                if (property.GetIndexParameters().Length > 0 || !IsScalar(property.PropertyType) || property.GetMethod == null)
                    continue;
                object v;
                try
                {
                    v = property.GetValue(value);
                }
                catch (Exception)
                {
                    continue;
                }
                if (v == null || (v is string s && s.Length == 0))
                    continue;
                var text = Format(v);
                if (text.Length > 60)
                    text = text.Substring(0, 57) + "...";
                parts.Add(property.Name + "=" + text);
            }
            return parts.Count == 0 ? TypeName(value.GetType()) : TypeName(value.GetType()) + " { " + string.Join("; ", parts) + " }";
        }

        private static DateTime ParseDate(string text)
        {
            string[] formats = { "yyyy-MM-dd", "yyyy-MM-dd HH:mm", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-ddTHH:mm", "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-ddTHH:mm:ss.FFFFFFFK", "dd.MM.yyyy", "d.M.yyyy" };
            if (DateTime.TryParseExact(text, formats, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out var date))
                return date;
            if (DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out date))
                return date;
            return DateTime.Parse(text, CultureInfo.CurrentCulture);
        }

        private static List<Segment> Parse(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
                throw new ConsoleException("A property name is needed.");
            var segments = new List<Segment>();
            foreach (var raw in path.Trim().Split('.'))
            {
                var part = raw.Trim();
                var bracket = part.IndexOf('[');
                var segment = new Segment { Name = bracket < 0 ? part : part.Substring(0, bracket) };
                if (segment.Name.Length == 0)
                    throw new ConsoleException($"'{path}' is not a property path (Name, A.B, List[0].Name).");
                var rest = bracket < 0 ? string.Empty : part.Substring(bracket);
                while (rest.Length > 0)
                {
                    var close = rest.IndexOf(']');
                    // Only integer indexes are read here, so a key such as [name], which a
                    // Xamarin.Forms binding path can hold, is rejected as not a property path.
                    if (rest[0] != '[' || close < 0
                        || !int.TryParse(rest.Substring(1, close - 1), NumberStyles.Integer, CultureInfo.InvariantCulture, out var index))
                        throw new ConsoleException($"'{path}' is not a property path (Name, A.B, List[0].Name).");
                    segment.Indexes.Add(index);
                    rest = rest.Substring(close + 1);
                }
                segments.Add(segment);
            }
            return segments;
        }

        private static void Append(StringBuilder walked, string name)
        {
            if (walked.Length > 0)
                walked.Append('.');
            walked.Append(name);
        }

        private static PropertyInfo FindProperty(Type type, string name)
        {
            // The most derived declaration wins where a property is redeclared with "new".
            for (var t = type; t != null; t = t.BaseType)
            {
                var property = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (property != null && property.GetIndexParameters().Length == 0)
                    return property;
            }
            foreach (var iface in type.GetInterfaces())
            {
                var property = iface.GetProperty(name);
                if (property != null && property.GetIndexParameters().Length == 0)
                    return property;
            }
            return null;
        }

        private static object Member(object owner, string name, string ownerPath, object root)
        {
            if (owner == null)
                throw new ConsoleException($"'{ownerPath}' is null.");
            var property = FindProperty(owner.GetType(), name);
            if (property != null && property.GetMethod != null && property.GetMethod.IsPublic)
            {
                try
                {
                    return property.GetValue(owner);
                }
                catch (TargetInvocationException e) when (e.InnerException != null)
                {
                    throw new ConsoleException($"{owner.GetType().Name}.{name} failed: {e.InnerException.GetType().Name}: {e.InnerException.Message}");
                }
            }
            var field = owner.GetType().GetField(name, BindingFlags.Public | BindingFlags.Instance);
            if (field != null)
                return field.GetValue(owner);
            throw new ConsoleException($"{TypeName(owner.GetType())} has no property '{name}'.");
        }

        private static object Item(object collection, int index, string path)
        {
            if (collection == null)
                throw new ConsoleException($"'{path}' is null.");
            if (collection is IList list)
            {
                if (index < 0 || index >= list.Count)
                    throw new ConsoleException($"'{path}' has {list.Count} items; there is no [{index}].");
                return list[index];
            }
            if (collection is IEnumerable items && !(collection is string))
            {
                var all = items.Cast<object>().ToList();
                if (index < 0 || index >= all.Count)
                    throw new ConsoleException($"'{path}' has {all.Count} items; there is no [{index}].");
                return all[index];
            }
            throw new ConsoleException($"'{path}' is not a collection ({TypeName(collection.GetType())}).");
        }
    }
}
