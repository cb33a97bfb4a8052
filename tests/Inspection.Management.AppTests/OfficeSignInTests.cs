/*
 * Covers sign-in at the identity provider, on the desktop and on a phone. The host prints the
 * sign-in page with its form fields, and the test answers on the console. Settings stored in the
 * data folder are read after each step: the user flag, service endpoints, and access, refresh and
 * ID tokens. Further checks cover a session kept over a restart, logout clearing those settings,
 * and refusal of a cancelled sign-in or of a user without app access. A separate collection runs a
 * server with 5-second tokens, to show that an expired access token is renewed through the refresh
 * token.
 */
using Inspection.Management.Data;
using Inspection.Management.Data.LocalDBOEntities;
using Xunit;

namespace Inspection.Management.Tests
{
    /// <summary>A server whose access tokens last 5 seconds, for the tests of their renewal (the same fixed ports: one server at a time).</summary>
    public sealed class ShortTokenServer : ServerProcess
    {
        /// <summary>
        /// Passes the token lifetime option to the base server start.
        /// </summary>
        public ShortTokenServer() : base("--token-seconds", "5") { }
    }

    /// <summary>
    /// Parallel runs are turned off for this collection.
    /// </summary>
    [CollectionDefinition("short-token server", DisableParallelization = true)]
    public class ShortTokenServerCollection : ICollectionFixture<ShortTokenServer> { }

    /// <summary>Office users sign in at the identity provider: the sign-in page's form is sent on the console.</summary>
    [Collection("server")]
    public class OfficeSignInTests
    {
        private readonly ServerProcess _server;

        public OfficeSignInTests(ServerProcess server) => _server = server;

        /// <summary>
        /// Reads a stored setting through the app's SettingService, blocking on the task. A missing
        /// setting gives null.
        /// </summary>
        internal static string Setting(string data, string name) =>
            new SettingService(new DbConnection(data)).GetSetting(name).Result?.SettingValue;

        /// <summary>Runs the login command and sends the identity provider's sign-in form (an empty answer closes or leaves the browser).</summary>
        internal static void SignIn(HostProcess host, string fields)
        {
            host.Send("do LoginCommand");
            // The page must be the authorize endpoint with a username and password form. The
            // pattern accepts either a web view or a web authenticator line.
            Assert.Contains("[form: username password]", host.Expect("^web-(view|authenticator): page https://identity.example/connect/authorize"));
            host.Send(fields);
        }

        [Fact]
        public void An_office_user_signs_in_in_the_web_view_reaches_the_dashboard_keeps_the_session_over_a_restart_and_logs_out()
        {
            using var data = new TempFolder();
            // The first host is disposed before the settings are read and before a second host
            // opens the same data folder.
            using (var host = new HostProcess(data.Path, _server.CertificateBundle))
            {
                SignIn(host, "username=super.office&password=Office#2024");
                host.Expect("^done: LoginCommand");
                Assert.Equal("DashboardUwpPage", host.Page());
            }
            Assert.Equal("1", Setting(data.Path, "isofficeuser"));
            Assert.Contains("\"dataServiceEndpoint\":\"https://services.example:31401/\"", Setting(data.Path, "ConfigURLs"));
            // The access, refresh and ID tokens must all be stored and non-empty.
            Assert.All(new[] { "vsid", "rfid", "tokenId" }, name => Assert.False(string.IsNullOrEmpty(Setting(data.Path, name))));

            using (var host = new HostProcess(data.Path, _server.CertificateBundle))
            {
                // The restarted host opens straight on the dashboard, without a sign-in.
                Assert.Equal("DashboardUwpPage", host.Page());
                // The desktop menu's Logout entry is at index 5; the pattern checks its name.
                host.Ask("set flyout:SelectedMenu @MenuItemsSource[5]", "^flyout:SelectedMenu = .*MenuName=Logout");
                host.Send("do flyout:NavigateCommand");
                host.Expect("^alert: Confirm");
                host.Send("yes");
                host.Expect("^done: flyout:NavigateCommand");
                Assert.Equal("LoginPage", host.Page());
            }
            // Logout removes the tokens and the endpoint configuration.
            Assert.All(new[] { "vsid", "rfid", "tokenId", "ConfigURLs" }, name => Assert.Null(Setting(data.Path, name)));
        }

        [Fact]
        public void On_a_phone_a_cancelled_sign_in_and_a_user_without_app_access_stay_signed_out_and_logout_ends_the_session_in_the_browser()
        {
            using var data = new TempFolder();
            using var host = new HostProcess(data.Path, _server.CertificateBundle, "--platform", "Android");
            // An empty answer closes the sign-in page. The login ends with no page change and no
            // busy state left over.
            SignIn(host, "");
            host.Expect("^done: LoginCommand");
            Assert.Equal(("LoginPage", "False"), (host.Page(), host.Show("IsBusy")));

            SignIn(host, "username=clerk.office&password=Clerk#2024");
            Assert.Contains("You do not have access to this app.", host.Expect("^alert: "));
            host.Expect("^done: LoginCommand");
            Assert.Equal("LoginPage", host.Page());
            Assert.Null(Setting(data.Path, "vsid"));

            SignIn(host, "username=super.office&password=Office#2024");
            host.Expect("^done: LoginCommand");
            Assert.Equal("DashBoardAndroidPage", host.Page());
            var idToken = Setting(data.Path, "tokenId");
            // On Android the Logout entry is at index 7.
            host.Ask("set flyout:SelectedMenu @MenuItemsSource[7]", "^flyout:SelectedMenu = .*MenuName=Logout");
            host.Send("do flyout:NavigateCommand");
            host.Expect("^alert: Confirm");
            host.Send("yes");
            // Logout opens the end-session page in the system browser, with the ID token stored at
            // sign-in as the hint.
            Assert.EndsWith("&id_token_hint=" + idToken + " (SystemPreferred)", host.Expect("^open-browser: https://identity.example/connect/endsession\\?post_logout_redirect_uri=com.example.inspectionmanagement%3A%2F%2F&"));
            host.Expect("^done: flyout:NavigateCommand");
            Assert.Equal("LoginPage", host.Page());
            Assert.Null(Setting(data.Path, "vsid"));
        }
    }

    [Collection("short-token server")]
    public class OfficeTokenRenewalTests
    {
        private readonly ShortTokenServer _server;

        public OfficeTokenRenewalTests(ShortTokenServer server) => _server = server;

        [Fact]
        public void A_call_refused_for_an_expired_access_token_succeeds_through_the_refresh_token()
        {
            using var data = new TempFolder();
            using var host = new HostProcess(data.Path, _server.CertificateBundle, "--platform", "Android");
            OfficeSignInTests.SignIn(host, "username=super.office&password=Office#2024");
            host.Expect("^done: LoginCommand");
            var (access, refresh) = (OfficeSignInTests.Setting(data.Path, "vsid"), OfficeSignInTests.Setting(data.Path, "rfid"));
            // Sleeps 6 seconds, longer than the server's 5-second token lifetime, so the stored
            // access token has expired.
            System.Threading.Thread.Sleep(6000);

            host.Ask("do NavigatePlanInspectionCommand", "^done: ");
            // The vessel search needs a server call; its result proves the call succeeded after
            // the renewal.
            host.Ask("set VesselLookup.SearchText breez", "^VesselLookup.SearchText = ");
            Assert.Contains("VesselName=Sea Breeze", host.Show("VesselLookup.VesselList[0]"));
            // New access and refresh tokens are stored, showing the refresh token was used.
            Assert.NotEqual(access, OfficeSignInTests.Setting(data.Path, "vsid"));
            Assert.NotEqual(refresh, OfficeSignInTests.Setting(data.Path, "rfid"));
        }
    }
}
