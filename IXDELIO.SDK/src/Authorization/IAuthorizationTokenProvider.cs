/*
 * Contract for a source of authorization tokens that can also log out.
 */
namespace IXDELIO.SDK.Authorization
{
    public interface IAuthorizationTokenProvider
    {
        #region Methods

        AuthorizationTokens AcquireTokens();

        void Logout();

        #endregion
    }
}
