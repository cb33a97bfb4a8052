/*
 * A popup that loads a start URL in a web view and returns, as a task, the first URL beginning
 * with the redirect URL, or null if the user closes it. Callers must call WaitForResultAsync,
 * which creates the completion source before loading the page; the navigation handler and the
 * close button then complete it and pop the popup.
 */
using System;
using System.Threading.Tasks;

using Inspection.Management.Services;

using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Inspection.Management.Views.DialogView
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class WebViewPopupPage : PopupPage
	{
		private TaskCompletionSource<string> _taskCompletionSource;
		private readonly string _startUrl;
		private readonly string _redirectUrl;

		public WebViewPopupPage (string startUrl, string redirectUrl)
		{
			InitializeComponent ();
			// Clears stored web data before the page loads, but only when a platform service is
			// registered.
			DependencyService.Get<IWebViewDataCleaner> ()?.ClearWebViewData ();
			_startUrl = startUrl;
			_redirectUrl = redirectUrl;
		}

		public Task<string> WaitForResultAsync()
		{
			// Each call replaces the source, so a task returned by an earlier call is never
			// completed.
			_taskCompletionSource = new TaskCompletionSource<string> ();
			AuthWebView.Source = _startUrl;
			return _taskCompletionSource.Task;
		}

		private async void Close_Clicked (object sender, EventArgs e)
		{
			// TrySetResult means a result set earlier is kept and no exception is thrown.
			_taskCompletionSource?.TrySetResult (null);
			await PopupNavigation.Instance.PopAsync ();
		}

		private async void AuthWebView_Navigating (object sender, WebNavigatingEventArgs e)
		{
			// This is a case-insensitive prefix match, and cancelling stops the web view from
			// loading the redirect target.
			if (e.Url.StartsWith (_redirectUrl, StringComparison.OrdinalIgnoreCase)) {
				e.Cancel = true;
				var url = e.Url;
				_taskCompletionSource?.TrySetResult(url);
				await PopupNavigation.Instance.PopAsync ();
			}
		}
	}
}
