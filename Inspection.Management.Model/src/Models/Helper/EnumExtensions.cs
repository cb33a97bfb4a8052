using System;
using System.Reflection;
using Inspection.Management.Models.DataAttributes;

namespace Inspection.Management.Models.Helper
{
    /// <summary>
    /// Reads the key values that the EnumValueData attribute gives enum members.
    /// </summary>
    public static class EnumExtensions
    {
        /// <summary>
        /// The member's key value, or its name when it has none.
        /// </summary>
        public static string GetEnumKeyValue(this Enum value)
        {
            var name = value.ToString();
            var attribute = value.GetType().GetField(name)?.GetCustomAttribute<EnumValueDataAttribute>();
            return attribute?.KeyValue ?? name;
        }

        public static string GetKeyValue(this Enum value) => GetEnumKeyValue(value);

        public static string GetEnumname(this Enum value) => value.ToString();

        /// <summary>
        /// The first member whose key value is the given key (ignoring case); the default member when none is.
        /// Members are read by name, so a member that is another name of a value is found by its own key.
        /// </summary>
        public static T ToEnumByKeyValue<T>(this string keyValue) where T : struct, Enum
        {
            foreach (var member in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                var key = member.GetCustomAttribute<EnumValueDataAttribute>()?.KeyValue ?? member.Name;
                if (string.Equals(key, keyValue, StringComparison.OrdinalIgnoreCase))
                    return (T)member.GetValue(null);
            }
            return default(T);
        }
    }
}
