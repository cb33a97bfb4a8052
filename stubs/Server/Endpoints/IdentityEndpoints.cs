// Server stand-in (the app's backend, which can't be had here): the identity provider OidcConfiguration.Authority names — discovery, keys, authorize (a sign-in form for the users of data.json), token (authorization code with PKCE, refresh token), userinfo and end session, under the address the request came to.
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Microsoft.IdentityModel.Tokens;

namespace ServerStandIn.Endpoints;

public static class IdentityEndpoints
{
    public const string WrongSignInMessage = "The user name or password is incorrect.";

    public static void Map(IEndpointRouteBuilder app)
    {
        // IdentityModel's discovery: the issuer must be the authority the app was given (https://identity.example,
        // port 443) and every endpoint must lie under it, so all are made from the address the request came to.
        app.MapGet(".well-known/openid-configuration", (HttpRequest request) =>
        {
            var issuer = Issuer(request);
            return Results.Json(new Dictionary<string, object>
            {
                ["issuer"] = issuer,
                ["authorization_endpoint"] = issuer + "/connect/authorize",
                ["token_endpoint"] = issuer + "/connect/token",
                ["userinfo_endpoint"] = issuer + "/connect/userinfo",
                ["end_session_endpoint"] = issuer + "/connect/endsession",
                ["jwks_uri"] = issuer + "/.well-known/openid-configuration/jwks",
                ["scopes_supported"] = new[] { "openid", "profile", "email", "offline_access" },
                ["response_types_supported"] = new[] { "code" },
                ["grant_types_supported"] = new[] { "authorization_code", "refresh_token" },
                ["code_challenge_methods_supported"] = new[] { "S256" },
                ["subject_types_supported"] = new[] { "public" },
                ["id_token_signing_alg_values_supported"] = new[] { "RS256" },
                ["token_endpoint_auth_methods_supported"] = new[] { "none" },
            });
        });
        app.MapGet(".well-known/openid-configuration/jwks", (IdentityProvider idp) => Results.Json(idp.KeySet()));

        // The browser comes here with the app's request. Without (right) credentials it gets the sign-in form,
        // a GET form: sending it is going to this same address with username and password added. Signed in,
        // it is sent back to the app's redirect URI with a code for the token endpoint.
        app.MapGet("connect/authorize", (HttpRequest request, ServerData data, IdentityProvider idp) =>
        {
            var q = request.Query;
            var client = data.FindOidcClient(q["client_id"]);
            string redirectUri = q["redirect_uri"], state = q["state"];
            if (client == null || redirectUri == null || !client.RedirectUris.Contains(redirectUri))
                return Page("Sign-in error", "The client or its redirect address is not known.", StatusCodes.Status400BadRequest);
            if (q["response_type"] != "code")
                return Results.Redirect(Callback(redirectUri, ("error", "unsupported_response_type"), ("state", state)));
            if (string.IsNullOrEmpty(q["code_challenge"]) || q["code_challenge_method"] != "S256")
                return Results.Redirect(Callback(redirectUri, ("error", "invalid_request"), ("error_description", "PKCE with S256 is required."), ("state", state)));
            if (!(q["scope"].ToString() ?? "").Split(' ').Contains("openid"))
                return Results.Redirect(Callback(redirectUri, ("error", "invalid_scope"), ("state", state)));

            string username = q["username"], password = q["password"];
            var user = data.FindUserByName(username);
            if (user == null || !ServerData.FixedTimeEquals(user.Password, password))
                return SignInForm(request, username == null ? null : WrongSignInMessage);

            var session = new SessionGrant(user.UserId, client.ClientId, Base64UrlEncoder.Encode(RandomNumberGenerator.GetBytes(16)), q["scope"], DateTime.UtcNow);
            var code = idp.NewCode(new AuthorizationGrant(session, redirectUri, q["code_challenge"], q["nonce"], DateTime.UtcNow));
            return Results.Redirect(Callback(redirectUri, ("code", code), ("state", state)));
        });

        // The token endpoint authenticates no client, since discovery gives "none" as the auth
        // method. A client_id only has to match the one the code or refresh token was issued to,
        // so a client secret, if one is sent, is ignored.
        app.MapPost("connect/token", async (HttpRequest request, ServerData data, IdentityProvider idp) =>
        {
            var form = await RequestBody.ReadFieldsAsync(request);
            string Field(string name) => form.TryGetValue(name, out var value) ? value : null;
            SessionGrant session;
            string nonce = null;
            switch (Field("grant_type"))
            {
                case "authorization_code":
                    var grant = idp.TakeCode(Field("code"));
                    if (grant == null || grant.Session.ClientId != Field("client_id") || grant.RedirectUri != Field("redirect_uri"))
                        return TokenError("invalid_grant", "The code is unknown, used, expired or not for this client and redirect address.");
                    var verifier = Field("code_verifier") ?? "";
                    if (Base64UrlEncoder.Encode(SHA256.HashData(Encoding.ASCII.GetBytes(verifier))) != grant.CodeChallenge)
                        return TokenError("invalid_grant", "The code verifier does not match the code challenge.");
                    (session, nonce) = (grant.Session, grant.Nonce);
                    break;
                case "refresh_token":
                    session = idp.TakeRefreshToken(Field("refresh_token"));
                    if (session == null || session.ClientId != Field("client_id"))
                        return TokenError("invalid_grant", "The refresh token is unknown, used, ended or not for this client.");
                    break;
                // Only authorization_code and refresh_token are handled. Other OAuth 2.0 grants,
                // such as client_credentials or password, get unsupported_grant_type.
                default:
                    return TokenError("unsupported_grant_type", "The grant type must be authorization_code or refresh_token.");
            }
            var user = data.FindUserById(session.UserId);
            if (user == null) return TokenError("invalid_grant", "The user is no longer known.");
            var issued = idp.Tokens.Issue(user, data);
            var tokens = new Dictionary<string, object>
            {
                ["access_token"] = issued.AccessToken,
                ["token_type"] = "Bearer",
                ["expires_in"] = issued.ExpiresInSeconds,
                ["scope"] = session.Scope,
                ["id_token"] = idp.IdentityToken(Issuer(request), session, user, nonce),
            };
            // A refresh token is handed out only when the granted scope includes offline_access. A
            // refresh keeps the first sign-in's session, so the scope stays the same. The new id
            // token carries no nonce, because nonce is set only on the authorization_code path.
            if ((session.Scope ?? "").Split(' ').Contains("offline_access")) tokens["refresh_token"] = idp.NewRefreshToken(session);
            return Results.Json(tokens);
        });

        app.MapGet("connect/userinfo", (HttpContext context, ServerData data) =>
            UserContextEndpoints.WithUser(context, data, user => Results.Json(new Dictionary<string, string>
            {
                ["sub"] = user.UserId,
                ["name"] = user.DisplayName ?? user.Username,
                ["preferred_username"] = user.Username,
                ["email"] = user.Email,
            }))).RequireAuthorization();

        // The app opens this in the browser at logout (BaseViewModel.LogoutOmni): the session the hint names ends,
        // and the browser goes back to the app when its address is one of the client's.
        app.MapGet("connect/endsession", async (HttpRequest request, ServerData data, IdentityProvider idp) =>
        {
            var hint = await idp.ReadHintAsync(request.Query["id_token_hint"], Issuer(request));
            if (hint == null) return Page("Signed out", "No session of this provider was named (id_token_hint), so none was ended.");
            idp.EndSession(hint.Value.SessionId);
            string back = request.Query["post_logout_redirect_uri"];
            return back != null && data.FindOidcClient(hint.Value.ClientId)?.PostLogoutRedirectUris.Contains(back) == true
                ? Results.Redirect(back)
                : Page("Signed out", "You are signed out.");
        });
    }

    /// <summary>https://HOST[:PORT] as the request came (https://identity.example on port 443).</summary>
    private static string Issuer(HttpRequest request) => $"{request.Scheme}://{request.Host}";

    private static string Callback(string redirectUri, params (string Name, string Value)[] parameters) =>
        redirectUri + (redirectUri.Contains('?') ? "&" : "?") +
        string.Join("&", parameters.Where(p => p.Value != null).Select(p => p.Name + "=" + Uri.EscapeDataString(p.Value)));

    private static IResult TokenError(string error, string description) =>
        Results.Json(new OAuthError { Error = error, ErrorDescription = description }, statusCode: StatusCodes.Status400BadRequest);

    private static IResult SignInForm(HttpRequest request, string message)
    {
        var hidden = string.Concat(request.Query.Where(p => p.Key != "username" && p.Key != "password")
            .Select(p => $"<input type=\"hidden\" name=\"{WebUtility.HtmlEncode(p.Key)}\" value=\"{WebUtility.HtmlEncode(p.Value)}\">"));
        var body = (message == null ? "" : $"<p>{WebUtility.HtmlEncode(message)}</p>") +
            $"<form method=\"get\" action=\"/connect/authorize\">{hidden}" +
            "<label>User name <input name=\"username\"></label> <label>Password <input name=\"password\" type=\"password\"></label> " +
            "<button type=\"submit\">Sign in</button></form>" +
            "<p>Sending this form goes to this page's address with &amp;username=USER&amp;password=PASSWORD added (URL-encoded: # is %23).</p>";
        return Page("Sign in to Inspection Management", body, StatusCodes.Status200OK, isHtml: true);
    }

    private static IResult Page(string title, string body, int status = StatusCodes.Status200OK, bool isHtml = false) =>
        Results.Content($"<!DOCTYPE html><html><head><title>{WebUtility.HtmlEncode(title)}</title></head><body><h1>{WebUtility.HtmlEncode(title)}</h1>" +
            (isHtml ? body : $"<p>{WebUtility.HtmlEncode(body)}</p>") + "</body></html>", "text/html; charset=utf-8", Encoding.UTF8, status);
}
