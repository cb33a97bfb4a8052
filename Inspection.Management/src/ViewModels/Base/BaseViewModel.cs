/*
 * Shared base for the app's Prism view models: it holds the injected services, runs one-time
 * initialization and flag-driven refreshes from the navigation callbacks, and wraps service calls
 * with a connectivity check, busy tracking, session renewal and error reporting. NavigateAsync
 * tags every forward navigation with IsForward, and OnNavigatedFrom adds AllowCascadingRefresh
 * only when that tag is absent, so a refresh cascades on other moves such as going back, and a
 * page that called ListenForRefresh(true) refreshes on receiving it. A static semaphore shared by
 * all instances serializes token renewal for office users. One cancellation token source per
 * instance is created on demand, cancelled by Destroy and recreated after cancellation.
 */
using System;
using System.Threading.Tasks;
using System.Threading;

using Prism.Mvvm;
using Prism.Navigation;
using Prism.Commands;

using Inspection.Management.Services;
using Inspection.Management.Services.Helpers.CustomExceptions;
using Inspection.Management.Services.DependencyService;
using Acr.UserDialogs;
using Inspection.Management.Model.Config;
using Inspection.Management.Common;
using Inspection.Management.Models;
using Xamarin.Forms;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using IdentityModel.OidcClient;

namespace Inspection.Management.ViewModels.Base
{
    public class BaseViewModel : BindableBase, INavigationAware, IDestructible
    {

        #region Actions

        public Action OnInitializeCompleted;
        public Action RaiseRefreshView;
        /// <summary>
        /// Static, so one gate with a single slot is shared by every view model; InvokeWebCallAsync
        /// uses it so only one office-user token renewal runs at a time.
        /// </summary>
        private static SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);

        #endregion

        #region Fields

        /// <summary>
        /// Taken from the static DrawerConfig when the instance is built; the property setter can
        /// replace it per instance.
        /// </summary>
        IDrawerService _DrawerViewModel = DrawerConfig.DrawerViewModel;
        readonly OidcAuthenticationService _authService = new OidcAuthenticationService();
        /// <summary>
        /// Set through ListenForRefresh; when true, an incoming AllowCascadingRefresh parameter
        /// turns on ShouldRefresh in OnNavigatedTo.
        /// </summary>
        bool _ListenCascadingRefresh;
        DelegateCommand _RefreshCommand;
        DelegateCommand _LogoutCommand;
        bool _IsBusy;
        string _Title;
        bool _IsRefreshing;
        bool _IsInitialized;
        bool _ShouldRefresh;
        bool _InitializeToolbarItems;
        bool _RefreshToolBarItems;
        /// <summary>
        /// Created lazily by GetCurrentCancellationToken, then cancelled and disposed by
        /// ReleaseCurrentCancelationToken; the disposed instance stays here, and its
        /// IsCancellationRequested being true is what makes the next request build a fresh one.
        /// </summary>
        private CancellationTokenSource _CancelationTokenSource;
        /// <summary>
        /// True only after this instance cancelled its own token; the TaskCanceledException handler
        /// uses it to tell a deliberate cancellation from a timeout.
        /// </summary>
        private bool _IsTaskCancelled;
        bool _IsAutoRefreshingRequired;
        private OidcClient _client;

        #endregion

        #region Properties
        public IDrawerService DrawerViewModel
        {
            get => _DrawerViewModel;
            set => SetProperty(ref _DrawerViewModel, value);
        }

        public bool IsIPad
        {
            // True only on iOS tablets; Android tablets give false.
            get => Device.RuntimePlatform == Device.iOS && Device.Idiom == TargetIdiom.Tablet;
        }

        /// <summary>
        /// When true, OnNavigatedFrom passes AllowCascadingRefresh on, and a page receiving it in
        /// OnNavigatedTo sets this too, so the flag spreads page by page.
        /// </summary>
        public bool AllowCascadingRefresh { get; set; }
        public bool InitializeToolbarItems
        {
            get => _InitializeToolbarItems;
            set => SetProperty(ref _InitializeToolbarItems, value);
        }

        public string Title
        {
            get => _Title;
            set => SetProperty(ref _Title, value);
        }

        public bool IsBusy
        {
            get => _IsBusy;
            set
            {
                SetProperty(ref _IsBusy, value);
            }
        }

        public bool IsRefreshing
        {
            get => _IsRefreshing;
            set => SetProperty(ref _IsRefreshing, value);
        }

        public bool IsAutoRefreshingRequired
        {
            get => _IsAutoRefreshingRequired;
            set => SetProperty(ref _IsAutoRefreshingRequired, value);
        }

        public bool IsInitialized
        {
            get => _IsInitialized;
            set
            {
                // SetProperty returns true only on a change, so OnInitializeCompleted fires once
                // per transition (also from true to false), not on each assignment; Refresh
                // reassigning true does not fire it again.
                if (SetProperty(ref _IsInitialized, value))
                {
                    OnInitializeCompleted?.Invoke();
                }
            }
        }

        public bool ShouldRefresh
        {
            get => _ShouldRefresh;
            set => SetProperty(ref _ShouldRefresh, value);
        }
        public bool RefreshToolBarItems
        {
            get => _RefreshToolBarItems;
            set => SetProperty(ref _RefreshToolBarItems, value);
        }
        #endregion

        #region Commands

        public DelegateCommand LogoutCommand =>
            _LogoutCommand ?? (_LogoutCommand = new DelegateCommand(async () =>
            {
                if (AppConfiguration.IsOfficeUser && DeviceInfo.Platform != DevicePlatform.UWP)
                {
                    await LogoutOmni();
                }
                else
                {
                    DependencyService.Get<IWebViewDataCleaner>()?.ClearWebViewData();
                    await SecurityService.EndSession();
                    await NavigateAsync($"app:///NavigationPage/{PageLibrary.LoginPage}");
                }
            }));

        /// <summary>
        /// Builds the OIDC end-session URL from the configured authority, the escaped post-logout
        /// redirect URI and the current ID token as hint, opens it in the system browser, then ends
        /// the local session and resets to the login page. Any failure, including one from the
        /// browser, skips the remaining steps and is only written to the console.
        /// </summary>
        public async Task LogoutOmni()
        {
            try
            {
                string idToken = await SecurityService.GetTokenID();
                string postLogoutRedirectUri = OidcConfiguration.PostLogoutRedirectUri;
                string logoutUrl = OidcConfiguration.Authority + "/connect/endsession?post_logout_redirect_uri=" +
                                   Uri.EscapeDataString(postLogoutRedirectUri) + "&id_token_hint=" + idToken;

                if (!string.IsNullOrEmpty(logoutUrl))
                {
                    await Browser.OpenAsync(logoutUrl, BrowserLaunchMode.SystemPreferred);
                }

                await SecurityService.EndSession();
                await NavigateAsync($"app:///NavigationPage/{PageLibrary.LoginPage}");
            }
            catch (Exception ex)
            {
                Console.WriteLine($"Logout Error: {ex.Message}");
            }
        }

        /// <summary>
        /// Executes only while not busy, per CanRefresh; executing runs Refresh.
        /// </summary>
        public DelegateCommand RefreshCommand =>
            _RefreshCommand ?? (_RefreshCommand = new DelegateCommand(async () =>
            {
                await Refresh();
            }, () =>
            {
                return CanRefresh();
            }));

        #endregion

        #region Constructors

        public BaseViewModel(ISecurityService securityService,
                             INavigationService navigationService,
                             IExceptionService exceptionService,
                             IConnectivityService connectivityService,
                             string title = null, Action onInitiaizeCompleted = null)
        {
            OnInitializeCompleted = onInitiaizeCompleted;
            Title = title;
            NavigationService = navigationService;

            SecurityService = securityService;
            ConnectivityService = connectivityService;
            ExceptionService = exceptionService;
        }
        #endregion

        #region Protected Properties   

        protected INavigationService NavigationService { get; private set; }
        /// <summary>
        /// Set on each OnNavigatingTo and OnNavigatedTo, holding the latest parameters for derived
        /// classes.
        /// </summary>
        protected INavigationParameters NavigationParameters { get; private set; }
        protected IConnectivityService ConnectivityService { get; private set; }
        protected IExceptionService ExceptionService { get; private set; }
        protected ISecurityService SecurityService { get; private set; }

        #endregion

        #region Public Objects
        public List<UserRole> UserRoles { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Starts a new token source and clears _IsTaskCancelled, so a later TaskCanceledException
        /// counts as a timeout unless this new token is cancelled too.
        /// </summary>
        private CancellationToken CreateCurrentCancelationToken()
        {
            _IsTaskCancelled = false;
            _CancelationTokenSource = new CancellationTokenSource();
            _CancelationTokenSource.Token.ThrowIfCancellationRequested();
            return _CancelationTokenSource.Token;
        }

        /// <summary>
        /// Adds the flag only when this page allows cascading; otherwise the parameters are left
        /// unchanged.
        /// </summary>
        private void SetAllowCascadingRefresh(INavigationParameters parameters)
        {
            if (AllowCascadingRefresh)
            {
                parameters.Add(NavigationParams.AllowCascadingRefresh, true);
            }
        }

        #endregion

        #region Virtual Routine

        public virtual bool CanRefresh()
        {
            return !IsBusy;
        }

        /// <summary>
        /// The default only marks the instance initialized, on a thread-pool thread, so
        /// OnInitializeCompleted runs there too; overrides decide whether and when to set
        /// IsInitialized.
        /// </summary>
        public virtual async Task Initialize()
        {
            await Task.Run(() => IsInitialized = true);
        }

        public virtual async Task AutoRefresh()
        {

        }

        public virtual async Task InitializeAfterLoad()
        {

        }

        /// <summary>
        /// Sets IsRefreshing and reruns Initialize; within this class only Destroy sets
        /// IsRefreshing back to false.
        /// </summary>
        public virtual async Task Refresh()
        {
            await Task.Run(() => IsRefreshing = true);
            await Initialize();
        }
        #endregion

        #region Actions
        /// <summary>
        /// Decides whether the page being left passes AllowCascadingRefresh on. Parameters carrying
        /// IsForward come from NavigateAsync and are skipped, so cascading happens only on other
        /// navigations; null or empty parameters also count as non-forward.
        /// </summary>
        public virtual void OnNavigatedFrom(INavigationParameters parameters)
        {
            try
            {
                var setCascadingRefresh = false;
                if (parameters != null && parameters.Any())
                {
                    if (!parameters.ContainsKey(NavigationParams.IsForward))
                    {
                        setCascadingRefresh = true;
                    }
                }
                else
                {
                    if (parameters == null)
                        parameters = new NavigationParameters();

                    setCascadingRefresh = true;
                }

                if (setCascadingRefresh)
                    SetAllowCascadingRefresh(parameters);

            }
            catch (Exception ex)
            {
                ExceptionService.Error(GetType().Name, ex, true, null);
            }
        }

        /// <summary>
        /// NOTE: this function is esential to be called as base.OnNavigatedTo(parameters) from your viewmodels so save the navigationparameters to pass to child pages.
        /// </summary>       
        public virtual async void OnNavigatedTo(INavigationParameters parameters)
        {
            try
            {
                NavigationParameters = parameters;

                // Initialization happens once; later arrivals skip it and rely on AutoRefresh or
                // ShouldRefresh instead.
                if (!IsInitialized)
                {
                    await Initialize();
                }

                if (IsAutoRefreshingRequired)
                {
                    await AutoRefresh();
                }

                if (parameters != null && parameters.Any())
                {
                    if (parameters.ContainsKey(NavigationParams.ShouldRefresh))
                    {
                        // When the key is absent, ShouldRefresh keeps whatever value it already
                        // had.
                        ShouldRefresh = parameters.GetValue<bool>(NavigationParams.ShouldRefresh);
                    }
                    if (parameters.ContainsKey(NavigationParams.AllowCascadingRefresh))
                    {
                        var allow = parameters.GetValue<bool>(NavigationParams.AllowCascadingRefresh);
                        if (allow)
                        {
                            AllowCascadingRefresh = true;

                            // Only pages that called ListenForRefresh(true) refresh; the others
                            // just carry the cascade on.
                            if (_ListenCascadingRefresh)
                                ShouldRefresh = true;
                        }
                    }

                    // Toolbar initialization is considered only when no refresh is pending. With
                    // the key present the flag can only switch from false to true; without it the
                    // flag is forced true. Null or empty parameters leave it untouched.
                    if (!ShouldRefresh)
                    {
                        if (parameters.ContainsKey(NavigationParams.InitializeToolbarItems))
                        {
                            if (!InitializeToolbarItems)
                                InitializeToolbarItems = parameters.GetValue<bool>(NavigationParams.InitializeToolbarItems);
                        }
                        else
                            InitializeToolbarItems = true;
                    }
                }

                // Runs after the toolbar decision, so a refresh leaves InitializeToolbarItems as
                // it was and raises RefreshToolBarItems instead.
                if (ShouldRefresh)
                {
                    await Refresh();
                    RefreshToolBarItems = true;
                }
            }
            catch (Exception ex)
            {
                ExceptionService.Error(GetType().Name, ex, true, null);
            }
        }

        /// <summary>
        /// Also initializes here; because both this and OnNavigatedTo check IsInitialized, the
        /// default Initialize runs only once the flag is set.
        /// </summary>
        public virtual async void OnNavigatingTo(INavigationParameters parameters)
        {
            NavigationParameters = parameters;
            if (!IsInitialized)
            {
                await Initialize();
            }
        }

        #endregion

        #region Navigation and Temporal Navigation
        /// <summary>
        /// Always adds IsForward = true, creating parameters when none are given, which
        /// OnNavigatedFrom reads to avoid cascading a refresh on forward moves. A caller's
        /// parameters object is modified in place.
        /// </summary>
        public Task<INavigationResult> NavigateAsync(string pageName, INavigationParameters parameters = null, bool? useModalNavigation = default, bool animated = true)
        {
            if (parameters == null)
            {
                parameters = new NavigationParameters();
            }
            parameters.Add(NavigationParams.IsForward, true);

            return NavigationService.NavigateAsync(pageName, parameters, useModalNavigation, animated);
        }
        public async Task NavigateBack()
        {
            await NavigationService.GoBackAsync();
        }

        //This is to be used when there is a requirement to send some parameters while navigating back
        public async Task NavigateBack(INavigationParameters parameter)
        {
            await NavigationService.GoBackAsync(parameter);
        }
        #endregion

        #region Refreshing Strategy

        public void ListenForRefresh(bool ListenCascadingRefresh)
        {
            _ListenCascadingRefresh = ListenCascadingRefresh;
        }

        #endregion

        #region Destruction and Token Handling  

        /// <summary>
        /// Clears the busy and refreshing flags and cancels any outstanding token, which sets
        /// _IsTaskCancelled so the resulting TaskCanceledException is not reported as a timeout.
        /// </summary>
        public virtual void Destroy()
        {
            IsBusy = false;
            IsRefreshing = false;

            if (_CancelationTokenSource != null)
            {
                ReleaseCurrentCancelationToken();
            }
        }

        #endregion

        #region Web Calls

        /// <summary>
        /// Runs method and hands its value to result. When offline it shows a toast and returns
        /// without touching IsBusy. The busy flag is set and cleared only when resetBusyIndicator
        /// is true and leaveBusyFlagAlone is false. A SecurityException triggers one session
        /// renewal and one retry; other failures go to ExceptionService and errorCallback and are
        /// not rethrown.
        /// </summary>
        protected async Task InvokeWebCallAsync<T>(Func<Task<T>> method,
                                                   Action<T> result,
                                                   Action<Exception> errorCallback = null,
                                                   bool refreshExpireSession = true,
                                                   bool resetBusyIndicator = true,
                                                   bool leaveBusyFlagAlone = false,
                                                   bool showErrorDialog = true)

        {
            if (method is null)
            {
                throw new ArgumentNullException(nameof(method));
            }

            if (result is null)
            {
                throw new ArgumentNullException(nameof(result));
            }

            if (!CommonFunctions.IsInternetAvailable())
            {
                UserDialogs.Instance.Toast(StringResources.No_Connectivity_Message);
                return;
            }

            try
            {
                if (!leaveBusyFlagAlone & resetBusyIndicator) IsBusy = true;
                var res = await method?.Invoke();
                result.Invoke(res);
            }
            catch (SecurityException)
            {
                // With refreshExpireSession false the SecurityException is swallowed: nothing is
                // reported and errorCallback is not called.
                if (refreshExpireSession)
                {
                    try
                    {
                        LoginResponse response;
                        if (AppConfiguration.IsOfficeUser)
                        {
                            // Each caller raises the flag before waiting, and a completed renewal
                            // clears it. A caller that gets the gate and finds the flag cleared
                            // treats the renewal as done by another caller and retries without
                            // renewing again.
                            AppConfiguration.IsRefreshingToken = true;
                            await _semaphore?.WaitAsync();
                            if (!AppConfiguration.IsRefreshingToken)
                            {
                                _semaphore?.Release();
                                var _res = await method?.Invoke();
                                result.Invoke(_res);
                                if (!leaveBusyFlagAlone & resetBusyIndicator) IsBusy = false;
                                return;
                            }
                            response = await AuthenticateRefreshTokenUser(AppConfiguration.RefreshToken);
                        }
                        else
                        {
                            // Non-office users are renewed by signing in again with the stored
                            // user name and password, without the gate.
                            response = await SecurityService.CreateSession(AppConfiguration.UserName, AppConfiguration.Password, AppConfiguration.IsOfficeUser, GetCurrentCancellationToken());
                        }
                        // A response without an access token counts as a failed renewal.
                        if (response != null && !string.IsNullOrWhiteSpace(response.AccessToken))
                        {
                            // The new token is stored in SecurityService and persisted, and the
                            // refresh token is kept in AppConfiguration for the next renewal;
                            // roles are reloaded before the original call is retried once.
                            SecurityService.Token = response.AccessToken;
                            await SecurityService.SaveSessionToken(response);
                            await SecurityService.SaveRefreshToken(response);
                            AppConfiguration.RefreshToken = response.RefreshToken;
                            await SecurityService.GetUserRoles(GetCurrentCancellationToken());
                            AppConfiguration.IsRefreshingToken = false;
                            // Only the office path waited on the gate, so only it releases it.
                            if (AppConfiguration.IsOfficeUser) _semaphore?.Release();
                            // If this retry throws, it lands in the catch below and logs the user
                            // out.
                            var _res = await method?.Invoke();
                            result.Invoke(_res);
                        }
                        else
                        {
                            // Failed renewal: logout is started without being awaited, the popup
                            // flag is cleared before the session-expired error is reported, and
                            // the login page is pushed on the main thread.
                            LogoutCommand.Execute();
                            AppConfiguration.IsExceptionAlertPopupOpen = false;
                            ExceptionService.Error("TokenRefreshFailed", new Exception("Session Expired"), false, "Session expired, please login again", "");
                            try
                            {
                                Device.BeginInvokeOnMainThread(async () =>
                                {
                                    await NavigateAsync($"{"/" + "NavigationPage"}/{PageLibrary.LoginPage}");
                                });

                            }
                            catch (Exception e)
                            {
                                //Suppress
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception during renewal or the retry is handled the same way as a
                        // failed renewal.
                        LogoutCommand.Execute();
                        AppConfiguration.IsExceptionAlertPopupOpen = false;
                        ExceptionService.Error("TokenRefreshFailed", ex, false, "Session expired, please login again", "");

                        try
                        {
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                await NavigateAsync($"{"/" + "NavigationPage"}/{PageLibrary.LoginPage}");
                            });

                        }
                        catch (Exception e)
                        {
                            //Suppress
                        }
                    }
                }
            }
            catch (OAuthException oAuthException)
            {

                ExceptionService.Error(GetType().Name, oAuthException, !showErrorDialog, null);
                errorCallback?.Invoke(oAuthException);
            }
            catch (TaskCanceledException taskCancelledException)
            {

                // This handler must precede the OperationCanceledException one, since
                // TaskCanceledException derives from it. A cancellation not made through
                // ReleaseCurrentCancelationToken counts as a timeout: the source name gets a
                // suffix, the time-out message is passed, and the third argument is false, as
                // other handlers pass when showErrorDialog is true.
                bool IsTimeOutException = false;
                if (!_IsTaskCancelled)
                {
                    IsTimeOutException = true;
                }

                ExceptionService.Error(GetType().Name + (IsTimeOutException ? " - Time Out Exception" : ""), taskCancelledException, !IsTimeOutException, StringResources.Connection_TimeOut_Message);

                errorCallback?.Invoke(taskCancelledException);
            }
            catch (OperationCanceledException operationCancelledException)
            {
                // When the token was actually cancelled, the third argument becomes true, as if
                // showErrorDialog were false.
                if (operationCancelledException?.CancellationToken != null && operationCancelledException.CancellationToken.IsCancellationRequested)
                {
                    showErrorDialog = false;
                }

                ExceptionService.Error(GetType().Name, operationCancelledException, !showErrorDialog, null);

                errorCallback?.Invoke(operationCancelledException);
            }
            catch (Exception exception)
            {

                ExceptionService.Error(GetType().Name, exception, !showErrorDialog, null);

                errorCallback?.Invoke(exception);
            }

            // Not reached from the no-connectivity return or from the retry at the semaphore gate,
            // since both return early; the retry resets the busy flag itself.
            if (!leaveBusyFlagAlone & resetBusyIndicator) IsBusy = false;
        }



        /// <summary>
        /// Renews the tokens through the OIDC service, copies them into a LoginResponse and sets
        /// SecurityService.Token. Returns null when the service returns null, which the caller
        /// treats as a failed renewal and logs out.
        /// </summary>
        private async Task<LoginResponse> AuthenticateRefreshTokenUser(string refreshToken)
        {
            var result = await _authService.RefreshTokenAsync(refreshToken);
            if (result != null)
            {
                LoginResponse response = new LoginResponse();
                response.AccessToken = result.AccessToken;
                response.RefreshToken = result.RefreshToken;
                response.Expires = result.ExpiresIn;
                response.IdentityToken = result.IdentityToken;
                SecurityService.Token = response.AccessToken;
                return response;
            }

            return null;
        }
        #endregion

        #region Helpers for Token Cancellation

        /// <summary>
        /// Does nothing when there is no source or it is already cancelled, so a second call cannot
        /// dispose twice. Otherwise it cancels, records the cancellation in _IsTaskCancelled and
        /// disposes the source; any error is reported without rethrowing.
        /// </summary>
        protected void ReleaseCurrentCancelationToken()
        {
            if (_CancelationTokenSource == null || _CancelationTokenSource.IsCancellationRequested)
            {
                return;
            }

            try
            {
                if (_CancelationTokenSource.Token.CanBeCanceled)
                {
                    _CancelationTokenSource.Cancel(false);
                    _IsTaskCancelled = true;
                    _CancelationTokenSource.Dispose();
                }

            }
            catch (Exception exception)
            {
                ExceptionService.Error(GetType().Name, exception, true, null);
            }
        }

        /// <summary>
        /// Get Current Token from Token Source.
        /// </summary>
        /// <returns>Token.</returns>
        protected CancellationToken GetCurrentCancellationToken()
        {
            // Reuses the current token while its source is live; on first use or after a
            // cancellation it starts a new source.
            var previousTokenSource = _CancelationTokenSource;

            if (previousTokenSource == null || previousTokenSource.IsCancellationRequested)
            {
                var tokenSource = CreateCurrentCancelationToken();
                return tokenSource;
            }

            return _CancelationTokenSource.Token;
        }


        #endregion

        #region Navigation Helper
        /// <summary>
        /// Removes every page below the top that lies above the first page of the given type.
        /// Example: stack [A, B, C, D] with type B gives lastIndex 2 and numPop 3, so only index 2
        /// (C) is removed, leaving [A, B, D]. The top page is never removed. With no match,
        /// LastIndexOf(null) is -1, lastIndex is 0 and all pages below the top go. MainPage must be
        /// a NavigationPage or the cast throws.
        /// </summary>
        protected void ResetNavigationStack(Type page)
        {
            var navigation = ((NavigationPage)(Application.Current.MainPage)).Navigation;

            int numPop = navigation.NavigationStack.Count - 1;
            var pageStack = navigation.NavigationStack.ToList();

            int lastIndex = pageStack.LastIndexOf(pageStack.Where(x => x.GetType() == page).FirstOrDefault()) + 1;

            for (int index = 0; index < numPop; index++)
            {
                if (lastIndex > index)
                {
                    continue;
                }
                navigation.RemovePage(pageStack.ElementAt(index));
            }
        }

        /// <summary>
        /// Removes the page directly below the top one. The stack must hold at least two pages,
        /// since with one the index is -1 and ElementAt throws.
        /// </summary>
        protected void RemovePreviousPage()
        {
            var navigation = ((NavigationPage)(Application.Current.MainPage)).Navigation;
            var navigationCount = navigation.NavigationStack.Count - 2;
            var pageStack = navigation.NavigationStack.ToList();

            navigation.RemovePage(pageStack.ElementAt(navigationCount));
        }

        #endregion
    }
}
