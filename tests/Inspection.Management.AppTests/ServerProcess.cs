using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Inspection.Management.Tests
{
    /// <summary>
    /// The server stand-in as the start script runs it, with its state in a folder of the test's.
    /// </summary>
    public class ServerProcess : IDisposable
    {
        private readonly Process _process;
        private readonly TempFolder _data = new TempFolder();

        public ServerProcess() : this(Array.Empty<string>()) { }

        protected ServerProcess(params string[] options)
        {
            var info = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
            info.ArgumentList.Add(Path.Combine(HostProcess.Root, "stubs", "Server", "bin", "Debug", "net10.0", "ServerStandIn.dll"));
            info.ArgumentList.Add("--data");
            info.ArgumentList.Add(_data.Path);
            foreach (var option in options)
                info.ArgumentList.Add(option);
            _process = Process.Start(info);
            var listening = new ManualResetEventSlim();
            _process.OutputDataReceived += (s, e) => { if (e.Data != null && e.Data.StartsWith("server listening on")) listening.Set(); };
            _process.ErrorDataReceived += (s, e) => { };
            _process.BeginOutputReadLine();
            _process.BeginErrorReadLine();
            if (!listening.Wait(TimeSpan.FromSeconds(60)))
                throw new TimeoutException("the server stand-in did not start");
        }

        /// <summary>The server's --data folder, where it keeps what the app sent (its sync store is synced/ in it).</summary>
        public string DataFolder => _data.Path;

        /// <summary>The machine's CA bundle plus the server's own CA, for SSL_CERT_FILE.</summary>
        public string CertificateBundle => Path.Combine(_data.Path, "certs", "ca-bundle.pem");

        public void Dispose()
        {
            try { _process.Kill(true); _process.WaitForExit(10000); } catch (Exception) { }
            _process.Dispose();
            _data.Dispose();
        }
    }
}
