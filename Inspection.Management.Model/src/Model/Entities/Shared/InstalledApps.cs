/*
 * Describes one installed application: display name, package name, icon string and installation
 * date.
 */
using System;

namespace Inspection.Management.Model.Entities.Shared
{
    public class InstalledApps
    {
        public string appName { get; set; }
        public string packageName { get; set; }
        public string icon { get; set; }
        public DateTime installedDate { get; set; }
    }
}
