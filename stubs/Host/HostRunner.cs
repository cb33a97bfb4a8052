// Host stand-in (a platform head, headless): the start sequence: options, standard input, the UI thread, the platform, the services, the app, then the console.
using System;
using System.Text;
using Prism;
using Xamarin.Forms;

namespace Inspection.Management.Host
{
    public static class HostRunner
    {
        /// <summary>
        /// Starts the host and runs <paramref name="createApp"/> (the app's construction) on the UI thread once the
        /// platform is in place; returns the exit code (0 after quit or the end of input, 1 when the app could not
        /// start, 2 for bad options).
        /// </summary>
        /// <summary>On the UI thread, before the app: the console, the headless platform and the platform services.</summary>
        public static (CommandConsole Console, HostServices Services) StartPlatform(HostOptions options, UiThread ui, LineSource lines)
        {
            var console = new CommandConsole(ui, lines, options);
            var services = new HostServices(options, lines);
            HeadlessPlatform.Init(options, ui, lines, services.Folders.Properties, console.RequestQuit);
            services.RegisterDependencies();
            return (console, services);
        }

        public static int Run(string[] args, Func<IPlatformInitializer, Application> createApp)
        {
            HostOptions options;
            try
            {
                options = HostOptions.Parse(args ?? Array.Empty<string>());
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is OverflowException)
            {
                Console.Error.WriteLine(e.Message);
                return 2;
            }

            Console.OutputEncoding = new UTF8Encoding(false);
            var input = Console.In;
            var lines = new LineSource();
            Console.SetIn(lines);
            var ui = new UiThread();
            lines.Arrived = ui.Wake;
            ui.UnhandledException = e =>
            {
                HostConsole.Say("unhandled: " + CommandConsole.Describe(e));
                HostConsole.Log(e.ToString());
            };
            AppDomain.CurrentDomain.UnhandledException += (sender, e) => HostConsole.Log("fatal: " + e.ExceptionObject);

            var exitCode = 0;
            ui.Start(() =>
            {
                try
                {
                    var (console, services) = StartPlatform(options, ui, lines);
                    lines.Start(input);

                    var baseline = ui.Operations;
                    Application app;
                    try
                    {
                        app = createApp(new HostPlatformInitializer(services));
                        if (app == null)
                            throw new InvalidOperationException("No application was made.");
                        if (Application.Current != app)
                            Application.Current = app;
                        PageTracker.Follow(app);
                        app.SendStart();
                    }
                    catch (Exception e)
                    {
                        HostConsole.Say("error: the app could not start: " + CommandConsole.Describe(e));
                        HostConsole.Log(e.ToString());
                        exitCode = 1;
                        return;
                    }
                    if (!console.Settle(baseline))
                        HostConsole.Log($"The app was still busy {options.TimeoutSeconds}s after it started.");
                    HostConsole.Say("ready");
                    console.Run();
                    app.SendSleep();
                    console.Pump();
                }
                catch (Exception e)
                {
                    HostConsole.Say("error: the host failed: " + CommandConsole.Describe(e));
                    HostConsole.Log(e.ToString());
                    exitCode = 1;
                }
            });
            ui.Thread.Join();
            Console.Out.Flush();
            return exitCode;
        }
    }
}
