// Stand-in for MediaDevices (MTP / Windows portable devices, needs Windows): an Android phone on the cable is the data folder of a phone-side instance of the app (MEDIADEVICES_DEVICES); its Download folder is that instance's transfer folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace MediaDevices
{
    /// <summary>
    /// MEDIADEVICES_DEVICES lists the phones on the cable: entries <c>NAME=DIR</c> separated by ';' (a bare DIR is named
    /// "Android"), DIR being the data folder (<c>--data</c>) of an Android instance of the app; one counts as attached
    /// while its folder exists. Unset or empty: none. The variable is read on every call.
    /// A phone shows one storage, <c>\Internal shared storage</c> (<c>\Phone</c> when its name says Samsung, as
    /// Samsung phones name it), holding <c>Download</c>: the folder where that instance's ISave.GetTransferDataFilePath
    /// puts its files, DIR/Transfer. Paths are MTP paths from <c>\</c>, with '\' (or '/') between the names.
    /// </summary>
    public class MediaDevice
    {
        public const string DevicesVariable = "MEDIADEVICES_DEVICES";

        private readonly string _storage;
        private readonly string _download;

        private MediaDevice(string name, string folder)
        {
            FriendlyName = name;
            Manufacturer = name.IndexOf("samsung", StringComparison.OrdinalIgnoreCase) >= 0 ? "Samsung" : "Android";
            Model = name;
            _storage = Manufacturer == "Samsung" ? "Phone" : "Internal shared storage";
            _download = Path.Combine(Path.GetFullPath(folder), "Transfer");
        }

        public string FriendlyName { get; }

        public string Manufacturer { get; }

        public string Model { get; }

        public bool IsConnected { get; private set; }

        public static IEnumerable<MediaDevice> GetDevices()
        {
            var configured = Environment.GetEnvironmentVariable(DevicesVariable) ?? string.Empty;
            foreach (var entry in configured.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var equals = entry.IndexOf('=');
                var name = equals < 0 ? "Android" : entry.Substring(0, equals).Trim();
                var folder = (equals < 0 ? entry : entry.Substring(equals + 1)).Trim();
                if (folder.Length > 0 && Directory.Exists(folder))
                    yield return new MediaDevice(name, folder);
            }
        }

        public void Connect(MediaDeviceAccess access = MediaDeviceAccess.Default, MediaDeviceShare share = MediaDeviceShare.Default, bool enableCache = false)
            => IsConnected = true;

        public void Disconnect() => IsConnected = false;

        public string[] GetDirectories(string path)
        {
            var names = Names(path);
            if (names.Length == 0)
                return new[] { @"\" + _storage };
            if (names.Length == 1 && names[0] == _storage)
                return new[] { @"\" + _storage + @"\Download" };
            var folder = Local(names);
            if (folder == null || !Directory.Exists(folder))
                throw new DirectoryNotFoundException(path);
            var prefix = @"\" + string.Join(@"\", names) + @"\";
            return Directory.GetDirectories(folder).Select(d => prefix + Path.GetFileName(d)).ToArray();
        }

        public bool DirectoryExists(string path)
        {
            var names = Names(path);
            if (names.Length == 0 || (names.Length == 1 && names[0] == _storage))
                return true;
            var folder = Local(names);
            return folder != null && (names.Length == 2 || Directory.Exists(folder));
        }

        public bool FileExists(string path)
        {
            var file = Local(Names(path));
            return file != null && File.Exists(file);
        }

        public void DownloadFile(string path, Stream stream)
        {
            var file = Local(Names(path));
            if (file == null || !File.Exists(file))
                throw new FileNotFoundException("No such file on the device.", path);
            using (var source = File.OpenRead(file))
                source.CopyTo(stream);
        }

        public void UploadFile(Stream stream, string path)
        {
            var names = Names(path);
            var file = names.Length > 2 ? Local(names) : null;
            if (file == null)
                throw new IOException("A file can only be written into the device's Download folder: " + path);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            using (var target = File.Create(file))
                stream.CopyTo(target);
        }

        private static string[] Names(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
                throw new ArgumentException("The path is empty.", nameof(path));
            return path.Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>The file or folder on this machine for the MTP path's names (storage, Download, ...); null outside Download.</summary>
        private string Local(string[] names)
        {
            if (names.Length < 2 || names[0] != _storage || !string.Equals(names[1], "Download", StringComparison.OrdinalIgnoreCase))
                return null;
            return names.Skip(2).Aggregate(_download, Path.Combine);
        }
    }

    public enum MediaDeviceAccess
    {
        Default = 0,
    }

    public enum MediaDeviceShare
    {
        Default = 0,
    }
}
