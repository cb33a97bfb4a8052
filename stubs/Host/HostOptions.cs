// Host stand-in (a platform head, headless): the command-line options --platform, --idiom, --data, --app-version (and the console's --settle / --timeout).
using System;
using System.Globalization;
using System.IO;

namespace Inspection.Management.Host
{
    /// <summary>What the host plays and where it keeps the app's files.</summary>
    public sealed class HostOptions
    {
        /// <summary>Xamarin.Forms' name of the platform played: "UWP", "Android" or "iOS".</summary>
        public string Platform { get; private set; } = "UWP";

        /// <summary>"Desktop", "Phone" or "Tablet".</summary>
        public string Idiom { get; private set; }

        /// <summary>The app's data folder (absolute): its database, saved files, transfer folder.</summary>
        public string DataDirectory { get; private set; }

        /// <summary>The app's version as the head reports it (its package's version); null keeps Essentials' 1.0.0.</summary>
        public string AppVersion { get; private set; }

        /// <summary>How long (ms) the UI thread must stay quiet before a command counts as done.</summary>
        public int SettleMilliseconds { get; private set; } = 300;

        /// <summary>How long (s) a command may keep the app busy before the console answers anyway.</summary>
        public int TimeoutSeconds { get; private set; } = 60;

        public const string Usage =
            "usage: InspectionManagement.Host [--platform UWP|Android|iOS] [--idiom Desktop|Phone|Tablet] [--data DIR] [--app-version X.Y.Z] [--settle MS] [--timeout S]";

        public static HostOptions Parse(string[] args)
        {
            var options = new HostOptions();
            string data = null;
            for (var i = 0; i < args.Length; i++)
            {
                var arg = args[i];
                string value = null;
                var eq = arg.IndexOf('=');
                if (arg.StartsWith("--", StringComparison.Ordinal) && eq > 0)
                {
                    value = arg.Substring(eq + 1);
                    arg = arg.Substring(0, eq);
                }
                string Next()
                {
                    if (value != null)
                        return value;
                    if (i + 1 >= args.Length)
                        throw new ArgumentException($"{arg} needs a value. {Usage}");
                    return args[++i];
                }
                switch (arg.ToLowerInvariant())
                {
                    case "--platform":
                        options.Platform = PlatformName(Next());
                        break;
                    case "--idiom":
                        options.Idiom = IdiomName(Next());
                        break;
                    case "--data":
                        data = Next();
                        break;
                    case "--app-version":
                        options.AppVersion = Version.Parse(Next()).ToString();
                        break;
                    case "--settle":
                        options.SettleMilliseconds = Math.Max(0, int.Parse(Next(), CultureInfo.InvariantCulture));
                        break;
                    case "--timeout":
                        options.TimeoutSeconds = Math.Max(1, int.Parse(Next(), CultureInfo.InvariantCulture));
                        break;
                    case "--help":
                    case "-h":
                        throw new ArgumentException(Usage);
                    default:
                        throw new ArgumentException($"Unknown option '{args[i]}'. {Usage}");
                }
            }
            if (options.Idiom == null)
                options.Idiom = options.Platform == "UWP" ? "Desktop" : "Phone";
            options.DataDirectory = Path.GetFullPath(string.IsNullOrWhiteSpace(data) ? "data" : data);
            return options;
        }

        private static string PlatformName(string text)
        {
            switch ((text ?? string.Empty).Trim().ToLowerInvariant())
            {
                case "uwp":
                case "windows":
                    return "UWP";
                case "android":
                    return "Android";
                case "ios":
                    return "iOS";
                default:
                    throw new ArgumentException($"Unknown platform '{text}': UWP, Android or iOS.");
            }
        }

        private static string IdiomName(string text)
        {
            switch ((text ?? string.Empty).Trim().ToLowerInvariant())
            {
                case "desktop":
                    return "Desktop";
                case "phone":
                    return "Phone";
                case "tablet":
                    return "Tablet";
                default:
                    throw new ArgumentException($"Unknown idiom '{text}': Desktop, Phone or Tablet.");
            }
        }
    }
}
