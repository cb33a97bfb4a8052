/*
 * Adapts the OIDC client's browser step to Xamarin by swapping the URL-encoded "code id_token" in
 * the start URL for "code", then opening a popup web view on UWP or the platform web authenticator
 * elsewhere. On the non-UWP path the returned properties are rebuilt into a query string, and
 * either path reports the callback as a successful BrowserResult.
 */
using IdentityModel.OidcClient.Browser;
using Inspection.Management.Views.DialogView;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
namespace Inspection.Management.ViewModels
{
    public class WebAuthenticatorBrowser : IBrowser
    {     
        public Dictionary<string, string> Values { get; } = new Dictionary<string, string>();
        public async Task<BrowserResult> InvokeAsync(BrowserOptions options, System.Threading.CancellationToken cancellationToken = default)
        {
           
            try
            {
                // The replacement is literal, so only the exact "code%20id_token" text changes; a
                // start URL encoding the space as "+" passes through unchanged.
                var updatedUri = options.StartUrl.Replace("code%20id_token", "code");
                if (Device.RuntimePlatform == "UWP")
                {
                    WebViewPopupPage popup = new WebViewPopupPage(updatedUri, options.EndUrl);
                    await PopupNavigation.Instance.PushAsync(popup);
                    // Whatever string the popup reports is marked Success without checking it.
                    var uwpWebResult = await popup.WaitForResultAsync();
                    var uwpresponse = new BrowserResult
                    {
                        Response = uwpWebResult,
                        ResultType = BrowserResultType.Success
                    };
                    return uwpresponse;
                }
                else
                {
                    var authResult = await WebAuthenticator.AuthenticateAsync(new Uri(updatedUri),
                    new Uri(options.EndUrl));
                    string queryresult = "";
                    bool isinitalQuery = true;
                    // The first pair gets no leading ampersand, so properties code=abc and
                    // state=xyz give "code=abc&state=xyz"; keys and values are joined without
                    // escaping.
                    foreach (var result in authResult.Properties)
                    {
                        if (isinitalQuery)
                        {
                            queryresult = queryresult + result.Key + "="+ result.Value;
                            isinitalQuery = false;
                        }
                        else
                        {
                            queryresult = queryresult + "&" + result.Key + "=" + result.Value;
                        }
                    }
                    var response = new BrowserResult
                    {
                        Response = queryresult,
                        ResultType = BrowserResultType.Success
                    };
                    return response;
                }
            }
            catch (Exception)
            {
            }
            // Reached only after an exception was swallowed, so callers get null instead of an
            // error result.
            return null;
        }
    }
}
