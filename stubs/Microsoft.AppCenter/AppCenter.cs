// Stand-in for Microsoft.AppCenter (not served): the log level setting, a per-process install id, and AppCenterLog writing level-filtered lines to System.Diagnostics.Trace.
using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace Microsoft.AppCenter
{
    /// <summary>Log levels, from most to least verbose; <see cref="None"/> turns logging off.</summary>
    public enum LogLevel
    {
        Verbose = 2,
        Debug = 3,
        Info = 4,
        Warn = 5,
        Error = 6,
        Assert = 7,
        None = 99,
    }

    public static class AppCenter
    {
        private static readonly Guid InstallId = Guid.NewGuid();
        private static volatile LogLevel _logLevel = LogLevel.Warn;

        /// <summary>Lowest level that <see cref="AppCenterLog"/> writes out (default <see cref="LogLevel.Warn"/>).</summary>
        public static LogLevel LogLevel
        {
            get => _logLevel;
            set => _logLevel = value;
        }

        /// <summary>An id generated once per process and returned unchanged on every call.</summary>
        public static Task<Guid?> GetInstallIdAsync() => Task.FromResult<Guid?>(InstallId);
    }

    public static class AppCenterLog
    {
        public static void Info(string tag, string message) => Write(LogLevel.Info, tag, message);

        public static void Debug(string tag, string message) => Write(LogLevel.Debug, tag, message);

        internal static void Error(string tag, string message) => Write(LogLevel.Error, tag, message);

        private static void Write(LogLevel level, string tag, string message)
        {
            var threshold = AppCenter.LogLevel;
            if (threshold == LogLevel.None || level < threshold)
                return;
            Trace.WriteLine($"{DateTimeOffset.Now:O} {level.ToString().ToUpperInvariant()} {tag}: {message}");
        }
    }
}
