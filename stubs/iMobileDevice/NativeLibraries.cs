// Stand-in for imobiledevice-net (not served): NativeLibraries.Load(), which has no native library to load here.
namespace iMobileDevice
{
    /// <summary>
    /// The real package loads libimobiledevice and its companions here. The stand-in is managed
    /// code only (devices are TCP ports on this machine), so there is nothing to load.
    /// </summary>
    public static class NativeLibraries
    {
        public static void Load()
        {
        }
    }
}
