/*
 * Checks that a first start shows the login page and that choosing vessel user without a
 * configured server leads to the server settings page.
 */
using Xunit;

namespace Inspection.Management.Tests
{
    public class StartTests
    {
        [Fact]
        public void A_first_start_opens_the_login_page_and_a_vessel_user_without_a_server_is_sent_to_the_server_settings()
        {
            using var data = new TempFolder();
            using var host = new HostProcess(data.Path);
            Assert.Equal("LoginPage", host.Page());

            // No server is configured, so the app asks for one.
            host.Send("do VesselUserClickCommand");
            Assert.Contains("Configure Server", host.Expect("^alert: "));
            host.Expect("^done: VesselUserClickCommand");

            Assert.Equal("ServerSettingPage", host.Page());
        }
    }
}
