/*
 * Checks that SettingService writes through to the database file, because a second service over a
 * fresh DbConnection sees the earlier writes. AddSetting appends a row even when the name already
 * exists, while AddUpdateSetting given a row read back replaces it. SafeSettingDelete removes
 * every row with the name and returns how many it removed, and GetSetting returns null when none
 * is left.
 */
using System.Threading.Tasks;
using Inspection.Management.Data;
using Inspection.Management.Data.LocalDBOEntities;
using Inspection.Management.Models;
using Xunit;

namespace Inspection.Management.Tests
{
    public class SettingServiceTests
    {
        [Fact]
        public async Task Settings_are_kept_in_the_database_file_and_read_back_after_a_restart()
        {
            using var data = new TempFolder();
            var first = new SettingService(new DbConnection(data.Path));
            await first.AddUpdateSetting(new AppSetting { Settingname = "HostUrl", SettingValue = "localhost" });
            await first.AddSetting(new AppSetting { Settingname = "vsid", SettingValue = "token-1" });
            // A second AddSetting with the same name adds another row, which is why two rows are
            // deleted below.
            await first.AddSetting(new AppSetting { Settingname = "vsid", SettingValue = "token-2" });

            var again = new SettingService(new DbConnection(data.Path));
            Assert.Equal("localhost", (await again.GetSetting("HostUrl")).SettingValue);
            Assert.Equal(2, await again.SafeSettingDelete("vsid"));
            Assert.Null(await again.GetSetting("vsid"));
            // The delete touches only rows with the given name.
            Assert.NotNull(await again.GetSetting("HostUrl"));
        }

        [Fact]
        public async Task An_updated_setting_replaces_the_stored_row()
        {
            using var data = new TempFolder();
            var settings = new SettingService(new DbConnection(data.Path));
            await settings.AddUpdateSetting(new AppSetting { Settingname = "DataServicePort", SettingValue = "31401" });
            var stored = await settings.GetSetting("DataServicePort");
            stored.SettingValue = "31402";
            // The row read back is changed and saved again. GetAll then holds a single row, so
            // this is an update rather than an insert.
            await settings.AddUpdateSetting(stored);

            Assert.Single(await settings.GetAll());
            Assert.Equal("31402", (await settings.GetSetting("DataServicePort")).SettingValue);
        }
    }
}
