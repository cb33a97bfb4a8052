/*
 * Gives each test its own empty folder under the system temp path, named with a fresh GUID, and
 * deletes the folder and its contents on dispose.
 */
using System;
using System.IO;

namespace Inspection.Management.Tests
{
    /// <summary>A fresh data folder for one test, removed afterwards.</summary>
    public sealed class TempFolder : IDisposable
    {
        public string Path { get; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "im-test-" + Guid.NewGuid().ToString("N"));

        public TempFolder() => Directory.CreateDirectory(Path);

        public void Dispose()
        {
            // An IOException, such as one from a file still in use, is swallowed so cleanup does
            // not fail the test.
            try { Directory.Delete(Path, true); } catch (IOException) { }
        }
    }
}
