// Server stand-in (the app's backend, which can't be had here): builds the web application — HTTPS listeners with its own certificate, camelCase JSON, JWT bearer validation, the state under --data and the endpoint areas.
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.DataProtection;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using ServerStandIn.Endpoints;

namespace ServerStandIn;

/// <summary>
/// Usable from a test in the same process: Create, then App.StartAsync / App.StopAsync. Every
/// endpoint answers on every port (each port stands for one of the app's services, and the app only
/// composes URLs from host + port).
/// </summary>
public sealed class StandInServer
{
    /// <summary>ServerConnectionService's DataEndPointPostFix: `{DataServiceEndpoint}api/v1/VesselAPI/`.</summary>
    public const string VesselApiPrefix = "api/v1/VesselAPI";

    public ServerOptions Options { get; private init; }
    public ServerCertificates Certificates { get; private init; }
    public ServerData Data { get; private init; }
    public WebApplication App { get; private init; }

    public static StandInServer Create(ServerOptions options)
    {
        Directory.CreateDirectory(options.DataDirectory);
        var data = ServerData.Load(options.DataFile);
        var certificates = ServerCertificates.LoadOrCreate(options.CertificateDirectory, options.ExtraHostNames);
        var tokens = TokenIssuer.LoadOrCreate(options.DataDirectory, TimeSpan.FromSeconds(options.TokenLifetimeSeconds));
        var state = ServerState.Open(options.DataDirectory, data);
        var identity = IdentityProvider.LoadOrCreate(options.DataDirectory, tokens);

        var builder = WebApplication.CreateBuilder(new WebApplicationOptions
        {
            Args = Array.Empty<string>(),
            ContentRootPath = AppContext.BaseDirectory,
            ApplicationName = typeof(StandInServer).Assembly.GetName().Name,
        });
        builder.Logging.AddFilter("Microsoft", LogLevel.Warning);
        builder.Logging.AddFilter("System", LogLevel.Warning);
        builder.Logging.AddFilter("Microsoft.AspNetCore.DataProtection", LogLevel.Error);

        builder.WebHost.ConfigureKestrel(kestrel =>
        {
            kestrel.AddServerHeader = false;
            kestrel.ConfigureHttpsDefaults(https => https.ServerCertificate = certificates.ServerCertificate);
            if (options.Urls.Count == 0)
            {
                // localhost = 127.0.0.1 and ::1 (the app's host names reach these through the hosts file).
                foreach (var port in options.Ports)
                    kestrel.ListenLocalhost(port, listen => listen.UseHttps(certificates.ServerCertificate));
                // The app's names without a port (identity.example, services.example/vsecurity/, ...) need 443,
                // which only a process allowed to bind low ports (root) may take.
                if (!options.Ports.Contains(HttpsPort) && MayBind(HttpsPort))
                    kestrel.ListenLocalhost(HttpsPort, listen => listen.UseHttps(certificates.ServerCertificate));
            }
        });
        if (options.Urls.Count > 0) builder.WebHost.UseUrls(options.Urls.ToArray());

        builder.Services.ConfigureHttpJsonOptions(json =>
        {
            json.SerializerOptions.PropertyNamingPolicy = JsonNamingPolicy.CamelCase;
            json.SerializerOptions.DictionaryKeyPolicy = JsonNamingPolicy.CamelCase;
            json.SerializerOptions.PropertyNameCaseInsensitive = true;
            json.SerializerOptions.DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull;
        });

        // Nothing here protects data, but the authentication services make a key ring at start:
        // keep it in the data folder rather than the home folder.
        builder.Services.AddDataProtection()
            .PersistKeysToFileSystem(new DirectoryInfo(Path.Combine(options.DataDirectory, "data-protection-keys")));
        builder.Services.AddSingleton(options);
        builder.Services.AddSingleton(data);
        builder.Services.AddSingleton(tokens);
        builder.Services.AddSingleton(state);
        builder.Services.AddSingleton(identity);
        builder.Services
            .AddAuthentication(JwtBearerDefaults.AuthenticationScheme)
            .AddJwtBearer(bearer =>
            {
                bearer.MapInboundClaims = false;
                bearer.TokenValidationParameters = tokens.ValidationParameters;
            });
        builder.Services.AddAuthorization();

        var app = builder.Build();
        app.UseAuthentication();
        app.UseAuthorization();

        TokenEndpoints.Map(app);
        var vesselApi = app.MapGroup(VesselApiPrefix).RequireAuthorization();
        UserContextEndpoints.Map(vesselApi);
        AppUpdateEndpoints.Map(vesselApi);
        var deviceDetails = app.MapGroup("api/DeviceDetails").RequireAuthorization();
        LookupEndpoints.Map(vesselApi, deviceDetails);
        DeviceInventoryEndpoints.Map(deviceDetails);
        PlanInspectionEndpoints.Map(vesselApi);
        TemplateEndpoints.Map(vesselApi);
        PreviousInspectionEndpoints.Map(vesselApi);
        SyncStatusEndpoints.Map(vesselApi);
        IdentityEndpoints.Map(app);
        OfficeEndpoints.Map(app, options);
        SyncEndpoints.Map(vesselApi, app);

        return new StandInServer { Options = options, Certificates = certificates, Data = data, App = app };
    }

    /// <summary>The port of https addresses without one: taken besides --ports when this process may bind it.</summary>
    public const int HttpsPort = 443;

    /// <summary>False when binding the port is not allowed (a low port for a user other than root); true otherwise, even if it is taken.</summary>
    private static bool MayBind(int port)
    {
        try
        {
            using var socket = new System.Net.Sockets.Socket(System.Net.Sockets.SocketType.Stream, System.Net.Sockets.ProtocolType.Tcp);
            socket.Bind(new System.Net.IPEndPoint(System.Net.IPAddress.Loopback, port));
            return true;
        }
        catch (System.Net.Sockets.SocketException e)
        {
            return e.SocketErrorCode != System.Net.Sockets.SocketError.AccessDenied;
        }
    }

    /// <summary>The addresses bound, after App.StartAsync (with port 0 the real ports).</summary>
    public IReadOnlyList<string> Addresses =>
        App.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()?.Addresses.ToList()
        ?? new List<string>();

    /// <summary>The one line a start script waits for.</summary>
    public string ListeningLine() =>
        $"server listening on {string.Join(" ", Addresses)} (CA: {Certificates.CaPemPath}; bundle: {Certificates.BundlePath}; data: {Options.DataDirectory})";
}
