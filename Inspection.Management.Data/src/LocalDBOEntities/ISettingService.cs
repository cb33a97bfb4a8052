/*
 * Declares task-returning storage operations for app settings and crash reports, where integer
 * results are row counts.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Inspection.Management.Models;

namespace Inspection.Management.Data.LocalDBOEntities
{
    public interface ISettingService
    {
        Task<int> AddSetting(AppSetting item);
        /// <summary>
        /// Inserts the setting, or replaces a stored row that has the same primary key.
        /// </summary>
        Task<int> AddUpdateSetting(AppSetting item);
        Task<int> UpdateSetting(AppSetting item);
        Task<int> DeleteSetting(AppSetting item);
        Task<List<AppSetting>> GetAll();
        Task<AppSetting> GetSetting(string settingname);
        Task<int> SafeSettingDelete(string type);
        Task<int> AddCrashReport(CrashReport crashReport);
        Task<List<CrashReport>> GetAllCrashReports();
        Task<List<CrashReport>> GetAllUnSyncedCrashReports();
        Task<int> DeleteSyncedCrashReports();
        /// <summary>
        /// Returns how many reports have the given identifier, rather than a boolean.
        /// </summary>
        Task<int> IsCrashReportExist(string Id);
    }
}
