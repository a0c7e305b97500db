/*
 * Contract for setting an access token directly instead of fetching one.
 */
namespace IXDELIO.SDK.Authorization
{
    public interface IStaticTokenProvider
    {
        #region Methods

        void SetAccessToken(string accessToken);

        #endregion
    }
}
