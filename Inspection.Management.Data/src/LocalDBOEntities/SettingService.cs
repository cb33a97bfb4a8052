/*
 * Stores app settings and crash reports through the SQLite connection of an injected
 * IDbConnection, and the constructor creates their tables before any query runs. Each method does
 * its work synchronously and returns an already completed task. Settings are matched by name, and
 * crash reports are filtered by their sync flag and reporting time.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Inspection.Management.Models;

namespace Inspection.Management.Data.LocalDBOEntities
{
    public class SettingService : ISettingService
    {
        private readonly IDbConnection _dbConnection;

        public SettingService(IDbConnection connection)
        {
            _dbConnection = connection;

            // Creates each table only if it is missing, so existing rows survive a new service
            // instance.
            _dbConnection.Connection.CreateTable<AppSetting>();
            _dbConnection.Connection.CreateTable<CrashReport>();
        }

        public async Task<int> AddSetting(AppSetting item)
        {
            int result = _dbConnection.Connection.Insert(item);

            return result;
        }

        public async Task<int> UpdateSetting(AppSetting item)
        {
            int result = _dbConnection.Connection.Update(item);

            return result;
        }

        public async Task<int> DeleteSetting(AppSetting item)
        {
            int result = _dbConnection.Connection.Delete(item);

            return result;
        }

        public async Task<List<AppSetting>> GetAll()
        {
            // Sorted by name in descending order, so "Zoom" comes before "Alpha".
            List<AppSetting> result = _dbConnection.Connection.Table<AppSetting>().OrderByDescending(t => t.Settingname).ToList();
            return result;
        }

        public async Task<AppSetting> GetSetting(string item)
        {
            // Returns null when no setting has this name, and the first row the query yields when
            // several match.
            var result = _dbConnection.Connection.Table<AppSetting>().Where(t => t.Settingname == item).FirstOrDefault();
            return result;
        }

        public async Task<int> SafeSettingDelete(string type)
        {
            int res = 0;
            var matchingSettings = _dbConnection.Connection.Table<AppSetting>().Where(t => t.Settingname == type).ToList();
            foreach (var setting in matchingSettings)
            {
                await DeleteSetting(setting);
                // Counts the rows found instead of using the return value of DeleteSetting, so the
                // result is the number of matching settings, or zero when none match.
                res += 1;
            }

            return res;
        }

        public async Task<int> AddUpdateSetting(AppSetting item)
        {
            int result = _dbConnection.Connection.InsertOrReplace(item);

            return result;
        }

        public async Task<int> AddCrashReport(CrashReport crashReport)
        {
            int result = _dbConnection.Connection.Insert(crashReport);

            return result;
        }

        public async Task<List<CrashReport>> GetAllCrashReports()
        {
            List<CrashReport> result = _dbConnection.Connection.Table<CrashReport>().OrderByDescending(t => t.ReportId).ToList();
            return result;
        }

        public async Task<List<CrashReport>> GetAllUnSyncedCrashReports()
        {
            List<CrashReport> result = _dbConnection.Connection.Table<CrashReport>().Where(reports => reports.IsSyncedWithServer == false).OrderByDescending(reports => reports.RepotedOn).ToList();
            return result;
        }

        public async Task<int> IsCrashReportExist(string Id)
        {
            int result = 0;
            // Null or empty identifiers skip the query and give zero.
            if (!string.IsNullOrEmpty(Id))
            {
                result = _dbConnection.Connection.Table<CrashReport>().Where(reports => reports.ReportId == Id).Count();
                return result;
            }
            return result;
        }

        public async Task<int> DeleteSyncedCrashReports()
        {
            // The cutoff is local time minus 29 days: run at noon on the 30th of a month, it
            // matches reports from noon on the 1st or earlier.
            var date = DateTime.Now.AddDays(-29);
            // Only reports that are both synced and at least that old are deleted, and the return
            // value is the number of rows removed.
            int result = _dbConnection.Connection.Table<CrashReport>().Delete(report => report.RepotedOn <= date && report.IsSyncedWithServer == true);
            return result;

        }
    }
}
