/*
 * Builds one OidcClient from OidcConfiguration for an authorization-code login through a
 * WebAuthenticatorBrowser, and later trades a refresh token for new tokens. Each call catches any
 * exception, writes its message to the console and returns null, so callers must check for null as
 * well as the result's own error state.
 */
using IdentityModel.OidcClient;
using IdentityModel.OidcClient.Browser;
using IdentityModel.OidcClient.Results;
using Inspection.Management.Model.Config;
using System;
using System.Threading.Tasks;

namespace Inspection.Management.ViewModels
{
    public class OidcAuthenticationService
    {
        private readonly OidcClient _oidcClient;

        public OidcAuthenticationService()
        {
            // The offline_access scope asks the provider for a refresh token, which
            // RefreshTokenAsync needs; these options stay fixed for the service's lifetime.
            var options = new OidcClientOptions
            {
                Authority = OidcConfiguration.Authority,
                ClientId = OidcConfiguration.ClientId,
                RedirectUri = OidcConfiguration.RedirectUri,
                Scope = "openid profile email offline_access",
                ResponseMode = OidcClientOptions.AuthorizeResponseMode.Redirect,
                Browser = new WebAuthenticatorBrowser(),
                Flow = OidcClientOptions.AuthenticationFlow.AuthorizationCode
            };

            _oidcClient = new OidcClient(options);
        }

        public async Task<LoginResult> LoginAsync()
        {
            try
            {
                // **START LOGINU W BROWSERZE**
                return await _oidcClient.LoginAsync();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Login failed: " + ex.Message);
                return null;
            }
        }

        public async Task<RefreshTokenResult> RefreshTokenAsync(string refreshToken)
        {
            try
            {
                // The refresh token passed in is handed unchanged to the client, which contacts
                // the provider for fresh tokens.
                return await _oidcClient.RefreshTokenAsync(refreshToken);
            }
            catch (System.Exception ex)
            {
                Console.WriteLine("Login failed: " + ex.Message);
                return null;
            }
        }
    }
}
