/*
 * Enumerates the six OAuth 2.0 token error codes, each spelled exactly as the protocol sends it.
 */
namespace Inspection.Management.Services.Helpers.HttpHelper
{
    public enum OAuthErrorResponseType
    {
        invalid_request,
        invalid_client,
        invalid_grant,
        invalid_scope,
        unauthorized_client,
        unsupported_grant_type
    }
}
