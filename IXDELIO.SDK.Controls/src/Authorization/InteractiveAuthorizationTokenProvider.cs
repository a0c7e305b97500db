/*
 * Gets OAuth tokens by showing an interactive login dialog and exchanging the authorization code
 * it returns for access and refresh tokens. It logs out by showing a logout dialog. The client id
 * and secret are read once from the options in the constructor, and the options object is passed
 * on to each dialog it creates. Each public call runs inside a timed monitoring scope.
 */
using System;
using Microsoft.Extensions.Options;
using IXDELIO.SDK.Authorization;
using Galritra.Logging;

namespace IXDELIO.SDK.Controls.Authorization
{
    class InteractiveAuthorizationTokenProvider : IAuthorizationTokenProvider
    {
        private readonly IOAUTHClient oauthClient;
        private readonly IMonitoredExecutionContext monitoredExecutionContext;
        private readonly IOptions<IXDELIOClientOptions> options;
        /// <summary>
        /// The id and secret are captured here once; AcquireTokens uses these fields rather than
        /// reading options.Value again.
        /// </summary>
        private readonly string clientId;
        private readonly string clientSecret;

        public InteractiveAuthorizationTokenProvider(IMonitoredExecutionContext monitoredExecutionContext, IOAUTHClient oauthClient, IOptions<IXDELIOClientOptions> options)
        {
            using (monitoredExecutionContext.MonitorConstructor<InteractiveAuthorizationTokenProvider>())
            {
                this.monitoredExecutionContext = monitoredExecutionContext;
                this.oauthClient = oauthClient;
                this.options = options;
                this.clientId = options.Value.ClientId;
                this.clientSecret = options.Value.ClientSecret;
            }
        }

        public AuthorizationTokens AcquireTokens()
        {
            using (monitoredExecutionContext.MonitorMethod<InteractiveAuthorizationTokenProvider>(nameof(AcquireTokens)).WithTiming())
            {
                var dialog = new LoginDialog(monitoredExecutionContext, options);
                var loginResult = dialog.Show();
                // A cancelled login returns AuthorizationTokens.Empty and never contacts the token
                // endpoint.
                if (loginResult.Cancelled)
                {
                    return AuthorizationTokens.Empty;
                }

                // The timestamp is taken before the exchange call, so the computed expiry cannot
                // be later than the server's own.
                var acquireTime = DateTime.UtcNow;
                var response = oauthClient.ExchangeAuthorizationCode(clientId, clientSecret, loginResult.AuthorizationCode);

                // the expires in value returned is seconds since acquiring the access token
                var accessExpiration = acquireTime.AddDays(response.ExpiresIn / (60.0 * 60 * 24));

                // accessExpiration is acquireTime plus ExpiresIn seconds, written as a fraction of
                // a day: ExpiresIn 3600 gives 3600 / 86400 ≈ 0.0417 days, which is one hour later.
                return new AuthorizationTokens(response.AccessToken, accessExpiration, response.RefreshToken);
            }
        }

        public void Logout()
        {
            using (monitoredExecutionContext.MonitorMethod<InteractiveAuthorizationTokenProvider>(nameof(Logout)).WithTiming())
            {
                var dialog = new LogoutDialog(monitoredExecutionContext, options);
                // Shown with no owner and no caption.
                dialog.Show(null, null);
            }
        }
    }
}
