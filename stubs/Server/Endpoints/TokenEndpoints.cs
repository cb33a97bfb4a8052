// Server stand-in (the app's backend, which can't be had here): the token service — POST {TokenApiUrl}jwttoken checks the base64-encoded client and user credentials and answers a LoginResponse or an OAuth error.
using System.Text;
using System.Text.Json.Serialization;

namespace ServerStandIn.Endpoints;

public static class TokenEndpoints
{
    /// <summary>The text the app shows in its error alert (OAuthException.Message) for a wrong user name or password.</summary>
    public const string BadCredentialsMessage = "The user name or password is incorrect.";

    public static void Map(IEndpointRouteBuilder app)
    {
        // SecurityService.CreateSession: fields client_id, client_secret, username, password are
        // base64(UTF-8); grant_type is plain "password". The body is JSON labelled as a form, or a form.
        app.MapPost("jwttoken", async (HttpRequest request, ServerData data, TokenIssuer tokens) =>
        {
            var fields = await RequestBody.ReadFieldsAsync(request);
            fields.TryGetValue("grant_type", out var grantType);
            if (!string.Equals(grantType, "password", StringComparison.Ordinal))
                return Error("unsupported_grant_type", "The grant type must be 'password'.");

            var clientId = DecodeField(fields, "client_id");
            var clientSecret = DecodeField(fields, "client_secret");
            var username = DecodeField(fields, "username");
            var password = DecodeField(fields, "password");
            if (clientId == null || clientSecret == null || string.IsNullOrWhiteSpace(username) || password == null)
                return Error("invalid_request", "client_id, client_secret, username and password are required, base64-encoded.");
            if (!data.IsKnownClient(clientId, clientSecret))
                return Error("invalid_client", "The client is not known.");

            var user = data.FindUserByName(username);
            if (user == null || !ServerData.FixedTimeEquals(user.Password, password))
                return Error("invalid_grant", BadCredentialsMessage);

            var issued = tokens.Issue(user, data);
            return Results.Json(new LoginResponse
            {
                AccessToken = issued.AccessToken,
                TokenType = "Bearer",
                ExpiresIn = issued.ExpiresInSeconds,
                ExpiresInDateTime = issued.ExpiresUtc,
                RefreshToken = issued.RefreshToken,
                IdentityToken = issued.IdentityToken,
            });
        });
    }

    /// <summary>
    /// 400 with {error, error_description}: RestSupport turns it into OAuthException(error_description)
    /// when error is one of OAuthErrorResponseType's names.
    /// </summary>
    private static IResult Error(string error, string description) =>
        Results.Json(new OAuthError { Error = error, ErrorDescription = description }, statusCode: StatusCodes.Status400BadRequest);

    private static string DecodeField(Dictionary<string, string> fields, string name)
    {
        if (!fields.TryGetValue(name, out var value) || value == null) return null;
        try { return Encoding.UTF8.GetString(Convert.FromBase64String(value.Trim())); }
        catch (FormatException) { return null; }
    }
}

/// <summary>Inspection.Management.Models.LoginResponse (explicit snake_case names).</summary>
public sealed class LoginResponse
{
    [JsonPropertyName("access_token")] public string AccessToken { get; set; }
    [JsonPropertyName("token_type")] public string TokenType { get; set; }
    [JsonPropertyName("expires_in")] public int ExpiresIn { get; set; }
    [JsonPropertyName("expires_in_datetime")] public DateTime ExpiresInDateTime { get; set; }
    [JsonPropertyName("refresh_token")] public string RefreshToken { get; set; }
    [JsonPropertyName("identity_token")] public string IdentityToken { get; set; }
}

/// <summary>Services.Helpers.HttpHelper.OAuthErrorResponse.</summary>
public sealed class OAuthError
{
    [JsonPropertyName("error")] public string Error { get; set; }
    [JsonPropertyName("error_description")] public string ErrorDescription { get; set; }
}
