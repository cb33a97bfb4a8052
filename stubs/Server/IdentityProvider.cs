// Server stand-in (the app's backend, which can't be had here): the identity provider's state — its RSA signing key (kept under --data), the authorization codes it hands out (in memory, once each, for 5 minutes), the refresh tokens of its sign-in sessions (files under --data) and the identity tokens it signs.
using System.Collections.Concurrent;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;

namespace ServerStandIn;

/// <summary>
/// The OpenID Connect provider behind OidcConfiguration.Authority. Access tokens are TokenIssuer's (so the
/// other endpoints take them); identity tokens are RS256, signed with DATA/identity/signing-key.pem, whose public
/// half the JWKS endpoint publishes. A refresh token is a file DATA/identity/refresh/SHA256(token) naming its user,
/// client and session; using it replaces it, and ending the session deletes the session's tokens.
/// </summary>
public sealed class IdentityProvider
{
    public static readonly TimeSpan CodeLifetime = TimeSpan.FromMinutes(5);

    private readonly RsaSecurityKey _key;
    private readonly string _refreshFolder;
    private readonly ConcurrentDictionary<string, AuthorizationGrant> _codes = new();
    private readonly JsonWebTokenHandler _handler = new();

    public TokenIssuer Tokens { get; }

    private IdentityProvider(RSA rsa, string folder, TokenIssuer tokens)
    {
        var parameters = rsa.ExportParameters(false);
        _key = new RsaSecurityKey(rsa) { KeyId = Base64UrlEncoder.Encode(SHA256.HashData(parameters.Modulus))[..16] };
        _refreshFolder = Path.Combine(folder, "refresh");
        Tokens = tokens;
    }

    public static IdentityProvider LoadOrCreate(string dataDirectory, TokenIssuer tokens)
    {
        var folder = Path.Combine(dataDirectory, "identity");
        Directory.CreateDirectory(folder);
        var path = Path.Combine(folder, "signing-key.pem");
        var rsa = RSA.Create();
        if (File.Exists(path)) rsa.ImportFromPem(File.ReadAllText(path));
        else
        {
            rsa.KeySize = 2048;
            File.WriteAllText(path, rsa.ExportPkcs8PrivateKeyPem());
            if (!OperatingSystem.IsWindows()) File.SetUnixFileMode(path, UnixFileMode.UserRead | UnixFileMode.UserWrite);
        }
        return new IdentityProvider(rsa, folder, tokens);
    }

    /// <summary>The JWKS document: the public half of the signing key.</summary>
    public object KeySet()
    {
        var parameters = _key.Rsa.ExportParameters(false);
        return new
        {
            keys = new[]
            {
                new { kty = "RSA", use = "sig", alg = "RS256", kid = _key.KeyId, n = Base64UrlEncoder.Encode(parameters.Modulus), e = Base64UrlEncoder.Encode(parameters.Exponent) },
            },
        };
    }

    public string NewCode(AuthorizationGrant grant)
    {
        var code = Base64UrlEncoder.Encode(RandomNumberGenerator.GetBytes(32));
        _codes[code] = grant;
        return code;
    }

    /// <summary>The grant of a code, once; null when unknown, used or older than CodeLifetime.</summary>
    public AuthorizationGrant TakeCode(string code) =>
        code != null && _codes.TryRemove(code, out var grant) && grant.IssuedUtc.Add(CodeLifetime) > DateTime.UtcNow ? grant : null;

    public string NewRefreshToken(SessionGrant grant)
    {
        var token = Base64UrlEncoder.Encode(RandomNumberGenerator.GetBytes(32));
        Directory.CreateDirectory(_refreshFolder);
        File.WriteAllText(RefreshPath(token), JsonSerializer.Serialize(grant));
        return token;
    }

    /// <summary>The grant of a refresh token, which is used up by this; null when unknown.</summary>
    public SessionGrant TakeRefreshToken(string token)
    {
        if (string.IsNullOrEmpty(token)) return null;
        var path = RefreshPath(token);
        if (!File.Exists(path)) return null;
        var grant = JsonSerializer.Deserialize<SessionGrant>(File.ReadAllText(path));
        File.Delete(path);
        return grant;
    }

    /// <summary>Ends a sign-in session: its refresh tokens no longer work.</summary>
    public void EndSession(string sessionId)
    {
        if (sessionId == null || !Directory.Exists(_refreshFolder)) return;
        foreach (var path in Directory.GetFiles(_refreshFolder))
            if (JsonSerializer.Deserialize<SessionGrant>(File.ReadAllText(path))?.SessionId == sessionId) File.Delete(path);
    }

    public string IdentityToken(string issuer, SessionGrant grant, UserAccount user, string nonce)
    {
        var now = DateTime.UtcNow;
        var claims = new Dictionary<string, object>
        {
            [TokenIssuer.SubjectClaim] = user.UserId,
            ["sid"] = grant.SessionId,
            ["auth_time"] = new DateTimeOffset(grant.AuthTimeUtc).ToUnixTimeSeconds(),
            ["name"] = user.DisplayName ?? user.Username,
            ["preferred_username"] = user.Username,
        };
        if (user.Email != null) claims["email"] = user.Email;
        if (nonce != null) claims["nonce"] = nonce;
        return _handler.CreateToken(new SecurityTokenDescriptor
        {
            Issuer = issuer,
            Audience = grant.ClientId,
            IssuedAt = now,
            NotBefore = now,
            Expires = now.Add(Tokens.Lifetime),
            Claims = claims,
            SigningCredentials = new SigningCredentials(_key, SecurityAlgorithms.RsaSha256),
        });
    }

    /// <summary>The session and client an identity token of ours names (its lifetime aside, as an id_token_hint may be old); null when it isn't ours.</summary>
    public async Task<(string SessionId, string ClientId)?> ReadHintAsync(string idToken, string issuer)
    {
        if (string.IsNullOrEmpty(idToken)) return null;
        var result = await _handler.ValidateTokenAsync(idToken, new TokenValidationParameters
        {
            ValidIssuer = issuer,
            ValidateAudience = false,
            ValidateLifetime = false,
            IssuerSigningKey = _key,
        });
        if (!result.IsValid) return null;
        var token = (JsonWebToken)result.SecurityToken;
        return (token.TryGetPayloadValue<string>("sid", out var sid) ? sid : null, token.Audiences.FirstOrDefault());
    }

    private string RefreshPath(string token) =>
        Path.Combine(_refreshFolder, Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(token))));
}

/// <summary>What a user agreed to at the authorize endpoint, kept behind a code until the token endpoint redeems it.</summary>
public sealed record AuthorizationGrant(SessionGrant Session, string RedirectUri, string CodeChallenge, string Nonce, DateTime IssuedUtc);

/// <summary>A sign-in session: who signed in to which client, when, with which scope.</summary>
public sealed record SessionGrant(string UserId, string ClientId, string SessionId, string Scope, DateTime AuthTimeUtc);
