using System;

namespace Inspection.Management.Models.Helper
{
    /// <summary>
    /// Static access to the enum key values, for the callers that do not use the extensions.
    /// </summary>
    public static class EnumHelper
    {
        public static string GetKeyValue(Enum value) => value.GetEnumKeyValue();

        public static string GetKeyValue<T>(T value) where T : struct, Enum => value.GetEnumKeyValue();

        public static T ToEnumByKeyValue<T>(string keyValue) where T : struct, Enum => keyValue.ToEnumByKeyValue<T>();
    }
}
