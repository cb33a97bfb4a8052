/*
 * A single check on a value of type T, with the message to report when the check fails.
 */
namespace Inspection.Management.Validations
{
		public interface IValidationRule<T>
		{
				string ValidationMessage { get; set; }

				bool Check(T value);
		}
}
