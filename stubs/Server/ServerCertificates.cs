// Server stand-in (the app's backend, which can't be had here): makes and keeps its own CA and localhost/app-host server certificate as PEM files, plus a CA bundle for SSL_CERT_FILE.
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace ServerStandIn;

/// <summary>
/// A self-signed CA (kept, so trust set up once stays valid) and a server certificate it signs for
/// localhost, 127.0.0.1, ::1 and the fixed host names of the app's configuration. The server
/// certificate is made again when a name is missing from it, it expires within 30 days or another CA
/// signed it. Files in the folder: ca.pem, ca.key, server.pem, server.key and ca-bundle.pem (the
/// system's CAs followed by ca.pem, for SSL_CERT_FILE).
/// </summary>
public sealed class ServerCertificates
{
    /// <summary>Host names the app's code points at (AppConfiguration, InspectionServiceResource, view-model defaults).</summary>
    public static readonly string[] AppHostNames =
    {
        "localhost",
        "vessel-apis.example",
        "apis.vessel-services.example",
        "security.vessel-services.example",
        "documents.vessel-services.example",
        "group-documents.example",
        "services.example",
        "identity.example",
        "token.example",
        "docapi.example",
        "appinstaller.example",
        "uat-services.example",
        "uat-docapi.example",
        "uat-token.example",
        "uat-appinstaller.example",
        "dev-services.example",
        "dev-docapi.example",
        "dev-token.example",
        "dev-identity.example",
        "dev-appinstaller.example",
        "dev.docs.example",
        "dev.token.example",
    };

    private static readonly string[] SystemBundles =
    {
        "/etc/ssl/certs/ca-certificates.crt",
        "/etc/pki/tls/certs/ca-bundle.crt",
        "/etc/ssl/cert.pem",
    };

    private const string CaSubject = "CN=Inspection Management Server Stand-in CA, O=Server Stand-in";
    private const string ServerSubject = "CN=localhost, O=Server Stand-in";

    public string Directory { get; private init; }
    public string CaPemPath => Path.Combine(Directory, "ca.pem");
    public string CaKeyPath => Path.Combine(Directory, "ca.key");
    public string ServerPemPath => Path.Combine(Directory, "server.pem");
    public string ServerKeyPath => Path.Combine(Directory, "server.key");
    public string BundlePath => Path.Combine(Directory, "ca-bundle.pem");
    public IReadOnlyList<string> HostNames { get; private init; }
    public X509Certificate2 CaCertificate { get; private set; }
    public X509Certificate2 ServerCertificate { get; private set; }

    public static ServerCertificates LoadOrCreate(string directory, IEnumerable<string> extraHostNames)
    {
        System.IO.Directory.CreateDirectory(directory);
        var certs = new ServerCertificates
        {
            Directory = directory,
            HostNames = AppHostNames.Concat(extraHostNames ?? Enumerable.Empty<string>())
                .Select(h => h.Trim().ToLowerInvariant())
                .Where(h => h.Length > 0)
                .Distinct()
                .ToList(),
        };
        certs.CaCertificate = certs.LoadOrCreateCa();
        certs.ServerCertificate = certs.LoadOrCreateServer();
        certs.WriteBundle();
        return certs;
    }

    private X509Certificate2 LoadOrCreateCa()
    {
        if (File.Exists(CaPemPath) && File.Exists(CaKeyPath))
        {
            var existing = X509Certificate2.CreateFromPemFile(CaPemPath, CaKeyPath);
            if (existing.NotAfter > DateTime.Now.AddDays(30)) return existing;
        }

        using var key = RSA.Create(2048);
        var request = new CertificateRequest(CaSubject, key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        request.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
        request.CertificateExtensions.Add(new X509KeyUsageExtension(
            X509KeyUsageFlags.KeyCertSign | X509KeyUsageFlags.CrlSign | X509KeyUsageFlags.DigitalSignature, true));
        request.CertificateExtensions.Add(new X509SubjectKeyIdentifierExtension(request.PublicKey, false));
        var now = DateTimeOffset.UtcNow;
        using var ca = request.CreateSelfSigned(now.AddDays(-1), now.AddYears(10));
        WritePem(CaPemPath, ca.ExportCertificatePem(), isPrivate: false);
        WritePem(CaKeyPath, key.ExportPkcs8PrivateKeyPem(), isPrivate: true);
        // Any server certificate from an earlier CA is no longer trusted: remove it so it is made again.
        File.Delete(ServerPemPath);
        File.Delete(ServerKeyPath);
        return X509Certificate2.CreateFromPemFile(CaPemPath, CaKeyPath);
    }

    private X509Certificate2 LoadOrCreateServer()
    {
        if (File.Exists(ServerPemPath) && File.Exists(ServerKeyPath))
        {
            var existing = X509Certificate2.CreateFromPemFile(ServerPemPath, ServerKeyPath);
            if (IsUsable(existing)) return existing;
        }

        using var key = RSA.Create(2048);
        var request = new CertificateRequest(ServerSubject, key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        request.CertificateExtensions.Add(new X509BasicConstraintsExtension(false, false, 0, true));
        request.CertificateExtensions.Add(new X509KeyUsageExtension(
            X509KeyUsageFlags.DigitalSignature | X509KeyUsageFlags.KeyEncipherment, true));
        request.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(
            new OidCollection { new Oid("1.3.6.1.5.5.7.3.1", "Server Authentication") }, false));
        request.CertificateExtensions.Add(new X509SubjectKeyIdentifierExtension(request.PublicKey, false));
        request.CertificateExtensions.Add(X509AuthorityKeyIdentifierExtension.CreateFromCertificate(CaCertificate, true, false));
        var san = new SubjectAlternativeNameBuilder();
        foreach (var host in HostNames) san.AddDnsName(host);
        san.AddIpAddress(IPAddress.Loopback);
        san.AddIpAddress(IPAddress.IPv6Loopback);
        request.CertificateExtensions.Add(san.Build());

        var serial = RandomNumberGenerator.GetBytes(16);
        serial[0] &= 0x7F;
        var now = DateTimeOffset.UtcNow;
        var notAfter = now.AddDays(365);
        if (notAfter > CaCertificate.NotAfter) notAfter = CaCertificate.NotAfter;
        using var signed = request.Create(CaCertificate, now.AddDays(-1), notAfter, serial);
        WritePem(ServerPemPath, signed.ExportCertificatePem(), isPrivate: false);
        WritePem(ServerKeyPath, key.ExportPkcs8PrivateKeyPem(), isPrivate: true);
        return X509Certificate2.CreateFromPemFile(ServerPemPath, ServerKeyPath);
    }

    private bool IsUsable(X509Certificate2 server)
    {
        if (server.NotAfter < DateTime.Now.AddDays(30)) return false;
        var san = server.Extensions.OfType<X509SubjectAlternativeNameExtension>().FirstOrDefault();
        if (san == null) return false;
        var names = san.EnumerateDnsNames().ToHashSet(StringComparer.OrdinalIgnoreCase);
        if (!HostNames.All(names.Contains)) return false;

        using var chain = new X509Chain();
        chain.ChainPolicy.TrustMode = X509ChainTrustMode.CustomRootTrust;
        chain.ChainPolicy.CustomTrustStore.Add(CaCertificate);
        chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
        return chain.Build(server);
    }

    private void WriteBundle()
    {
        var system = SystemBundles.FirstOrDefault(File.Exists);
        var text = system == null ? "" : File.ReadAllText(system);
        if (text.Length > 0 && !text.EndsWith('\n')) text += "\n";
        text += "# Inspection Management server stand-in CA\n" + File.ReadAllText(CaPemPath);
        WritePem(BundlePath, text, isPrivate: false);
    }

    private static void WritePem(string path, string text, bool isPrivate)
    {
        if (!text.EndsWith('\n')) text += "\n";
        var temp = path + ".tmp";
        File.WriteAllText(temp, text);
        if (!OperatingSystem.IsWindows())
        {
            File.SetUnixFileMode(temp, isPrivate
                ? UnixFileMode.UserRead | UnixFileMode.UserWrite
                : UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.GroupRead | UnixFileMode.OtherRead);
        }
        File.Move(temp, path, overwrite: true);
    }
}
