/*
 * Declares a drawer contract: a settable name plus refresh and toggle actions that take no
 * arguments.
 */
namespace Inspection.Management.Services.DependencyService
{
    public interface IDrawerService
    {
        string DrawerName { get; set; }
        void RefreshDrawer();
        void ToggleDrawer();
    }
}
