using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Inspection.Management.Data;
using Inspection.Management.Host;
using Inspection.Management.Models;
using Inspection.Management.Models.Entities.Dbo;
using Prism.Ioc;
using Prism.Navigation;
using Prism.Services.Dialogs;
using Prism.Navigation.Xaml;
using Prism.Unity;
using Xamarin.Forms;

namespace Inspection.Management.Tests
{
    /// <summary>
    /// Runs the app in this process as the host stand-in runs it (headless platform, platform services, one UI
    /// thread), navigates from the page shown to each page in turn and records what went wrong.
    /// </summary>
    public static class PageTour
    {
        public sealed class Stop
        {
            public Stop(string uri, string expectedPage, params (string Key, object Value)[] parameters)
            {
                Uri = uri;
                ExpectedPage = expectedPage;
                Parameters = parameters;
            }

            public string Uri { get; }
            public string ExpectedPage { get; }
            public (string Key, object Value)[] Parameters { get; }
            public override string ToString() => Uri;
        }

        /// <summary>
        /// Signs a vessel user in through the server-setting page as a user would (the server stand-in must be
        /// listening and trusted), then tours the stops; returns the problems seen, one line each: failed
        /// navigations, wrong pages, exceptions, list rows that can't be made.
        /// </summary>
        public static List<string> Run(string platform, string idiom, string dataFolder, IEnumerable<Stop> stops)
        {
            var problems = new List<string>();
            var options = HostOptions.Parse(new[] { "--platform", platform, "--idiom", idiom, "--data", dataFolder, "--settle", "150", "--timeout", "5" });
            var lines = new LineSource();
            var input = Console.In;
            Console.SetIn(lines);
            var ui = new UiThread();
            lines.Arrived = ui.Wake;
            ui.UnhandledException = e => problems.Add("unhandled: " + e);
            ui.Start(() =>
            {
              try
              {
                var (console, services) = HostRunner.StartPlatform(options, ui, lines);
                // No one answers: questions get the end of input.
                lines.Start(new StringReader(string.Empty));
                // As in a new process: the app keeps the configured server in a static.
                Inspection.Management.Model.Config.AppConfiguration.HostURL = null;
                var started = ui.Operations;
                var app = new App(new HostPlatformInitializer(services));
                app.SendStart();
                console.Settle(started);

                void Do(string path, string value = null)
                {
                    var viewModel = PageTracker.CurrentPage().BindingContext;
                    var baseline = ui.Operations;
                    if (value != null)
                        ViewModelPaths.Set(viewModel, path, value);
                    else
                        ((System.Windows.Input.ICommand)ViewModelPaths.Get(viewModel, path)).Execute(path == "VesselUserClickCommand" ? (object)true : null);
                    // Signing in may take longer than a page: give it a few rounds.
                    var settled = false;
                    for (var round = 0; round < 6 && !settled; round++)
                        settled = console.Settle(baseline);
                    if (!settled)
                        problems.Add($"{path}: still busy (operations {ui.Operations} over {baseline})");
                }
                Do("VesselUserClickCommand");
                Do("HostUrl.Value", "https://localhost:31401/");
                Do("TokenServiceApiUrl.Value", "https://localhost:31338/");
                Do("DocumentServiceApiUrl.Value", "https://localhost:31348/");
                Do("Username.Value", "master.aurora");
                Do("Password.Value", "Aurora#2024");
                Do("ConnectCommand");
                // The visit the stops name, as planning stores it in the app's database.
                var container = (IContainerProvider)typeof(PrismApplication).GetProperty("Container", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(app);
                var database = container.Resolve<IDbConnection>().Connection;
                database.InsertOrReplace(new VesVisit { VstID = "VST-TOUR" });
                // A section of its own visit for the question list, which the other stops' section lists leave out.
                database.InsertOrReplace(new Inspection.Management.Model.Entities.Dbo.VESInspectionSection { VisID = "VIS-QUESTIONS", VstId = "VST-QUESTIONS", SecId = "SEC-TOUR", PtrId = "SEC-TOUR" });
                // Errors the view models catch reach the exception service, which stores them as crash reports.
                var reported = 0;
                void Reported(string where)
                {
                    foreach (var report in database.Table<CrashReport>().Skip(reported))
                        problems.Add($"{where}: {report.LogName}: {report.Exceptions}");
                    reported = database.Table<CrashReport>().Count();
                }
                Reported("signing in");

                foreach (var stop in stops)
                {
                    var baseline = ui.Operations;
                    if (stop.Uri.StartsWith("dialog:"))
                    {
                        // A dialog is shown as the app shows it, through the dialog service, then dismissed.
                        var dialogParameters = new DialogParameters();
                        foreach (var (key, value) in stop.Parameters)
                            dialogParameters.Add(key, value);
                        container.Resolve<IDialogService>().ShowDialog(stop.Uri.Substring(7), dialogParameters,
                            result => { if (result.Exception != null) problems.Add($"{stop}: {result.Exception}"); });
                        console.Settle(baseline);
                        var host = PageTracker.CurrentPage() as DialogHostPage;
                        if (host != null)
                            problems.AddRange(RowViews.Check(host));
                        if (host?.Content?.GetType().Name != stop.ExpectedPage)
                            problems.Add($"{stop}: shows {host?.Content?.GetType().Name ?? "no dialog"}, not {stop.ExpectedPage}");
                        else
                            Application.Current.MainPage.Navigation.PopModalAsync(false);
                        console.Settle(ui.Operations);
                        Reported(stop.Uri);
                        continue;
                    }
                    var navigation = PageNavigation.GetNavigationService(PageTracker.CurrentPage());
                    // As the view models' NavigateAsync does.
                    var parameters = new NavigationParameters { { "IsForward", true } };
                    foreach (var (key, value) in stop.Parameters)
                        parameters.Add(key, value);
                    Task<INavigationResult> navigating = navigation.NavigateAsync(stop.Uri, parameters);
                    // A page may go on loading in the background; what counts is that it opened without an error.
                    console.Settle(baseline, navigating);
                    if (!navigating.IsCompleted)
                        problems.Add($"{stop}: still navigating");
                    else if (!navigating.Result.Success)
                        problems.Add($"{stop}: {navigating.Result.Exception}");
                    var current = PageTracker.CurrentPage();
                    // Each list's rows are made from its templates, as a platform renders them (the tabs of a tabbed page too).
                    if (current != null)
                        problems.AddRange(RowViews.Check(current.Parent as TabbedPage ?? current));
                    var shown = current?.GetType().Name;
                    if (shown != stop.ExpectedPage)
                        problems.Add($"{stop}: shows {shown ?? "nothing"}, not {stop.ExpectedPage}");
                    Reported(stop.Uri);
                }
                app.SendSleep();
                console.Pump();
              }
              catch (Exception e)
              {
                  problems.Add("tour stopped: " + e);
              }
            });
            ui.Thread.Join();
            Console.SetIn(input);
            return problems;
        }
    }
}
