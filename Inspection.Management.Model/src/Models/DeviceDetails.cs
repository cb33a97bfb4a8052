/*
 * Holds plain text about the app build and the device it runs on, such as OS name, version and API
 * level, maker, model, screen size, locale and the user's device name.
 */
using System;

namespace Inspection.Management.Models
{
    public class DeviceDetails
    {
        public String AppDisplayVersion { get; set; }
        public String AppBuildVersion { get; set; }
        public String Brand { get; set; }

        public String OsVersion { get; set; }
        public String Osname { get; set; }
        public String OsApiLevel { get; set; }

        public String Manufacturer { get; set; }
        public String Model { get; set; }
        public String ScreenSize { get; set; }
        public String Locale { get; set; }

        public string UserDevicename { get; set; }
    }
}
