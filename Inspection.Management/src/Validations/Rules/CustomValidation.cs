/*
 * Adapts a caller-supplied two-argument predicate into a validation rule by pairing it with a
 * comparison value fixed at construction.
 */
using System;

namespace Inspection.Management.Validations.Rules
{
    /// <summary>
    /// Custom validation rule for applying specific validations
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <typeparam name="TR"></typeparam>
    public class CustomValidation<T, TR> : IValidationRule<T>
    {
        TR ValueToCompare;
        Func<T, TR, bool> ValidationLogic;
        public string ValidationMessage { get; set; }

        public CustomValidation(Func<T, TR, bool> func, TR valueToCompare)
        {
            ValidationLogic = func;
            ValueToCompare = valueToCompare;
        }

        public bool Check(T value)
        {
            // For example, with the predicate (v, max) => v <= max and 10 as the comparison value,
            // Check(7) returns true and Check(12) returns false.
            return ValidationLogic.Invoke(value, ValueToCompare);
        }
    }
}
