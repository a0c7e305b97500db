/*
 * Contract for requesting tokens from an OAuth server by refresh token, by username and password,
 * or by exchanging an authorization code. The first two requests have both synchronous and
 * Task-based forms, and each call returns an AuthorizationResult.
 */
using System.Threading.Tasks;

namespace IXDELIO.SDK.Authorization
{
    public interface IOAUTHClient
    {
        #region Methods

        AuthorizationResult Authorize(string clientId, string clientSecret, string refreshToken);

        AuthorizationResult Authorize(string clientId, string clientSecret, string username, string password);

        Task<AuthorizationResult> AuthorizeAsync(string clientId, string clientSecret, string refreshToken);

        Task<AuthorizationResult> AuthorizeAsync(string clientId, string clientSecret, string username, string password);

        AuthorizationResult ExchangeAuthorizationCode(string clientId, string clientSecret, string code);

        #endregion
    }
}
