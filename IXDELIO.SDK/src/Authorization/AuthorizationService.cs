/*
 * Supplies access tokens to the SDK, preferring a cached token and getting a new one only when it
 * has to. GetAccessToken first copies the client credentials from SDKGlobals. It then returns a
 * directly set token when no client id exists and the provider is a StaticTokenProvider. On
 * Windows it reads the access token, its expiration and the refresh token from the Authorization
 * section of the registry, returns the cached token while it is unexpired, and otherwise renews it
 * through the OAuth client. If no renewal succeeds, it gets tokens from the provider or by
 * username and password and, on Windows, writes them back to the registry.
 */
using System;
using System.Runtime.InteropServices;
using Galritra.ClientTools;
using Galritra.ClientTools.Models;
using Galritra.Logging;

namespace IXDELIO.SDK.Authorization
{
    internal sealed class AuthorizationService : IAuthorizationService
    {
        private readonly IMonitoredExecutionContext monitoredExecutionContext;
        private readonly IOAUTHClient oauthClient;
        private readonly IRegistryManager registerManager;
        private readonly IAuthorizationTokenProvider tokenProvider;
        /// <summary>
        /// Both credentials start empty. GetAccessToken treats an empty clientId as the signal to
        /// take the static-token path.
        /// </summary>
        private string clientId = string.Empty;
        private string clientSecret = string.Empty;

        /// <summary>
        /// Only tokenProvider and registerManager are null-checked. The assignments run inside the
        /// constructor's monitoring scope, which is given those two parameters.
        /// </summary>
        public AuthorizationService(IMonitoredExecutionContext monitoredExecutionContext, IOAUTHClient oauthClient, IAuthorizationTokenProvider tokenProvider, IRegistryManager registerManager)
        {
            using (monitoredExecutionContext.MonitorConstructor<AuthorizationService>()
                                            .WithParameter("tokenProvider", tokenProvider)
                                            .WithParameter("registerManager", registerManager))
            {
                this.monitoredExecutionContext = monitoredExecutionContext;
                this.oauthClient = oauthClient;
                this.tokenProvider = tokenProvider ?? throw new ArgumentNullException(nameof(tokenProvider));
                this.registerManager = registerManager ?? throw new ArgumentNullException(nameof(registerManager));
            }
        }

        /// <summary>
        /// Returns a token string, or null when fresh acquisition yields AuthorizationTokens.Empty.
        /// Failures while renewing are logged and swallowed. Failures during fresh acquisition are
        /// thrown as AuthorizationServiceException.
        /// </summary>
        public string GetAccessToken()
        {
            using (var measureExecution = monitoredExecutionContext.MonitorMethod<AuthorizationService>("GetAccessToken")
                                                                   .WithTiming())
            {
                // This must run first so that the static-token check and the OAuth calls below see
                // the current credentials.
                FillClientCredentials();
                // This is an exact type comparison, so it only matches StaticTokenProvider and
                // only while no client id is configured. This path never touches the registry.
                if (string.IsNullOrEmpty(clientId) &&
                    tokenProvider.GetType()
                                 .Equals(typeof(StaticTokenProvider)))
                {
                    tokenProvider.AcquireTokens();

                    return tokenProvider.AcquireTokens().AccessToken;
                }

                // Registry caching only happens on Windows. On other platforms every call goes
                // straight to fresh acquisition below.
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    RegistryItem accessTokenRegistryItem = registerManager.GetItem("Authorization", "accessToken", false);

                    // When an access token is present
                    if (!string.IsNullOrWhiteSpace(accessTokenRegistryItem.ValueData))
                    {
                        string accessToken = accessTokenRegistryItem.ValueData;

                        RegistryItem accessTokenExpirationRegistryItem = registerManager.GetItem("Authorization", "accessTokenExpiration", false);

                        // and has an expiration date: check if it is valid
                        if (!string.IsNullOrWhiteSpace(accessTokenExpirationRegistryItem.ValueData))
                        {
                            try
                            {
                                // The expiration is stored as the text of DateTime.ToBinary; here
                                // it is decoded, marked as UTC and compared with now. A value that
                                // is not a valid long makes long.Parse throw, and the catch below
                                // logs that before control falls through to fresh acquisition.
                                bool isAccessTokenValid = DateTime.SpecifyKind(DateTime.FromBinary(long.Parse(accessTokenExpirationRegistryItem.ValueData)), DateTimeKind.Utc) > DateTime.UtcNow;

                                // When the expiration date has not yet passed: return the cached access token
                                if (isAccessTokenValid)
                                {
                                    return accessToken;
                                }

                                // Otherwise: try to acquire a new access token by means of the refresh token
                                RegistryItem refreshTokenRegistryItem = registerManager.GetItem("Authorization", "refreshToken", false);

                                if (!string.IsNullOrWhiteSpace(refreshTokenRegistryItem.ValueData))
                                {
                                    // Now is captured before the network call, so the new expiry
                                    // is counted from the time of the request.
                                    DateTime utcNow = DateTime.UtcNow;
                                    // When SDKGlobals holds a username, renewal uses the password
                                    // grant instead of the stored refresh token.
                                    AuthorizationResult result = string.IsNullOrEmpty(SDKGlobals.Username)
                                                                     ? oauthClient.Authorize(clientId, clientSecret, refreshTokenRegistryItem.ValueData)
                                                                     : oauthClient.Authorize(clientId, clientSecret, SDKGlobals.Username, SDKGlobals.Password);
                                    // ExpiresIn is in seconds, and dividing by 86400 turns it into
                                    // days. For example, 3600 becomes about 0.0417 days, which is
                                    // one hour after utcNow.
                                    DateTime newExpirationDate = utcNow.AddDays(result.ExpiresIn / 86400d);

                                    // An empty access token in the result means the renewal
                                    // failed, and control falls through to fresh acquisition.
                                    if (!string.IsNullOrWhiteSpace(result.AccessToken))
                                    {
                                        // Only the new access token and its expiration are
                                        // written; the stored refresh token is left as it was.
                                        HydrateAccessToken(accessTokenRegistryItem,
                                                           accessTokenExpirationRegistryItem,
                                                           result,
                                                           newExpirationDate);
                                        return accessTokenRegistryItem.ValueData;
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // Any failure in the renewal path is logged and swallowed so the
                                // method can still try fresh acquisition.
                                measureExecution.LogException(ex);
                            }
                        }
                    }
                }

                // Fresh acquisition is reached when there is no usable cached token, when renewal
                // failed, or when the platform is not Windows.
                try
                {
                    AuthorizationTokens authorizationTokens;
                    if (string.IsNullOrEmpty(SDKGlobals.Username))
                    {
                        authorizationTokens = tokenProvider.AcquireTokens();
                    }
                    else
                    {
                        AuthorizationResult result = oauthClient.Authorize(clientId, clientSecret, SDKGlobals.Username, SDKGlobals.Password);
                        // Unlike the renewal path, the expiry here is computed with AddSeconds
                        // after the response has arrived.
                        authorizationTokens = new AuthorizationTokens(result.AccessToken, DateTime.UtcNow.AddSeconds(result.ExpiresIn), result.RefreshToken);
                    }

                    if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                    {
                        RegistryItem accessTokenRegistryItem = registerManager.GetItem("Authorization", "accessToken", false);
                        HydrateAuthorizationTokens(accessTokenRegistryItem, authorizationTokens);
                    }

                    // The result is compared against AuthorizationTokens.Empty, so an empty
                    // provider result yields null rather than a string.
                    return authorizationTokens != AuthorizationTokens.Empty ? authorizationTokens.AccessToken : null;
                }
                catch (Exception ex)
                {
                    measureExecution.LogException(ex);
                    // Any failure in this block, including the registry write, is logged and
                    // rethrown wrapped, with the original exception as the inner exception.
                    throw new AuthorizationServiceException("Could not acquire new authorization tokens because of an unexpected error. Inspect the innerException for more details.",
                                                            ex);
                }
            }
        }

        /// <summary>
        /// The provider logs out first. Then the cached access token, expiration and refresh token
        /// are blanked in the registry.
        /// </summary>
        public void Logout()
        {
            tokenProvider.Logout();
            RemoveAccessTokenInformationFromRegistry();
        }

        /// <summary>
        /// Each credential is copied only while its field is still empty, so the first non-empty
        /// global value stays for the life of this instance.
        /// </summary>
        private void FillClientCredentials()
        {
            if (string.IsNullOrEmpty(clientId) && !string.IsNullOrEmpty(SDKGlobals.ClientId))
            {
                clientId = SDKGlobals.ClientId;
            }

            if (string.IsNullOrEmpty(clientSecret) && !string.IsNullOrEmpty(SDKGlobals.ClientSecret))
            {
                clientSecret = SDKGlobals.ClientSecret;
            }
        }

        /// <summary>
        /// Updates both registry items in place and saves them with a single SaveItems call. The
        /// expiry is encoded with ToBinary to match the parse in GetAccessToken.
        /// </summary>
        private void HydrateAccessToken(RegistryItem accessTokenRegistryItem, RegistryItem accessTokenExpirationRegistryItem, AuthorizationResult authorizationResult, DateTime accessTokenExpirationDate)
        {
            accessTokenRegistryItem.ValueData = authorizationResult.AccessToken;
            accessTokenExpirationRegistryItem.ValueData = accessTokenExpirationDate.ToBinary()
                                                                                   .ToString();
            registerManager.SaveItems(new[]
                                              {
                                                  accessTokenRegistryItem,
                                                  accessTokenExpirationRegistryItem
                                              },
                                      true);
        }

        /// <summary>
        /// Each value is blanked and saved one at a time. An empty access token then fails the
        /// IsNullOrWhiteSpace test in GetAccessToken, which forces fresh acquisition.
        /// </summary>
        private void RemoveAccessTokenInformationFromRegistry()
        {
            RegistryItem accessTokenRegistryItem = registerManager.GetItem("Authorization", "accessToken", false);
            accessTokenRegistryItem.ValueData = string.Empty;
            registerManager.SaveItem(accessTokenRegistryItem, true);

            RegistryItem accessTokenExpirationRegistryItem = registerManager.GetItem("Authorization", "accessTokenExpiration", false);
            accessTokenExpirationRegistryItem.ValueData = string.Empty;
            registerManager.SaveItem(accessTokenExpirationRegistryItem, true);

            RegistryItem refreshTokenRegistryItem = registerManager.GetItem("Authorization", "refreshToken", false);
            refreshTokenRegistryItem.ValueData = string.Empty;
            registerManager.SaveItem(refreshTokenRegistryItem, true);
        }

        /// <summary>
        /// Does nothing for AuthorizationTokens.Empty. Otherwise it saves the access token with its
        /// expiry, and the refresh token, each only when non-empty, so a missing part leaves the
        /// earlier registry value untouched.
        /// </summary>
        private void HydrateAuthorizationTokens(RegistryItem accessTokenRegistryItem, AuthorizationTokens authorizationTokens)
        {
            if (authorizationTokens != AuthorizationTokens.Empty)
            {
                if (!string.IsNullOrEmpty(authorizationTokens.AccessToken))
                {
                    accessTokenRegistryItem.ValueData = authorizationTokens.AccessToken;
                    registerManager.SaveItem(accessTokenRegistryItem, true);

                    RegistryItem accessTokenExpirationRegistryItem = registerManager.GetItem("Authorization", "accessTokenExpiration", false);
                    accessTokenExpirationRegistryItem.ValueData = authorizationTokens.AccessTokenExpirationDate.ToBinary()
                                                                                     .ToString();
                    registerManager.SaveItem(accessTokenExpirationRegistryItem, true);
                }

                if (!string.IsNullOrEmpty(authorizationTokens.RefreshToken))
                {
                    RegistryItem refreshTokenRegistryItem = registerManager.GetItem("Authorization", "refreshToken", false);
                    refreshTokenRegistryItem.ValueData = authorizationTokens.RefreshToken;
                    registerManager.SaveItem(refreshTokenRegistryItem, true);
                }
            }
        }
    }
}
