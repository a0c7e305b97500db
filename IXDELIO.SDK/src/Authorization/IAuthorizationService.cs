/*
 * Contract for getting a current access token and for logging out.
 */
namespace IXDELIO.SDK.Authorization
{
    public interface IAuthorizationService
    {
        #region Methods

        string GetAccessToken();

        void Logout();

        #endregion
    }
}
