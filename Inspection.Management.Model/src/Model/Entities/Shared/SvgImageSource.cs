/*
 * Declares an internal class that has no members and no behavior.
 */
namespace Inspection.Management.Model.Entities.Shared
{
    internal class SvgImageSource
    {
    }
}
