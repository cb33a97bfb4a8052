/*
 * Drives the application as a separate host process through text commands to sign a vessel user
 * in, restart, log out and try a wrong password. After each step it reads the settings database in
 * the data folder to check what was stored. One ServerProcess is shared by every test in the
 * "server" collection, and its certificate bundle is handed to each host. ConfigureServer fills in
 * the server settings page and starts the connect command, but leaves the wait for its completion
 * to the caller. Setting opens a fresh SettingService on the same folder each time, so it sees
 * what the host has written to disk.
 */
using System;
using Inspection.Management.Data;
using Inspection.Management.Data.LocalDBOEntities;
using Xunit;

namespace Inspection.Management.Tests
{
    /// <summary>Tests that talk to the server stand-in, which listens on fixed ports: one at a time.</summary>
    [CollectionDefinition("server", DisableParallelization = true)]
    public class ServerCollection : ICollectionFixture<ServerProcess> { }

    [Collection("server")]
    public class VesselSignInTests
    {
        private readonly ServerProcess _server;

        /// <summary>
        /// xUnit passes in the collection's shared ServerProcess.
        /// </summary>
        public VesselSignInTests(ServerProcess server) => _server = server;

        /// <summary>
        /// Blocks on the async read and yields null when no setting of that name exists, so the
        /// asserts can test for absence.
        /// </summary>
        private static string Setting(string data, string name) =>
            new SettingService(new DbConnection(data)).GetSetting(name).Result?.SettingValue;

        internal static void ConfigureServer(HostProcess host, string user, string password)
        {
            // Choosing the vessel user path must land on the server settings page, and the assert
            // confirms that before any field is set.
            host.Send("do VesselUserClickCommand");
            host.Expect("^done: VesselUserClickCommand");
            Assert.Equal("ServerSettingPage", host.Page());
            // Each Ask waits for the host to echo the new value, so the next field is set only
            // after the previous one has been accepted.
            host.Ask("set HostUrl.Value https://localhost:31401/", "^HostUrl.Value = ");
            host.Ask("set TokenServiceApiUrl.Value https://localhost:31338/", "^TokenServiceApiUrl.Value = ");
            host.Ask("set DocumentServiceApiUrl.Value https://localhost:31348/", "^DocumentServiceApiUrl.Value = ");
            host.Ask("set Username.Value " + user, "^Username.Value = ");
            host.Ask("set Password.Value " + password, "^Password.Value = ");
            // Completion of ConnectCommand is not awaited here. The caller expects its done line
            // itself.
            host.Send("do ConnectCommand");
        }

        [Fact]
        public void A_vessel_user_signs_in_through_the_server_settings_comes_back_to_the_dashboard_logs_out_and_a_wrong_password_is_refused()
        {
            using var data = new TempFolder();
            using (var host = new HostProcess(data.Path, _server.CertificateBundle))
            {
                ConfigureServer(host, "master.aurora", "Aurora#2024");
                host.Expect("^done: ConnectCommand");
                Assert.Equal("DashboardUwpPage", host.Page());
                Assert.Equal("Lena Hartwell", host.Show("flyout:UserName"));
            }
            // With the host closed, a successful sign-in has left a non-empty vsid, and the
            // HostUrl entered on the settings page is stored as VesselServiceApiUrl.
            Assert.False(string.IsNullOrEmpty(Setting(data.Path, "vsid")));
            Assert.Equal("https://localhost:31401/", Setting(data.Path, "VesselServiceApiUrl"));

            using (var host = new HostProcess(data.Path, _server.CertificateBundle))
            {
                // A new host on the same folder starts on the dashboard without signing in again,
                // relying on the settings stored by the first run.
                Assert.Equal("DashboardUwpPage", host.Page());
                // Menu item index 5 is selected, and the echoed value must name Logout, so a
                // change in menu order fails here rather than running the wrong command.
                host.Ask("set flyout:SelectedMenu @MenuItemsSource[5]", "^flyout:SelectedMenu = .*MenuName=Logout");
                host.Send("do flyout:NavigateCommand");
                // The confirmation alert must arrive before the answer is sent, and the command
                // finishes only after yes.
                Assert.Contains("Do you really want to logout", host.Expect("^alert: "));
                host.Send("yes");
                host.Expect("^done: flyout:NavigateCommand");
                Assert.Equal("LoginPage", host.Page());
                // Logout removes the stored vsid even while the host is still running.
                Assert.Null(Setting(data.Path, "vsid"));

                host.Ask("do VesselUserClickCommand", "^done: VesselUserClickCommand");
                host.Ask("set Username.Value master.aurora", "^Username.Value = ");
                host.Ask("set Password.Value Wrong#1", "^Password.Value = ");
                host.Send("do LoginCommand");
                // The refusal alert comes before the command's done line, and the page stays on
                // login.
                Assert.Contains("The user name or password is incorrect.", host.Expect("^alert: "));
                host.Expect("^done: LoginCommand");
                Assert.Equal("LoginPage", host.Page());
            }
            // After the host exits, the failed attempt has still stored no vsid.
            Assert.Null(Setting(data.Path, "vsid"));
        }
    }
}
