/*
 * Serves an access token set directly by the caller instead of fetching one. The token lives in a
 * static field, so SetAccessToken on any instance changes what every instance returns.
 * AcquireTokens yields AuthorizationTokens.Empty while that token is null or empty, and Logout
 * does nothing.
 */
using Galritra.Logging;

namespace IXDELIO.SDK.Authorization
{
    internal sealed class StaticTokenProvider : IStaticTokenProvider, IAuthorizationTokenProvider
    {
        #region Fields

        private static string accessToken;
        private readonly IMonitoredExecutionContext monitoredExecutionContext;

        #endregion

        #region Constructors

        public StaticTokenProvider(IMonitoredExecutionContext monitoredExecutionContext)
        {
            this.monitoredExecutionContext = monitoredExecutionContext;
        }

        #endregion

        #region Methods

        public AuthorizationTokens AcquireTokens()
        {
            using (monitoredExecutionContext.MonitorMethod<StaticTokenProvider>("AcquireTokens")
                                            .WithTiming())
            {
                return string.IsNullOrEmpty(accessToken) ? AuthorizationTokens.Empty : new AuthorizationTokens(accessToken);
            }
        }

        public void Logout()
        {
            // Logout can not be performed
        }

        public void SetAccessToken(string accessToken)
        {
            using (monitoredExecutionContext.MonitorMethod<StaticTokenProvider>("SetAccessToken")
                                            .WithTiming())
            {
                StaticTokenProvider.accessToken = accessToken;
            }
        }

        #endregion
    }
}
