// Stand-in for Microsoft.AppCenter.Crashes (not served): TrackError keeps error reports in memory only (never sent), and the last-session queries report no previous crash.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        private const string LogTag = "AppCenterCrashes";
        private const int MaxKeptReports = 200;
        private static readonly object Gate = new object();
        private static readonly List<ErrorReport> Tracked = new List<ErrorReport>();

        /// <summary>
        /// Raised when a report could not be sent. Reports are never sent by this stand-in, so it is never raised.
        /// </summary>
        public static event EventHandler<FailedToSendErrorReportEventArgs> FailedToSendErrorReport;

        /// <summary>Local tracking is always on.</summary>
        public static Task<bool> IsEnabledAsync() => Task.FromResult(true);

        /// <summary>No crash report survives from a previous process.</summary>
        public static Task<bool> HasCrashedInLastSessionAsync() => Task.FromResult(false);

        /// <summary>No crash report survives from a previous process.</summary>
        public static Task<ErrorReport> GetLastSessionCrashReportAsync() => Task.FromResult<ErrorReport>(null);

        /// <summary>Records a handled error with its properties in memory (the newest <c>200</c> are kept) and traces it.</summary>
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            if (exception == null)
                return;
            var report = ErrorReport.FromException(exception, properties);
            lock (Gate)
            {
                Tracked.Add(report);
                if (Tracked.Count > MaxKeptReports)
                    Tracked.RemoveAt(0);
            }
            AppCenterLog.Error(LogTag, $"Tracked error {report.Id}: {exception.GetType().FullName}: {exception.Message}");
        }
    }

    /// <summary>An error report: when and where an error happened and its stack trace.</summary>
    public class ErrorReport
    {
        private static readonly DateTimeOffset ProcessStart = GetProcessStart();

        public string Id { get; set; }

        public DateTimeOffset AppStartTime { get; set; }

        public DateTimeOffset AppErrorTime { get; set; }

        /// <summary>Description of the machine the error happened on.</summary>
        public ErrorReportDevice Device { get; set; }

        /// <summary>The exception's full text (type, message, stack, inner exceptions).</summary>
        public string StackTrace { get; set; }

        /// <summary>Android-only details; null on other platforms.</summary>
        public AndroidErrorDetails AndroidDetails { get; set; }

        internal static ErrorReport FromException(Exception exception, IDictionary<string, string> properties) => new ErrorReport
        {
            Id = Guid.NewGuid().ToString(),
            AppStartTime = ProcessStart,
            AppErrorTime = DateTimeOffset.Now,
            Device = ErrorReportDevice.Current(),
            StackTrace = exception.ToString(),
            AndroidDetails = null,
        };

        private static DateTimeOffset GetProcessStart()
        {
            try
            {
                using (var process = Process.GetCurrentProcess())
                    return new DateTimeOffset(process.StartTime);
            }
            catch (Exception)
            {
                return DateTimeOffset.Now;
            }
        }
    }

    /// <summary>The machine and app an <see cref="ErrorReport"/> comes from.</summary>
    public class ErrorReportDevice
    {
        public string Model { get; set; }
        public string OsName { get; set; }
        public string OsVersion { get; set; }
        public string OsArchitecture { get; set; }
        public string Framework { get; set; }
        public string Locale { get; set; }
        public int TimeZoneOffsetMinutes { get; set; }
        public string AppName { get; set; }
        public string AppVersion { get; set; }

        internal static ErrorReportDevice Current()
        {
            var app = Assembly.GetEntryAssembly()?.GetName();
            return new ErrorReportDevice
            {
                Model = Environment.MachineName,
                OsName = RuntimeInformation.OSDescription,
                OsVersion = Environment.OSVersion.VersionString,
                OsArchitecture = RuntimeInformation.OSArchitecture.ToString(),
                Framework = RuntimeInformation.FrameworkDescription,
                Locale = CultureInfo.CurrentCulture.Name,
                TimeZoneOffsetMinutes = (int)TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalMinutes,
                AppName = app?.Name,
                AppVersion = app?.Version?.ToString(),
            };
        }
    }

    /// <summary>Android-specific part of an error report.</summary>
    public class AndroidErrorDetails
    {
        public string ThreadName { get; set; }
    }

    public class ErrorReportEventArgs : EventArgs
    {
        public ErrorReport Report { get; set; }
    }

    public class FailedToSendErrorReportEventArgs : ErrorReportEventArgs
    {
        /// <summary>Why sending failed.</summary>
        public Exception Exception { get; set; }
    }
}
