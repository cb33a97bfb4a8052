/*
 * Runs the app's host assembly with dotnet, with redirected standard streams, passing the data
 * folder and any extra options. An output handler queues each stdout line in a blocking
 * collection. Tests write commands to stdin, and Expect takes queued lines until one matches a
 * regex. Lines that do not match are thrown away, so a later Expect can never see them, and
 * callers must wait for lines in the order the host prints them. The constructor waits for
 * "ready"; Dispose sends "quit" and ends the process.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Inspection.Management.Tests
{
    /// <summary>
    /// The app as the start command runs it: the host stand-in as a process, driven through its console.
    /// </summary>
    public sealed class HostProcess : IDisposable
    {
        /// <summary>
        /// Computed once per test run by walking up from the test binaries' folder to the folder
        /// holding the solution file.
        /// </summary>
        public static readonly string Root = FindRoot();
        private readonly Process _process;
        private readonly BlockingCollection<string> _lines = new BlockingCollection<string>();

        public HostProcess(string dataFolder, string certificateBundle = null, params string[] options)
        {
            var info = new ProcessStartInfo("dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
            };
            info.ArgumentList.Add(Path.Combine(Root, "stubs", "Host", "bin", "Debug", "net10.0", "InspectionManagement.Host.dll"));
            info.ArgumentList.Add("--data");
            info.ArgumentList.Add(dataFolder);
            foreach (var option in options)
                info.ArgumentList.Add(option);
            // SSL_CERT_FILE is set only for the child process, pointing its certificate lookup at
            // the server's bundle.
            if (certificateBundle != null)
                info.Environment["SSL_CERT_FILE"] = certificateBundle;
            _process = Process.Start(info);
            // A null Data marks the end of the stream and is not queued.
            _process.OutputDataReceived += (s, e) => { if (e.Data != null) _lines.Add(e.Data); };
            // Stderr is read and ignored so its pipe is drained without filling up.
            _process.ErrorDataReceived += (s, e) => { };
            _process.BeginOutputReadLine();
            _process.BeginErrorReadLine();
            // The constructor blocks until the host reports it is ready, up to Expect's default 90
            // seconds.
            Expect("^ready$");
        }

        /// <summary>Sends one console line.</summary>
        public void Send(string line) => _process.StandardInput.WriteLine(line);

        /// <summary>Sends a command and returns the first line that matches the pattern.</summary>
        public string Ask(string command, string pattern)
        {
            Send(command);
            return Expect(pattern);
        }

        /// <summary>The current page's type name.</summary>
        public string Page() => Ask("page", "^page: ").Split(' ', '|')[1];

        /// <summary>A view-model value as the console formats it.</summary>
        public string Show(string path) => Ask("show " + path, "^(" + Regex.Escape(path) + " = |error: )").Split(" = ", 2).Last();

        public string Expect(string pattern, int seconds = 90)
        {
            var regex = new Regex(pattern);
            var deadline = DateTime.UtcNow.AddSeconds(seconds);
            // The wait is recomputed from one deadline and clamped at zero, so the total wait is
            // bounded by seconds, not the wait per line.
            while (_lines.TryTake(out var line, Math.Max(0, (int)(deadline - DateTime.UtcNow).TotalMilliseconds)))
            {
                if (regex.IsMatch(line))
                    return line;
            }
            throw new TimeoutException($"the host printed no line matching '{pattern}'");
        }

        public void Dispose()
        {
            // Quit is asked for, and if the host has not exited within 20 seconds its process tree
            // is killed. Exceptions are swallowed so the Process is still disposed.
            try
            {
                Send("quit");
                if (!_process.WaitForExit(20000))
                    _process.Kill(true);
            }
            catch (Exception)
            {
            }
            _process.Dispose();
        }

        private static string FindRoot()
        {
            var folder = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(folder, "Inspection.Management.sln")))
                folder = Path.GetDirectoryName(folder);
            return folder;
        }
    }
}
