/*
 * Routes app errors to a user alert, an analytics trace and a stored crash record, and copies the
 * previous session's crash report into local storage. Error shows at most one alert at a time,
 * using a shared flag on AppConfiguration, then hands the exception to SaveExceptionLog in every
 * case. SaveExceptionLog traces the exception through AnalyticsHelper and writes a CrashReport
 * through the setting service. SaveCrashLog adds the last session's App Center report only when no
 * stored report has the same ReportId. Info and the last-session queries delegate to
 * AnalyticsHelper.
 */
using System;
using System.Threading.Tasks;
using Inspection.Management.Common;
using Inspection.Management.Data.LocalDBOEntities;
using Inspection.Management.Model.Config;
using Inspection.Management.Models;
using Inspection.Management.Services.DependencyService;
using Newtonsoft.Json;
using Prism.Services;
using Plugin.Connectivity;
using Microsoft.AppCenter.Crashes;
using Inspection.Management.Models.Enums;
using Inspection.Management.Models.Helper;
using Inspection.Management.Services.Helpers.Analytics;
using System.Diagnostics;

namespace Inspection.Management.Services.Implementation
{
    public class AppCenterExceptionService : IExceptionService
    {
        private readonly IPageDialogService _dialog;
        private ISettingService _settingService;
        private IDeviceInformation _deviceInformation;
        /// <summary>
        /// Holds the result of the latest Crashes.IsEnabledAsync check made by SaveCrashLog; only
        /// that method reads or writes it.
        /// </summary>
        private bool IsCrashEnabled;
        /// <summary>
        /// Title used when the caller passes no dialogTitle, or passes null or an empty string.
        /// </summary>
        private const string errorDialogTitle = "Error";

        public AppCenterExceptionService(IPageDialogService dlg, ISettingService settingService,
            IDeviceInformation deviceInformation)
        {
            _dialog = dlg;
            _settingService = settingService;
            _deviceInformation = deviceInformation;
        }

        public void Fatal(string log, Exception ex)
        {

        }

        /// <summary>
        /// Callers cannot await this method, so the alert and the log save finish after control
        /// returns to them.
        /// </summary>
        public async void Error(string log, Exception ex, bool silent = false, string customErrorMessagetoDisplay = null,
             string dialogTitle = errorDialogTitle)
        {
            // Silent calls, and calls made while another alert is still open, skip the dialog but
            // still reach the log save below.
            if (!silent && !AppConfiguration.IsExceptionAlertPopupOpen)
            {
                // The flag lives on AppConfiguration, so it blocks stacked alerts across every
                // caller, not just this instance.
                AppConfiguration.IsExceptionAlertPopupOpen = true;

                string ErrorMessage = string.IsNullOrEmpty(customErrorMessagetoDisplay)
                                    ? ex.Message
                                    : customErrorMessagetoDisplay;

                await _dialog.DisplayAlertAsync(string.IsNullOrEmpty(dialogTitle) ? errorDialogTitle : dialogTitle, ErrorMessage, Constants.OkButtonText);

                // Cleared only after the user dismisses the alert, which lets the next error show
                // its own dialog.
                AppConfiguration.IsExceptionAlertPopupOpen = false;
            }

            //Save the Crash log details to database
            await SaveExceptionLog(ex, log);
        }

        [Conditional("DEBUG")]
        public void Debug(string log)
        {

        }

        public void Info(string message)
        {
            try
            {
                AnalyticsHelper.LogInfo(message);
            }
            catch (Exception)
            {
                //Eat up all exception from Analytics. We dont wnat to handle them.
            }
        }

        public async Task<CrashReport> GetLastSessionCrashReport()
        {
            return await AnalyticsHelper.GetLastSessionCrashReport();
        }

        public async Task<bool> HasCrashedInLastSession()
        {
            return await AnalyticsHelper.HasCrashedInLastSession();
        }
        public async Task<Guid?> GetInstallId()
        {
            return await AnalyticsHelper.GetInstallId();
        }
        public async Task SaveCrashLog()
        {
            // Without App Center Crashes enabled there is no report to copy, so the method does
            // nothing.
            IsCrashEnabled = await Crashes.IsEnabledAsync();
            if (IsCrashEnabled)
            {
                bool hasCrashReport = await HasCrashedInLastSession();
                if (hasCrashReport)
                {
                    CrashReport crashReport = await GetLastSessionCrashReport();
                    if (crashReport != null)
                    {
                        var reportCount = await _settingService.IsCrashReportExist(crashReport.ReportId);
                        // A count of zero means this ReportId is not stored yet; this keeps
                        // repeated calls in the same session from adding duplicates.
                        if (reportCount == 0)
                        {
                            await _settingService.AddCrashReport(crashReport);
                        }
                    }
                }
            }
        }

        #region Private

        public async Task InitializeCrashService(string platform, string appSecret)
        {
            await AnalyticsHelper.Initialize(platform, appSecret, "EvraTo.InvetoryTracker");
        }
        #endregion

        #region Exception
        /// <summary>
        /// A null exception is still traced, but no CrashReport is written.
        /// </summary>
        private async Task SaveExceptionLog(Exception ex, string log)
        {
            AnalyticsHelper.TraceException(ex, log);
            string errorMessage = null;
            // Caps the stored text at 2000 characters: a 3500-character ToString() keeps its first
            // 2000, while a 900-character one leaves errorMessage null and is stored whole below.
            if (ex?.ToString().Length > 2000) errorMessage = ex?.ToString().Substring(0, 2000);
            if (ex != null)
            {
                // The device details are serialized to JSON, and Type records the Exception enum
                // name, which sets these rows apart from reports copied in by SaveCrashLog.
                var crashReport = new CrashReport() { LogName = log, AppErrorTime = DateTime.Now, Exceptions = errorMessage ?? ex?.ToString(), DeviceDetails = JsonConvert.SerializeObject(_deviceInformation.GetDeviceDetails()), Type = (AppCrashType.Exception).GetEnumname() };
                await _settingService.AddCrashReport(crashReport);
            }
        }
        #endregion
    }
}
