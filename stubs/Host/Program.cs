// Host stand-in (a platform head, headless): the program's entry point; the one place where the app (Inspection.Management's App) is constructed.
using System;
using Prism;
using Xamarin.Forms;

namespace Inspection.Management.Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var code = HostRunner.Run(args, CreateApp);
            // The app may leave foreground threads behind; the host's life ends with its console.
            Environment.Exit(code);
            return code;
        }

        /// <summary>The app, as a platform head makes it (LoadApplication(new App(new PlatformInitializer()))).</summary>
        private static Application CreateApp(IPlatformInitializer initializer)
        {
#if HOST_WITH_APP
            return new Inspection.Management.App(initializer);
#else
            throw new InvalidOperationException(
                "The host is built without the app: build with -p:HostWithApp=true once Inspection.Management builds.");
#endif
        }
    }
}
