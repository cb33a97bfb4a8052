/*
 * Rejects null and the empty string and accepts everything else, including non-string values of
 * any kind.
 */
namespace Inspection.Management.Validations.Rules
{
    /// <summary>
    /// Validation rule for Null or Empty string validation
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class NullOrEmptyValidation<T> : IValidationRule<T>
    {
        public string ValidationMessage { get; set; }

        public bool Check(T value)
        {
            if (value != null)
            {
                if (value is string)
                {
                    // Whitespace-only text such as " " passes, because IsNullOrEmpty does not
                    // trim.
                    return !string.IsNullOrEmpty(value.ToString());
                }
                else
                {
                    // When T is a value type such as int, value is never null, so even the default
                    // 0 is accepted here.
                    return true;
                }
            }
            else
            {
                return false;
            }
        }
    }
}
