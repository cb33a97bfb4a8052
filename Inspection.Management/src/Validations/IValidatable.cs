/*
 * Contract for an object that validates itself and exposes its result and error messages.
 */
using System.Collections.Generic;

namespace Inspection.Management.Validations
{
		public interface IValidatable
		{
				bool IsValid { get; set; }
				bool Validate();

				List<string> Errors { get; set; }
		}
}
