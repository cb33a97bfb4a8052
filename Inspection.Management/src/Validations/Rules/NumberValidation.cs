/*
 * Accepts a value only if it is a boxed int or a string that int.TryParse can read; null, other
 * numeric types such as long or double, and text like "3.5" all fail.
 */
namespace Inspection.Management.Validations.Rules
{
    public class NumberValidation<T> : IValidationRule<T>
    {
        public string ValidationMessage { get; set; }

        public bool Check(T value)
        {
            if (value != null)
            {
                if (value is int)
                {
                    return true;
                }
                else if (value is string)
                {
                    int Integervalue;
                    // With default parsing, surrounding spaces and a sign are allowed, so " -42"
                    // passes, while "3000000000" fails because it is outside the int range.
                    return int.TryParse(value as string, out Integervalue);
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
    }
}
