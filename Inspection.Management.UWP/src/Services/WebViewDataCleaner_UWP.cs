/*
 * Deletes stored HTTP cookies for the configured OIDC authority and for the Microsoft online login
 * host, using the cookie manager of a new HttpBaseProtocolFilter.
 */
using System;
using Windows.Web.Http.Filters;
using Windows.Web.Http.Headers;
using Inspection.Management.Model.Config;
using Inspection.Management.Services;

namespace Inspection.Management.UWP.Services
{
    public class WebViewDataCleaner_UWP : IWebViewDataCleaner
    {
        public async void ClearWebViewData()
        {
            // Any failure, such as an Authority string that is not a valid absolute URI, is caught
            // and ignored, so the method just returns.
            try
            {
                var filter = new Windows.Web.Http.Filters.HttpBaseProtocolFilter();
                foreach (Windows.Web.Http.HttpCookie cookie in filter.CookieManager.GetCookies(new Uri(OidcConfiguration.Authority)))
                {
                    filter.CookieManager.DeleteCookie(cookie);
                }

                foreach (Windows.Web.Http.HttpCookie cookie in filter.CookieManager.GetCookies(new Uri("https://login.microsoftonline.com")))
                {
                    filter.CookieManager.DeleteCookie(cookie);
                }
            }
            catch (Exception ex) { }
        }
    }
}
