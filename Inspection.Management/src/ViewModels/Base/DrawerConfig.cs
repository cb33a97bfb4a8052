/*
 * Holds one shared drawer service reference that any code can set and read.
 */
using Inspection.Management.Services.DependencyService;
namespace Inspection.Management.ViewModels.Base
{
    public static class DrawerConfig
    {
        public static IDrawerService DrawerViewModel { get; set; }
    }
}
