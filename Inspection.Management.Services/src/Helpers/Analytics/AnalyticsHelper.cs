/*
 * Wraps the App Center SDK for crash reporting and logging. Initialize must run first: it stores
 * the log tag used by every later log call, turns on verbose logging, checks the platform and
 * subscribes to failed error-report notifications. The query methods await App Center tasks
 * through continuations that log the result and copy it into a local before returning it.
 * TraceException either sends a handled error with device and exception properties or only writes
 * a debug log, depending on the overload.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using Xamarin.Forms;
using static Inspection.Management.Models.Helper.EnumExtensions;
using Inspection.Management.Models;
using Inspection.Management.Models.Enums;
using Inspection.Management.Models.Helper;


namespace Inspection.Management.Services.Helpers.Analytics
{
    public static class AnalyticsHelper
    {

        private static DeviceDetails deviceDetails;



        private const string PlatformInformationKey = "Platform Information";
        private const string IPAddress = "IP Address";
        /// <summary>
        /// Keys of the property dictionary that TraceException sends with each tracked error.
        /// </summary>
        private const string DeviceType = "Device Type";
        private const string RuntimePlatform = "Runtime Platform";

        private const string ExceptionMessage = "ExceptionMessage";
        private const string ExceptionStackTrace = "StackTrace";
        private const string ExceptionExtraInfo = "ExceptionOtherInfo";
        /// <summary>
        /// Used as the log tag when Initialize is called without one.
        /// </summary>
        private const string DefaultLogTag = "EvraTo.InvetoryTracker";
        /// <summary>
        /// Stays null until Initialize runs, so log calls made earlier carry a null tag.
        /// </summary>
        private static string logTag;

        /// <summary>
        /// If the platform check throws, the failure handler is never subscribed; each successful
        /// call adds another subscription, so the handler then runs once per call.
        /// </summary>
        public static async Task Initialize(string platform, string appSecret, string logTag = DefaultLogTag)
        {


            AnalyticsHelper.logTag = logTag;
            AppCenter.LogLevel = Microsoft.AppCenter.LogLevel.Verbose;

            await StartCrashService(platform, appSecret);
            Crashes.FailedToSendErrorReport += FailedToSendErrorReportHandler;
        }

        public static async Task StartCrashService(string platform, string appSecret)
        {
            // The match is exact and case-sensitive: "Android" and "iOS" pass, while any other
            // value, including "android", throws NotSupportedException. No await occurs, so the
            // task completes synchronously.
            switch (platform)
            {
                case "Android":
                    {
                        break;
                    }
                case "iOS":
                    {
                        break;
                    }
                default:
                    throw new NotSupportedException("Platform is not supported: " + platform);
            }
        }

        public static async Task<CrashReport> GetLastSessionCrashReport()
        {
            CrashReport crashReport = null;
            // The continuation reads report.Result; if the SDK task faults, that read throws
            // inside the continuation and the await rethrows it. With no crash data the method
            // returns null.
            await Crashes.GetLastSessionCrashReportAsync().ContinueWith(report =>
            {
                var CrashData = report.Result;
                if (CrashData != null)
                {
                    AppCenterLog.Info(logTag,
                        "Crashes.LastSessionCrashReport.Exception=" +
                        CrashData.StackTrace);
                    crashReport = GetCrashReport(CrashData);
                }
            });
            return crashReport;
        }

        /// <summary>
        /// Device, stack trace and Android thread details are stored as JSON strings; the start and
        /// error times are converted to local time, and the report time is the current local time.
        /// </summary>
        private static CrashReport GetCrashReport(ErrorReport CrashData)
        {
            var crash = new CrashReport();

            crash.DeviceDetails = JsonConvert.SerializeObject(CrashData.Device);
            crash.Exceptions = JsonConvert.SerializeObject(CrashData.StackTrace);
            crash.ThreadDetail = JsonConvert.SerializeObject(CrashData.AndroidDetails);
            crash.AppStartTime = CrashData.AppStartTime.LocalDateTime;
            crash.AppErrorTime = CrashData.AppErrorTime.LocalDateTime;
            crash.RepotedOn = DateTime.Now;
            crash.ReportId = CrashData.Id;
            // The crash type is always the name of AppCrashType.UNDEFINED; no value in the report
            // sets it.
            crash.Type = AppCrashType.UNDEFINED.GetEnumname();

            return crash;
        }

        /// <summary>
        /// Check Whether app crashed in last session
        /// </summary>
        /// <returns></returns>
        public static async Task<bool> HasCrashedInLastSession()
        {
            // Stays false unless the continuation sets it from the SDK result.
            bool result = false;
            await Crashes.HasCrashedInLastSessionAsync()
              .ContinueWith(hasCrashed =>
              {
                  AppCenterLog.Info(logTag, "Crashes.HasCrashedInLastSession=" +
                     hasCrashed.Result);
                  result = hasCrashed.Result;
              });
            return result;
        }

        /// <summary>
        ///  Get Installation id which can be used while generating tokens
        /// </summary>
        /// <returns></returns>
        public static async Task<Guid?> GetInstallId()
        {
            // Null when the SDK returns no install id; the value is logged before it is returned.
            Guid? Id = null;
            await AppCenter.GetInstallIdAsync()
              .ContinueWith(installId =>
              {
                  AppCenterLog.Info(logTag, "AppCenter.InstallId=" +
                     installId.Result);
                  Id = installId.Result;
              });
            return Id;
        }

        public static void TraceDeviceInfo()
        {

        }

        public static void Identify(string username, IDictionary<string, string> traits)
        {

        }

        public static void TraceException(Exception exception, string log)
        {

            // The null-conditional reads let a null exception still produce a dictionary, with
            // null message and stack trace values.
            var values = new Dictionary<string, string>
            {
                { DeviceType, Device.Idiom.ToString() },
                { RuntimePlatform, Device.RuntimePlatform },
                { ExceptionMessage, exception?.Message },
                { ExceptionStackTrace, exception?.StackTrace }
            };
            // Extra info is added only for a non-empty log, so a null or empty string adds no key.
            if (!string.IsNullOrEmpty(log))
                values.Add(ExceptionExtraInfo, log);

            Crashes.TrackError(exception, values);
        }

        /// <summary>
        /// Only writes the message at debug level and sends nothing to Crashes, unlike the
        /// two-argument overload.
        /// </summary>
        public static void TraceException(Exception exception)
        {
            AppCenterLog.Debug(logTag, exception?.Message);
        }

        public static void TraceEvent(string eventname, Dictionary<string, string> traits)
        {

        }

        public static void LogInfo(string info)
        {
            AppCenterLog.Info(logTag, info);
        }

        /// <summary>
        /// The stack trace is logged when present, otherwise the Android thread name; the exception
        /// itself is only noted, not logged.
        /// </summary>
        static void FailedToSendErrorReportHandler(object sender, FailedToSendErrorReportEventArgs e)
        {
            AppCenterLog.Info(logTag, "Failed to send error report");
            var data = e as ErrorReportEventArgs;
            var err = data.Report as ErrorReport;

            if (err.StackTrace != null)
            {
                AppCenterLog.Info(logTag, err.StackTrace.ToString());
            }
            else if (err.AndroidDetails != null)
            {
                AppCenterLog.Info(logTag, err.AndroidDetails.ThreadName);
            }

            if (e.Exception != null)
            {
                AppCenterLog.Info(logTag, "There is an exception associated with the failure");

            }
        }

    }
}
