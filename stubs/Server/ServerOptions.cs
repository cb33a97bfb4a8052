// Server stand-in (the app's backend, which can't be had here): the command-line options (data folder, data file, ports or URLs, extra certificate host names, token lifetime).
namespace ServerStandIn;

public sealed class ServerOptions
{
    /// <summary>The ports the app composes: 31401 data, 31334 and 31338 token, 31348 document.</summary>
    public static readonly int[] DefaultPorts = { 31401, 31334, 31338, 31348 };

    public const string Usage =
        "usage: ServerStandIn [--data DIR] [--data-file FILE] [--ports P,P,...] [--urls URL;URL...] [--host NAME]... [--token-seconds N]\n" +
        "  --data DIR         folder for state, the JWT signing key and certs/ (default: $TMPDIR/inspection-server-stand-in)\n" +
        "  --data-file FILE   users, vessels, sites, roles, app versions (default: data.json beside the program)\n" +
        "  --ports LIST       HTTPS ports on localhost (127.0.0.1 and ::1) (default: 31401,31334,31338,31348)\n" +
        "  --urls LIST        listen on these https URLs instead of --ports (port 0 picks a free port)\n" +
        "  --host NAME        one more DNS name for the server certificate (repeatable, or comma-separated)\n" +
        "  --token-seconds N  lifetime of an access token (default: 3600)";

    public string DataDirectory { get; set; } = Path.Combine(Path.GetTempPath(), "inspection-server-stand-in");
    public string DataFile { get; set; } = Path.Combine(AppContext.BaseDirectory, "data.json");
    public List<int> Ports { get; set; } = new(DefaultPorts);
    public List<string> Urls { get; set; } = new();
    public List<string> ExtraHostNames { get; set; } = new();
    public int TokenLifetimeSeconds { get; set; } = 3600;
    public bool ShowHelp { get; set; }

    public string CertificateDirectory => Path.Combine(DataDirectory, "certs");

    /// <summary>Reads "--name value" and "--name=value" forms; throws ArgumentException on anything else.</summary>
    public static ServerOptions Parse(string[] args)
    {
        var options = new ServerOptions();
        for (var i = 0; i < args.Length; i++)
        {
            var arg = args[i];
            string value = null;
            var eq = arg.IndexOf('=');
            if (arg.StartsWith("--") && eq > 0)
            {
                value = arg[(eq + 1)..];
                arg = arg[..eq];
            }

            string Next()
            {
                if (value != null) return value;
                if (i + 1 >= args.Length) throw new ArgumentException($"{arg} needs a value");
                return args[++i];
            }

            switch (arg)
            {
                case "-h":
                case "--help":
                    options.ShowHelp = true;
                    break;
                case "--data":
                    options.DataDirectory = Path.GetFullPath(Next());
                    break;
                case "--data-file":
                    options.DataFile = Path.GetFullPath(Next());
                    break;
                case "--ports":
                    options.Ports = Split(Next(), ',').Select(ParsePort).ToList();
                    if (options.Ports.Count == 0) throw new ArgumentException("--ports needs at least one port");
                    break;
                case "--urls":
                    options.Urls = Split(Next(), ';', ',').ToList();
                    break;
                case "--host":
                    options.ExtraHostNames.AddRange(Split(Next(), ','));
                    break;
                case "--token-seconds":
                    if (!int.TryParse(Next(), out var seconds) || seconds <= 0)
                        throw new ArgumentException("--token-seconds needs a positive number");
                    options.TokenLifetimeSeconds = seconds;
                    break;
                default:
                    throw new ArgumentException($"unknown option {arg}");
            }
        }
        return options;
    }

    private static IEnumerable<string> Split(string text, params char[] separators) =>
        text.Split(separators, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);

    private static int ParsePort(string text) =>
        int.TryParse(text, out var port) && port > 0 && port < 65536
            ? port
            : throw new ArgumentException($"not a port: {text}");
}
