/*
 * Declares one parameterless call that returns a base address as a string.
 */
namespace Inspection.Management.Services.DependencyService
{
    public interface IBaseUrl
    {

        string Get();

    }
}
