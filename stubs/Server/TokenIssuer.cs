// Server stand-in (the app's backend, which can't be had here): issues the signed JWTs (with the CustomerId claim the app reads) and gives the parameters that validate them, with a signing key kept in the data folder.
using System.Security.Cryptography;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Tokens;

namespace ServerStandIn;

/// <summary>
/// Issue gives a user an HMAC-SHA256-signed access token with identity, customer, site, vessel and
/// primary-role claims, a smaller identity token, and a random refresh string, all with one issue
/// and expiry time. The role claim is the role's description from the server data, or the role id
/// if no role is found. LoadOrCreate writes a fresh 32-byte key when the file is missing, is not
/// valid Base64 or holds fewer than 32 bytes. ValidationParameters checks the issuer, audience, key
/// and expiry with zero clock skew, which matches what Issue signs.
/// </summary>
public sealed class TokenIssuer
{
    public const string Issuer = "inspection-server-stand-in";
    public const string Audience = "inspection-management-app";
    public const string SubjectClaim = "sub";

    private readonly SymmetricSecurityKey _key;
    private readonly JsonWebTokenHandler _handler = new();

    public TimeSpan Lifetime { get; }

    public TokenIssuer(byte[] signingKey, TimeSpan lifetime)
    {
        _key = new SymmetricSecurityKey(signingKey) { KeyId = "stand-in-1" };
        Lifetime = lifetime;
    }

    /// <summary>
    /// The key is kept in DATA/jwt-signing.key so that tokens the app stored stay valid when the
    /// server restarts with the same data folder.
    /// </summary>
    public static TokenIssuer LoadOrCreate(string dataDirectory, TimeSpan lifetime)
    {
        Directory.CreateDirectory(dataDirectory);
        var path = Path.Combine(dataDirectory, "jwt-signing.key");
        byte[] key = null;
        if (File.Exists(path))
        {
            try { key = Convert.FromBase64String(File.ReadAllText(path).Trim()); } catch (FormatException) { }
        }
        if (key == null || key.Length < 32)
        {
            key = RandomNumberGenerator.GetBytes(32);
            File.WriteAllText(path, Convert.ToBase64String(key));
            if (!OperatingSystem.IsWindows()) File.SetUnixFileMode(path, UnixFileMode.UserRead | UnixFileMode.UserWrite);
        }
        return new TokenIssuer(key, lifetime);
    }

    public TokenValidationParameters ValidationParameters => new()
    {
        ValidIssuer = Issuer,
        ValidAudience = Audience,
        IssuerSigningKey = _key,
        ValidateIssuerSigningKey = true,
        ValidateLifetime = true,
        RequireExpirationTime = true,
        ClockSkew = TimeSpan.Zero,
        NameClaimType = "unique_name",
        RoleClaimType = "role",
    };

    public IssuedTokens Issue(UserAccount user, ServerData data)
    {
        var now = DateTime.UtcNow;
        var expires = now.Add(Lifetime);
        var primaryRole = user.Roles?.FirstOrDefault(r => r.IsPrimary)?.RoleId;

        var claims = new Dictionary<string, object>
        {
            [SubjectClaim] = user.UserId,
            ["unique_name"] = user.Username,
            ["name"] = user.DisplayName ?? user.Username,
            ["UserId"] = user.UserId,
            ["UserName"] = user.Username,
            ["CustomerId"] = user.CustomerId,
            ["jti"] = Guid.NewGuid().ToString("N"),
        };
        if (user.Email != null) claims["email"] = user.Email;
        if (user.SiteId != null) claims["SiteId"] = user.SiteId;
        if (user.VesselId != null) claims["VesselId"] = user.VesselId;
        if (primaryRole != null) claims["role"] = data.FindRole(primaryRole)?.RoleDescription ?? primaryRole;

        var access = _handler.CreateToken(new SecurityTokenDescriptor
        {
            Issuer = Issuer,
            Audience = Audience,
            IssuedAt = now,
            NotBefore = now,
            Expires = expires,
            Claims = claims,
            SigningCredentials = new SigningCredentials(_key, SecurityAlgorithms.HmacSha256),
        });

        var identity = _handler.CreateToken(new SecurityTokenDescriptor
        {
            Issuer = Issuer,
            Audience = Audience,
            IssuedAt = now,
            NotBefore = now,
            Expires = expires,
            Claims = new Dictionary<string, object>
            {
                [SubjectClaim] = user.UserId,
                ["name"] = user.DisplayName ?? user.Username,
                ["email"] = user.Email ?? "",
            },
            SigningCredentials = new SigningCredentials(_key, SecurityAlgorithms.HmacSha256),
        });

        var refresh = Base64UrlEncoder.Encode(RandomNumberGenerator.GetBytes(32));
        return new IssuedTokens(access, identity, refresh, expires, (int)Lifetime.TotalSeconds);
    }
}

public sealed record IssuedTokens(string AccessToken, string IdentityToken, string RefreshToken, DateTime ExpiresUtc, int ExpiresInSeconds);
